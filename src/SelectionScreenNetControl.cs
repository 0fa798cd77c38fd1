/*
 * Runs the networked character-selection lobby. Start fills four slots with CPU defaults, then
 * does one of three things: registers the host in slot 0, has a client announce itself to the
 * server, or sets up one local player. Local UI events reach EventListener, which turns them into
 * RPCs. The RPC handlers re-dispatch them as "_NET" events, so each peer's selection screen
 * applies the same change. Joining is a handshake: the client sends PlayerReady, the server
 * replays known players and assigns a slot, and the newcomer broadcasts AddNewPlayer.
 * StartSelectionScreen opens the screen, and GoToGame copies the final choices into Game before
 * loading the match.
 */
using UnityEngine;
using System.Xml;

public class SelectionScreenNetControl : MonoBehaviour {

	//Player order vai pegar a ordem de conexão do ///VIA SERVIDOR
	public static int playerOrder = 0;
	public GameObject selectionScreen;
	/// <summary>
	/// Counts distinct users added to slots. The server starts at 1 for itself. Reaching
	/// Config.ROOM_CONNECTED_PLAYERS starts the selection screen.
	/// </summary>
	private int connectedPlayers = 0;
	/// <summary>
	/// Keeps a client from sending PlayerReady more than once, whether Start or Update sends it
	/// first.
	/// </summary>
	private bool isPlayerReady = false;
	/// <summary>
	/// Set by StartSelectionScreen. Once true, the wait overlay is hidden, the server's timeout
	/// stops acting, and AddNewPlayer ignores late arrivals.
	/// </summary>
	private bool started = false;
	
	//For client disconnection
	private Color fadeColor = Color.clear;
	public GUISkin skin;
	private bool showText = false;
	private string text = "";
	/// <summary>
	/// Seconds the server has waited since Start, compared with Config.maxWaitTime in Update.
	/// </summary>
	private float timeout;
	
