/*
 * Runs the dedicated lobby server. On a game client the object destroys itself in Start. Otherwise
 * Update calls ConnectionTest until the NAT test gives a result. A VALID_SERVER event then moves
 * the state to DISCONNECTED, from which TRY_TO_CONNECT starts Network.InitializeServer.
 * OnServerInitialized registers with the master server and enters RUNNING. When a player connects,
 * every known user and room is replayed to it through events; when one disconnects, the user bound
 * to that NetworkPlayer is removed.
 */
using System;
using System.Collections;
using UnityEngine;

/*
 * Classe de Gerência do Servidor Global
 */
public class LobbyServer : MonoBehaviour
{
    public static Client[] allPlayers;
    /// <summary>
    /// Keys are NetworkConnectionError names as strings, so InitializeServer can look up a
    /// description with error.ToString().
    /// </summary>
    public static System.Collections.Hashtable networkErrors;
	/// <summary>
	/// Moves only through ChangeState, except for the initial TESTING set in Start.
	/// </summary>
	public static ServerStates  state;
	
	public static ConnectionTesterStatus natCapable;
	/// <summary>
	/// Ensures the extra TestConnectionNAT probe for a blocked public port runs only once.
	/// </summary>
	public static bool doneProbingPublicIP;
	
	private bool        initialized = false;
	private ServerScreen serverScreen;
	private bool        connectionTested;
	public  static ServerData   serverData;

    void Awake()
    {
        networkErrors = new Hashtable();
        networkErrors.Add("NoError", "NoError");
        networkErrors.Add("RSAPublicKeyMismatch", "We preseted an RSA public key which does not match what the system we connected to is using.");
        networkErrors.Add("InvalidPassword", "The server is using a password and has refused our connection because we did not set the correct password.");
        networkErrors.Add("ConnectionFailed", "Connection attempt failed, possibly because of internal connectivity problems.");
        networkErrors.Add("TooManyConnectedPlayers", "The server is at full capacity, failed to connect.");
        networkErrors.Add("ConnectionBanned", "We are banned from the system we attempted to connect to (likely temporarily).");
        networkErrors.Add("AlreadyConnectedToAnotherServer", "Cannot connect to two servers at once. Close the connection before connecting again.");
        networkErrors.Add("CreateSocketOrThreadFailure", "Internal error while attempting to initalize network interface. Socket possibly already in use.");
        networkErrors.Add("IncorrectParameters", "Incorrect parameters given to Connect function.");
        networkErrors.Add("EmptyConnectTarget", "No host target given in Connect.");
        networkErrors.Add("InternalDirectConnectFailed", "Client could not connect internally to same network NAT enabled server.");
        networkErrors.Add("NATTargetNotConnected", "The NAT target we are trying to connect to is not connected to the facilitator server.");
        networkErrors.Add("NATTargetConnectionLost", "Connection lost while attempting to connect to NAT target.");
    }
	/*
	 * DEFINICOES & METODOS
	 */
    // Use this for initialization
    void Start()
    {
		serverData = null;
        connectionTested = false;
        // Destroy takes effect at the end of the frame, so the rest of Start still runs on a game
        // client. OnDestroy then removes the listener added here.
        if (Main.appType == ApplicationType.GAME_CLIENT)
            Destroy(gameObject);
        else
            Application.targetFrameRate = 10;

        DebugConsole.isVisible = false;
		doneProbingPublicIP 		= false;
		initialized 		= false;
        serverScreen = new ServerScreen();
		// While in TESTING, Update calls ConnectionTest every frame until a result arrives.
		state = ServerStates.TESTING;
        Config.GAME_TYPE = "SOLVAZA2";
		natCapable = ConnectionTesterStatus.Undetermined;
		EventManager.AddListener(EventListener);
		Initialize();
	}
	
	// A game client destroys this object in Start: its listener goes with it.
	void OnDestroy()
	{
		EventManager.RemoveListener(EventListener);
	}
	
	private void EventListener(object p_sender, GlobalEvent p_evt)
	{
		switch (p_evt.name)
		{
		case "TRY_TO_CONNECT":
			// Requests are ignored unless the state is DISCONNECTED, so they have no effect while
			// testing, initializing or running. The event parameter must be a ServerData.
			if (state == ServerStates.DISCONNECTED)
			{				
				ServerData l_serverData = (ServerData) p_evt.param;
				InitializeServer(l_serverData);	
			}
			break;
		case "VALID_SERVER":
			ChangeState(ServerStates.DISCONNECTED);
			break;
		case "INVALID_SERVER":
			ChangeState(ServerStates.INVALID);
			break;
		}
	}
    public void Initialize()
	{
		initialized = true;
	}
	
