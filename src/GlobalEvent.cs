using UnityEngine;
using System;

//===================================================================
// GlobalEvent.cs
// This file contains the definition Global event instances
//===================================================================

//==============================================================
// GlobalEvent extends EventArgs, it is global wide
//==============================================================

public class GlobalEvent : EventArgs
{
	/// <summary>
	/// Name and context together identify an event routed by EventManager.
	/// </summary>
	public string name;
	public string context;
	public object param;
	
	public GlobalEvent( string p_name, string p_context, object p_param )
	{
		context = p_context;
		name = p_name;
		param = p_param;
	}
	
	/// <summary>
	/// param stays null with this constructor.
	/// </summary>
	public GlobalEvent( string p_name, string p_context )
	{
		context = p_context;
		name = p_name;
	}
	
	public GlobalEvent( string p_name )
	{
		// Matches the default context EventManager uses, so such events reach its global
		// listeners.
		context = "global";
		name = p_name;
	}
}