	// Use this for initialization
	void Start () {	
		SOLVAZATracking.StartGame();
		Config.firstMatch = true;
		Time.timeScale = 1;
		timeout = 0;
		text = "";
		fadeColor = Color.clear;
		started = false;
		isPlayerReady = false;

		DataManager.Start();
			
			playerOrder = 0;
			// All four slots get CPU placeholders before any human is placed, so later lookups by
			// slot index 0 to 3 always find an object.
			Game.clients = new UserData[4];
			
			Game.selectedPlayers = new SelectedPlayer[4];
			SelectionScreenManager.playersSelect = new PlayerSelect[4];
			SelectionScreenManager.numberHumanPlayers = 0;
			for(int i = 0; i < 4; i++)
			{
				Game.clients[i] = new UserData();
				Game.clients[i].userNick = "CPU";
			}
						
			for (int i=0; i<4; i++) {
				Game.selectedPlayers[i] = new SelectedPlayer(true);
				
				SelectionScreenManager.playersSelect[i] = new PlayerSelect();
				SelectionScreenManager.playersSelect[i].playerType = PlayerType.IA;
				SelectionScreenManager.playersSelect[i].ID = 0;
				SelectionScreenManager.playersSelect[i].name = "CPU";
			}
			
			
			if (SelectionScreenManager.gameType == GameType.MULTIPLAYER) 
			{
				if (Network.isServer)
				{
					// The host counts itself as the first connected player and takes slot 0, since
					// playerOrder was just reset to 0.
					connectedPlayers = 1;
					
					Game.clients[playerOrder] = Game.user;
					Game.user.ip = Network.player.externalIP;
					Game.user.port = Network.player.port;
					Game.user.netPlayer = Network.player;
					Game.selectedPlayers[playerOrder].isIA = false;
					Game.selectedPlayers[playerOrder].character = Characters.MARLON;
					Game.client.slotId = playerOrder;
					
					PlayerSelect player = SelectionScreenManager.playersSelect[0];
					player.ID = Game.user.userId;
					player.name = Game.user.userNick;
					player.connectionType = ConnectionType.MODERATOR;
					player.playerType = PlayerType.HUMAN;
					SelectionScreenManager.numberHumanPlayers = 1;
					
					SelectionScreenManager.myPlayerSelect = player;
					// playerOrder becomes 1, so the first client whose PlayerReady reaches the
					// server is offered slot 1.
					playerOrder++;
					
					// With a room size of 1, the host starts at once instead of waiting for
					// clients.
					if(playerOrder >= Config.ROOM_CONNECTED_PLAYERS)
					{
						networkView.RPC("StartSelectionScreen", RPCMode.All, Network.player );
					}
				}
				else if(Network.isClient) 
				{
					// A client that is already connected announces itself here. Update covers a
					// client that is not yet connected when Start runs.
					isPlayerReady = true; //doubt
					networkView.RPC("PlayerReady", RPCMode.Server, Network.player);
					
				}
				
				EventManager.AddListener(EventListener);
				
				
			}
			else 
			{
				// Single player: builds a fresh local user and client with id 0, seats them in
				// slot 0 as moderator, and opens the screen with no server round trip.
				EventManager.AddListener(EventListener);
				
				Game.user = new UserData();
				Game.user.userNick = AllTexts.GetText("player");
				Game.user.userId = 0;
				
				Game.client = new Client();
				Game.client.nickname = AllTexts.GetText("player");
				Game.client.slotId = 0;
				Game.client.userId = 0;
				
				Game.clients[playerOrder] = Game.user;
				Game.user.ip = Network.player.externalIP;
				Game.user.port = Network.player.port;
				Game.selectedPlayers[0].isIA = false;
				Game.selectedPlayers[0].character = Characters.MARLON;
				Game.client.slotId = 0;
				
				PlayerSelect player = SelectionScreenManager.playersSelect[0];
				player.ID = Game.user.userId;
				player.name = Game.user.userNick;
				player.connectionType = ConnectionType.MODERATOR;
				player.playerType = PlayerType.HUMAN;
				SelectionScreenManager.numberHumanPlayers = 1;
				
				SelectionScreenManager.myPlayerSelect = player;
				Game.clients[0] = Game.user;
				// Called as a plain method, not an RPC, so no network connection is needed.
				StartSelectionScreen(Network.player);

				// Room size is fixed at 1 so the CHANGE_SCREEN and start checks pass with the
				// single local player.
				Config.ROOM_CONNECTED_PLAYERS = 1;
			}
	}
	
	void OnGUI() {
		GUI.skin = skin;
		if(!started) {
			// Waiting dots: one dot plus (int)(Time.time % 10) more, cycling from 1 to 10 every
			// ten seconds. For example, Time.time 23.4 adds 3 to give "....".
			string aux = ".";
			for(int i=0; i<(int)(Time.time % 10); ++i) {
				aux += ".";
			}
			
			// Fixed 749x397 box centred on screen. The label area sits 300 px right of and 198 px
			// below the centre.
			Rect r = new Rect((Screen.width - 749)/2.0f, (Screen.height - 397)/2.0f, 749, 397);
			GUI.Box(r, "",  GUI.skin.GetStyle("instructions"));
			
			Rect t_r = new Rect(Screen.width / 2.0f + 300, Screen.height / 2.0f + 198, 300, 100);
			GUILayout.BeginArea(t_r);
			GUILayout.Label(AllTexts.GetText("wait") + aux, GUI.skin.GetStyle("alertConnection"));
			GUILayout.EndArea();
		}
		
		//Cego de descool
		if(fadeColor != Color.clear) {
			// GUI.color is saved here and restored after drawing, so the fade tint reaches only
			// the overlay and its text.
			Color c = GUI.color;
			GUI.color = fadeColor;
			
			Rect rCego = new Rect(0, 0, Screen.width, Screen.height);
			GUI.Box(rCego, "",  GUI.skin.GetStyle("black"));
			
			// showText is switched on and off by the Timer.TimedAttrib calls in the disconnect
			// handlers.
			if(showText) {
				Rect rText = new Rect(Screen.width/2.0f - 100, Screen.height/2.0f - 100, 200, 200);
				GUI.Label(rText, text, GUI.skin.GetStyle("alertConnection"));
			}
			
			GUI.color = c;
			
		}
	}
	
