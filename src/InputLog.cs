/*
 * Tracks one input and raises START, UPDATE and COMPLETE through the inherited dispatcher; the
 * type argument picks between a button name, a KeyCode or a mouse button index. The caller must
 * call Update once per frame with the frame time. Each call checks release, then hold, then press,
 * and keeps an internal clock, a hold time and press and release stamps. state holds the last
 * event raised in the current frame, or IDLE.
 */
using UnityEngine;
using System;

//===================================================================
// InputLog.cs
// This file contains the definition of a generic input log wrapper 
// the input log logs the up and down time of a Unity Input value
//
// Listener type is BaseEventHandler<InputLog<T>, InputLogEvent>
//===================================================================

//==================================================================
// InputLog
// stores press and release time in seconds of a KeyCode
//==================================================================

internal class InputLog {public InputLog(){}}
public class InputLog<T> : EventDispatcher<InputLog<T>,InputLogEvent>
{
	//==============================================
	// attributes
	
	public InputLogEvent state;
	
	public T input;
	public float elapsed;
	
	private bool isDown;
	
	/// <summary>
	/// upTime and downTime are readings of elapsed, and hitTime is their difference; e.g. a press
	/// at 1.0 and a release at 1.5 give 0.5.
	/// </summary>
	public float upTime;
	public float downTime;
	public float holdTime;

	public InputLog( T p_input )
	{
		input = p_input;
		elapsed = 0.0f;
		state = InputLogEvent.IDLE;
	}
		
	//==============================================
	// public methods
	public float hitTime { get{ return upTime - downTime; } }
		
	public void Reset()
	{
		elapsed = 0.0f;
		isDown = false;
		state = InputLogEvent.IDLE;
	}
	
	/// <summary>
	/// Drops a press without raising COMPLETE; both stamps equal elapsed, so hitTime reads 0.
	/// </summary>
	public void Cancel()
	{
		isDown = false;
		upTime = elapsed;
		downTime = elapsed;
		holdTime = 0.0f;
		state = InputLogEvent.IDLE;
	}
	
	/// <summary>
	/// Because it is public, it raises COMPLETE even when no press is active.
	/// </summary>
	public void ForceInputUp()
	{
		isDown = false;
		upTime = elapsed;
		dispatch( InputLogEvent.COMPLETE );
	}
	
	private void UpdateKey( float p_dt )
	{
		KeyCode key = ( KeyCode ) (object)input;
		state = InputLogEvent.IDLE;
		// Release is tested before press, so a release and a new press in one frame end the old
		// hold and start a new one; the press frame itself adds no hold time.
		if( Input.GetKeyUp( key ) && isDown ) { ForceInputUp(); }
		if( isDown ) { holdTime += p_dt; dispatch( InputLogEvent.UPDATE ); }
		if( Input.GetKeyDown( key ) )
		{ 
			downTime = elapsed;
			upTime = elapsed;
			
			holdTime = 0.0f;
			isDown = true;
			
			dispatch( InputLogEvent.START ); }
		
		// elapsed advances after the checks, so stamps taken in this frame exclude this frame's
		// dt.
		elapsed += p_dt;
	}
	
	
	private void UpdateInput( float p_dt )
	{
		string key = ( string ) (object)input;
		state = InputLogEvent.IDLE;
		if( Input.GetButtonUp( key ) && isDown ) { ForceInputUp(); }
		if( isDown ) { holdTime += p_dt; dispatch( InputLogEvent.UPDATE ); }
		if( Input.GetButtonDown( key ) ) 
		{ 
			downTime = elapsed;
			upTime = elapsed;
			
			holdTime = 0.0f;
			isDown = true;
			
			dispatch( InputLogEvent.START ); 
		}
		
		elapsed += p_dt;
	}	
	
	private void UpdateMouse( float p_dt )
	{
		int mousebutton = ( int ) (object)input;
		state = InputLogEvent.IDLE;
		if( Input.GetMouseButtonUp( mousebutton ) && isDown ) { ForceInputUp(); }
		if( isDown ) { holdTime += p_dt; dispatch( InputLogEvent.UPDATE ); }
		if( Input.GetMouseButtonDown( mousebutton ) ) 
		{ 
			downTime = elapsed;
			upTime = elapsed;
			
			holdTime = 0.0f;
			
			isDown = true;
			dispatch( InputLogEvent.START ); 
		}
		
		elapsed += p_dt;
	}
	
	public void Update( float p_dt )
	{
		// Any other type argument makes Update do nothing.
		if( typeof(T) == typeof( string ) ) { UpdateInput( p_dt ); }
		else if( typeof(T) == typeof( KeyCode ) ) { UpdateKey( p_dt ); }
		else if( typeof(T) == typeof( Int32 ) ) { UpdateMouse( p_dt ); }
	}	

	
	
	//==============================================
	// private methods
	private void dispatch( InputLogEvent ev ) { state = ev; this.Dispatch( this, ev ); }
}
