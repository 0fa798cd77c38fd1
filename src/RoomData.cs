using UnityEngine;

/// <summary>
/// Class that represents a room on the lobby.
/// </summary>
public class RoomData 
{	
	public bool spectateMode;
	private int owner;
	public bool full;
	public string ownerName;
	private int _maxUsers;
	public int maxSpectators;
	public string password;
	public string name;
	
	public NetworkPlayer ownerNP;
	public int[] players;
	public int connectedPlayers;
	
	/// <summary>
	/// Room data constructor
	/// </summary>
	public RoomData()
	{
		spectateMode = false;
        // A zero entry marks an empty slot.
        players = new int[Game.MAX_CLIENTS];
		full = false;
	}
	
	public int ownerId
	{
		get { return owner;  }
		// Setting the owner also puts the owner in slot 0.
		set { players[0] = value; owner = value; }
	}
	
	/// <summary>
	/// Gets or sets the max users on this room.
	/// </summary>
	/// <value>
	/// The max users.
	/// </value>
	public int maxUsers
	{
		get { return _maxUsers;  }
		// This clears slots 0 to value-1, including the owner's slot 0, so set it before ownerId.
		// A value above Game.MAX_CLIENTS throws.
		set { _maxUsers = value;
			//clear teams
			for (int i=0;i<value;i++)
				players[i] = 0;
		 }
	}
}
