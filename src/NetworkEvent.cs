/*
 * Carries a network event code, one of the constants 192 to 205, with an optional player and
 * payload.
 */
using UnityEngine;
using System;

//===================================================================
// NetworkEvent.cs
// This file contains the definition of NetworkEvent instances 
//===================================================================

public class NetworkEvent : EventArgs
{
	public const int CONNECT		= 192;
	public const int CONNECT_TIMEOUT = 193;
	public const int DISCONNECT	= 194;
	
	public const int CREATED		= 195;
	public const int	CREATION_TIMEOUT   = 196;
	
	public const int SEARCH_START  = 197;
	public const int SEARCH_COMPLETE=  198;
	public const int SEARCH_TIMEOUT =  199;
	
	public const int ERROR = 200;
	public const int MASTER_SERVER_ERROR = 201;
	
	public const int SYNC_DATA_READ =  202;
	public const int SYNC_DATA_WRITE=  203;
	
	public const int PLAYER_CONNECT = 204;
	public const int PLAYER_DISCONNECT = 205;
	
	/// <summary>
	/// Listeners compare type with the constants; constructors that omit player or parameter leave
	/// them at their defaults.
	/// </summary>
	public int type;
	public NetworkPlayer player;
	public object parameter;
	
	public NetworkEvent( int p_type ){ type = p_type; }
	public NetworkEvent( int p_type, NetworkPlayer p_player ){ type = p_type; player = p_player; }
	public NetworkEvent( int p_type, NetworkPlayer p_player, object p_parameter ){ type = p_type; player = p_player; parameter = p_parameter; }
	/// <summary>
	/// Leaves type at 0, which matches none of the constants, until it is set.
	/// </summary>
	public NetworkEvent(){}
}
