/*
 * Runs the multiplayer lobby screen: a chat panel, an online-player list and a room list, with one
 * popup at a time chosen by the state field. RealUpdate does the per-tick work: it turns the
 * one-off welcome download into chat messages, counts down the start delay, and then pings users
 * and polls running rooms. Update issues the immediate-mode GUI calls and draws nothing until that
 * delay has run out. User actions leave as EventManager dispatches on the ROOM and CHAT channels.
 * Replies come back through the three listeners registered in Initialize, which set state or
 * scroll flags that the next Update reads.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class LobbyMenu : IScreen
{
	/// <summary>
	/// Points the fetched profile reports as lost. DisconnectionChecker sets it, the disconnection
	/// alert shows it, and it is zeroed when that alert is dismissed or a new check starts.
	/// </summary>
	private int lostPoints = 0;
	
    /// <summary>
    /// Selects the popup that Update draws over the lobby panels. IDLE, CONTACTING_SERVER and any
    /// value without a case in Update's switch draw no popup.
    /// </summary>
    private enum LobbyStates
    {
        IDLE,
        CREATING_ROOM,
        INVALID_ROOM_DATA,
        ROOM_EXISTS,
        ROOM_FULL,
        ROOM_ENTER_PASSWORD,
        ROOM_INVALID_PASSWORD,
        ROOM_CREATED,
        INVITE_SENDED,
        INVITE_RECEIVED,
		ROOM_CLOSED,
		KICKED,
		CONTACTING_SERVER,
		NEED_MORE_PLAYERS
    }
	
	/// <summary>
	/// Written by the listeners and the Draw methods, and named by the string "state" in every
	/// Timer.TimedAttrib call here, so renaming the field means updating those strings too.
	/// </summary>
	private LobbyStates state;

    //Defines a minimum time to user double click for enter in a room
    private float doubleClickDelay = 0.8f;
	
	/// <summary>
	/// When set, Update applies this skin as GUI.skin on each pass. DrawPlayers and DrawRooms also
	/// read row highlight styles straight from it instead of from GUI.skin.
	/// </summary>
	private GUISkin lobbySkin;
	/// <summary>
	/// Contents of the chat input field, capped at 200 characters by DrawChat, and reset to empty
	/// after a message is dispatched.
	/// </summary>
	private string chatMessage;
	/// <summary>
	/// Chat scroll position; ChatListener sets its y to infinity so the next pass shows the newest
	/// line.
	/// </summary>
	private Vector2 chatScroll;
	/// <summary>
	/// Player list scroll position; DrawPlayers resets it to zero when updateUserScroll is raised.
	/// </summary>
	private Vector2 userScroll;
	private Vector2 roomScroll;
	/// <summary>
	/// Running y of the next player row inside the scroll view, stepped by 22; the in-room view of
	/// DrawRooms reuses it as an absolute screen y.
	/// </summary>
	private float usersPosY;
	/// <summary>
	/// Running y of the next room row inside the room scroll view, stepped by 32 across both room
	/// tables.
	/// </summary>
	private float roomPosY;
	/// <summary>
	/// Local user's entry from UsersControl.users, or null; refreshed at the start of DrawRooms,
	/// which Update calls after DrawPlayers, so DrawPlayers reads the value from the previous pass.
	/// </summary>
	private UserData myUser;
	/// <summary>
	/// Name of the highlighted room, with "" meaning none; static, so every LobbyMenu instance
	/// shares one selection.
	/// </summary>
	public static string selectedRoom;
	/// <summary>
	/// userId of the highlighted player, with 0 meaning none; static like selectedRoom.
	/// </summary>
	public static int selectedUser;
	private ConnectionTesterStatus natCapable;
    /// <summary>
    /// Raised by UserListener on UPDATE_USER_LIST and consumed by DrawPlayers, which then scrolls
    /// the list back to the top.
    /// </summary>
    private bool updateUserScroll;
	/// <summary>
	/// Room name shown by the kicked, room-closed and invite-sent popups; set from event parameters
	/// or from the owner's own room.
	/// </summary>
	public static string lastRoomIn;
	/// <summary>
	/// Height of the chat content measured on the previous pass, used as the scroll view's content
	/// height before this pass re-measures it.
	/// </summary>
	private float previousChatTop;
	/// <summary>
	/// Create-room form values kept as strings because they back text fields; roomMaxPlayers
	/// defaults to "4" and roomMaxSpectators is forced to "0" on each form pass.
	/// </summary>
	private string roomPassword;
	private string roomName;
	private string roomMaxPlayers;
	private string roomMaxSpectators;
	/// <summary>
	/// Time.time of the last row click, compared with doubleClickDelay to detect a double click on
	/// an already selected row.
	/// </summary>
	private float lastClick;
	private string invitedPlayer;
	/// <summary>
	/// Screen centre, recomputed in Update from the current screen size before the safe frame is
	/// laid out.
	/// </summary>
	private int hCenter;
	private int vCenter;
	
	//Retangle do Frame seguro
	private Rect safeFrameRect;
    /// <summary>
    /// False until the start delay runs out; while false, Update draws nothing and RealUpdate
    /// neither pings nor polls rooms.
    /// </summary>
    private bool started;
    /// <summary>
    /// Seconds still to wait before the lobby starts, reduced by RealUpdate's delta time.
    /// </summary>
    private float delay;
    /// <summary>
    /// Checkbox state of the create-room form; unchecking it also clears roomPassword.
    /// </summary>
    private bool roomHasPassword;
    /// <summary>
    /// Room from the last INVITE_RECEIVED event; on accept it is replaced by the live entry in
    /// RoomControl.rooms with the same name.
    /// </summary>
    private RoomData roomInvited;
	/// <summary>
	/// While true, Update draws the lost-points alert over everything else.
	/// </summary>
	private bool hasDisconnected = false;
	
	/// <summary>
	/// Pending welcome download, or null when none was started or it has already been consumed by
	/// RealUpdate.
	/// </summary>
	private WWW welcome;
	
	/// <summary>
	/// Leaves lobbySkin null and delay at 0, so Initialize marks the lobby as started at once.
	/// </summary>
	public LobbyMenu()
    {
        Initialize();
    }

    /// <summary>
    /// A positive p_delay holds back drawing and pinging until RealUpdate has counted that many
    /// seconds down.
    /// </summary>
    public LobbyMenu(GUISkin p_LobbySkin, float p_delay)
    {
        lobbySkin = p_LobbySkin;
        delay = p_delay;

        Initialize();
    }
	
	/// <summary>
	/// Clears any earlier alert and requests the profile only for a positive client userId; the
	/// result arrives asynchronously in DisconnectionChecker.
	/// </summary>
	private void CheckForDisconnection()
    {
		hasDisconnected = false;
		lostPoints = 0;
		if(Game.client.userId > 0)
        {
			DataManager.GetProfile(Game.client.userId, DisconnectionChecker);
		}
	}
	
	/// <summary>
	/// Profile callback; it acts only when p_error is empty and there is data, otherwise the alert
	/// stays off.
	/// </summary>
	private void DisconnectionChecker(string p_error, string p_data)
    {
		if(p_error == "" && p_data.Length > 0)
        {
			// The payload carries the inner XML escaped as &lt; and &gt;, so both are restored
			// before parsing.
			XML root = new XML(p_data.Replace("&lt;", "<").Replace("&gt;", ">"));
			
			if(root != null)
            {
				// Reads the lost value at root, then string, then lost; a missing node leaves
				// lostPoints at 0.
				XML profile = root["string"]["lost"];
				if(profile != null)
                {
					try
                    {
						// int.Parse throws on non-numeric text; the catch below logs it and leaves
						// hasDisconnected false. With a value of 15, the alert reads youLose, 15,
						// losePoints.
						lostPoints = int.Parse(profile[0].Text);
						if(lostPoints > 0)
                        {
							hasDisconnected = true;
							// Reports the same lost amount through DataManager, passing true and
							// no callback, as soon as it is read.
							DataManager.LostPoints(Game.user.userId, lostPoints, true, null);
						}
					}
                    catch(Exception e)
                    {
						WebDebugger.Log("Error checking lost points: "+e.Message);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Centred on the whole screen rather than on the safe frame. On a 1280x720 screen the 320x68
	/// window sits at x 480, y 326.
	/// </summary>
	private void DrawDisconnectionAlert()
    {
		Rect backgroundRect = new Rect(0f,0f,Screen.width,Screen.height);
		Vector2 topCenter = new Vector2(backgroundRect.x + 0.5f * backgroundRect.width,backgroundRect.y+0.5f * backgroundRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		// The shadow box reaches 25 pixels above the window and the text area starts 20 above it,
		// so the visible frame is taller than windowRect.
		Rect windowShadow = new Rect(windowRect.x,windowRect.y - 25,windowRect.width,windowRect.height+25);
		GUI.Box(windowShadow,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y - 20, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.BeginVertical();    
		GUILayout.Label(AllTexts.GetText ("youLose")+" "+lostPoints.ToString()+" "+AllTexts.GetText ("losePoints"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndVertical();
		GUILayout.EndArea();

		// Horizontally centred: x plus (320 − 85) / 2, that is 117.5, and 38 pixels below the
		// window top.
		Rect okButtonRect = new Rect((windowRect.x+(windowRect.width - 85)*0.5f),windowRect.y+(windowRect.height - 30),85,20);
		if(GUI.Button (okButtonRect,AllTexts.GetText ("ok")))
        {
			// Dismissing clears both values, so the alert is gone from the next pass.
			hasDisconnected = false;
			lostPoints = 0;
		}
	}
	
	private void GetWelcomeMessage()
    {
		// Config.receivedWelcome is set only after a successful parse in RealUpdate, so a failed
		// or markerless download is retried by the next LobbyMenu created.
		if(!Config.receivedWelcome)
			welcome = new WWW("http://news.example/"+Config.LANGUAGE.ToString().ToLower());
	}
	
	/// <summary>
	/// Starts the profile check and the welcome download before resetting fields, and registers the
	/// listeners last.
	/// </summary>
	private void Initialize()
    {
		CheckForDisconnection();
		
		GetWelcomeMessage();
		
		lastRoomIn = "";
		previousChatTop = 0;
		// Negative infinity makes Time.time minus lastClick infinite, so the first click can never
		// count as a double click.
		lastClick = Mathf.NegativeInfinity;
		
		// A zero or negative delay skips the countdown in RealUpdate.
		if(delay<=0)
			started = true;
		else
			started = false;
		
		selectedUser=0;
		updateUserScroll=false;
		chatMessage = "";
		myUser = null;
		chatScroll = new Vector2(0,0);
		userScroll = new Vector2(0,0);
		roomScroll = new Vector2(0,0);
		usersPosY=0;
		selectedRoom="";
		state = LobbyStates.IDLE;
		safeFrameRect = new Rect();
		
		// Events dispatched on the ROOM, USER and CHAT channels reach these handlers, which then
		// drive the state used by Update.
		EventManager.AddListener(RoomListener, "ROOM");
        EventManager.AddListener(UserListener, "USER");
        EventManager.AddListener(ChatListener, "CHAT");
	}
	
	/*
        Eventos do RoomControl
    */
    private void RoomListener(object p_sender, GlobalEvent p_evt)
    {
        UserData localUser;

        // Handles ROOM-channel events by changing state; most cases let Timer bring the popup back
        // to IDLE or to the form after 4.
        switch (p_evt.name)
        {
			// lastRoomIn receives the event parameter as text so DrawRoomClosed can name the room.
			case "ROOM_DESTROYED":
				state = LobbyStates.ROOM_CLOSED;
                lastRoomIn = p_evt.param.ToString ();
                Timer.TimedAttrib(4, this, "state", LobbyStates.IDLE);
				break;
			case "INVITE_RECEIVED":
                // Replaces any earlier invitation and overrides whatever popup is open, including
                // a half-filled create form.
                roomInvited = (RoomData)p_evt.param;
                state = LobbyStates.INVITE_RECEIVED;
				break;
			case "KICKED_FROM_ROOM":
				// Clears the room flags on the shared UserData of the local user, so DrawRooms
				// switches back to the room list on its next pass.
				if(UsersControl.users.ContainsKey(Game.client.userId))
                {
                	localUser = (UserData)UsersControl.users[Game.client.userId];
                	localUser.inRoom = false;					
                    localUser.controlRoom = false;
                	localUser.roomName = "";
					selectedRoom = "";
                }else{
                    selectedRoom = "";
                }

                // The event parameter names the room the user was removed from, for DrawKicked.
                lastRoomIn = p_evt.param.ToString ();
                state = LobbyStates.KICKED;
                Timer.TimedAttrib(4, this, "state", LobbyStates.IDLE);
				break;
            case "CAN_CREATE_ROOM":
                // Timer.Clear drops any pending state change first, so an older reset cannot close
                // the success popup early.
                state = LobbyStates.ROOM_CREATED;                
                Timer.Clear();
                Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.IDLE);
                break;
            case "CANT_CREATE_ROOM":
                // Resets the form to its defaults and returns to it after 4, so the user can try
                // another name.
                state = LobbyStates.ROOM_EXISTS;
                roomMaxSpectators = "0";
                roomMaxPlayers = "4";
                roomName = "";
                roomPassword = "";
                roomHasPassword = false;
                Timer.Clear();
                Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.CREATING_ROOM);
				break;
        }
    }    
	
    /*
        Eventos do UsersControl
    */
    private void UserListener(object p_sender, GlobalEvent p_evt)
    {
        // Only UPDATE_USER_LIST is handled, and only by raising a flag for DrawPlayers.
        switch (p_evt.name)
        {
            case "UPDATE_USER_LIST":
                updateUserScroll = true;
                break;
        }
    }
	
    /*
        Eventos do ChatControl
    */
    private void ChatListener(object p_sender, GlobalEvent p_evt)
    {
        switch (p_evt.name)
        {
            // All three outcomes add a chat line, so each of them scrolls the chat to the bottom;
            // the scroll view clamps the infinite y to the last line.
            case "MESSAGE_RECEIVED":
            case "MESSAGE_FLOODING":
            case "MESSAGE_INVALID":
                //Rola o chat ate a ultima mensagem
                chatScroll.y = Mathf.Infinity;
                break;
        }
    }
	
    /*
        Atualiza o controle
    */
    public void RealUpdate(float p_deltaTime)
    {
		// Runs once the download is done; the block always disposes of the request and nulls it,
		// so it runs a single time.
		if(welcome != null && welcome.isDone)
		{
			if(welcome.error == null)
			{
				string subject = "";
				
				// Marker of the news body; without it nothing is posted and receivedWelcome stays
				// false.
				int index = welcome.data.IndexOf("<div class=\"entry\">");
				
				if(index > -1)
				{
					// 19 is the length of the marker, so the cut starts right after it; the length
					// expression drops the last character of the data.
					subject = welcome.data.Substring(index+19,welcome.data.Length - index - 20);
					
					// Skips any text before the first tag of the body.
					subject = subject.Substring(subject.IndexOf("<"));
					
					// Keeps everything up to the first closing div and turns each paragraph end
					// into '#', so paragraph breaks survive tag removal.
					subject = subject.Substring(0,subject.IndexOf("</div>")).Replace("</p>","#");
					
					subject = NewsScreen.RemoveHtmlTags(subject,false);
					
					// Each '#' segment becomes one chat line, so a '#' already present in the text
					// also splits a line.
					string[] messages = subject.Split('#');
					
					foreach(string t_message in messages)
					{
						string message = t_message.Trim();
						
						if(message.Length > 0)
						{
							// Sender "SUPORTE" is the name DrawChat draws with the
							// suporteNickColor style.
							MessageData messageData = new MessageData(message,"SUPORTE");
							EventManager.Dispatch(this,"SPECIAL_MESSAGE", "CHAT", messageData);	
						}
					}
					
					Config.receivedWelcome = true;
				}
			}
			else
			{
				Debug.Log(welcome.error);
			}
			
			welcome.Dispose();
			
			welcome = null;
		}
		
		// Called on every tick, whether or not the lobby has started.
		SOLVAZATracking.UpdateChat();
		
        // Counts down with the given delta; with delay 1.5 and ticks of 0.5, started becomes true
        // on the third tick.
        if (!started)
        {
            delay -= p_deltaTime;

            if (delay <= 0)
                started = true;
        }
        else
        {
            // Once started, pings and running-room polling run on every tick.
            PingClients();
            RoomControl.GetRunningRooms();
        }
    }

    public void Update()
    {
		// GUI depth is set before the started check, on every pass.
		GUI.depth = 90;
        if (started)
        {
			int screenWidth = Screen.width;
			int screenHeight = Screen.height;
			
			hCenter = (int)(screenWidth*0.5f);
			vCenter = (int)(screenHeight*0.5f);
		
			if(lobbySkin != null)
				GUI.skin = lobbySkin;
			
			// 70% of the screen width, never below 880, with height half the width. On a 1280x720
			// screen this gives 896x448 at x 192, y 161. A 1024-wide screen gives 716, which is
			// raised to 880.
			safeFrameRect.width = (int)(screenWidth*0.70f);
			
			if(safeFrameRect.width < 880)
				safeFrameRect.width = 880;
			
			safeFrameRect.height = (int)(safeFrameRect.width/2);
			safeFrameRect.x = hCenter - safeFrameRect.width*0.5f;
			safeFrameRect.y = vCenter - (safeFrameRect.height*0.5f)+25;
			
            // Panels are drawn before the popup, so the popup is painted over them; DrawRooms also
            // refreshes myUser for DrawPlayers on the following pass.
            DrawHeader();
            DrawChat();
            DrawPlayers();
            DrawRooms();

            switch (state)
            {
                case LobbyStates.CREATING_ROOM: DrawCreatingRoom(); break;
                case LobbyStates.INVALID_ROOM_DATA: DrawInvalidRoomData(); break;
                case LobbyStates.INVITE_RECEIVED: DrawInviteReceived(); break;
                case LobbyStates.INVITE_SENDED: DrawInviteSended(); break;
				case LobbyStates.ROOM_CLOSED: DrawRoomClosed(); break;
                case LobbyStates.ROOM_CREATED: DrawRoomCreated(); break;
                case LobbyStates.ROOM_EXISTS: DrawRoomExists(); break;
                case LobbyStates.ROOM_FULL: DrawRoomFull(); break;
				case LobbyStates.KICKED: DrawKicked(); break;
                case LobbyStates.ROOM_INVALID_PASSWORD: DrawRoomInvalidPassword(); break;
                case LobbyStates.ROOM_ENTER_PASSWORD: DrawEnterRoomPassword(); break;
				case LobbyStates.NEED_MORE_PLAYERS: DrawNeedMorePlayers(); break;
				default: break;
            }
			
			// Drawn last so the lost-points alert sits above any state popup.
			if(hasDisconnected)
				DrawDisconnectionAlert();
        }
    }

    /// <summary>
    /// Measures each user's latency in cycles: start a Ping, wait 5 seconds after it completes,
    /// record the sample, and clear it so the next tick starts another.
    /// </summary>
    private void PingClients()
    {
        // Copies the table into an array of DictionaryEntry and walks that snapshot.
        object[] usersAux = new object[UsersControl.users.Count];
        UsersControl.users.CopyTo(usersAux, 0);

        UserData tempUser;

        for (int i = 0; i < usersAux.Length; i++)
        {
            tempUser = (UserData)((DictionaryEntry)usersAux[i]).Value;

            if (tempUser.ping == null)
            {
                // Other users are pinged at their stored ip; the local user is pinged at the first
                // network connection, and with no connection lastPing is set to 0, which the
                // header shows as "---".
                if (tempUser.userId != Game.client.userId)
                {
                    tempUser.ping = new Ping(tempUser.ip);
                }else{
                    if(Network.connections.Length>0)
                        tempUser.ping = new Ping(Network.connections[0].ipAddress);
                    else
                        tempUser.lastPing = 0;
                }
            }else{
                if (tempUser.ping.isDone)
                {
                    // This countdown uses Time.deltaTime rather than RealUpdate's delta argument.
                    tempUser.waitForPingTest -= Time.deltaTime;

                    if(tempUser.waitForPingTest <= 0)
                    {
                        // A positive time is a success added to the running total; anything else
                        // counts as a failure, and the fifth failure turns pinging off for that
                        // user.
                        if (tempUser.ping.time > 0)
                        {
                            tempUser.pingAcc += tempUser.ping.time;
                            tempUser.pingsDone = tempUser.pingsDone + 1;
                        }else{
                            tempUser.pingFailed = tempUser.pingFailed + 1;
                            if (tempUser.pingFailed >= 5)
                                tempUser.pingEnabled = false;
                        }

                        // With pinging off the finished Ping is kept, so no new Ping is started
                        // for that user.
                        if (tempUser.pingEnabled)
                        {
                            // Publishes the average of each 5 successes: times 30, 40, 50, 60 and
                            // 70 total 250, giving lastPing 50, which the header shows as Great.
                            if (tempUser.pingsDone >= 5)
                            {
                                tempUser.lastPing = tempUser.pingAcc / tempUser.pingsDone;
                                tempUser.pingsDone = 0;
                                tempUser.pingAcc = 0;
                            }

                            // Clearing ping makes the next tick start a new one; the 5-second wait
                            // applies after that one completes.
                            tempUser.ping = null;
                            tempUser.waitForPingTest = 5;
                        }
                    }
                }
            }
        }
    }
	
	
    /// <summary>
    /// Like the other small notices, a 320x68 window centred on the safe frame: with the frame at
    /// 192, 161, 896x448, its centre is 640, 385 and the window starts at 480, 351.
    /// </summary>
    private void DrawKicked()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.BeginVertical();    
		GUILayout.Label(AllTexts.GetText ("playerKicked")+" "+lastRoomIn,GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }
	
	/// <summary>
	/// Shown after the owner tries to start a room with fewer than two players; it goes back to
	/// IDLE after 4.
	/// </summary>
	private void DrawNeedMorePlayers()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.BeginVertical();    
		GUILayout.Label(AllTexts.GetText ("needMorePlayers"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }
	
	
    /// <summary>
    /// Create-room form: validates the inputs, checks both room tables for the name, then
    /// dispatches TRY_TO_CREATE_ROOM, with the answer arriving in RoomListener.
    /// </summary>
    private void DrawCreatingRoom()
    {
		bool enter = false;
		Event kDown = Event.current;
		// Return acts like the OK button; the key is read before any control can take the event.
		if (kDown.type == EventType.keyDown && kDown.keyCode == KeyCode.Return)
		{
			enter = true;
		}
		
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(218,226);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));

		//Barra de titulo do Popup
        Rect titleRect = new Rect(windowRect.x,windowRect.y,windowRect.width,30);
		GUI.Box (titleRect,"",GUI.skin.GetStyle("windowTitle"));
		
		Rect titleLabelRect = new Rect(windowRect.x + 10,windowRect.y+5,windowRect.width-10,20);
		GUI.Label (titleLabelRect,AllTexts.GetText ("createRoom"),GUI.skin.GetStyle("title"));

		//Footer do Popup
        Rect footerRect = new Rect(windowRect.x,windowRect.y+ windowRect.height - 30,windowRect.width,30);
		GUI.Box (footerRect,"",GUI.skin.GetStyle("windowFooter"));
		
		Rect roomNameLabelRect = new Rect(windowRect.x+12,windowRect.y+46,windowRect.width-12,20);
		GUI.Label (roomNameLabelRect,AllTexts.GetText ("roomName"));
		Rect roomNameFieldRect = new Rect(windowRect.x+9,windowRect.y+64,windowRect.width - 18,20);
		// Room names are limited to 15 characters by the field.
		roomName = GUI.TextField (roomNameFieldRect,roomName,15);
		
		Rect roomNameExplanationRect = new Rect(windowRect.x+12,windowRect.y+87,windowRect.width-12,20);
		GUI.Label (roomNameExplanationRect,AllTexts.GetText ("exRoomName"));
		
		// The form has no spectator field; the value is forced to "0" on every pass.
		roomMaxSpectators = "0";
		
		Rect roomPasswordLabelRect = new Rect(windowRect.x+12,windowRect.y+142,windowRect.width-12,20);
		GUI.Label (roomPasswordLabelRect,AllTexts.GetText ("password"));
		
		// When checked, a password field limited to 8 characters and masked with '*' appears under
		// the label.
		if(roomHasPassword)
		{
			Rect boxCheckedRect = new Rect(windowRect.x+120,windowRect.y+147,10,10);
			GUI.Box (boxCheckedRect,"",GUI.skin.GetStyle("checkboxChecked"));
			
			Rect roomPasswordFieldRect = new Rect(windowRect.x+9,windowRect.y+162,windowRect.width - 18,20);
			roomPassword = PasswordField.passwordField(roomPasswordFieldRect, roomPassword,'*',8);
		}else{
			Rect boxUncheckedRect = new Rect(windowRect.x+120,windowRect.y+147,10,10);
			GUI.Box (boxUncheckedRect,"",GUI.skin.GetStyle("checkboxUnchecked"));
		}
		
		//Apenas um colocação do retangulo para o 'Clique' do checBox funcionar sem o shadow
		Rect checkBoxRect = new Rect(windowRect.x+120,UnityEngine.Screen.height-(windowRect.y + 157),10,10);
		// Input.mousePosition counts y from the bottom, so the rect is built from Screen.height
		// minus the GUI bottom edge. With window y 247 on a 720-high screen, it spans 316 to 326,
		// the same place as the 10-pixel box drawn at y + 147.
		if(checkBoxRect.Contains (Input.mousePosition) && Event.current.type == EventType.MouseDown && Event.current.button == 0)
		{
			roomHasPassword = !roomHasPassword;
			// Unchecking throws away any typed password.
			if(!roomHasPassword)
				roomPassword = "";
		}
		
		Rect okButtonRect = new Rect(windowRect.x+9,windowRect.y+201,98,20);
		if(GUI.Button (okButtonRect,AllTexts.GetText ("ok")) || enter)
        {
            // Names shorter than 3 characters, or ones for which ChatControl.IsValid does not
            // return 1, are rejected. "ab" fails here, and after 4 the form reopens with its
            // fields reset.
            if (roomName.Length < 3 || ChatControl.IsValid(roomName)!=1)
            {
				state = LobbyStates.INVALID_ROOM_DATA;
				roomName = "";
				roomMaxPlayers = "4";
				roomMaxSpectators = "0";
				roomHasPassword = false;
				Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.CREATING_ROOM);
            }
            else
            {
				// Parse failures below switch state to INVALID_ROOM_DATA; later steps test the
				// state to see whether an earlier step failed.
				int roomPlayersNum = 0;
				int roomSpectatorsNum = 0;
				
				try{
					roomPlayersNum = int.Parse (roomMaxPlayers);
				}catch(Exception ex){
					WebDebugger.Log("LobbyMenu: DrawCreatingRoom() exception: - "+ex.ToString ());
					state = LobbyStates.INVALID_ROOM_DATA;
					roomName = "";
					roomMaxPlayers = "4";
					roomMaxSpectators = "0";
					roomHasPassword = false;
                    Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.CREATING_ROOM);
				}
				
				// This method runs only while state is CREATING_ROOM, so the state still being
				// CREATING_ROOM means the player count parsed.
				if(state == LobbyStates.CREATING_ROOM)
				{
					try{
						roomSpectatorsNum = int.Parse (roomMaxSpectators);
					}catch(Exception ex){
						WebDebugger.Log("LobbyMenu: DrawCreatingRoom() exception: - "+ex.ToString ());
						state = LobbyStates.INVALID_ROOM_DATA;
						roomName = "";
						roomMaxPlayers = "4";
						roomMaxSpectators = "0";
						roomHasPassword = false;
                        Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.CREATING_ROOM);
					}
					
					if(state == LobbyStates.CREATING_ROOM){
						// A name taken by either a waiting or a running room is refused before
						// anything is sent.
						if(RoomControl.rooms.ContainsKey (roomName) || RoomControl.runningRooms.ContainsKey(roomName)){
							state = LobbyStates.ROOM_EXISTS;
							roomMaxSpectators = "0";
							roomMaxPlayers = "4";
							roomName = "";
							roomPassword = "";
							roomHasPassword = false;
							// Pending timed state changes are cleared before scheduling the return
							// to the form.
							Timer.Clear ();
							Timer.TimedAttrib(4,this,"state",LobbyStates.CREATING_ROOM);
						}else{
							// At least 2 players are required; the default "4" passes.
							if(int.Parse (roomMaxPlayers) > 1){
								RoomData room = new RoomData();
				                // Any '#' in the name is sent as '_'.
				                room.name = roomName.Replace('#','_');
				                room.full = false;
				                room.maxSpectators = roomSpectatorsNum;
				                room.maxUsers = roomPlayersNum;
				                room.ownerId = Game.client.userId;
				                room.ownerName = Game.client.nickname;
				                room.ownerNP = Network.player;
								room.password = roomPassword;
								
								// A new int array is all zeros; elsewhere a 0 slot counts as empty
								// and any other value is a player id.
								room.players = new int[Game.MAX_CLIENTS];
								
								// State stays CREATING_ROOM after the dispatch, so the form
								// remains until CAN_CREATE_ROOM or CANT_CREATE_ROOM arrives.
								EventManager.Dispatch(this, "TRY_TO_CREATE_ROOM", "ROOM", room);
							}else{
								state = LobbyStates.INVALID_ROOM_DATA;
								roomName = "";
								roomMaxPlayers = "4";
								roomMaxSpectators = "0";
								roomHasPassword = false;
			                    Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.CREATING_ROOM);
							}
						}
					}
				}else{
					state = LobbyStates.INVALID_ROOM_DATA;
					roomName = "";
					roomMaxPlayers = "4";
					roomMaxSpectators = "0";
					roomHasPassword = false;
                    Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.CREATING_ROOM);
				}
            }
        }

		Rect cancelButtonRect = new Rect(windowRect.x+111,windowRect.y+201,98,20);
		// Cancel closes the form without resetting its fields; the Create button resets them the
		// next time.
		if(GUI.Button (cancelButtonRect,AllTexts.GetText ("cancel")))
        {
			state = LobbyStates.IDLE;
        }
    }

    private void DrawInvalidRoomData()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.Label (AllTexts.GetText ("roomInvalidData"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndArea();
    }

    /// <summary>
    /// Taller than the other notices so it has room for the room name and two buttons along its
    /// bottom edge.
    /// </summary>
    private void DrawInviteReceived()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(340,100);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 35);
		GUILayout.BeginArea(contentRect);
		GUILayout.BeginVertical();    
		GUILayout.Label (AllTexts.GetText ("youHaveBeenInvited"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.Label (roomInvited.name,GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndVertical();
		GUILayout.EndArea();
		
		Rect okButtonRect = new Rect(windowRect.x+windowRect.width*0.5f - 90,windowRect.y+windowRect.height - 25,85,20);
		if(GUI.Button (okButtonRect,AllTexts.GetText ("accept")))
        {
			
            // Re-reads the room from RoomControl.rooms, so its current password and player count
            // are used instead of the copy from the event.
            if (RoomControl.rooms.ContainsKey(roomInvited.name))
            {
                roomInvited = (RoomData)RoomControl.rooms[roomInvited.name];

                // connectedPlayers is the count DrawRooms writes while listing waiting rooms.
                if (roomInvited.connectedPlayers < Game.MAX_CLIENTS)
                {
					// The room's password is put into Config before JOIN_ROOM is dispatched.
					Config.ROOM_PASSWORD = roomInvited.password;
					state = LobbyStates.IDLE;
					EventManager.Dispatch(this, "JOIN_ROOM", "ROOM", roomInvited.name);
                }else{
                    state = LobbyStates.ROOM_FULL;
                    Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.IDLE);
                }
            }else{
                // If the room no longer exists, accepting simply closes the popup.
                state = LobbyStates.IDLE;
            }
        }

		Rect cancelButtonRect = new Rect(windowRect.x+windowRect.width*0.5f + 5,windowRect.y+ windowRect.height - 25,85,20);
		if(GUI.Button (cancelButtonRect,AllTexts.GetText ("refuse")))
        {
			state = LobbyStates.IDLE;
        }
    }

    /// <summary>
    /// Shows lastRoomIn, which DrawPlayers sets to the owner's room name before dispatching
    /// SEND_INVITE.
    /// </summary>
    private void DrawInviteSended()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.BeginVertical();
		GUILayout.Label (AllTexts.GetText ("youInvited1"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.Label (lastRoomIn,GUI.skin.GetStyle("alertTexts"));
		GUILayout.Label (AllTexts.GetText ("youInvited2"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }

    /// <summary>
    /// Names the room from the ROOM_DESTROYED event; the popup returns to IDLE after 4.
    /// </summary>
    private void DrawRoomClosed()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.BeginVertical();    
		GUILayout.Label (AllTexts.GetText ("roomClosed1"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.Label (lastRoomIn,GUI.skin.GetStyle("alertTexts"));
		GUILayout.Label (AllTexts.GetText ("roomClosed2"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }

    /// <summary>
    /// Shows roomName, which still holds the submitted name because CAN_CREATE_ROOM does not reset
    /// the form fields.
    /// </summary>
    private void DrawRoomCreated()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.BeginVertical();    
		GUILayout.Label (AllTexts.GetText ("theRoom"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.Label ("\""+roomName+"\"",GUI.skin.GetStyle("alertTexts"));
		GUILayout.Label (AllTexts.GetText ("createdSuccessfully"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }

    /// <summary>
    /// Reached from the form's own duplicate check or from CANT_CREATE_ROOM; both return to the
    /// form after 4.
    /// </summary>
    private void DrawRoomExists()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.Label (AllTexts.GetText ("roomExists"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndArea();
    }

    /// <summary>
    /// Set when the invite, double-click or Enter Room path finds a waiting room whose
    /// connectedPlayers has reached Game.MAX_CLIENTS.
    /// </summary>
    private void DrawRoomFull()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.BeginVertical();    
		GUILayout.Label (AllTexts.GetText ("roomFull"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndVertical();
		GUILayout.EndArea();
    }

    /// <summary>
    /// Shown for 4 after a wrong password for a waiting room, then the password popup returns with
    /// an empty field.
    /// </summary>
    private void DrawRoomInvalidPassword()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(320,68);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		Rect contentRect = new Rect (windowRect.x + 10, windowRect.y + 5, windowRect.width - 20, windowRect.height - 10);
		GUILayout.BeginArea(contentRect);
		GUILayout.Label (AllTexts.GetText ("invalidRoomPassword"),GUI.skin.GetStyle("alertTexts"));
		GUILayout.EndArea();
    }

    /// <summary>
    /// Asks for the password of selectedRoom; waiting rooms are checked locally, while running
    /// rooms receive the typed value unchecked.
    /// </summary>
    private void DrawEnterRoomPassword()
    {
		Vector2 topCenter = new Vector2(safeFrameRect.x + 0.5f * safeFrameRect.width, safeFrameRect.y + 0.5f * safeFrameRect.height);
		Vector2 windowSize = new Vector2(218,226);
		Rect windowRect = new Rect(topCenter.x - 0.5f*windowSize.x,topCenter.y - 0.5f*windowSize.y,windowSize.x,windowSize.y);
		GUI.Box(windowRect,"",GUI.skin.GetStyle("window"));
		
		//Barra de titulo do Popup
        Rect titleRect = new Rect(windowRect.x,windowRect.y,windowRect.width,30);
		GUI.Box (titleRect,"",GUI.skin.GetStyle("windowTitle"));
		
		Rect titleLabelRect = new Rect(windowRect.x + 10,windowRect.y+5,windowRect.width-10,20);
		GUI.Label (titleLabelRect,AllTexts.GetText ("enterRoomPassword"),GUI.skin.GetStyle("title"));
		
		//Footer do Popup
        Rect footerRect = new Rect(windowRect.x,windowRect.y+ windowRect.height - 30,windowRect.width,30);
		GUI.Box (footerRect,"",GUI.skin.GetStyle("windowFooter"));

		Rect roomPasswordLabelRect = new Rect(windowRect.x+12,windowRect.y+46,windowRect.width-12,20);
		GUI.Label (roomPasswordLabelRect,AllTexts.GetText ("password"));
		Rect roomPasswordFieldRect = new Rect(windowRect.x+9,windowRect.y+64,windowRect.width - 18,20);
		// Masked with '*' and limited to 8 characters.
		roomPassword = PasswordField.passwordField(roomPasswordFieldRect, roomPassword,'*',8);

		Rect okButtonRect = new Rect(windowRect.x+9,windowRect.y+201,98,20);
		if(GUI.Button (okButtonRect,AllTexts.GetText ("ok")))
        {
            RoomData room;

            if (RoomControl.rooms.ContainsKey(selectedRoom))
            {
                room = (RoomData)RoomControl.rooms[selectedRoom];

                // For waiting rooms the typed text must match the stored password exactly before
                // JOIN_ROOM is sent.
                if (roomPassword == room.password)
                {
					Config.ROOM_PASSWORD = roomPassword;
					roomPassword = "";
                    state = LobbyStates.IDLE;
                    EventManager.Dispatch(this, "JOIN_ROOM", "ROOM", selectedRoom);
                }else{
					// A wrong entry is cleared and the notice shown; after 4 state goes back to
					// this popup.
					roomPassword = "";
                    state = LobbyStates.ROOM_INVALID_PASSWORD;
                    Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.ROOM_ENTER_PASSWORD);
                }
            }else if (RoomControl.runningRooms.ContainsKey(selectedRoom)){
                if (roomPassword != "" && roomPassword != null && roomPassword.Length > 0)
                {
					Config.ROOM_PASSWORD = roomPassword;
					roomPassword = "";
                    state = LobbyStates.IDLE;
                    EventManager.Dispatch(this, "JOIN_ROOM", "ROOM", selectedRoom);
                }
            }
        }else{
			// The Cancel button is only drawn on passes where OK was not pressed; cancelling also
			// clears the room selection.
			Rect cancelButtonRect = new Rect(windowRect.x+111,windowRect.y+201,98,20);
			if(GUI.Button (cancelButtonRect,AllTexts.GetText ("cancel")))
	        {
	            selectedRoom="";
                state = LobbyStates.IDLE;
	        }
		}
    }
	
	/// <summary>
	/// Header strip with logo, nickname, a medal for registered clients, the local user's
	/// connection quality and statistics; only the logo and strip are drawn while Game.client is
	/// null.
	/// </summary>
	private void DrawHeader()
    {
		Rect lobbyLogoRect = new Rect(safeFrameRect.x,safeFrameRect.y,106f,88f);
		GUI.Box (lobbyLogoRect,"",GUI.skin.GetStyle("logo"));
		
		Rect headerRect = new Rect(safeFrameRect.x + 110,safeFrameRect.y + 30,safeFrameRect.width-110,40);
		GUI.Box (headerRect,"",GUI.skin.GetStyle("headerBackground"));

		if(Game.client != null)
        {
			Rect nickLabelRect = new Rect(safeFrameRect.x + 135,safeFrameRect.y + 30,safeFrameRect.width - 116,40);
			GUI.Label (nickLabelRect, Game.client.nickname.ToUpper(), GUI.skin.GetStyle ("nameHeader"));
			
			if(Game.client.type == ClientType.REGISTERED)
            {
				Rect medalLabelRect = new Rect(safeFrameRect.x + (safeFrameRect.width*0.865f) - 10, safeFrameRect.y + 42,13f, 16f);
				GUI.Label (medalLabelRect, "",GUI.skin.GetStyle ("medal"));
			}

			// The statistics row is laid out horizontally from 450 pixels into the safe frame.
			Rect infoRect = new Rect(safeFrameRect.x + 450,safeFrameRect.y + 30,safeFrameRect.width - 465,40);
			GUILayout.BeginArea(infoRect);
			GUILayout.BeginHorizontal();

			GUILayout.Label (AllTexts.GetText ("connection"),GUI.skin.GetStyle ("headerOthers"));
			
			UserData localUser = null;
			
			// Without the local user in the table, only the connection label and the ranking label
			// appear.
			if(Game.client != null && UsersControl.users != null && UsersControl.users.ContainsKey(Game.client.userId))
            {
				localUser = (UserData)UsersControl.users[Game.client.userId];
				
				// Buckets by lastPing: 0 or less shows "---", under 40 Excellent, under 80 Great,
				// under 120 Good, under 160 Regular, and anything else Poor. A lastPing of 95
				// shows Good.
				if(localUser.lastPing <= 0){
	                GUILayout.Label("---");
					GUILayout.Space(60.5f);
	            }else if(localUser.lastPing < 40){
					GUILayout.BeginVertical();
					GUILayout.Space(14.5f);
					GUILayout.Label("", GUI.skin.GetStyle ("conexaoExcelente"), GUILayout.Width(36), GUILayout.Height(11));
					GUILayout.EndVertical();
					GUILayout.Label(AllTexts.GetText ("connectionExcellent"), GUI.skin.GetStyle("connectionDescriptor"));
	            }else if(localUser.lastPing < 80){
					GUILayout.BeginVertical();
					GUILayout.Space(14.5f);
					GUILayout.Label("", GUI.skin.GetStyle ("conexaoOtima"), GUILayout.Width(36), GUILayout.Height(11));
					GUILayout.EndVertical();
					GUILayout.Label(AllTexts.GetText ("connectionGreat"), GUI.skin.GetStyle("connectionDescriptor"));
	            }else if(localUser.lastPing < 120){
					GUILayout.BeginVertical();
					GUILayout.Space(14.5f);
					GUILayout.Label("", GUI.skin.GetStyle ("conexaoBoa"), GUILayout.Width(36), GUILayout.Height(11));
					GUILayout.EndVertical();
					GUILayout.Label(AllTexts.GetText ("connectionGood"), GUI.skin.GetStyle("connectionDescriptor"));
	            }else if(localUser.lastPing < 160){
					GUILayout.BeginVertical();
					GUILayout.Space(14.5f);
					GUILayout.Label("", GUI.skin.GetStyle ("conexaoRegular"), GUILayout.Width(36), GUILayout.Height(11));
					GUILayout.EndVertical();
					GUILayout.Label(AllTexts.GetText ("connectionRegular"), GUI.skin.GetStyle("connectionDescriptor"));
	            }else{
					GUILayout.BeginVertical();
					GUILayout.Space(14.5f);
					GUILayout.Label("", GUI.skin.GetStyle ("conexaoPessima"), GUILayout.Width(36), GUILayout.Height(11));
					GUILayout.EndVertical();
					GUILayout.Label(AllTexts.GetText ("connectionPoor"), GUI.skin.GetStyle("connectionDescriptor"));
	            }
			}
			
			GUILayout.Label (AllTexts.GetText ("ranking"),GUI.skin.GetStyle ("headerOthers"));
			
			string ranking = "";
			string medals = "";
			string victories = "";
			string played = "";
			
			if(localUser != null)
            {
				if(localUser.userId > 0)
                {
					// Ranking is shown as the position followed by "º".
					ranking = localUser.rankingPosition.ToString()+"º";
					
					// Pads medals to five digits: 7 gives 00007 and 250 gives 00250; 10000 and
					// above get no padding.
					if(localUser.medals < 10)
						medals = "0000";
					else if(localUser.medals < 100)
						medals = "000";
					else if(localUser.medals < 1000)
						medals = "00";
					else if(localUser.medals < 10000)
						medals = "0";
					
					medals += localUser.medals.ToString();
					
					// Victories and games played are padded to three digits, so 5 wins in 42 games
					// shows 005/042.
					if(localUser.victoryCount < 10)
						victories = "00";
					else if(localUser.victoryCount < 100)
						victories = "0";

					victories += localUser.victoryCount.ToString();
					
					if(localUser.gamesPlayed < 10)
						played = "00";
					else if(localUser.gamesPlayed < 100)
						played = "0";
					
					played += localUser.gamesPlayed.ToString();
				}else{
					ranking = "---";
					medals = "---";
					victories = "---";
					played = "---";
				}
				
				GUILayout.Label (ranking,GUI.skin.GetStyle ("userRanking"));
				GUILayout.Label (medals,GUI.skin.GetStyle ("userMedals"));
				GUILayout.Label (victories+"/"+played,GUI.skin.GetStyle ("userVictories"));
			}

			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
	}
	
	/// <summary>
	/// Chat panel: the send control, the message list drawn in a scroll view, with each line's
	/// height estimated from its text length.
	/// </summary>
	private void DrawChat()
    {
		// Left 49% of the safe frame, 80% of its height, starting 90 pixels below its top.
		Rect chatConteinerRect = new Rect(safeFrameRect.x,safeFrameRect.y + 50 + 40,safeFrameRect.width*0.49f,safeFrameRect.height*0.8f);
		
		GUI.Box (chatConteinerRect,"",GUI.skin.GetStyle("window"));
		
		//Barra de titulo do Popup
        Rect titleRect = new Rect(chatConteinerRect.x,chatConteinerRect.y,chatConteinerRect.width,30);
		GUI.Box (titleRect,"",GUI.skin.GetStyle("windowTitle"));
		
		Rect titleLabelRect = new Rect(chatConteinerRect.x+10,chatConteinerRect.y+5,300,30);
		GUI.Label (titleLabelRect,AllTexts.GetText ("chat"),GUI.skin.GetStyle("title"));
		
		Rect titleTextRect = new Rect(chatConteinerRect.x,chatConteinerRect.y+5,chatConteinerRect.width - 15,20);
		GUILayout.BeginArea(titleTextRect);
		
		GUILayout.EndArea();
		
		//conteiner do NickName
        Rect nickNameRect = new Rect(chatConteinerRect.x,chatConteinerRect.y+30,chatConteinerRect.width,20);
		GUI.Box (nickNameRect,"",GUI.skin.GetStyle("headerBackground"));
		
		//Footer do Popup
        Rect footerRect = new Rect(chatConteinerRect.x,chatConteinerRect.y+ chatConteinerRect.height - 30,chatConteinerRect.width,30);
		GUI.Box (footerRect,"",GUI.skin.GetStyle("windowFooter"));

		//Botao Enviar 
		Rect sendButtonRect = new Rect(chatConteinerRect.x+chatConteinerRect.width-70,chatConteinerRect.y+chatConteinerRect.height-25,50,20);
		// Sends when the button is pressed or Return is down, but only when there is text; the
		// empty-text case leaves the event untouched.
		if(GUI.Button (sendButtonRect,AllTexts.GetText ("send")) || (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return))
        {
			if(chatMessage.Length >0)
            {
				// The result of ChatControl.IsValid travels with the message; flood and invalid
				// outcomes come back as CHAT events that ChatListener handles.
				MessageData chatMessageData = new MessageData(Game.client.userId,chatMessage, ChatControl.IsValid(chatMessage));
                EventManager.Dispatch(this, "CHAT_SEND_MESSAGE", "CHAT", chatMessageData);

				chatMessage = "";
				//Limpa o enter inserido ja que o textField esta definido antes no codigo
				Event.current.type = EventType.Used;
			}
		}
		
		Rect sendMessageRect = new Rect(chatConteinerRect.x+10,chatConteinerRect.y+chatConteinerRect.height-25,chatConteinerRect.width-83,20);
		chatMessage = GUI.TextField (sendMessageRect,chatMessage, 200);
		
		MessageData[] chatAux = new MessageData[ChatControl.messages.Count];
		ChatControl.messages.CopyTo(chatAux,0);
		
		// Content height is at least the viewport height (container height minus 90), so short
		// chats do not scroll.
		if(previousChatTop < chatConteinerRect.height - 90)
			previousChatTop = chatConteinerRect.height - 90;
		
		chatScroll = GUI.BeginScrollView (new Rect(chatConteinerRect.x,chatConteinerRect.y+55,chatConteinerRect.width-5,chatConteinerRect.height - 90),chatScroll,new Rect(0,0,chatConteinerRect.width-25,previousChatTop),false,true);

		// Reset here and re-measured by the loop below; the scroll view above already used last
		// pass's total.
		previousChatTop = 0;
		for(int i=0;i<chatAux.Length;i++)
        {
			// Name colour: "SUPORTE" lines, the local nickname and everyone else each get their
			// own style.
			if(chatAux[i].senderName == "SUPORTE")
            {
				Rect writerRect = new Rect(5,previousChatTop,200,20);
				GUI.Label(writerRect,chatAux[i].senderName,GUI.skin.GetStyle ("suporteNickColor"));
			}else if(Game.client.nickname == chatAux[i].senderName){
				Rect writerRect = new Rect(5,previousChatTop,200,20);
				GUI.Label(writerRect,chatAux[i].senderName,GUI.skin.GetStyle ("senderNickColor"));
			}else{
				Rect writerRect = new Rect(5,previousChatTop,200,20);
				GUI.Label(writerRect,chatAux[i].senderName,GUI.skin.GetStyle ("othersNickColor"));
			}
			
			Rect writerLabelRect = new Rect(102,previousChatTop,200,20);
			GUI.Label(writerLabelRect,">>");
			
			// Estimates 6.5 pixels per character over the container width minus 130, rounded down
			// after adding 1, times 20. For a 431.2 container a 100-character message gives 650 /
			// 301.2 = 2.16, so 3 lines or 60 pixels.
			float heigthLabel = (((int)(1.0f + chatAux[i].message.Length * 6.5f/(chatConteinerRect.width - 130)))*20);

			Rect messageRect = new Rect(120,previousChatTop,chatConteinerRect.width - 150,heigthLabel);
			GUI.Label(messageRect,chatAux[i].message);
			
			// Each message starts where the previous one ended.
			previousChatTop = previousChatTop + heigthLabel;
		}
		
		GUI.EndScrollView();
    }
	
	/// <summary>
	/// Upper-right panel listing every online user; a click selects, and a double click on another
	/// user while owning a room sends an invitation.
	/// </summary>
	private void DrawPlayers()
    {
		Rect usersConteinerRect = new Rect(safeFrameRect.x+safeFrameRect.width*0.51f,safeFrameRect.y+50+40,safeFrameRect.width*0.49f,safeFrameRect.height*0.4f);
		
		GUI.Box (usersConteinerRect,"",GUI.skin.GetStyle("window"));
		
		Rect titleRect = new Rect(usersConteinerRect.x,usersConteinerRect.y,usersConteinerRect.width,30);
		GUI.Box (titleRect,"",GUI.skin.GetStyle("windowTitle"));
		
		Rect titleLabelRect = new Rect(usersConteinerRect.x+10,usersConteinerRect.y+5,300,30);
		GUI.Label (titleLabelRect,AllTexts.GetText ("players"),GUI.skin.GetStyle("title"));
		
		Rect subTitleRect = new Rect(usersConteinerRect.x,usersConteinerRect.y+5,usersConteinerRect.width - 15,20);
		GUILayout.BeginArea(subTitleRect);
		GUILayout.Label (UsersControl.users.Count+" "+AllTexts.GetText ("online"),GUI.skin.GetStyle("windowSubtitle"));
		GUILayout.EndArea();
		
		Rect usersHeaderRect = new Rect(usersConteinerRect.x,usersConteinerRect.y+30,usersConteinerRect.width,20);
		GUI.Box (usersHeaderRect,"",GUI.skin.GetStyle("headerBackground"));
		
		Rect nickName = new Rect(usersConteinerRect.x + 10,usersConteinerRect.y+30,300,20);
		GUI.Label (nickName,AllTexts.GetText ("nickname"),GUI.skin.GetStyle("descriptors"));
		Rect roomName = new Rect(usersConteinerRect.x + usersConteinerRect.width*0.50f + 10,usersConteinerRect.y+30,300,20);
		GUI.Label (roomName,AllTexts.GetText ("roomName"),GUI.skin.GetStyle("descriptors"));
		Rect divisao = new Rect(usersConteinerRect.x + usersConteinerRect.width*0.50f,usersConteinerRect.y+30,3,20);
		GUI.Label (divisao,"",GUI.skin.GetStyle ("barraDivisao"));
		
		Rect usersFooterRect = new Rect(usersConteinerRect.x,usersConteinerRect.y + usersConteinerRect.height - 30,usersConteinerRect.width,30);
		GUI.Box (usersFooterRect,"",GUI.skin.GetStyle("windowFooter"));
		
		//A lista mudou: volta ao topo
		if(updateUserScroll)
        {
			userScroll = Vector2.zero;
			updateUserScroll = false;
		}
		
		// 22 pixels per user, never less than the viewport height.
		float maxPos = UsersControl.users.Count * 22;
		
		if(maxPos < usersConteinerRect.height - 90)
			maxPos = usersConteinerRect.height - 90;
		
		userScroll = GUI.BeginScrollView (new Rect(usersConteinerRect.x,usersConteinerRect.y+55,usersConteinerRect.width-5,usersConteinerRect.height - 90),userScroll,new Rect(0,0,usersConteinerRect.width-25,maxPos),false,true);
		
		// Copies the table's values so the loop walks a snapshot of the users.
		object[] usersList = new object[UsersControl.users.Count];
		UsersControl.users.Values.CopyTo(usersList,0);
		
		usersPosY = 0f;
		
		for(int i=0;i<usersList.Length;i++)
        {
			UserData user = (UserData)usersList[i];
			
			Rect userRect = new Rect(1f,usersPosY,usersConteinerRect.width-25,20);
			// Turns the row into Input.mousePosition space: Screen.height minus the row's screen
			// bottom, plus the scroll offset. A row at 44 in a container at y 251 has its bottom
			// at 370, so it spans Screen.height − 370 + scroll.y upward.
			Rect mousePosRect = new Rect(usersConteinerRect.x,UnityEngine.Screen.height - (usersConteinerRect.y+55+userRect.height+usersPosY) + userScroll.y ,userRect.width,userRect.height);
			GUI.Label (userRect,"",GUI.skin.GetStyle ("linhaConteudo"));
			
			Rect nickLabelRect = new Rect(10,usersPosY,usersConteinerRect.width*0.50f - 10,20);
			GUI.Label (nickLabelRect,user.userNick);
			
			Rect roomLabelRect = new Rect(usersConteinerRect.width*0.50f + 10,usersPosY,usersConteinerRect.width*0.50f - 35,20);
			GUI.Label (roomLabelRect,user.roomName);
			
			// The selected row takes the selected style and handles the second click of a double
			// click.
			if(selectedUser == user.userId)
            {
				GUI.Label(userRect, "", lobbySkin.GetStyle("conteudoSelecionado"));
				
				//Duplo clique convida o jogador para a sala do dono
				if (mousePosRect.Contains(Input.mousePosition) && Event.current.type == EventType.MouseDown && Event.current.button == 0)
                {
					// Invites only when the second click comes within doubleClickDelay, the local
					// user controls a room and the row is not the local user; otherwise the click
					// restarts the timing.
					if (Time.time - lastClick < doubleClickDelay && myUser != null && myUser.controlRoom && user.userId != Game.client.userId)
                    {
						lastRoomIn = myUser.roomName;
						// lastRoomIn is set first so the invite-sent notice names the owner's
						// room.
						EventManager.Dispatch(this, "SEND_INVITE", "ROOM", selectedUser);
						state = LobbyStates.INVITE_SENDED;
						Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.IDLE);
					}else{
						lastClick = Time.time;
					}
				}
			}else if(mousePosRect.Contains(Input.mousePosition)){
				GUI.Label(userRect, "", lobbySkin.GetStyle("conteudoOver"));
				if(Event.current.type == EventType.MouseDown && Event.current.button == 0)
				{
					selectedUser = user.userId;
					lastClick = Time.time;
				}
			}
			
			usersPosY = usersPosY + 22;
		}
		
		GUI.EndScrollView();
    }
	
	/// <summary>
	/// Lower-right panel: lists waiting and running rooms, or, while the local user is in or owns a
	/// room, that room's occupants; the footer buttons depend on which of these applies.
	/// </summary>
	private void DrawRooms()
    {
		// Refreshes myUser from UsersControl.users on each pass.
		if(UsersControl.users.ContainsKey(Game.client.userId))
        {
		    myUser = (UserData)UsersControl.users[Game.client.userId];
	    }else{
		    myUser = null;
	    }
		
		// Sits 2 pixels under the players panel and is 2 pixels shorter, so the two fill the same
		// 80% height as the chat.
		Rect roomConteinerRect = new Rect(safeFrameRect.x+safeFrameRect.width*0.51f,safeFrameRect.y+50+40+(safeFrameRect.height*0.4f) + 2,safeFrameRect.width*0.49f,safeFrameRect.height*0.4f - 2);
		
		GUI.Box (roomConteinerRect,"",GUI.skin.GetStyle("window"));
		
		Rect roomTitleRect = new Rect(roomConteinerRect.x,roomConteinerRect.y,roomConteinerRect.width,30);
		GUI.Box (roomTitleRect,"",GUI.skin.GetStyle("windowTitle"));

		bool listAllRooms = true;

		// Header text: the room count when the local user is unknown or in no room, and the room's
		// own name when in one.
		if (myUser == null)
        {
			Rect titleLabelRect = new Rect(roomConteinerRect.x+10,roomConteinerRect.y+5,300,30);
			GUI.Label (titleLabelRect,AllTexts.GetText ("rooms"),GUI.skin.GetStyle("title"));
			
			Rect subTitleRect = new Rect(roomConteinerRect.x,roomConteinerRect.y+5,roomConteinerRect.width - 15,20);
			GUILayout.BeginArea(subTitleRect);
			int roomQuant = (RoomControl.rooms.Count + RoomControl.runningRooms.Count);
			GUILayout.Label (roomQuant+" "+AllTexts.GetText ("online"),GUI.skin.GetStyle("windowSubtitle"));
			GUILayout.EndArea();
        }else if(myUser.controlRoom || myUser.inRoom)
        {
			
			Rect titleLabelRect = new Rect(roomConteinerRect.x+10,roomConteinerRect.y+5,300,30);
			GUI.Label (titleLabelRect,myUser.roomName,GUI.skin.GetStyle("title"));
			
			// Only the owner of a waiting room sees its password in clear beside a lock, plus an
			// eye icon when spectators are allowed.
			if(myUser.controlRoom && RoomControl.rooms.ContainsKey (myUser.roomName))
            {
				RoomData room = (RoomData)RoomControl.rooms[myUser.roomName];
				
				if(room.password != ""){
					
					Rect lockerRect = new Rect(roomConteinerRect.x+roomConteinerRect.width * 0.66f,roomConteinerRect.y+5,roomConteinerRect.width*0.34f - 35 ,20);
					GUILayout.BeginArea(lockerRect);
					GUILayout.BeginHorizontal();
					GUILayout.Label ("",GUI.skin.GetStyle ("locker"),GUILayout.Width(9f),GUILayout.Height(14f));
					GUILayout.Label ("  "+room.password,GUI.skin.GetStyle ("passwordSubtitle"));
					GUILayout.EndHorizontal();
					GUILayout.EndArea();
				}
				
				if(room.maxSpectators > 0)
                {
					Rect watchingRect = new Rect(roomConteinerRect.x+roomConteinerRect.width - 25,roomConteinerRect.y+10,16,9);
					GUI.Label (watchingRect,"",GUI.skin.GetStyle ("eye"));
				}
			}
			
			listAllRooms = false;

		}else{
			Rect titleLabelRect = new Rect(roomConteinerRect.x + 10,roomConteinerRect.y+5,300,30);
			GUI.Label (titleLabelRect,AllTexts.GetText ("rooms"),GUI.skin.GetStyle("title"));

			Rect subTitleRect = new Rect(roomConteinerRect.x,roomConteinerRect.y+5,roomConteinerRect.width - 15,20);
			GUILayout.BeginArea(subTitleRect);
			int roomQuant = (RoomControl.rooms.Count + RoomControl.runningRooms.Count);
			GUILayout.Label (roomQuant + " " + AllTexts.GetText ("online"),GUI.skin.GetStyle("windowSubtitle"));
			GUILayout.EndArea();
		}
		
		Rect roomHeaderRect = new Rect(roomConteinerRect.x,roomConteinerRect.y+30,roomConteinerRect.width,20);
		GUI.Box (roomHeaderRect,"",GUI.skin.GetStyle("headerBackground"));
		
		if(listAllRooms){
			
			Rect roomStatus = new Rect(roomConteinerRect.x + 10,roomConteinerRect.y+30,300,20);
			GUI.Label (roomStatus,AllTexts.GetText ("status"),GUI.skin.GetStyle("descriptors"));
			Rect roomName = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.20f + 10,roomConteinerRect.y+30,300,20);
			GUI.Label (roomName,AllTexts.GetText ("roomName"),GUI.skin.GetStyle("descriptors"));
			Rect userName = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.47f + 10,roomConteinerRect.y+30,300,20);
			GUI.Label (userName,AllTexts.GetText ("ownerName"),GUI.skin.GetStyle("descriptors"));
			Rect players = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.70f + 10,roomConteinerRect.y+30,300,20);
			GUI.Label (players,AllTexts.GetText ("players"),GUI.skin.GetStyle("descriptors"));
			
			Rect divisao = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.20f,roomConteinerRect.y+30,3,20);
			GUI.Label (divisao,"",GUI.skin.GetStyle ("barraDivisao"));
			divisao = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.47f,roomConteinerRect.y+30,3,20);
			GUI.Label (divisao,"",GUI.skin.GetStyle ("barraDivisao"));
			divisao = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.70f,roomConteinerRect.y+30,3,20);
			GUI.Label (divisao,"",GUI.skin.GetStyle ("barraDivisao"));
			
			// Content height counts both tables at 32 pixels per row, never less than the
			// viewport.
			float maxPos = (RoomControl.rooms.Count + RoomControl.runningRooms.Count)* 32;
			
			if(maxPos < roomConteinerRect.height - 90)
				maxPos = roomConteinerRect.height - 90;
		
			roomScroll = GUI.BeginScrollView (new Rect(roomConteinerRect.x,roomConteinerRect.y+55,roomConteinerRect.width-5,roomConteinerRect.height - 90),roomScroll,new Rect(0,0,roomConteinerRect.width-25,maxPos),false,true);
			
			object[] roomsList = new object[RoomControl.rooms.Count];
			
			RoomControl.rooms.Keys.CopyTo(roomsList,0);

			roomPosY = 0f;

			for(int i=0;i<roomsList.Length;i++)
            {
				Rect roomRect = new Rect(1f,roomPosY,roomConteinerRect.width-25,30);
				Rect mousePosRect = new Rect(roomConteinerRect.x,UnityEngine.Screen.height - (roomConteinerRect.y+55+roomRect.height+roomPosY) + roomScroll.y ,roomRect.width,roomRect.height);
				GUI.Label (roomRect,"",GUI.skin.GetStyle ("linhaConteudo"));
				
				// A key that has left the table is skipped without moving roomPosY, so no gap
				// appears.
				if(RoomControl.rooms.ContainsKey (roomsList[i]))
                {
					RoomData room = (RoomData)RoomControl.rooms[roomsList[i]];
					
					int roomPlayers = 0;
					// Counts non-zero player slots up to maxUsers and stores the count in
					// connectedPlayers, which the invite, Enter Room and double-click paths
					// compare with Game.MAX_CLIENTS.
					for(int j=0;j<room.maxUsers;j++)
                    {
						if(room.players[j] != 0)
							roomPlayers = roomPlayers + 1;
					}
					
					room.connectedPlayers = roomPlayers;
					
					Rect statusLabelRect = new Rect(4,roomPosY + 5,75,24);
					GUI.Label (statusLabelRect,"",GUI.skin.GetStyle ("salaAguardando"));
					
	    			if(room.password != ""){

						Rect lockerRect = new Rect(77,roomPosY + 9,9,14);
						GUI.Label (lockerRect,"",GUI.skin.GetStyle ("locker"));
					}
					
					Rect roomLabelRect = new Rect(roomConteinerRect.width*0.20f + 10,roomPosY + 5,300,20);
					GUI.Label (roomLabelRect,room.name);

	    			// Keeps the shown owner name in step with the owner's current nickname in the
	    			// user table.
	    			if(UsersControl.users.ContainsKey (room.ownerId))
                    {
						UserData ownerUser = (UserData)UsersControl.users[room.ownerId];
						
						if(ownerUser.userNick != room.ownerName)
							room.ownerName = ownerUser.userNick;
					}
					
					Rect userLabelRect = new Rect(roomConteinerRect.width*0.47f + 10,roomPosY + 5,300,20);
					GUI.Label (userLabelRect,room.ownerName);
					
					float labelX = roomConteinerRect.width*0.70f + 10;
					
					// One icon per slot up to Game.MAX_CLIENTS: the player style for an occupied
					// slot and the ia style for an empty one.
					for(int j=0;j<Game.MAX_CLIENTS;j++){
						
						if(room.players[j] != 0){
							Rect playersLabelRect = new Rect(labelX,roomPosY + 8,14,14);
							GUI.Label (playersLabelRect,"",GUI.skin.GetStyle("player"));
						}else{
							Rect playersLabelRect = new Rect(labelX,roomPosY + 8,14,14);
							GUI.Label (playersLabelRect,"",GUI.skin.GetStyle("ia"));
						}
						
						labelX = labelX + 16f;
					}
					
	                if(selectedRoom == room.name)
	                {
	                    GUI.Label(roomRect, "", lobbySkin.GetStyle("conteudoSelecionado"));
	
	                    if (mousePosRect.Contains(Input.mousePosition) && Event.current.type == EventType.MouseDown && Event.current.button == 0)
	                    {
	                        // Joins on a double click: a full room shows ROOM_FULL, a password
	                        // opens the password popup, otherwise JOIN_ROOM is sent with an empty
	                        // Config password.
	                        if (Time.time - lastClick < doubleClickDelay)
	                        {
	                            RoomData tempRoom = null;
	
                                if (RoomControl.rooms.ContainsKey(selectedRoom))
                                {
                                    tempRoom = (RoomData)RoomControl.rooms[selectedRoom];

                                    if (tempRoom.connectedPlayers < Game.MAX_CLIENTS)
                                    {										
                                        if (tempRoom.password != "" && tempRoom.password != null)
                                        {
											roomPassword = "";
                                            state = LobbyStates.ROOM_ENTER_PASSWORD;
                                        }else{
											Config.ROOM_PASSWORD = "";
											EventManager.Dispatch (this, "JOIN_ROOM", "ROOM", selectedRoom);
                                        }
                                    }else{
                                        state = LobbyStates.ROOM_FULL;
                                        selectedRoom = "";
                                        Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.IDLE);
                                    }
                                }
	                        }else{
	                            lastClick = Time.time;
	                        }
	                    }
					}else if(mousePosRect.Contains(Input.mousePosition)){
						GUI.Label(roomRect, "", lobbySkin.GetStyle("conteudoOver"));
						if(Event.current.type == EventType.MouseDown && Event.current.button == 0)
						{
							selectedRoom = room.name;
							lastClick = Time.time;
						}
					}
					
					roomPosY = roomPosY + 32;
				}
			}
			
			// Running rooms follow the waiting rooms in the same scroll view, continuing from the
			// current roomPosY.
			roomsList = new object[RoomControl.runningRooms.Count];
			
			RoomControl.runningRooms.CopyTo(roomsList,0);

			for(int i=0;i<roomsList.Length;i++)
            {
				DictionaryEntry temp = (DictionaryEntry)roomsList[i];
				
				RoomData room = (RoomData)temp.Value;
				
				Rect roomRect = new Rect(1f,roomPosY,roomConteinerRect.width-25,30);
				Rect mousePosRect = new Rect(roomConteinerRect.x,UnityEngine.Screen.height - (roomConteinerRect.y+55+roomRect.height+roomPosY) + roomScroll.y ,roomRect.width,roomRect.height);
				GUI.Label (roomRect,"",GUI.skin.GetStyle ("linhaConteudo"));
				
				Rect statusLabelRect = new Rect(4,roomPosY + 5,75,24);
				GUI.Label (statusLabelRect,"",GUI.skin.GetStyle ("salaJogando"));
				
    			if(room.password != ""){

					Rect lockerRect = new Rect(77,roomPosY + 9,9,14);
					GUI.Label (lockerRect,"",GUI.skin.GetStyle ("locker"));
				}
				
				Rect roomLabelRect = new Rect(roomConteinerRect.width*0.20f + 10,roomPosY + 5,300,20);
				GUI.Label (roomLabelRect,room.name);
				
				Rect userLabelRect = new Rect(roomConteinerRect.width*0.47f + 10,roomPosY + 5,300,20);
				GUI.Label (userLabelRect,room.ownerName);
				
				float labelX = roomConteinerRect.width*0.70f + 10;
				
				for(int j=0;j<Game.MAX_CLIENTS;j++)
                {
					// Running rooms have no slot array here, so the first connectedPlayers icons
					// are drawn as players.
					if(j < room.connectedPlayers)
                    {
						Rect playersLabelRect = new Rect(labelX,roomPosY + 8,14,14);
						GUI.Label (playersLabelRect,"",GUI.skin.GetStyle("player"));
					}else{
						Rect playersLabelRect = new Rect(labelX,roomPosY + 8,14,14);
						GUI.Label (playersLabelRect,"",GUI.skin.GetStyle("ia"));
					}
					
					labelX = labelX + 16f;
				}
				
                if(selectedRoom == room.name)
                {
                    GUI.Label(roomRect, "", lobbySkin.GetStyle("conteudoSelecionado"));

                    if (mousePosRect.Contains(Input.mousePosition) && Event.current.type == EventType.MouseDown && Event.current.button == 0)
                    {
                        if (Time.time - lastClick < doubleClickDelay)
                        {
                            RoomData tempRoom = null;

                            // Unlike waiting rooms, there is no fullness check before joining a
                            // running room.
                            if (RoomControl.runningRooms.ContainsKey(selectedRoom))
                            {
                                tempRoom = (RoomData)RoomControl.runningRooms[selectedRoom];

                                if (tempRoom.password != "" && tempRoom.password != null)
                                {
									roomPassword = "";
                                    state = LobbyStates.ROOM_ENTER_PASSWORD;
                                }else{
									Config.ROOM_PASSWORD = "";
									EventManager.Dispatch (this, "JOIN_ROOM", "ROOM", selectedRoom);
                                }
                            }
                        }else{
                            lastClick = Time.time;
                        }
                    }
                }else if(mousePosRect.Contains(Input.mousePosition)){
					GUI.Label(roomRect, "", lobbySkin.GetStyle("conteudoOver"));
					if(Event.current.type == EventType.MouseDown && Event.current.button == 0)
					{
						selectedRoom = room.name;
						lastClick = Time.time;
					}
				}
				
				roomPosY = roomPosY + 32;
			}
			
			GUI.EndScrollView();
			
			// Column dividers are drawn after the scroll view, at full viewport height, so they
			// line up with the header dividers whatever the scroll position.
			Rect dividirRoomStatus = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.20f,roomConteinerRect.y+55,3,roomConteinerRect.height - 92);
		    GUI.Label (dividirRoomStatus,"",GUI.skin.GetStyle ("barraDivisao"));
			Rect dividirRoomName = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.47f,roomConteinerRect.y+55,3,roomConteinerRect.height - 92);
		    GUI.Label (dividirRoomName,"",GUI.skin.GetStyle ("barraDivisao"));
			Rect dividirPlayers = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.70f,roomConteinerRect.y+55,3,roomConteinerRect.height - 92);
		    GUI.Label (dividirPlayers,"",GUI.skin.GetStyle ("barraDivisao"));
		}else{
			
			// In-room view: one 22-pixel row per slot, in absolute screen coordinates without a
			// scroll view, shown only while the room is still among the waiting rooms.
			if(RoomControl.rooms.ContainsKey (myUser.roomName))
            {
				RoomData room = (RoomData)RoomControl.rooms[myUser.roomName];
				
				Rect roomPlayersLabel = new Rect(roomConteinerRect.x + 10,roomConteinerRect.y+30,300,20);
				GUI.Label (roomPlayersLabel,AllTexts.GetText ("players"),GUI.skin.GetStyle("descriptors"));
				
				Rect roomLatencyLabel = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.28f + 10,roomConteinerRect.y+30,300,20);
				GUI.Label (roomLatencyLabel,AllTexts.GetText ("connection"),GUI.skin.GetStyle("descriptors"));
				
				Rect roomRankingLabel = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.53f + 10,roomConteinerRect.y+30,300,20);
				GUI.Label (roomRankingLabel,AllTexts.GetText ("ranking"),GUI.skin.GetStyle("descriptors"));
				
				Rect playerDiv = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.28f,roomConteinerRect.y+30,3,20);
				GUI.Label (playerDiv,"",GUI.skin.GetStyle ("barraDivisao"));
				
                Rect latencyDiv = new Rect(roomConteinerRect.x + roomConteinerRect.width * 0.53f, roomConteinerRect.y + 30, 3, 20);
				GUI.Label (latencyDiv,"",GUI.skin.GetStyle ("barraDivisao"));
				
                Rect rankingDiv = new Rect(roomConteinerRect.x + roomConteinerRect.width * 0.72f, roomConteinerRect.y + 30, 3, 20);
				GUI.Label (rankingDiv,"",GUI.skin.GetStyle ("barraDivisao"));
				
				for(int i=0;i<Game.MAX_CLIENTS;i++)
                {
					usersPosY = roomConteinerRect.y+52 + (i * 22);
				
					Rect userConteinerRect = new Rect(roomConteinerRect.x + 1f,usersPosY,roomConteinerRect.width-25,20);
					GUI.Label (userConteinerRect,"",lobbySkin.GetStyle("linhaConteudo"));

					// Empty slots show a CPU icon; occupied slots whose user is not in the table
					// leave the row blank.
					if(room.players[i] != 0)
                    {
						if(UsersControl.users.ContainsKey (room.players[i]))
                        {
							UserData roomUser = (UserData)UsersControl.users[room.players[i]];
							
							Rect nickAreaRect = new Rect (roomConteinerRect.x+5,usersPosY,roomConteinerRect.width*0.28f-10,20);
							GUILayout.BeginArea(nickAreaRect);
							GUILayout.Label (roomUser.userNick,GUI.skin.GetStyle ("inRoomNames"));
							GUILayout.EndArea();
							
							// Uses the same lastPing buckets as the header.
							if(roomUser.lastPing <= 0){
				                Rect pingRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 10,usersPosY,50,20);
								GUI.Label(pingRect,"---");
				            }else if(roomUser.lastPing < 40){
								Rect pingIconRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 10,usersPosY + 4,36,11);
								GUI.Label(pingIconRect,"",GUI.skin.GetStyle ("conexaoExcelente"));
								Rect pingRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 50,usersPosY,300,20);
								GUI.Label(pingRect,AllTexts.GetText ("connectionExcellent"), GUI.skin.GetStyle ("connectionDescriptor"));
				            }else if(roomUser.lastPing < 80){
								Rect pingIconRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 10,usersPosY + 4,36,11);
								GUI.Label(pingIconRect,"",GUI.skin.GetStyle ("conexaoOtima"));
				                Rect pingRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 50,usersPosY,300,20);
								GUI.Label(pingRect,AllTexts.GetText ("connectionGreat"), GUI.skin.GetStyle ("connectionDescriptor"));
				            }else if(roomUser.lastPing < 120){
								Rect pingIconRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 10,usersPosY + 4,36,11);
								GUI.Label(pingIconRect,"",GUI.skin.GetStyle ("conexaoBoa"));
				                Rect pingRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 50,usersPosY,300,20);
								GUI.Label(pingRect,AllTexts.GetText ("connectionGood"), GUI.skin.GetStyle ("connectionDescriptor"));
				            }else if(roomUser.lastPing < 160){
								Rect pingIconRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 10,usersPosY + 4,36,11);
								GUI.Label(pingIconRect,"",GUI.skin.GetStyle ("conexaoRegular"));
				                Rect pingRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 50,usersPosY,300,20);
								GUI.Label(pingRect,AllTexts.GetText ("connectionRegular"), GUI.skin.GetStyle ("connectionDescriptor"));
				            }else{
								Rect pingIconRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 5,usersPosY + 4,36,11);
								GUI.Label(pingIconRect,"",GUI.skin.GetStyle ("conexaoPessima"));
								Rect pingRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.28f + 50,usersPosY,300,20);
								GUI.Label(pingRect,AllTexts.GetText ("connectionPoor"), GUI.skin.GetStyle ("connectionDescriptor"));
				            }
							
							
							Rect rankingRect = new Rect(roomConteinerRect.x+roomConteinerRect.width*0.53f,usersPosY,roomConteinerRect.width*0.19f,20);
							GUILayout.BeginArea(rankingRect);
							string ranking = "";
							if(roomUser.userId > 0)
								ranking = roomUser.rankingPosition.ToString()+"º";
							else
								ranking = "---";
							
							GUILayout.Label (ranking,GUI.skin.GetStyle ("rankingText"));
							GUILayout.EndArea();
							
							// The kick button shows only to the client whose Network.player
							// matches the room's ownerNP, and never on the row of Game.user
							// itself.
							if(Network.player == room.ownerNP && roomUser.userId != Game.user.userId){

                                Rect kickButtonRect = new Rect(roomConteinerRect.x + roomConteinerRect.width * 0.84f - 42.5f, usersPosY, 85, 20);
		                        if(GUI.Button (kickButtonRect, AllTexts.GetText ("delete")))
                                {
									// Sends the leaving user's id and the room as one RegRoomData
									// through KICK_PLAYER.
									RegRoomData kickRegData = new RegRoomData();
									kickRegData.leavingUserId = roomUser.userId;
									kickRegData.room = room;
									EventManager.Dispatch(this,"KICK_PLAYER", "ROOM", kickRegData);
		                        }
							}
						}
					}else{
						Rect cpuLabel = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.14f -4,usersPosY,17,15);
						GUI.Box(cpuLabel,"",GUI.skin.GetStyle ("cpuIcon"));
					}
				}
				
				// The body dividers have a fixed 86-pixel height rather than one based on the
				// container size.
				Rect playerDivider = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.28f,roomConteinerRect.y+52,3,86);
				GUI.Label (playerDivider,"",GUI.skin.GetStyle ("barraDivisao"));

				Rect latencyDivider = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.53f,roomConteinerRect.y+52,3,86);
				GUI.Label (latencyDivider,"",GUI.skin.GetStyle ("barraDivisao"));

				Rect rankingDivider = new Rect(roomConteinerRect.x + roomConteinerRect.width*0.72f,roomConteinerRect.y+52,3,86);
				GUI.Label (rankingDivider,"",GUI.skin.GetStyle ("barraDivisao"));
			}
		}

		Rect roomFooterRect = new Rect(roomConteinerRect.x,roomConteinerRect.y + roomConteinerRect.height - 30,roomConteinerRect.width,30);
		GUI.Box (roomFooterRect,"",GUI.skin.GetStyle("windowFooter"));

		// Footer buttons appear only when the local user is known, and only while no popup is
		// open.
		if(myUser!=null)
        {
			
			if(myUser.inRoom || myUser.controlRoom)
            {
				if(myUser.controlRoom && RoomControl.rooms.ContainsKey (myUser.roomName))
                {

					RoomData room = (RoomData)RoomControl.rooms[myUser.roomName];
					// Recounts occupied slots up to maxUsers; at least 2 are needed to start.
					int roomPlayers = 0;
					
					for(int j=0;j<room.maxUsers;j++)
                    {
						if(room.players[j] != 0)
							roomPlayers = roomPlayers + 1;
					}
					
					if(state == LobbyStates.IDLE)
                    {
						Rect startButtonRect = new Rect(roomConteinerRect.x+roomConteinerRect.width - 112,roomConteinerRect.y+roomConteinerRect.height - 25,85,20);
						if(GUI.Button (startButtonRect,AllTexts.GetText ("startGame"))){
							if(roomPlayers > 1)
                            {
								// The room's password and limits are put into Config before
								// START_ROOM is dispatched.
								Config.ROOM_PASSWORD = room.password;
								Config.ROOM_MAX_PLAYERS = room.maxUsers;
								Config.ROOM_MAX_SPECTATORS = room.maxSpectators;
								EventManager.Dispatch (this, "START_ROOM", "ROOM", myUser.roomName);
							}else{
								// With one player or none the start is refused, and the notice
								// returns to IDLE after 4.
								state = LobbyStates.NEED_MORE_PLAYERS;
								Timer.TimedAttrib(4, this, "state", LobbyMenu.LobbyStates.IDLE);
							}
						}
					}
				}
				
				if(state == LobbyStates.IDLE)
                {
					Rect closeButtonRect = new Rect(roomConteinerRect.x+roomConteinerRect.width - 198,roomConteinerRect.y+roomConteinerRect.height - 25,85,20);
					if(GUI.Button (closeButtonRect,AllTexts.GetText ("close")))
                    {
						// The owner's Close destroys the room, while a member's Close leaves it
						// and also clears the room selection.
						if(myUser.controlRoom)
                        {
							EventManager.Dispatch (this,"DESTROY_ROOM", "ROOM", myUser.roomName);
						}else if(myUser.inRoom){
							EventManager.Dispatch (this,"LEAVE_ROOM", "ROOM", myUser.roomName);
							selectedRoom="";
						}
					}
				}
			}else if(state == LobbyStates.IDLE){
				
				// Enter Room looks only in RoomControl.rooms, so with a running room selected the
				// button does nothing; double-clicking is the way into those.
				if(selectedRoom != "" && selectedRoom != null)
                {
					Rect enterRoomRect = new Rect(roomConteinerRect.x+roomConteinerRect.width - 112,roomConteinerRect.y+roomConteinerRect.height - 25,85,20);
					if(GUI.Button (enterRoomRect,AllTexts.GetText ("enterRoom")))
                    {
						RoomData tempRoom = null;

                        if(RoomControl.rooms.ContainsKey (selectedRoom))
                        {
							tempRoom = (RoomData)RoomControl.rooms[selectedRoom];

							if(tempRoom.connectedPlayers < Game.MAX_CLIENTS)
                            {
								if(tempRoom.password != "" && tempRoom.password != null)
                                {
									roomPassword="";
									state = LobbyStates.ROOM_ENTER_PASSWORD;
                                }else{
									Config.ROOM_PASSWORD = "";
									EventManager.Dispatch (this,"JOIN_ROOM","ROOM",selectedRoom);
								}
							}else{
								state = LobbyStates.ROOM_FULL;
								selectedRoom="";
								Timer.TimedAttrib(4,this,"state",LobbyMenu.LobbyStates.IDLE);
							}
                        }
					}
				}
				
				// Create Room appears only after the connection test, and not for the Error,
				// PrivateIPNoNATPunchthrough or PublicIPPortBlocked results.
				if(MenuManager.connectionTested){
					switch(MenuManager.natCapable)
                    {
						case ConnectionTesterStatus.Error:
						case ConnectionTesterStatus.PrivateIPNoNATPunchthrough:
						case ConnectionTesterStatus.PublicIPPortBlocked:
							break;
						default:
							Rect createRoomRect = new Rect(roomConteinerRect.x+roomConteinerRect.width - 198,roomConteinerRect.y+roomConteinerRect.height - 25,85,20);
							if(GUI.Button (createRoomRect,AllTexts.GetText ("createRoom")))
                            {
								// Resets the form, defaulting the room name to the client's
								// nickname.
								roomHasPassword = false;
								roomMaxPlayers = "4";
								roomMaxSpectators = "0";
								roomName = Game.client.nickname;
								roomPassword="";
								// Drops pending timed state changes so none of them closes the
								// form after it opens.
								Timer.Clear();
								state = LobbyStates.CREATING_ROOM;
							}
			
							break;
					}
				}

			}
		}
	}

    /// <summary>
    /// Hide and Show both ignore p_delay and return 0.
    /// </summary>
    public float Hide(float p_delay)
    {
        return 0;
    }

    public float Show(float p_delay)
    {
        return 0;
    }
}
