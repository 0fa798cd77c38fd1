/*
 * Event data for tweens: type holds one of the codes 161 to 169, and node holds the TweenNode the
 * event concerns, when one is given.
 */
using System;

//===================================================================
// TweenEvent.cs
// Creates an event for tweening messages
//===================================================================

public class TweenEvent : EventArgs
{
	//==============================================
	
	public const int START = 161;
	public const int AWAKE = 162;
	public const int UPDATE = 163;
	public const int DELAY = 164;
	public const int CANCEL = 165;
	public const int PAUSE = 166;
	public const int UNPAUSE = 167;
	public const int RESET = 168;
	public const int COMPLETE = 169;

	//==============================================
	
	public int type;
	public TweenNode node;
	
	public TweenEvent( int p_type, TweenNode p_node ){ type = p_type; node = p_node;}
	public TweenEvent( int p_type ){ type = p_type; }
	/// <summary>
	/// Leaves type at 0, outside the code range, and node null.
	/// </summary>
	public TweenEvent(){ }
}
