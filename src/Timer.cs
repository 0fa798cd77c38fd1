/*
 * Countdown timers that advance only while registered in a static array of at most 300, and only
 * when the static Update ticks them with Time.deltaTime. Start registers a timer. Each Tick adds
 * time, and on reaching duration it raises UPDATE and COMPLETE, counts down repeat and drops the
 * timer from the array after the last repeat. Events go to one combined TimerHandler as TimerEvent
 * codes. Static helpers build timers from time parts, or run a reflective call or write on
 * completion.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;

//===================================================================
// TIMER.CS
// Implements a countdown timer
// Simulates a stopwatch with events
// Can be stopped, lapped and resetted
// Can be paused and unpaused
// Uses the current Time.deltaTime as counter
// Fires a TimerEvent
//===================================================================

public class Timer
{
	//==============================================
	// public and private statics
	private static Timer[] list;
	/// <summary>
	/// The count of filled slots at the front of list; entries past it are not ticked.
	/// </summary>
	private static int next;
	private static bool hasInit = false;
	
	//==============================================
	//constructor
	public Timer( float p_time, int p_repeat )
	{
		init( p_time, p_repeat );
	}
	
	public Timer( float p_time )
	{
		init( p_time, 1 );
	}

	//==============================================
	//attributes
	
	public TimerState state;
	/// <summary>
	/// The number of completions left before the timer leaves the list; the one-argument
	/// constructor sets it to 1.
	/// </summary>
	public int repeat;
	public float elapsed;
	public float duration;
		
	//==============================================
	//private attributes
	private TimerState last;
	/// <summary>
	/// True while the timer sits in the static list, so Start does not add it twice.
	/// </summary>
	private bool _added = false;
	private ArrayList laps;
	
	private TimerHandler handlers;
	private event TimerHandler listener
	{
		add { handlers = ( TimerHandler )Delegate.Combine( handlers, value ); }
		remove { handlers = ( TimerHandler )Delegate.Remove( handlers, value ); }
	}	
	
	//==============================================
	//private methods
	private void init( float p_time, int p_repeat )
	{
		duration = p_time;
		repeat = p_repeat;
		elapsed = 0f;
		_added = false;
		last = TimerState.STOPPED;
		state = TimerState.STOPPED;
		laps = new ArrayList();
	}
	
	//==============================================
	// read attributes
	
	public int milissecond
	{
		// Clock parts of elapsed, e.g. 75.25 s gives 250 ms, 15 s and 1 min; hour wraps at 24,
		// while day has no upper bound.
		get{ return ( int )( elapsed * 1000 ) % 1000; }
	}
	
	
	public int second 
	{
		get{ return ( int )elapsed % 60; }
	}
	
	
	public int minute
	{
		get{ return ( ( int )( elapsed / 60 ) % 60 ); }
	}
	
	
	public int hour
	{
		get{ return ( int )( elapsed / 3600 ) % 24; }
	}
	
	public int day
	{
		get{ return ( int )( elapsed / ( 3600 * 24 ) ); }
	}
	
	public bool paused
	{
		get{ return state == TimerState.PAUSED; }
		set
		{
			// Remembers the state before the pause so unpausing restores it. Setting false while
			// not paused leaves state unchanged but still raises UNPAUSE.
			if( state != TimerState.PAUSED ) last = state;
			state = value ? TimerState.PAUSED : last ;
			dispatch( value ? TimerEvent.PAUSE : TimerEvent.UNPAUSE );
		}
	}
		
	public float ratio
	{
		get
		{
			float t = elapsed / duration;
			// Clamped to 0..1, e.g. 3 of 4 seconds gives 0.75.
			return ( t < 0 ) ? 0 : (( t > 1 ) ? 1 : t);
		}
	}
	
	public int lapCount
	{
		get{ return laps.Count; }
	}
	
	public float lastLap
	{
		// Laps are stored boxed, hence the cast; with no laps this returns 0.
		get{ return ( laps.Count > 0 ) ? ( float )laps[ laps.Count - 1 ] : 0; }
	}
	
	//==============================================
	// add and remove listeners
	
	public void AddListener( TimerHandler p_callback ) { handlers += p_callback; }
	public void RemoveListener( TimerHandler p_callback ) { handlers -= p_callback; }
		
	//==============================================
	//public methods
	
	public void Start()
	{
		state = TimerState.RUNNING;
		// A restarted timer only changes state while it is still in the static list.
		if( _added ) return;
		
		_added = true;
		// Start does not zero elapsed. A finished timer keeps elapsed at duration and repeat at or
		// below zero, so without Stop or Reset first it completes again on its next Tick and
		// leaves the list.
		AddTimer( this );
	}
	
	public void Stop()
	{
		if( state != TimerState.STOPPED )
		{
			last = state;
			state = TimerState.STOPPED;
			dispatch( TimerEvent.STOP );
		}
		laps.Clear();
		// The timer stays in the list, where Tick does nothing for a stopped timer; laps and
		// elapsed are always cleared.
		elapsed = 0f;
	}
	
	public void Reset()
	{
		last = state;
		// RESET is raised before elapsed is zeroed, so listeners still read the old time. state is
		// unchanged, so a running timer keeps running from 0.
		dispatch( TimerEvent.RESET );
		elapsed = 0f;
		laps.Clear();
	}
	
	public void Lap()
	{
		laps.Add( elapsed );
		dispatch( TimerEvent.LAP );
	}
	
	public float LapTime( int p_lap )
	{
		return ( float )laps[ p_lap ];
	}
	
	public float LapDeltaTime( int p_lap )
	{
		// Lap 0 returns its absolute time, and later laps return the gap; e.g. laps at 2 and 5
		// give 3 for lap 1.
		if( p_lap <= 0 ) return ( float )laps[ p_lap ];
		return ( float )laps[ p_lap ] - ( float )laps[ p_lap - 1 ];
	}
	
	public void Tick()
	{
		switch( state )
		{
			case TimerState.RUNNING:
				elapsed += Time.deltaTime;
				if( elapsed >= duration )
				{
					repeat--;
					// Overshoot past duration is dropped. Listeners get UPDATE then COMPLETE, and
					// while repeats remain, another UPDATE follows once elapsed restarts at 0.
					elapsed = duration;
					dispatch( TimerEvent.UPDATE );
					dispatch( TimerEvent.COMPLETE );
					
					// After the last repeat the timer leaves the list and skips the trailing
					// UPDATE; Start adds it again.
					if( repeat <= 0 ) { RemoveTimer( this ); return; }
					elapsed = 0f;
				}
				dispatch( TimerEvent.UPDATE );
				break;
				
			case TimerState.STOPPED: case TimerState.PAUSED: default: break;
		}
	}
	
	private void dispatch( int p_type ) { if( handlers != null ) handlers( this, new TimerEvent(p_type) ); }
	
	//==============================================
	//static methods
	
	public static Timer CreateTimer( int p_day, int p_hour, int p_minute, int p_second, int p_milissecond, TimerHandler p_callback )
	{
		Initialize();
		
		float total = 0;
		total += p_day * 24f * 3600;
		total += p_hour * 3600f;
		total += p_minute * 60f;
		total += p_second;
		// Example: 1 h, 2 min, 3 s and 500 ms total 3723.5 seconds. The timer is returned
		// unstarted.
		total += ( float )p_milissecond / 1000;
		
		Timer t = new Timer( total );
		t.AddListener( p_callback );
		return t;
	}
	
	public static Timer CreateTimer( int p_hour, int p_minute, int p_second, int p_milissecond, TimerHandler p_callback )
	{
		Initialize();
		return CreateTimer( 0, p_hour, p_minute, p_second, p_milissecond, p_callback );
	}
	
	public static Timer CreateTimer( int p_minute, int p_second, int p_milissecond, TimerHandler p_callback )
	{
		Initialize();
		return CreateTimer( 0, 0, p_minute, p_second, p_milissecond, p_callback );
	}
	
	public static Timer CreateTimer( int p_second, int p_milissecond, TimerHandler p_callback )
	{
		Initialize();
		return CreateTimer( 0, 0, 0, p_second, p_milissecond, p_callback );
	}
	
	public static Timer CreateTimer( float p_second, TimerHandler p_callback )
	{
		Initialize();
		Timer t = new Timer( p_second );
		t.AddListener( p_callback );
		return t;
	}
	
	public static void TimedFunction( float p_time, object p_target, string p_function, params object[] p_args )
	{
		Initialize();
		Timer t = new Timer( p_time );
		t.AddListener( delegate (System.Object sender, TimerEvent ev)
		{
			if( ev.type == TimerEvent.COMPLETE )
			{
				// The method is looked up by name alone, so the name must match exactly one
				// instance method on the target's type; the timer is not returned.
				MethodInfo m = p_target.GetType().GetMethod( p_function, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance );
				m.Invoke( p_target, p_args );
			}
		});
		
		t.Start();
	}
	
	
	public static void TimedAttrib( float p_time, object p_target, string p_property, object p_value )
	{
		Initialize();
		Timer t = new Timer( p_time );
		t.AddListener( delegate (System.Object sender, TimerEvent ev)
		{
			if( ev.type == TimerEvent.COMPLETE )
			{
				FieldInfo f = p_target.GetType().GetField( p_property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance );
				// A field is tried first, then a property with the same name.
				if( f != null ) f.SetValue( p_target, p_value );
				else p_target.GetType().GetProperty( p_property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( p_target, p_value, null );
			}
		});
		
		t.Start();
	}
	
	private static void AddTimer( Timer p_timer )
	{
		Initialize();
		// A timer past capacity is not stored and never ticks, though its _added flag is already
		// true.
		if( next >= list.Length ) return;
		list[ next++ ] = p_timer;
	}
	
	private static void RemoveTimer( Timer p_timer )
	{
		Initialize();
		int index = Array.IndexOf( list, p_timer );
		if( index < 0 ) return;
		
		p_timer._added = false;
		for( int i = index + 1; i < next; i++ ) list[ i - 1 ] = list[ i ];
		if( next > 0 ) next--;
	}
	
	private static void Initialize()
	{
		if( hasInit ) return;
		
		hasInit = true;
		next = 0;
		list = new Timer[300];
	}
	
	public static void Update()
	{
		if ( list == null ) { Initialize(); return; }
		for( int i = 0; i < next; i++ )
		{
			if( list[ i ] == null ) continue;
			// Ticking happens in place; a timer removed during its own Tick shifts the next one
			// into its slot, which is then ticked in this pass too.
			Timer ticked = list[ i ];
			ticked.Tick();
			if( list[ i ] != ticked ) i--;
		}
	}
	
	public static void Clear()
	{
		Initialize();
		// Only resets the count; old references stay in the array until overwritten, and their
		// timers are added again when started.
		for( int i = 0; i < next; i++ ) if( list[ i ] != null ) list[ i ]._added = false;
		next = 0;
	}
}
