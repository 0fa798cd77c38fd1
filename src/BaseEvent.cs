using System;
using UnityEngine;

//===================================================================
// BaseEvent.cs
// This file contains the definition of a BaseEvent<U>, is the 
// baseclass for all events.
//
// Baseevent HOLDS a type U with an argument list param[]
// The type describes the event, the argument list param is a array
// of objects that holds data which can be passed with the event.
//===================================================================

// event definition
internal class BaseEvent { public BaseEvent(){ } }
/// <summary>
/// Event args carrying a typed event kind plus any extra arguments.
/// </summary>
public class BaseEvent<U> : EventArgs
{
	public U type;
	public object[] param;
	
	public BaseEvent( U p_name, params object[] p_args )
	{
		type = p_name;
		// params lets callers omit extra data; the array is then empty.
		param = p_args;
	}
}
