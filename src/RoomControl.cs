/*
 * Keeps a lobby's room list in step across connected peers and moves a room's players from the
 * lobby into a game hosted by the room's owner. Local requests arrive as "ROOM" events in
 * EventListener, which turns them into RPCs; the RPC handlers run on each receiving peer, edit the
 * static rooms table and the users' UserData, and raise events back. When a room starts, its owner
 * re-hosts as a server and registers with Unity's master server, while members disconnect, poll
 * the host list in Update and fall back through connection variants in OnFailedToConnect. On the
 * lobby server, Update polls running games on a 15-second cycle and keeps started room names
 * reserved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoomControl : MonoBehaviour {
	
	#region VARIABLES
	
	/// <summary>
	/// Lobby rooms keyed by room name, holding RoomData; each peer keeps its own copy, filled and
	/// emptied by the RPC handlers below.
	/// </summary>
	public static Hashtable rooms;
	/// <summary>
	/// Games currently registered on the master server, rebuilt by UpdateRooms from the host list;
	/// keyed by the parsed room name.
	/// </summary>
	public static Hashtable runningRooms;
	public static bool connectToRoom;
	public static bool waitingToLoadScene;
	public static int currentPlayingPlayers;
	/// <summary>
	/// Names of started rooms mapped to an AuxRoom countdown; CheckRoomExist refuses these names,
	/// so a started room's name cannot be reused until it expires.
	/// </summary>
	public static Hashtable usedRoomNames;
	/// <summary>
	/// Held between TRY_TO_CREATE_ROOM and CAN_CREATE_ROOM, because the server's reply carries only
	/// a yes/no flag, not the room.
	/// </summary>
	public static RoomData tryingToCreateRoom;
	/// <summary>
	/// Snapshot of currentPlayingPlayers taken at the start of each 15-second cycle, so readers see
	/// a finished count rather than one being summed.
	/// </summary>
	public static int playingPlayers;
	/// <summary>
	/// Together with runningRequest, stops GetRunningRooms from repeating its once-per-cycle
	/// actions on every frame of the same second.
	/// </summary>
	private static bool updated;
	
	private static bool runningRequest;
	private NetworkView nv;
	private HostData[] servers;
	/// <summary>
	/// Seconds since the last host-list request while connecting; past 10 a fresh list is
	/// requested.
	/// </summary>
	private float counter;
	/// <summary>
	/// Countdown in seconds before a member starts connecting to the started game; -1 means idle
	/// and any value at or below zero is ignored.
	/// </summary>
	private float myTimer;
	/// <summary>
	/// Port the owner uses when hosting a room's game, and the port the fallback in
	/// OnFailedToConnect tries first.
	/// </summary>
	private int port;
	
	// OTHER
	private float timeout;
	/// <summary>
	/// Host picked from the master server list; OnFailedToConnect reuses it, and lowers its port,
	/// for each retry.
	/// </summary>
	private HostData targetServer;
	/// <summary>
	/// The tested* flags track how far the connection fallback in OnFailedToConnect has gone; they
	/// are reset before each new start.
	/// </summary>
	private bool testedRealPort;
	private bool testedWithNat;
	private bool testedWithoutNat;
	private bool testedInverseNat;
	
	#endregion
	
	#region MONOBEHAVIOUR
	
	void Start () {
		myTimer = -1;
		port = 25000;
		updated = false;
		tryingToCreateRoom = null;
		usedRoomNames = new Hashtable();
		runningRequest = false;
		currentPlayingPlayers = 0;
		waitingToLoadScene = false;
		connectToRoom = false;
		nv = networkView;
		rooms = new Hashtable();
		runningRooms = new Hashtable();
		testedWithNat = false;
		testedWithoutNat = false;
		testedInverseNat = false;
		// Every room request reaches this component through EventListener, so this subscription
		// must exist before any "ROOM" event is dispatched.
		EventManager.AddListener(EventListener, "ROOM");
	}
	
	void Update () {
		// myTimer is set to 3 by START_ROOM_CLIENT; once it crosses zero, connecting starts, which
		// gives the owner time to register its host first.
		if(myTimer > 0)
		{
			myTimer -= Time.deltaTime;
			if(myTimer <= 0)
				connectToRoom = true;
		}
		
		if(connectToRoom)
		{
			string _roomToConnect = Config.ROOM_TO_ENTER;
			timeout += Time.deltaTime;
			// After maxWaitTime seconds without a connection, the timeout event is dispatched on
			// every frame that passes this check.
			if(timeout > Config.maxWaitTime)
				EventManager.Dispatch(this, "CONNECTION_TIMEOUT_CLIENT", "ROOM");
			else if(!waitingToLoadScene)
			{
				if(MasterServer.PollHostList().Length > 0)
				{
					servers = MasterServer.PollHostList();
					for(int i = 0; i < servers.Length; i++)
					{
						// Matches the exact game name that the owner registered, which StartGame
						// also copied into Config.ROOM_TO_ENTER.
						if(servers[i].gameName == _roomToConnect)
						{
							Network.useNat = servers[i].useNat;
							NetworkConnectionError _err;
							if(Config.ROOM_PASSWORD == "" || Config.ROOM_PASSWORD == null)
								_err = Network.Connect(servers[i].ip, servers[i].port);
							else
								_err = Network.Connect(servers[i].ip, servers[i].port, Config.ROOM_PASSWORD);
							// Only a successfully started attempt stops the search; the final
							// outcome then arrives in OnConnectedToServer or OnFailedToConnect.
							if(_err == NetworkConnectionError.NoError)
							{
								waitingToLoadScene = true;
								targetServer = servers[i];
								// Resetting this flag restarts the fallback order in
								// OnFailedToConnect for the newly chosen host.
								testedRealPort = false;
								break;
							}
						}
					}
				}
				// The host list is refreshed every 10 seconds until a matching host has been
				// tried, in case the owner registered after the last request.
				if(counter > 10 && !waitingToLoadScene)
				{
					counter = 0;
					MasterServer.ClearHostList();
					MasterServer.RequestHostList("SOLVAZA2");
				}
			}
			counter += Time.deltaTime;
		}
		
		if(Network.isServer && Main.appType == ApplicationType.LOBBY_SERVER)
		{
			GetRunningRooms();
			
			// Entries are copied out first because they may be removed from usedRoomNames inside
			// the loop, which would break enumerating the Hashtable directly.
			object[] _usedRooms = new object[usedRoomNames.Count];
			usedRoomNames.CopyTo(_usedRooms, 0);
			foreach (DictionaryEntry _pair in _usedRooms)
			{
				AuxRoom _usedRoom = (AuxRoom)_pair.Value;
				
				// While the game is still listed on the master server, its countdown is held at
				// 120 s; the name frees up 120 s after the game disappears.
				if(runningRooms != null && runningRooms.ContainsKey(_usedRoom.roomName))
					_usedRoom.maxTime = 120f;
				
				_usedRoom.maxTime -= Time.deltaTime;
				if(_usedRoom.maxTime <= 0)
					usedRoomNames.Remove(_usedRoom.roomName);
			}
		}
	}
	
	void OnConnectedToServer()
	{
		// Only a connection made for a started room leads to the selection screen; the lobby
		// connection itself goes through here without effect.
		if(waitingToLoadScene)
		{
			SelectionScreenManager.gameType = GameType.MULTIPLAYER;
			LoadManager.LoadLevel("03_selection_screen");
		}
	}
	
	void OnFailedToConnect(NetworkConnectionError p_error)
	{
		if(waitingToLoadScene)
		{
			// Fallback order: first retry on port 25000 without NAT, then on 25000 with NAT; after
			// that, ConnectionFailed walks the host's port downward and
			// InternalDirectConnectFailed flips NAT once. For a host registered on 25003, the
			// tries go 25003, 25000 (no NAT), 25000 (NAT), 25002, 25001, and so on.
			if(!testedRealPort)
			{
				if(!testedWithoutNat)
				{
					Network.useNat = false;
					if(Config.ROOM_PASSWORD == "" || Config.ROOM_PASSWORD == null)
						Network.Connect(targetServer.ip, 25000);
					else
						Network.Connect(targetServer.ip, 25000, Config.ROOM_PASSWORD);
					testedWithoutNat = true;
				}
				else if(!testedWithNat)
				{
					Network.useNat = true;
					if(Config.ROOM_PASSWORD == "" || Config.ROOM_PASSWORD == null)
						Network.Connect(targetServer.ip, 25000);
					else
						Network.Connect(targetServer.ip, 25000, Config.ROOM_PASSWORD);
					testedWithNat = true;
					testedRealPort = true;
				}
			}
			else if(p_error == NetworkConnectionError.ConnectionFailed)
			{
				// This changes targetServer itself, so each later ConnectionFailed tries one port
				// lower again.
				targetServer.port--;
				Network.useNat = targetServer.useNat;
				if(Config.ROOM_PASSWORD == "" || Config.ROOM_PASSWORD == null)
					Network.Connect(targetServer.ip, targetServer.port);
				else
					Network.Connect(targetServer.ip, targetServer.port, Config.ROOM_PASSWORD);
			}
			else if(p_error == NetworkConnectionError.InternalDirectConnectFailed)
			{
				if(!testedInverseNat)
				{
					Network.useNat = !Network.useNat;
					if(Config.ROOM_PASSWORD == "" || Config.ROOM_PASSWORD == null)
						Network.Connect(targetServer.ip, targetServer.port);
					else
						Network.Connect(targetServer.ip, targetServer.port, Config.ROOM_PASSWORD);
					testedInverseNat = true;
				}
			}
		}
		else
			EventManager.Dispatch(this, "FAILED_TO_CONNECT_TO_LOBBY", "SCREEN", p_error);
	}
	
	private void EventListener(object p_sender, GlobalEvent p_evt)
	{
		switch(p_evt.name)
		{
		// Server-side: sends an existing room to the one player in targetPlayer so that player's
		// table matches the lobby's.
		case "CREATE_ROOM_ON_USER":
			RegRoomData _data;
			_data = (RegRoomData)p_evt.param;
			nv.RPC("CreateRoom",_data.targetPlayer,_data.room.ownerId,_data.room.maxUsers,_data.room.maxSpectators,_data.room.password,_data.room.name,_data.room.ownerNP);
			break;
		// Room creation is two-step: the server is asked whether the name is reserved, and
		// CanCreateRoom answers with CAN_CREATE_ROOM or CANT_CREATE_ROOM.
		case "TRY_TO_CREATE_ROOM":
			RoomData _room1;
			_room1 = (RoomData)p_evt.param;
			tryingToCreateRoom = _room1;
			networkView.RPC("CheckRoomExist", RPCMode.Server, _room1.name, Network.player);
			break;
		case "CAN_CREATE_ROOM":
			EventManager.Dispatch(this, "CREATE_ROOM", "ROOM", tryingToCreateRoom);
			break;
		case "CREATE_ROOM":
			RoomData _room;
			_room = (RoomData)p_evt.param;
			SOLVAZATracking.TrackQuadra(_room.name,Config.CONNECTED_LOBBY,false, 0);//TRACKING QUADRA
			// Sent to all peers so every copy of rooms gains the room; CreateRoom ignores a name
			// already present in the table.
			nv.RPC("CreateRoom",RPCMode.All,_room.ownerId,_room.maxUsers,_room.maxSpectators,_room.password,_room.name,Network.player);
			break;
		case "DESTROY_ROOM":
			// A client sends only the room name; the server passes the whole RoomData and also
			// runs DestroyRoom locally, since RPCMode.Others skips itself.
			if(Network.isClient)
			{
				string _roomName;
				_roomName = p_evt.param.ToString();
				nv.RPC("DestroyRoom",RPCMode.All, _roomName,Network.player);
			}
			else if(Network.isServer)
			{
				RoomData _room2;
				_room2 = (RoomData)p_evt.param;
				nv.RPC("DestroyRoom",RPCMode.Others, _room2.name, _room2.ownerNP);
				// The local call passes an empty NetworkMessageInfo, so the server goes through
				// the same owner and sender check as remote calls.
				DestroyRoom(_room2.name, _room2.ownerNP, new NetworkMessageInfo());
			}
			break;
		case "JOIN_ROOM":
			string _roomName2;
			_roomName2 = p_evt.param.ToString();
			
			nv.RPC("JoinRoom", RPCMode.All, Game.client.userId, _roomName2, Network.player);
			break;
		case "JOIN_ROOM_ON_USER":	
			RegRoomData _data2;
			_data2 = (RegRoomData)p_evt.param;
			nv.RPC("JoinRoom", _data2.targetPlayer, _data2.leavingUserId, _data2.room.name, Network.player);
			break;
		case "LEAVE_ROOM":
			if(Network.isClient)
			{
				string _roomName3 = p_evt.param.ToString();
				nv.RPC("LeaveRoom", RPCMode.All, Game.client.userId, _roomName3, Network.player);
			}
			else if(Network.isServer)
			{
				RegRoomData _data3;
				_data3 = (RegRoomData)p_evt.param;
				nv.RPC("LeaveRoom",RPCMode.Others, _data3.leavingUserId, _data3.room.name, _data3.room.ownerNP);
				LeaveRoom(_data3.leavingUserId, _data3.room.name, _data3.room.ownerNP);
			}
			
			break;
		case "KICK_PLAYER":
			RegRoomData _data4;
			_data4 = (RegRoomData)p_evt.param;
			nv.RPC("KickPlayer",RPCMode.All, _data4.leavingUserId, _data4.room.name, Network.player);
			break;
		case "START_ROOM":
			string _roomName4;
			_roomName4 = p_evt.param.ToString();
			Config.ROOM_NAME = _roomName4;
			
			// Counts occupied slots among the first four; a slot holding 0 is empty.
			if(rooms.ContainsKey(Config.ROOM_NAME))
			{
				RoomData _room4 = (RoomData)rooms[Config.ROOM_NAME];
				Config.ROOM_CONNECTED_PLAYERS = 0;
				for(int i = 0; i < 4; i++)
				{
					if(_room4.players[i] != 0)
						Config.ROOM_CONNECTED_PLAYERS++;
				}
				SOLVAZATracking.TrackQuadra(_room4.name, Config.CONNECTED_LOBBY, true, Config.ROOM_CONNECTED_PLAYERS); //TRACKING QUADRA
			}
			// Builds the master-server game name parsed back by UpdateRooms: "Q#", room type, "#",
			// room name, the player count and a trailing "0". With type "A", room "Bar" and 3
			// players this gives "Q#A#Bar30".
			string _extraPlayerParam ="Q#"+Config.ROOM_TYPE+"#"+ Config.ROOM_NAME+ Config.ROOM_CONNECTED_PLAYERS.ToString() + "0";
			
			nv.RPC("StartGame", RPCMode.All, _roomName4, Network.player, _extraPlayerParam);
			break;
		case "START_ROOM_SERVER":
			// The owner waits 2 s before hosting, likely so the StartGame RPC reaches the members
			// before the lobby connection is closed.
			Timer.TimedFunction(2f, this, "StartRoom");
			break;
		case "START_ROOM_CLIENT":
			// Without a local copy of the room, four connected and four maximum are assumed.
			if(rooms.ContainsKey(Config.ROOM_NAME))
			{
				RoomData _room5 = (RoomData)rooms[Config.ROOM_NAME];
				Config.ROOM_MAX_PLAYERS = _room5.maxUsers;
				Config.ROOM_CONNECTED_PLAYERS = 0;
				for(int i = 0; i < 4; i++)
				{
					if(_room5.players[i] != 0)
						Config.ROOM_CONNECTED_PLAYERS++;
				}
			}
			else
			{
				Config.ROOM_CONNECTED_PLAYERS = 4;
				Config.ROOM_MAX_PLAYERS = 4;				
			}
			
			// Leaving the lobby and resetting the fallback flags comes before the host search;
			// Update then connects when myTimer runs out.
			Network.Disconnect();
			testedWithNat = false;
			testedWithoutNat = false;
			testedInverseNat = false;
			MasterServer.ClearHostList();
			counter = 0;
			MasterServer.RequestHostList("SOLVAZA2");
			myTimer = 3;
			timeout = 0;
			break;
		case "SEND_INVITE":
			if(Game.client != null && UsersControl.users != null && UsersControl.users.ContainsKey(Game.client.userId))
			{
				UserData _ud2;
				_ud2 = (UserData)UsersControl.users[Game.client.userId];
				// Invites go out only while the local user is in or owns a room; the invitee is
				// checked in InviteToRoom.
				if(_ud2.roomName != "")
					networkView.RPC("InviteToRoom", RPCMode.All, (int)p_evt.param, _ud2.roomName, Network.player);
			}
			break;
		}
	}
	
	void OnServerInitialized()
	{
		if(Main.appType == ApplicationType.GAME_CLIENT)
		{
			MasterServer.updateRate = 5;
			// Registers under the same game type that members search for, using
			// Config.ROOM_TO_ENTER as the game name and the owner's nickname as the comment that
			// UpdateRooms reads as ownerName.
			MasterServer.RegisterHost("SOLVAZA2", Config.ROOM_TO_ENTER, Game.client.nickname);
			LoadManager.LoadLevel("03_selection_screen");
		}
	}
	
	void StartRoom()
	{
		// Runs on the room owner after START_ROOM_SERVER; success continues in
		// OnServerInitialized.
		SelectionScreenManager.gameType = GameType.MULTIPLAYER;//the owner hosts the room's game
		Network.Disconnect();
		Network.useNat = MenuManager.useNat;
		Network.incomingPassword = Config.ROOM_PASSWORD;
		NetworkConnectionError _err = Network.InitializeServer(Config.ROOM_MAX_PLAYERS, port);
		if(_err != NetworkConnectionError.NoError)
			EventManager.Dispatch(this, "CONNECTION_TIMEOUT_CLIENT", "ROOM");
	}
	#endregion
	
	#region RPCS
	
	[RPC]
	public void CreateRoom(int p_ownerId, int p_maxUsers, int p_maxSpectators, string p_password, string p_roomName,
		NetworkPlayer p_caller)
	{
		// Owners unknown in UsersControl.users create nothing; for known owners, the owner's
		// UserData is marked even when the name already exists in rooms.
		if(UsersControl.users.ContainsKey(p_ownerId))
		{
			UserData _ud;
			_ud = (UserData)UsersControl.users[p_ownerId];
			_ud.controlRoom = true;
			_ud.roomName = p_roomName;
			
			RoomData _room;
			_room = new RoomData();
			_room.ownerId = p_ownerId;
			_room.maxUsers = p_maxUsers;
			_room.maxSpectators = p_maxSpectators;
			_room.password = p_password;
			_room.name = p_roomName;
			_room.ownerNP = p_caller;
			_room.ownerName = _ud.userNick;
			// Slot 0 is always the owner; the other slots stay 0 until JoinRoom fills them.
			_room.players[0] = _room.ownerId;
			
			if(!rooms.ContainsKey(_room.name))
				rooms.Add(_room.name, _room);

			
			if(Network.isServer)
				DebugConsole.Log("ROOM_CONTROL: ROOM " + _room.name + " CREATED BY USER " + _room.ownerName);
			
		}
	}
	
	[RPC]
	public void CheckRoomExist(string p_roomName, NetworkPlayer p_player)
	{
		if(usedRoomNames != null)
		{
			// Only reserved names of started rooms are refused; a name of a room still waiting in
			// the lobby is not checked here.
			if(usedRoomNames.ContainsKey(p_roomName))
				networkView.RPC("CanCreateRoom", p_player, 1);
			else
				networkView.RPC("CanCreateRoom", p_player, 0);
		}
		else
			networkView.RPC("CanCreateRoom", p_player, 0);
		
	}
	
	[RPC]
	public void CanCreateRoom(int p_can_create)
	{
		if(p_can_create == 0)
			EventManager.Dispatch(this, "CAN_CREATE_ROOM", "ROOM");
		else
			EventManager.Dispatch(this, "CANT_CREATE_ROOM", "ROOM");
	}
	
	// The owner named in p_caller must be who sent the call; the server ("0") may act for an owner.
	[RPC]
	public void DestroyRoom(string p_roomName, NetworkPlayer p_caller, NetworkMessageInfo p_info)
	{
		if(rooms.ContainsKey(p_roomName))
		{
			RoomData _room;
			_room = (RoomData)rooms[p_roomName];
			
			// p_caller must be the room's owner; the sender must either be that owner or show as
			// "0".
			if(p_caller == _room.ownerNP && (p_info.sender == p_caller || p_info.sender.ToString() == "0"))
			{
				if(UsersControl.users.ContainsKey(_room.ownerId))
				{
					UserData _ud;
					_ud = (UserData)UsersControl.users[_room.ownerId];
						
					_ud.controlRoom = false;
					_ud.roomName = "";
					
					if(Network.isServer)
						DebugConsole.Log("ROOM_CONTROL: USER " + _ud.userNick + " REMOVED FROM ROOM " + _room.name + " DUE TO DESTRUCTION!");
				}
				
				// Each member slot is cleared in UserData, and the local client is told if it was
				// inside the room.
				for(int i = 0; i < _room.maxUsers; i++)
				{	
					if(Network.isClient && _room.players[i] == Game.client.userId)
						EventManager.Dispatch(this, "ROOM_DESTROYED", "ROOM", _room.name);
					
					if(UsersControl.users.ContainsKey(_room.players[i]))
					{
						UserData _ud;
						_ud = (UserData)UsersControl.users[_room.players[i]];
							
						_ud.inRoom = false;
						_ud.roomName = "";
						
						if(Network.isServer)
							DebugConsole.Log("ROOM_CONTROL: USER " + _ud.userNick + " REMOVED FROM ROOM " + _room.name + " DUE TO DESTRUCTION!");
					}
				}
				
				if(LobbyMenu.selectedRoom == p_roomName)
					LobbyMenu.selectedRoom = "";
				
				if(Network.isServer)
					DebugConsole.Log("ROOM_CONTROL: ROOM " + _room.name + " DESTROYED!");
				
				rooms.Remove(p_roomName);
			}
		}
	}
	
	[RPC]
	public void JoinRoom(int p_userId, string p_roomName, NetworkPlayer p_caller)
	{
		if(rooms.ContainsKey(p_roomName))
		{
			RoomData _roomTo = (RoomData)rooms[p_roomName];
			if(!_roomTo.full)
			{
				// The scan stops at the user's existing slot or at the first empty slot. With
				// maxUsers 2 and players [5,0], joining user 7 gives [5,7]; no 0 remains among the
				// first two slots, so full becomes true.
				for(int i = 0; i < _roomTo.maxUsers; i++)
				{
					if(_roomTo.players[i] == p_userId)
					{
						// Setting i to maxUsers ends the loop; the same pattern ends the loops
						// below.
						i = _roomTo.maxUsers;
					}
					else if(_roomTo.players[i] == 0)
					{
						_roomTo.players[i] = p_userId;
						if(System.Array.IndexOf(_roomTo.players, 0, 0, _roomTo.maxUsers) < 0)
							_roomTo.full = true;
						
						// Only the peer that issued the request raises the local event, although
						// every peer updates its table.
						if(p_caller == Network.player)
							EventManager.Dispatch(this, "CONNECTED_TO_ROOM", "ROOM");
						
						if(UsersControl.users.ContainsKey(p_userId))
						{
							UserData _ud;
							_ud = (UserData)UsersControl.users[p_userId];
							_ud.inRoom = true;
							_ud.roomName = p_roomName;
							
							if(Network.isServer)
								DebugConsole.Log("ROOM_CONTROL: USER " + _ud.userNick + " JOINED THE ROOM " + _roomTo.name);
						}
						
						i = _roomTo.maxUsers;
					}
				}
			}
			else
			{
				if(p_caller == Network.player)
					EventManager.Dispatch(this, "ROOM_FULL", "ROOM");
			}
		}
	}
	
	[RPC]
	public void LeaveRoom(int p_userId, string p_roomName, NetworkPlayer p_caller)
	{
		if(rooms.ContainsKey(p_roomName))
		{
			RoomData _roomTo = (RoomData)rooms[p_roomName];
			for(int i = 0; i < _roomTo.maxUsers; i++)
			{
				if(_roomTo.players[i] == p_userId)
				{
					_roomTo.players[i] = 0;
					// Any removal frees a slot, so the room is no longer full.
					_roomTo.full = false;
					
					if(p_caller == Network.player)
						EventManager.Dispatch(this, "LEAVED_ROOM", "ROOM");
					
					if(UsersControl.users.ContainsKey(p_userId))
					{
						UserData _ud;
						_ud = (UserData)UsersControl.users[p_userId];
						_ud.inRoom = false;
						_ud.roomName = "";
					}
					
					i = _roomTo.maxUsers;
				}
			}
		}
	}
	
	[RPC]
	public void InviteToRoom(int p_userToInvite, string p_roomName, NetworkPlayer p_caller, NetworkMessageInfo p_info)
	{
		// Only the invited client acts; other peers ignore the broadcast.
		if(UsersControl.users != null && Game.client != null && p_userToInvite == Game.client.userId)
		{
			UserData _ud2;
			_ud2 = (UserData)UsersControl.users[p_userToInvite];
			if(!_ud2.inRoom && !_ud2.controlRoom && rooms.ContainsKey(p_roomName))
			{
				RoomData _room = (RoomData)rooms[p_roomName];
				// The invite counts only if it came from the room's owner, checked against both
				// the claimed caller and the real sender.
				if(_room.ownerNP == p_caller && p_info.sender == p_caller)
				{
					EventManager.Dispatch(this, "INVITE_RECEIVED", "ROOM", _room);
					_room = null;
				}
			}
		}	
	}
	
	[RPC]
	public void KickPlayer(int p_userToKick, string p_roomName, NetworkPlayer p_caller, NetworkMessageInfo p_info)
	{
		if(rooms.ContainsKey(p_roomName))
		{
			RoomData _roomTo = (RoomData)rooms[p_roomName];
			// Only the owner may kick, checked as in InviteToRoom.
			if(p_caller == _roomTo.ownerNP && p_info.sender == p_caller)
			{
				for(int i = 0; i < _roomTo.maxUsers; i++)
				{
					if(_roomTo.players[i] == p_userToKick)
					{
						if(UsersControl.users.ContainsKey(_roomTo.players[i]))
						{
							UserData _ud;
							_ud = (UserData)UsersControl.users[_roomTo.players[i]];
							_ud.inRoom = false;
							_ud.controlRoom = false;
							_ud.roomName = "";
						}
						_roomTo.players[i] = 0;
						_roomTo.full = false;
						if(Network.isClient && p_userToKick ==Game.client.userId)
							EventManager.Dispatch(this, "KICKED_FROM_ROOM", "ROOM", _roomTo.name);
						
						i = _roomTo.maxUsers;
					}
				}
			}
		}
	}
	
	[RPC]
	public void StartGame(string p_roomName, NetworkPlayer p_caller, string p_roomToEnter, NetworkMessageInfo p_info)
	{
		if(rooms.ContainsKey(p_roomName))
		{
			RoomData _roomTo = (RoomData)rooms[p_roomName];
			if(_roomTo.ownerNP == p_caller && p_info.sender == p_caller)
			{
				int i = 0;
				// Only the room's owner and members take the game's name.
				if(p_caller == Network.player)
				{
					// The owner hosts the game, so it takes the game name to register and starts
					// its own hosting timer.
					Config.ROOM_TO_ENTER = p_roomToEnter;
					EventManager.Dispatch(this, "START_ROOM_SERVER", "ROOM");
				}
				else if(Network.isClient)
				{
					while(i < _roomTo.maxUsers)
					{
						if(_roomTo.players[i] == Game.client.userId)
						{
							Config.ROOM_TO_ENTER = p_roomToEnter;
							Config.ROOM_NAME = _roomTo.name;
							EventManager.Dispatch(this, "START_ROOM_CLIENT", "ROOM");
							i = _roomTo.maxUsers;
						}
						else
							i++;
					}
				}
				
				// Once started, the room leaves the lobby, so all its members are freed in
				// UserData on every peer.
				for (i = 0; i < _roomTo.maxUsers; i++)
				{
					if(UsersControl.users.ContainsKey(_roomTo.players[i]))
					{
						UserData _ud;
						_ud = (UserData)UsersControl.users[_roomTo.players[i]];
						_ud.inRoom = false;
						_ud.controlRoom = false;
						_ud.roomName = "";
					}
				}
				
				if(LobbyMenu.selectedRoom == p_roomName)
					LobbyMenu.selectedRoom = "";
				
				// Only the lobby server reserves the name; Update then keeps the reservation while
				// the game is running.
				if(Main.appType == ApplicationType.LOBBY_SERVER)
				{
					AuxRoom _aux = new AuxRoom();
					_aux.roomName = p_roomName;
					_aux.maxTime = 120f;
					if(!usedRoomNames.ContainsKey(p_roomName))
						usedRoomNames.Add(p_roomName, _aux);
				}
				
				rooms.Remove(p_roomName);
			}
		}
	}
	#endregion
	
	#region STATIC METHODS
	
	public static void GetRunningRooms()
	{
		// Uses a 15-second cycle on Time.time: at second 0 the player count is snapshotted and the
		// list cleared, at 1 one request is sent, at 11 the guards reset, and at 14 the answer is
		// read once.
		int _sec = (int)Time.time % 15;

		if(_sec == 0)
		{
			playingPlayers = currentPlayingPlayers;
			MasterServer.ClearHostList();
		}
		else if(_sec == 1 && !runningRequest)
		{
			runningRequest = true;
			MasterServer.RequestHostList("SOLVAZA2");
		}
		else if(_sec == 11)
		{
			updated = false;
			runningRequest = false;
		}
		else if(_sec == 14 && !updated)
		{
			updated = true;
			UpdateRooms(MasterServer.PollHostList(), true);
		}
	}

	/// <summary>
	/// Rebuilds runningRooms from the host list; an empty or null list clears it only when
	/// p_clearZero is set, while a non-empty list always replaces it.
	/// </summary>
	private static void UpdateRooms(HostData[] p_hostData, bool p_clearZero)
	{
		if(p_hostData == null)
		{
			currentPlayingPlayers = 0;
			if(p_clearZero)
			{
				runningRooms.Clear();
			}
		}
		else if(p_hostData.Length <= 0)
		{
			currentPlayingPlayers = 0;
			if(p_clearZero)
			{
				runningRooms.Clear();
			}
		}
		else
		{
			currentPlayingPlayers = 0;
			runningRooms.Clear();
			for(int i = 0; i < p_hostData.Length; i++)
			{
				// Only hosts whose names carry the "Q#type#" marker of the current room type are
				// read.
				if(p_hostData[i].gameName.IndexOf("Q#" + Config.ROOM_TYPE + "#") != -1)
				{
					bool _noErrors = true;
					RoomData _room = new RoomData();
					string _parse = p_hostData[i].gameName;
					// Drops the last two characters, the player count and spectator digit, then
					// keeps what follows the last '#'. "Q#A#Bar30" gives "Bar"; a room name
					// containing '#' keeps only its part after the last '#'.
					_room.name = _parse.Remove(_parse.Length - 2);
					int _index = _room.name.LastIndexOf("#");
					_room.name = _room.name.Substring(_index + 1, _room.name.Length - _index - 1);
					_parse = _parse.Substring(_parse.Length - 2);
					try
					{
						// Of the two trailing characters, the second is read as the spectator
						// count; for "30" that is 0.
						_room.maxSpectators = int.Parse(_parse.Remove(0, 1));
					}
					catch (System.Exception _e)
					{
						WebDebugger.Log("ROOMCONTROL: GetRunningRooms() Exception - " + _e.ToString());
						_noErrors = false;
					}
					if(_noErrors)
					{
						try
						{
							// The shown count is held between 1 and 4, while the unclamped count
							// goes into currentPlayingPlayers.
							_room.connectedPlayers = Mathf.Clamp(p_hostData[i].connectedPlayers, 1, 4);
						}
						catch (System.Exception _e)
						{
							WebDebugger.Log("ROOMCONTROL: GetRunningRooms() Exception - " + _e.ToString());
							_noErrors = false;
						}
					}
					if(_noErrors)
					{
						if(_room.maxSpectators > 0)
							_room.spectateMode = true;
						currentPlayingPlayers += p_hostData[i].connectedPlayers;
						_room.ownerName = p_hostData[i].comment;
						// The real password is not on the master server, so "needpassword" only
						// marks that one is required.
						if(p_hostData[i].passwordProtected)
							_room.password = "needpassword";
						else
							_room.password = "";
						
						if(!runningRooms.ContainsKey(_room.name))
							runningRooms.Add(_room.name, _room);
					}
				}	
			}
			
		}
	}
	#endregion
}