	/// <summary>
	/// Routes local selection-screen events. Character checks, MOVE_CONTROL and START_GAME go
	/// through the server. The other events are broadcast with RPCMode.All, which includes the
	/// sender, so even the local screen changes only when the "_NET" echo arrives.
	/// </summary>
	public void EventListener(object sender, GlobalEvent ev) {		//name=string, param=object
		//networkView.RPC() //parametros: nome do método que queremo chamar, e quem deve executar (serv, todos os outros cliente)
		switch(ev.name) {
			case "MOVE_CONTROL":
				if(Network.isServer) { //O server executa direto; o cliente envia a RPC para o server, que repassa pra todos (inclusive pra si mesmo)
					MoveControlServer(Game.client.slotId);
				} else
				networkView.RPC("MoveControlServer", RPCMode.Server, Game.client.slotId);
				break;
			case "CHANGE_SCREEN":
				// && binds tighter than ||. The test reads: (enough players connected and this is
				// the server) or single player. In multiplayer, clients never broadcast screen
				// changes.
				if(connectedPlayers >= Config.ROOM_CONNECTED_PLAYERS && Network.isServer || SelectionScreenManager.gameType == GameType.SINGLEPLAYER) {
					ChangeScreenStruct changeScreen = (ChangeScreenStruct)ev.param;
					// The bool is sent as 0 or 1 and decoded in ChangeScreen with p_up == 1.
					int up = 0;
					if(changeScreen.up == true)
						up = 1;
					
					//Tive que passar string pois isso nao é bom de ser passado como parametro
					string screenName = changeScreen.nextScreen.GetType().ToString().ToLower();
					networkView.RPC("ChangeScreen", RPCMode.All, screenName, up);
				}
				
				break;
			case "CHANGE_CHARACTER":
				ChangeCharacterStruct changeCharacter = (ChangeCharacterStruct)ev.param;
				networkView.RPC("ChangeCharacterCursor", RPCMode.All, changeCharacter.selection, changeCharacter.slot);
				break;
			case "CAN_CHANGE_CHARACTER":
				CanChangeCharacter canChange = (CanChangeCharacter)ev.param;
				if(Network.isClient) {
					networkView.RPC("TrySetCharacter", RPCMode.Server, canChange.slot, canChange.selection, Network.player);
				} else {
					// The server checks its own request directly, passing its own Network.player
					// so TrySetCharacter can answer it locally.
					TrySetCharacter(canChange.slot, canChange.selection, Network.player);
				}
				break;
			case "CHANGE_CURSOR_QUADRA":
				// Both quadra events share one RPC. The second argument is 0 for a cursor move and
				// 1 for a confirmed choice; ChangeQuadra splits them back apart.
				networkView.RPC("ChangeQuadra", RPCMode.All, (int)ev.param, 0);
				break;
			case "CHANGE_QUADRA":
				networkView.RPC("ChangeQuadra", RPCMode.All, (int)ev.param, 1);
				break;
			case "START_GAME":
				// Only the server launches the match. A START_GAME raised on a client is ignored.
				if(Network.isServer) {
					networkView.RPC("GoToGame", RPCMode.All, Network.player);
				}
				break;
			case "CHANGE_UNIFORM":
					ChangeUniformHelper uniformChange = (ChangeUniformHelper)ev.param;
					// side is sent as 0 or 1 and decoded in ChangeUniform with p_side == 1.
					int _side= 0;
					if(uniformChange.side == true)
						_side = 1;						
							
					networkView.RPC ("ChangeUniform", RPCMode.All, uniformChange.slot, _side);
					break;
					
		}
	}
	