	// Update is called once per frame
	void Update () {
		switch (state)
		{
		// Only TESTING does any per-frame work. The other states are driven by events and network
		// callbacks.
		case ServerStates.TESTING:
			if (!connectionTested)
				ConnectionTest();
			break;
		case ServerStates.DISCONNECTED:
			break;
		case ServerStates.INITIALIZING:
			break;
		case ServerStates.RUNNING:
			break;
		}
	}
    void LateUpdate()
    {
        DataManager.Update();
    }
	
	void ConnectionTest()
	{
		// Network.TestConnection returns Undetermined while the test is still running, which is
		// why this method is called again each frame.
		natCapable = Network.TestConnection();
		// NAT defaults to off. Of the cases below, only PrivateIPHasNATPunchThrough turns it on.
		Network.useNat = false;
		
		switch (natCapable)
		{
		case ConnectionTesterStatus.PrivateIPNoNATPunchthrough:
    		Network.useNat = false;
		break;
		case ConnectionTesterStatus.PrivateIPHasNATPunchThrough:
    		Network.useNat = true;
		break;
		case ConnectionTesterStatus.PublicIPIsConnectable:
    		Network.useNat = false;
		break;
		case ConnectionTesterStatus.PublicIPPortBlocked:
    		Network.useNat = false;
			if (!doneProbingPublicIP)
			{
				// This result replaces the blocked-port status, so connectionTested is set
				// according to the NAT probe instead.
				natCapable = Network.TestConnectionNAT();
				doneProbingPublicIP = true;
			}
		break;
		case ConnectionTesterStatus.PublicIPNoServerStarted:
    		Network.useNat = false;
		break;
		}
			
		// Stops further tests. The state itself stays TESTING until a VALID_SERVER or
		// INVALID_SERVER event.
		if (natCapable != ConnectionTesterStatus.Undetermined)
		{
			connectionTested = true;	
		}
	}

    void OnGUI()
    {
        if (initialized)
			serverScreen.Update();
    }
	
	public void ChangeState(ServerStates p_newState)
	{
		// A request for the current state is ignored.
		if (p_newState != state)
		{
			switch (p_newState)
			{
			case ServerStates.DISCONNECTED:
				state = ServerStates.DISCONNECTED;
			break;
			case ServerStates.INITIALIZING:
				// INITIALIZING is accepted only from DISCONNECTED, and RUNNING only from
				// INITIALIZING. DISCONNECTED is accepted from any state, and the default branch
				// (TESTING, INVALID) sets the state directly.
				if (state == ServerStates.DISCONNECTED)
				{
					state = ServerStates.INITIALIZING;
                    DebugConsole.isVisible = true;
				}
			break;
			case ServerStates.RUNNING:
				if (state == ServerStates.INITIALIZING)
				{
					state = ServerStates.RUNNING;
				}
			break;
			default:
				state = p_newState;
			break;
			}
		}
	}
	
	private void InitializeServer(ServerData p_serverData)
	{
		// This is reached only from DISCONNECTED, so it moves to INITIALIZING and shows the debug
		// console.
		ChangeState(ServerStates.INITIALIZING);
		    DebugConsole.Log("Initializing server... ");
        Network.incomingPassword = p_serverData.gamePassword;
		
		serverData = p_serverData;
		// Recomputed here, overriding whatever ConnectionTest set.
		Network.useNat = !Network.HavePublicAddress();
		// Connection slots are players plus spectators; for example, 8 + 4 gives 12.
		NetworkConnectionError error = Network.InitializeServer(p_serverData.maxPlayers + p_serverData.maxSpectators, p_serverData.port);
		
		if (error != NetworkConnectionError.NoError)
		{
			// On failure the state stays INITIALIZING and only the log records the cause.
			DebugConsole.Log(error.ToString() + ": " + networkErrors[error.ToString()]);
		}
	}
	
	/// <summary>
	/// Unity network callback after a successful InitializeServer. It reads the serverData stored
	/// there.
	/// </summary>
	private void OnServerInitialized()
	{
		DebugConsole.Log("Server ready.");
		
		DebugConsole.Log("Game Type: " + serverData.gameType);
		DebugConsole.Log("Game Name: " + serverData.gameName);
		DebugConsole.Log("Game Password: " + (string.IsNullOrEmpty(serverData.gamePassword) ? "none" : "****"));
		DebugConsole.Log("MaxConnections: " + (serverData.maxPlayers + serverData.maxSpectators).ToString());
		
		DebugConsole.Log("Registering on Master Server...");
		
		// The 5-second update rate also sets the re-registration delay in
		// OnFailedToConnectToMasterServer.
		MasterServer.updateRate = 5;
		MasterServer.dedicatedServer = true;
		// The password stays on this server (Network.incomingPassword); the master's host data only
		// tells that there is one.
		MasterServer.RegisterHost("SOLVAZA2", "S#" + serverData.gameName, "");
		Config.GAME_NAME = serverData.gameName;
		ChangeState(ServerStates.RUNNING);
	}
	
