/*
 * Event data for Timer: type holds one of the codes 208 to 214, and data holds an optional payload
 * that Timer's own dispatch leaves null.
 */
using System;

//===================================================================
// TimerEvent.cs
// This file contains the definition of timer event instances 
//===================================================================

public class TimerEvent : EventArgs
{
	public const int COMPLETE = 208;
	public const int UPDATE = 209;
	public const int PAUSE = 210;
	public const int UNPAUSE = 211;
	public const int STOP = 212;
	public const int RESET = 213;
	public const int LAP = 214;
	
	public int type;
	public object data;
	
	public TimerEvent( int p_type, object p_data ){ type = p_type; data = p_data; }
	public TimerEvent( int p_type ){ type = p_type;}
	public TimerEvent() { }
}