	[RPC]
	private void ChangeUniform(int p_slot, int p_side)
	{
		ChangeUniformHelper s = new ChangeUniformHelper();
		s.slot = p_slot;
		s.side = p_side == 1;
		//Disparando para a tela de selecao
		EventManager.Dispatch(this, "CHANGE_UNIFORM_NET", s);
	}
	
	[RPC]
	private void MoveControlServer(int p_control) {
		networkView.RPC("MoveControl", RPCMode.All, p_control);
	}
	
	[RPC]
	private void ChangeQuadra(int p_quadra, int p_set) {
		if(p_set == 0) {
			EventManager.Dispatch(this, "CHANGE_CURSOR_QUADRA_NET", p_quadra);
		}
		else {
			EventManager.Dispatch(this, "CHANGE_QUADRA_NET", p_quadra);
		}
	}
	
	///// RPCs
	[RPC]
	private void ChangeCharacterCursor(int p_selection, int p_slot) {
		ChangeCharacterStruct s = new ChangeCharacterStruct();
		s.motion = false;
		s.selection = p_selection;
		s.slot = p_slot;
		EventManager.Dispatch(this, "CHANGE_CHARACTER_NET", s);
	}
	
	[RPC]
	private void MoveControl(int p_control) {
		EventManager.Dispatch(this, "MOVE_CONTROL_NET", p_control);
	}
	
	[RPC]
	private void ChangeScreen(string p_screen,int p_up) {
		// Only the up flag and the screen name string are filled in; nextScreen is left unset for
		// the receiver to resolve.
		ChangeScreenStruct s = new ChangeScreenStruct();		
		
		s.up = p_up == 1;
		
		s.strNextScreen = p_screen;
		EventManager.Dispatch(this, "CHANGE_SCREEN_NET", s);
		
	}
	
	
	
	// Update is called once per frame
	void Update () {	
		SOLVAZATracking.UpdateGame();
		// Sends PlayerReady on the first frame this peer is a client, if Start has not already
		// done so.
		if(!isPlayerReady && Network.isClient) { //doubt
			isPlayerReady = true;
			networkView.RPC("PlayerReady",RPCMode.Server, Network.player);
			
		}
		
		Timer.Update();
		
		// If the server waits past Config.maxWaitTime without starting, it shrinks the room to the
		// players present, tells the others, and starts. For example, with 3 connected the room
		// size becomes 3.
		if(Network.isServer) {
			timeout += Time.deltaTime;
			if(timeout > Config.maxWaitTime && !started) {
				Config.ROOM_CONNECTED_PLAYERS = connectedPlayers;
				// Sent to Others because the server has already set its own value on the line
				// above.
				networkView.RPC("ChangeConnectedUsers", RPCMode.Others, Config.ROOM_CONNECTED_PLAYERS);
				networkView.RPC("StartSelectionScreen", RPCMode.All, Network.player );
			}
		}
	}
	
	[RPC]
	private void ChangeConnectedUsers(int p_connectedNew) {
		Config.ROOM_CONNECTED_PLAYERS = p_connectedNew;
	}
	
	void LateUpdate() {
			// Runs after every Update of the frame.
			DataManager.Update();
	}
	
