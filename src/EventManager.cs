/*
 * Routes named events to listeners grouped by a context string, with one multicast delegate per
 * context held in a static table. Listeners register under a context, "global" by default.
 * Dispatch looks up that context and calls its delegate with a GlobalEvent, and names written as
 * NAME@CONTEXT choose the context themselves. TimedEvent delays a dispatch until a Timer
 * completes.
 */
using UnityEngine;

//==================================================================
// EventManager
// handles global events through a event dictionary table
// 
// Module: Core/Management  
//==================================================================

public class EventManager
{
	private class EventContext{ public GlobalHandler listener; }
	private static Dictionary table = new Dictionary( 100 );
	
	public static void AddListener( GlobalHandler p_callback, string p_context )
	{
		// When the table yields null for a context, a new holder is made. Clear sets the holder
		// back to null, dropping every listener of that context.
		if( table[ p_context ] == null ) table[ p_context ] = new EventContext();
		( ( EventContext )table[ p_context ] ).listener += p_callback;
	}
	
	public static void AddListener( GlobalHandler p_callback ) { AddListener( p_callback, "global" ); }
	
	public static void RemoveListener( GlobalHandler p_callback, string p_context )
	{ if( table[ p_context ] == null ) return;	( ( EventContext )table[ p_context ] ).listener -= p_callback; }
	
	public static void RemoveListener( GlobalHandler p_callback ) { RemoveListener( p_callback, "global" ); }
	
	public static void Clear( string p_context ) { if( table[ p_context ] == null ) return; table[ p_context ] = null; }
	public static void Clear() { Clear("global"); }
	
	public static void ClearAll() { if( table == null ) return; table.Clear(); }
	
	public static void Dispatch( object sender, string p_name, string p_context, object p_param )
	{
		if( table[ p_context ] == null ) return;
		GlobalHandler listener = ( ( EventContext )table[ p_context ] ).listener;
		if( listener == null ) return;
		listener( sender, new GlobalEvent( p_name, p_context, p_param ) );
	}
	
	public static void Dispatch( object sender, string p_name, string p_context ) { Dispatch( sender, p_name, p_context, null ); }
	public static void Dispatch( object sender, string p_name, object p_param )
	{
		// dispatches for events of the type NAME@CONTEXT
		string[] name_context = p_name.Split( '@' ); string context = ( name_context.Length > 1 ) ? name_context[ 1 ] : "global";
		// Example: "hit@ui" dispatches "hit" to context "ui", and "hit" alone goes to "global";
		// any parts after a second @ are ignored.
		Dispatch( sender, name_context[ 0 ], context, p_param );
	}
	
	public static void Dispatch( object sender, string p_name )
	{
		string[] name_context = p_name.Split( '@' ); string context = ( name_context.Length > 1 ) ? name_context[ 1 ] : "global";
		Dispatch( sender, name_context[ 0 ], context, null );
	}
	
	public static Timer TimedEvent( float p_time, object sender, string p_name, string p_context, object p_param )
	{
		Timer t = new Timer( p_time );
		t.AddListener( delegate (System.Object s, TimerEvent ev)
		{
			if( ev.type == TimerEvent.COMPLETE ) Dispatch( sender, p_name, p_context, p_param );
		});		
		// Start puts the timer in Timer's static list, so the dispatch fires only while
		// Timer.Update keeps being called.
		t.Start();
		return t;
	}
	
	public static Timer TimedEvent( float p_time, object sender, string p_name, string p_context ) { return TimedEvent( p_time, sender, p_name, p_context, null ); }
	/// <summary>
	/// Passes p_name unsplit, so a NAME@CONTEXT string is dispatched under "global" with the @ part
	/// kept in the name.
	/// </summary>
	public static Timer TimedEvent( float p_time, object sender, string p_name ) { return TimedEvent( p_time, sender, p_name, "global", null ); }
}
