/*
 * Records and replays a set of registered nodes through static state, driven by a per-frame Update
 * call. Initialize sizes the buffers and sets the play and record rates, and Add wraps each node
 * in a Record sized to the frame budget. In REC, Update samples every Record at the record rate.
 * In PLAY and REVERSE it moves a play clock and hands each Record the fraction of recorded time
 * reached. The commands only switch state, so Update must keep running for anything to happen.
 */
using UnityEngine;

//===================================================================
// ReplayManager.cs
// This file contains the definition of the ReplayManager class 
// Handles plays, stops and reverses on a GameObject transform
//===================================================================

//================================================================
//  Replay Manager
//
//================================================================
		
public class ReplayManager
{
	public static ReplayState state;
	public static int playFPS;
	public static int recordFPS;
	public static int frameCount;
	public static int recordCount;
	public static float playTime;
	public static float recordTime;

	public static float secondPerPlayFrame;
	public static float secondPerRecordFrame; //with fps 30, each frame equals 1/30 seconds
	public static float speed;
			
	/// <summary>
	/// Leftover frame time not yet spent on a record sample or a play step.
	/// </summary>
	private static float record_frame;
	private static float play_frame;
	
	private static FixedList replayList;
	private static Dictionary lookup;
	
	public static void Initialize( int p_framerate, int p_duration, int p_rec_framerate, int p_element_count )
	{
		init( p_framerate, p_duration, p_rec_framerate, p_element_count );
	}
	
	public static void Initialize( int p_framerate, int p_duration, int p_rec_framerate )
	{
		init( p_framerate, p_duration, p_rec_framerate, 50 );		
	}
	
	public static void Initialize( int p_framerate, int p_duration )
	{	
		// Defaults are a record rate of 31 per second and room for 50 nodes.
		init( p_framerate, p_duration, 31, 50 );		
	}

	private static void init( int p_framerate, int p_duration, int p_rec_framerate, int p_element_count )
	{
		playFPS = p_framerate;
		secondPerPlayFrame = 1 / (float)p_framerate;
		
		secondPerRecordFrame = 1 / (float)p_rec_framerate;
		recordFPS = p_rec_framerate;
		// The maximum number of samples per node, e.g. 10 seconds at 31 fps gives 310; REC also
		// derives its time cap from it.
		frameCount = p_duration * recordFPS;

		replayList = new FixedList( p_element_count );
			lookup = new Dictionary( p_element_count );
		
		recordCount = 0;
		
		speed = 1.0f;
		playTime = 0.0f;
		recordTime = 0.0f;
		
		record_frame = 0.0f;
		play_frame = 0.0f;
		
		state = ReplayState.IDLE;
	}
	
	public static void Add( IReplayable p_node ) 
	{ 
		Record node = new Record( p_node, frameCount );
		// lookup keeps only the latest Record for a node, and that is the one Remove passes to the
		// list.
		lookup[ p_node ] = node;
		replayList.Add( node );

	}
	
	public static void Remove( IReplayable p_node ) { replayList.Remove( lookup[ p_node ] );  }
		
	public static void Play() { state = ReplayState.PLAY; }
	public static void Reverse() { state = ReplayState.REVERSE; }
	public static void Pause() { state = ReplayState.PAUSE; }
	/// <summary>
	/// Rewinds only the play clock; recordTime and the recorded data stay.
	/// </summary>
	public static void Stop() { playTime = 0.0f; state = ReplayState.IDLE; }
	/// <summary>
	/// recordTime and recordCount carry on from their current values; only Reset clears them.
	/// </summary>
	public static void Record() { state = ReplayState.REC; }
	
	public static void Reset()
	{
		recordTime = 0.0f;
		recordCount = 0;
		playTime = 0;
		for( int i = 0 ; i < replayList.Count; i++ )
		{
			Record current_node = ( Record ) replayList[ i ];
			current_node.Reset();
		}
		state = ReplayState.IDLE;
	}
			
	public static void Update()
	{
		float dt = Time.deltaTime;
		string status = "";
		switch( state ) 
		{ 
			// finished playing
			case ReplayState.PLAY_END: break;
			case ReplayState.REVERSE_END: break;
		
			// game is currently running without problems
			case ReplayState.PLAY:
				play_frame += dt;
				// Unlike REC, at most one play step is taken per Update, so a long frame leaves
				// its extra time in play_frame. speed scales each step, e.g. speed 2 at 30 fps
				// advances 1/15 s.
				if( play_frame >= secondPerPlayFrame ) { play_frame -= secondPerPlayFrame; playTime += secondPerPlayFrame * speed; }
				if( playTime >= recordTime ) {  playTime = recordTime; state = ReplayState.PLAY_END; }
				
				float ratio;
				// The fraction of recorded time reached, e.g. 1 s into 4 s gives 0.25; while at
				// most one record interval is recorded it stays 0.
				ratio = (recordTime > secondPerRecordFrame ) ? playTime / recordTime : 0.0f;
				
				// Until a sample exists, the nodes are left untouched.
				if( recordCount <= 0 ) return;		
				for( int i = 0 ; i < replayList.Count; i++ )
				{
					Record current_node = ( Record ) replayList[ i ];
					current_node.Play( ratio );
				}

				
			break;
		
		
			// reverse running is similar to normal running, but the game frame is decreasing
			case ReplayState.REVERSE: 
				play_frame += dt;
				if( play_frame >= secondPerPlayFrame ) { play_frame -= secondPerPlayFrame; playTime -= secondPerPlayFrame * speed; }
				// Reaching zero ends reversal. PLAY_END and REVERSE_END hold until another command
				// changes the state.
				if( playTime <= 0 ) {  playTime = 0.0f; state = ReplayState.REVERSE_END; }
	
				if( recordCount <= 0 ) return;		
				for( int i = 0 ; i < replayList.Count; i++ )
				{
					Record current_node = ( Record ) replayList[ i ];
					current_node.Play( playTime / recordTime );
				}
			break;
	
			// freezed while not playing
			case ReplayState.PAUSE: break;
			
			// recording state
			case ReplayState.REC:
				float max_time = frameCount * secondPerRecordFrame;
				recordTime += dt;
				// Capped so that recordTime never exceeds frameCount record intervals.
				if( recordTime >= max_time ) recordTime = max_time;
				
				record_frame += dt;
				// One sample per elapsed record interval, several in a long frame; the remainder
				// carries, so the average rate holds.
				while( record_frame >= secondPerRecordFrame )
				{
					record_frame -= secondPerRecordFrame;
					
					status += " !!record track!!";
					
					for( int i = 0 ; i < replayList.Count; i++ )
					{
						Record current_node = ( Record ) replayList[ i ];
						current_node.Rec();
					}
					recordCount++;
					// recordCount also stops at frameCount, while sampling goes on as long as REC
					// lasts.
					if( recordCount >= frameCount ) recordCount = frameCount;
				}
				break;
				
	
			// waiting for command, do nothing
			case ReplayState.IDLE: break;
		}
	}
}