	[RPC]
	private void GoToGame(NetworkPlayer p_player) { //como só serve pra trocar de ser em contexto de rede, vai ser sempre o gameType = multiplayer
		// A field-by-field snapshot of all four users is taken first. Reseating Game.clients below
		// then reads the pre-reorder data, even when one user moves into a slot another user left.
		UserData[] clientsAux = new UserData[4];
		
		
		for(int i = 0 ; i < 4 ; i++)
		{
			clientsAux[i] = new UserData();
			clientsAux[i].controlRoom = Game.clients[i].controlRoom;
			clientsAux[i].gamesPlayed = Game.clients[i].gamesPlayed;
			clientsAux[i].inRoom = Game.clients[i].inRoom;
			clientsAux[i].ip = Game.clients[i].ip;
			clientsAux[i].lastPing = Game.clients[i].lastPing;
			clientsAux[i].medals = Game.clients[i].medals;
			clientsAux[i].netPlayer = Game.clients[i].netPlayer;
			clientsAux[i].ping = Game.clients[i].ping;
			clientsAux[i].pingAcc = Game.clients[i].pingAcc;
			clientsAux[i].pingEnabled = Game.clients[i].pingEnabled;
			clientsAux[i].pingFailed = Game.clients[i].pingFailed;
			clientsAux[i].pingsDone = Game.clients[i].pingsDone;
			clientsAux[i].port = Game.clients[i].port;
			clientsAux[i].ready = Game.clients[i].ready;
			clientsAux[i].roomName = Game.clients[i].roomName;
			clientsAux[i].type = Game.clients[i].type;
			clientsAux[i].userEmail = Game.clients[i].userEmail;
			clientsAux[i].userId = Game.clients[i].userId;
			clientsAux[i].userNick = Game.clients[i].userNick;
			clientsAux[i].victoryCount = Game.clients[i].victoryCount;
			clientsAux[i].waitForPingTest = Game.clients[i].waitForPingTest;
			clientsAux[i].rankingPosition = Game.clients[i].rankingPosition;
		}
		//Vai ser sempre em modo multi, colocando no grupo de jogadores selecionados
		if (SelectionScreenManager.gameType == GameType.MULTIPLAYER) 
		{
			for (int i=0; i<4; ++i) 
			{
				// Human or CPU is decided by the slot's displayed name text being "CPU".
				Game.selectedPlayers[i].isIA = SelectionScreenManager.characterSlots[i].nameUsuario.text == "CPU";
				if(!Game.selectedPlayers[i].isIA) 
				{
					// The local client's slot is found by matching ids, so slotId follows wherever
					// this user ends up.
					if(SelectionScreenManager.characterSlots[i].myPlayerSelect.ID == Game.client.userId) 
					{
						Game.client.slotId = i;
					}
					// Seats the snapshot with the same userId in slot i. If none matches, the slot
					// keeps its previous entry.
					for(int j = 0; j < 4; j++)
					{
						if(SelectionScreenManager.characterSlots[i].myPlayerSelect.ID == clientsAux[j].userId)
							Game.clients[i] = clientsAux[j];
					}
				}
				else
				{
					// CPU slots keep their existing UserData object, but with id 0 and nick "CPU".
					Game.clients[i].userId = 0;
					Game.clients[i].userNick = "CPU";
				}
				
				if (i == 0)
					Game.selectedPlayers[i].character = Characters.MARLON;
				else if (i == 1)
					Game.selectedPlayers[i].character = Characters.MURILO;
				else if (i == 2)
					Game.selectedPlayers[i].character = Characters.SERGINHO;
				else if (i == 3)
					Game.selectedPlayers[i].character = Characters.EDER;	
				
				// The slot's chosen character and uniform, stored as ints, are cast to the enums
				// and overwrite the defaults set just above.
				Game.selectedPlayers[i].character = (Characters)SelectionScreenManager.characterSlots[i].characterChoosed;
				Game.selectedPlayers[i].uniform = (Uniforms)SelectionScreenManager.characterSlots[i].uniform;
			}				
		}
		else 
		{
			
			for (int i=0; i<4; ++i) 
			{
				if (i == 0)
					Game.selectedPlayers[i].character = Characters.MARLON;
				else if (i == 1)
					Game.selectedPlayers[i].character = Characters.MURILO;
				else if (i == 2)
					Game.selectedPlayers[i].character = Characters.SERGINHO;
				else if (i == 3)
					Game.selectedPlayers[i].character = Characters.EDER;	
				
				Game.selectedPlayers[i].character = (Characters)SelectionScreenManager.characterSlots[i].characterChoosed;
				Game.selectedPlayers[i].uniform = (Uniforms)SelectionScreenManager.characterSlots[i].uniform;
			}
		}
		
		LoadManager.LoadLevel("04_game");
	}
	
