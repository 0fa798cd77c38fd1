/*
 * Serializable record of one player's identity, match statistics and slot, filled and read by
 * other code.
 */
using UnityEngine;
using System;

[Serializable]
public class Client{
	
	#region Variables
	public int userId;
	public string nickname;
	public int games;
	public int victories;
	public ClientType type;
	public int connectionOrder;
	public int slotId;
	public bool won;
	public int points;
	public int services;
	public int outs;
	public int aces;
	public string roomServer;
	#endregion
	//////////////////////////////////////////////////////////////
	
	
	
	//////////////////////////////////////////////////////////////
	#region Constructors
	//////////////////////////////////////////////////////////////
	public Client(){
		// The defaults mark an unset player: nickname "INVALID" and every counter zero, while type
		// and roomServer keep their default enum value and null.
		userId = 0;
		nickname = "INVALID";
		games = 0;
		victories = 0;
		connectionOrder = 0;
		slotId = 0;
		won = false;
		points = 0;
		services = 0;
		outs = 0;
		aces = 0;
	}
	//////////////////////////////////////////////////////////////
	#endregion
	

}
