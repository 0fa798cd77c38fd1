/*
 * Steps lobby-server startup by LobbyServer.state each time Update is called. In the invalid state
 * it shows a label. While testing, it reports the NAT test result and dispatches VALID_SERVER or
 * INVALID_SERVER. When disconnected, it builds ServerData from Config and dispatches
 * TRY_TO_CONNECT. Show and Hide return 0 and RealUpdate is empty, so this screen takes no
 * transition time.
 */
using UnityEngine;

public class ServerScreen : IScreen
{
	
	public ServerScreen()
	{
	}
	
	void Start ()
	{
	}
	
	public void RealUpdate (float p_deltaTime)
	{
	}
	
	/// <summary>
	/// The new modifier hides any inherited Update; only callers that hold a ServerScreen reference
	/// reach this one.
	/// </summary>
	public new void Update()
	{
		switch (LobbyServer.state)
		{
		case ServerStates.INVALID:
			
			GUI.Label (new Rect (10, 10, 800, 20), "This machine cannot be a server: " + LobbyServer.natCapable);
			
			break;
			
		case ServerStates.TESTING:
			
			if (LobbyServer.natCapable == ConnectionTesterStatus.Error)
			{
				GUILayout.Label("Problem determining NAT capabilities");					
			}
			else if (LobbyServer.natCapable == ConnectionTesterStatus.Undetermined)
			{
				GUILayout.Label("Undetermined NAT capabilities");					
			}
			else if (LobbyServer.natCapable == ConnectionTesterStatus.PrivateIPNoNATPunchthrough)
			{
				GUILayout.Label("Cannot do NAT punchthrough, filtering NAT enabled hosts for client connections, impossible to run a server.");
			}
			else if (LobbyServer.natCapable == ConnectionTesterStatus.PrivateIPHasNATPunchThrough)
			{
				if (LobbyServer.doneProbingPublicIP)
				{
					GUILayout.Label("Non-connectable public IP address, NAT punchthrough can circumvent the firewall.");
				}
				else
				{
					GUILayout.Label("NAT punchthrough capable. Enabling NAT punchthrough functionality.");
				}
			}
			else if (LobbyServer.natCapable == ConnectionTesterStatus.PublicIPIsConnectable)
			{
				GUILayout.Label("Directly connectable public IP address.");
			}
			else if (LobbyServer.natCapable == ConnectionTesterStatus.PublicIPPortBlocked)
			{
				GUILayout.Label("Non-connectble public IP address, running a server is impossible.");
			}
			else if (LobbyServer.natCapable == ConnectionTesterStatus.PublicIPNoServerStarted)
			{
				GUILayout.Label("Public IP address but server not initialized, it must be started to check server accessibility.");
			}
			
			// Once the NAT result is determined, an event goes out on every call while the state
			// stays TESTING. Error, a private IP without punchthrough and a blocked public port
			// count as invalid; every other result counts as valid.
			if (LobbyServer.natCapable != ConnectionTesterStatus.Undetermined)
			{
				switch (LobbyServer.natCapable)
				{
				case ConnectionTesterStatus.Error:
				case ConnectionTesterStatus.PrivateIPNoNATPunchthrough:
				case ConnectionTesterStatus.PublicIPPortBlocked:
					EventManager.Dispatch( this, "INVALID_SERVER" );
					break;
					
				default:
					EventManager.Dispatch( this, "VALID_SERVER" );
					break;
				}
			}
			
			break;
			
		case ServerStates.DISCONNECTED:
			int maxUsers = Config.LobbyMaxUsers;
			int port = Config.LobbyPort;
			
			// A zero max-user count or port skips setup. Nothing here changes the state, so a
			// valid config dispatches TRY_TO_CONNECT on each call until LobbyServer.state leaves
			// DISCONNECTED.
			if (maxUsers != 0 && port != 0)
			{
				ServerData serverData = new ServerData ();
				serverData.gameType = "SOLVAZA2";
				serverData.gameName = Config.LobbyName;
				serverData.gamePassword = Config.LobbyPassword;
				serverData.maxPlayers = maxUsers;
				serverData.maxSpectators = 0;
				serverData.port = port;
				
				// GAME_NAME is set before the dispatch but ROOM_TYPE only after it, so a listener
				// running during the dispatch sees the new name and the previous room type.
				Config.GAME_NAME = Config.LobbyName;
				
				EventManager.Dispatch( this, "TRY_TO_CONNECT", serverData );
				Config.ROOM_TYPE = "SOLVAZA2 Room - " + Config.GAME_NAME;
			}
			break;
			
		case ServerStates.INITIALIZING:
			break;
			
		case ServerStates.RUNNING:
			break;
		}
	}
	
	#region implemented abstract members of IScreen
	
	public float Hide (float p_delay)
	{
		return 0;
	}
	
	public float Show (float p_delay)
	{
		return 0;
	}
	#endregion
}