	[RPC]
	private void PlayerReady(NetworkPlayer p_player) {
		for(int i = 0; i < playerOrder; i++) {
			if(Game.clients[i] != null) {
				// Addressed only to the newcomer, so existing peers do not re-add known players.
				networkView.RPC("AddNewPlayer", p_player, Game.clients[i].userId, Game.clients[i].type, i, Game.clients[i].ip, Game.clients[i].port, Game.clients[i].netPlayer);
			}
		}
		//nao esta conectado aos outros peers
		networkView.RPC("RequestPlayerRegistration", p_player, playerOrder, Network.player);
		playerOrder++;
	}
	
	[RPC]
	private void AddNewPlayer(int p_userId, int p_type, int p_slot, string p_ip, int p_port, NetworkPlayer p_caller) { //server e cliente fazem isso
		// Slot indexes outside any of the three arrays are dropped.
		if(p_slot < 0 || p_slot >= Game.selectedPlayers.Length || p_slot >= SelectionScreenManager.playersSelect.Length || p_slot >= Game.clients.Length) {
			return;
		}
		if(!started) {
			//Then he must add that player as CLIENT player
			//Check if a user has been added twice (libconnect bug)
			bool alreadyAdded = false;
			// Looks for the same userId in all four slots. A repeat neither counts as a connection
			// nor overwrites the slot.
			for(int i = 0; i < 4; i++)
			{
				if(Game.clients[i] != null && Game.clients[i].userId == p_userId)
				{
					alreadyAdded = true;
				}
			}
			if(alreadyAdded == false)
			{
				connectedPlayers++;
				// User id 185 with Config.SPECTATOR set stays marked as AI, becomes ESPECTADOR and
				// is left out of numberHumanPlayers, but still counts in connectedPlayers.
				if(!(p_userId == 185 && Config.SPECTATOR)) {
					Game.selectedPlayers[p_slot].isIA = false; 
				}
				
				//Marlon default
				Game.selectedPlayers[p_slot].character = Characters.MARLON;
				
				PlayerSelect player = SelectionScreenManager.playersSelect[p_slot];
				player.ID = p_userId;
	
				if(p_slot == 0) //the host registers itself in slot 0 (Start) and moderates
	            {
	                    player.connectionType = ConnectionType.MODERATOR;
	            }
	            else
	            {
	                    player.connectionType = ConnectionType.CLIENT;
	            }
				
				
				
				player.playerType = PlayerType.HUMAN;
				if(p_userId == 185 && Config.SPECTATOR) 
				{
					player.playerType = PlayerType.ESPECTADOR;
				}
				else 
				{
					SelectionScreenManager.numberHumanPlayers++;
				}
				
				// When the added player is this peer, its slot and PlayerSelect become the local
				// ones.
				if(p_userId == Game.client.userId) 
				{
					Game.client.slotId = p_slot;
					SelectionScreenManager.myPlayerSelect = player;
				}
				
				UserData user = new UserData();
				user.netPlayer = p_caller;
				user.userId = p_userId;
				user.type = p_type;
				user.ip = p_ip;
				user.port = p_port;
				user.userNick = AllTexts.GetText("player");
				
				// Non-guests get a placeholder nick and are marked ready only when the
				// asynchronous GetProfile callback succeeds. Guests are named "visitor" text plus
				// the absolute id, e.g. id -42 gives suffix 42, and are ready at once.
				if(user.type != (int)ClientType.GUEST) { //doubt
					Game.clients[p_slot] = user;
					DataManager.GetProfile(user.userId, GetProfile);
				} 
				else 
				{
					user.userNick = AllTexts.GetText("visitor")+Mathf.Abs(p_userId);
					player.name = user.userNick;
					Game.clients[p_slot] = user;
					
					user.ready = true;
				}
			}
			
			// Only the server decides to start, once enough distinct players are in.
			if(connectedPlayers >= Config.ROOM_CONNECTED_PLAYERS && Network.isServer) {
				networkView.RPC("StartSelectionScreen", RPCMode.All, Network.player );
			}
		}
	}
	