	private void OnFailedToConnectToMasterServer(NetworkConnectionError p_error)
	{
		DebugConsole.Log(p_error.ToString());
		if (p_error != NetworkConnectionError.NoError)
		{
			DebugConsole.Log("Trying to register again...");
			// Calls OnServerInitialized again by name after the delay, which registers again. Its
			// ChangeState(RUNNING) does nothing if the state is already RUNNING.
			Timer.TimedFunction(MasterServer.updateRate, this, "OnServerInitialized");
		}
	}
	
	void OnPlayerConnected(NetworkPlayer p_player)
	{
		// Keys are copied to arrays so that handlers of the dispatched events can change the users
		// and rooms Hashtables without breaking the loop. The ContainsKey checks skip keys removed
		// in the meantime.
		object [] allUserKeys  = new object[UsersControl.users.Count];
		object [] allRoomKeys  = new object[RoomControl.rooms.Count];
		UsersControl.users.Keys.CopyTo(allUserKeys, 0);
		RoomControl.rooms.Keys.CopyTo(allRoomKeys, 0);
		
		for (int i=0;i<allUserKeys.Length;i++)
		{
			if (UsersControl.users.ContainsKey(allUserKeys[i]))
			{
				UserData l_user = (UserData)UsersControl.users[allUserKeys[i]];
				RegUserData l_regUser   = new RegUserData();
				l_regUser.user = l_user;
				l_regUser.target = p_player;
				if (Network.isServer)
					DebugConsole.Log("SERVER: SENDING USER " + l_regUser.user.userNick + " TO IP " + p_player.ipAddress);
				EventManager.Dispatch(this, "REGISTER_USER_ON_SPECIFIED_CLIENT", "USER", l_regUser);
			}
		}
		
		for (int i=0;i<allRoomKeys.Length;i++)
		{
			if (RoomControl.rooms.ContainsKey(allRoomKeys[i]))
			{
				RoomData l_room = (RoomData)RoomControl.rooms[allRoomKeys[i]];
				RegRoomData l_regRoom   = new RegRoomData();
				l_regRoom.room = l_room;
				l_regRoom.targetPlayer = p_player;
				// Each room is first created on the new player. Then one JOIN_ROOM_ON_USER event
				// is sent per occupied slot, with leavingUserId carrying the member's id and a 0
				// marking an empty slot.
				EventManager.Dispatch(this, "CREATE_ROOM_ON_USER", "ROOM", l_regRoom);
				
				if (Network.isServer)
					DebugConsole.Log("SERVER: SENDING ROOM " + l_regRoom.room.name + " TO IP " + p_player.ipAddress);
				//CREATE ROOM WITH THE PLAYERS THAT IT HAS ON ITS PLAYERS ARRAY
				for (int j=0;j<Game.MAX_CLIENTS;j++)
				{
					if (l_room.players[j] != 0)
					{
						RegRoomData l_newRegRoom   = new RegRoomData();
						l_newRegRoom.room = l_room;
						l_newRegRoom.leavingUserId = l_room.players[j];
						l_newRegRoom.targetPlayer = p_player;
						if (Network.isServer)
							DebugConsole.Log("SERVER: UPDATING ROOM " + l_newRegRoom.room.name + " IN IP " + p_player.ipAddress + " | ID: " + l_newRegRoom.leavingUserId);
						EventManager.Dispatch(this, "JOIN_ROOM_ON_USER", "ROOM", l_newRegRoom);
					}
				}
			}
		}
		
		DebugConsole.Log("User connected with ip: " + p_player.ipAddress);
	}
	
	void OnPlayerDisconnected(NetworkPlayer p_player)
	{
		object [] allUserKeys  = new object[UsersControl.users.Count];
		UsersControl.users.Keys.CopyTo(allUserKeys, 0);
		
		for (int i=0;i<allUserKeys.Length;i++)
		{
			if (UsersControl.users.ContainsKey(allUserKeys[i]))
			{
				UserData l_user = (UserData)UsersControl.users[allUserKeys[i]];
				// Only the first user bound to this connection is handled; setting i and the break
				// both end the loop.
				if (l_user.netPlayer == p_player)
				{
					EventManager.Dispatch(this, "REMOVE_USER", "USER", l_user.userId);
					DebugConsole.Log("Removing user with id: " + l_user.userId);
                    // Only positive user ids have their session finished through DataManager.
                    if (l_user.userId > 0)
                        DataManager.FinishSession(l_user.userId, null);
					i = allUserKeys.Length;
					break;
				}
			}
		}
	
		DebugConsole.Log("User disconnected with ip: " + p_player.ipAddress);
	}
}