	[RPC]
	private void CantChooseCharacter(int p_lixo) {
		EventManager.Dispatch(this, "CANT_CHANGE_CHARACTER_NET");
	}
	
	[RPC]
	private void TrySetCharacter(int p_slot, int p_character, NetworkPlayer p_player) {
		bool canSetChar = true;
		
		if(p_slot < 2) {
			for(int i=0; i<2; ++i) {
				if(SelectionScreenManager.characterSlots[i].isReady && SelectionScreenManager.characterSlots[i].characterChoosed == p_character) {
					canSetChar = false;
				}
			}
		} else {
			for(int i=2; i<4; ++i) {
				if(SelectionScreenManager.characterSlots[i].isReady && SelectionScreenManager.characterSlots[i].characterChoosed == p_character) {
					canSetChar = false;
				}
			}
		}
		
		if(canSetChar) {
			networkView.RPC("SetCharacter", RPCMode.All, p_slot, p_character);
		} else {
			// The refusal reaches only the requester. When the requester is the server itself, the
			// handler is called directly.
			if(Network.player == p_player) {
				CantChooseCharacter(0);
			} else {
				networkView.RPC("CantChooseCharacter", p_player, 0);
			}
		}
	}
	
	[RPC]
	private void SetCharacter(int p_slot, int p_character) {
		CanChangeCharacter s = new CanChangeCharacter();
		s.selection = p_character;
		s.slot = p_slot;
		
		EventManager.Dispatch(this, "CAN_CHANGE_CHARACTER_NET", s);
	}
	
	[RPC]
	private void RequestPlayerRegistration(int p_slot, NetworkPlayer p_player) {
		networkView.RPC("AddNewPlayer", RPCMode.All, Game.client.userId, (int)Game.client.type, p_slot, Network.player.externalIP, Network.player.port, Network.player);
	}
	
	[RPC]
	private void StartSelectionScreen(NetworkPlayer p_player) { //iniciar selection screen = chamar selectionscreenmanager
		started = true;
		selectionScreen.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Callback for DataManager.GetProfile. It parses only when there is no error text and the data
	/// is non-empty, after turning escaped &amp;lt;/&amp;gt; back into tags. The status must parse
	/// as 0, userid must parse and match a seated user, and nickname and email must be present;
	/// then stats are copied and the user is marked ready. found first flags a parse failure, then
	/// whether the id matched.
	/// </summary>
	public void GetProfile(string p_error, string p_data)
    {
        bool found = false;
        //if there were no errors, parse the xml response
        if (p_error==null || p_error=="")
        {
            if (p_data.Length>0)
            {
                //Load data in XML
                XmlDocument xml = new XmlDocument();
                // With no resolver, references to external resources such as DTDs are not fetched
                // while loading.
                xml.XmlResolver = null;
                xml.LoadXml(p_data.Replace("&lt;", "<").Replace("&gt;", ">"));

                string nickname = "";
                string email = "";

                int userId = -1;
                // Stays at this non-zero value when the status text does not parse, so no profile
                // is applied.
                int statusCode = -4;

                XmlNode node;

                // The node list indexer gives null for a missing tag, which the null checks below
                // handle.
                node = xml.GetElementsByTagName("status")[0];

                if (node != null)
                {
                    try { statusCode = int.Parse(node.InnerText); }
                    catch (System.Exception ex)
                    {
                        WebDebugger.Log("UsersControl.UpdateProfile(): Exception: " + ex.ToString());
                        found = true;
                    }

                    if (statusCode == 0 && !found)
                    {
                        node = null;
                        node = xml.GetElementsByTagName("userid")[0];

                        if (node != null)
                        {
                            try { userId = int.Parse(node.InnerText); }
                            catch (System.Exception ex)
                            {
                                WebDebugger.Log("UsersControl.UpdateProfile(): Exception: " + ex.ToString());
                                found = true;
                            }
                            if (!found)
                            {
                                found = false;
                                for(int i = 0; i < 4; i++)
                                {
									if (Game.clients[i] != null && Game.clients[i].userId == userId ) {
										found = true;
									}
								}
                                    
                                if (found)
                                {
                                    node = null;
                                    node = xml.GetElementsByTagName("nickname")[0];
                                    if (node != null)
                                    {
                                        nickname = node.InnerText;
                                        node = null;
                                        node = xml.GetElementsByTagName("email")[0];
                                        if (node != null)
                                        {
                                            email = node.InnerText;

                                            UserData _user = null;
                                            // Every slot holding this userId gets the nickname.
                                            // The UserData in the last matching slot is the one
                                            // updated below.
                                            for(int i = 0; i < 4; i++)
                                            {
												if (Game.clients[i] != null && Game.clients[i].userId == userId )
												{
													_user = Game.clients[i];
													SelectionScreenManager.playersSelect[i].name = nickname;
												}
											}
                                            _user.medals = int.Parse(xml.GetElementsByTagName("points")[0].InnerText);
                                            _user.victoryCount = int.Parse(xml.GetElementsByTagName("wins")[0].InnerText);
                                            _user.gamesPlayed = int.Parse(xml.GetElementsByTagName("games")[0].InnerText);
											_user.rankingPosition = int.Parse(xml.GetElementsByTagName("position")[0].InnerText);
                                            _user.userNick = nickname;
                                            _user.userEmail = email;
                                            _user.ready = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if(!found)
                    {
                        WebDebugger.Log("UsersControl.UpdateProfile(): StatusCode: " + statusCode.ToString());
                    }
                }
            }
        }
    }
		
	/// <summary>
	/// Server-side callback. Remaining clients are told a player left, and after 4 the server
	/// reloads the lobby through GoToStart.
	/// </summary>
	void OnPlayerDisconnected(NetworkPlayer player){
		networkView.RPC("PlayerDisconnected", RPCMode.Others, 0);
		Timer.TimedFunction( 4F, this, "GoToStart", new object[0]);
	}
	
	/// <summary>
	/// Client-side callback when the server link drops. It fades in a grey tint, then black, shows
	/// the message from 1 to 5, and returns to the main menu at 6.
	/// </summary>
	void OnDisconnectedFromServer(NetworkDisconnection mode){
		text = AllTexts.GetText("connectionErrorInGame") + Config.GAME_NAME;
		Tween.Add(this, "fadeColor", new Color(.5F,.5F,.5F,0.2F), 1, Transition.Linear);
		Tween.Add(this, "fadeColor", Color.black, 1, 5, Transition.Linear);
		
		Timer.TimedAttrib(1, this, "showText", true);
		Timer.TimedAttrib(5, this, "showText", false);
		Timer.TimedFunction( 6F, this, "GoToMain", new object[0]);
	}
	
	[RPC]
	void PlayerDisconnected(int p_garbage) {
		text = AllTexts.GetText("playerDisconnected") + Config.GAME_NAME;
		Tween.Add(this, "fadeColor", new Color(.5F,.5F,.5F,0.2F), 1, Transition.Linear);
		Tween.Add(this, "fadeColor", Color.black, 1, 5, Transition.Linear);
		
		Timer.TimedAttrib(1, this, "showText", true);
		Timer.TimedAttrib(5, this, "showText", false);
		Timer.TimedFunction( 6F, this, "GoToStart", new object[0]);
	}
	
	void GoToMain(){
		Config.reconnectToLobby = true; //server e client compartilham da mesma aplicação, dps de server automaticamente o de cima e tenta usar o SO pra conectar no próprio lobby
		LoadManager.LoadLevel("02_main_menu");
	}
	
	void GoToStart() {
		// The room waits for one fewer player after the reload; for example, 4 becomes 3. The
		// reload runs Start again and resets all slots.
		Config.ROOM_CONNECTED_PLAYERS--;
		LoadManager.LoadLevel("03_selection_screen");
	}
}
