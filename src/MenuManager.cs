/*
 * Drives the main menu. SCREEN events reach EventListener, which either acts on a clicked item or
 * calls Show. Show activates one 3D item group, installs one IScreen and records the event that
 * GO_BACK replays. Each frame Update polls the connection test until it has a result, projects the
 * help board's corners to the screen and ticks the current screen, and OnGUI draws that screen.
 * The ranking screen asks DataManager for the users; OnRanking parses the reply and
 * ShowRankingPage fills the rows for rankingPage. On the lobby server everything is hidden and the
 * component is disabled.
 */
using UnityEngine;

/// <summary>
/// Main menu's controller: shows one group of 3D menu items and one IMGUI screen at a time, as the
/// SCREEN events ask; starts single player and the guest's multiplayer. Clients only.
/// </summary>
public class MenuManager : MonoBehaviour {
	#region Static Variables
	public static bool connectionTested;//natCapable holds the connection test's result
	public static ConnectionTesterStatus natCapable;
	public static bool useNat;//a hosted room needs NAT punchthrough
	public static Vector2 helpUpperLeftCorner;//help area's corners, in bottom-up screen units
	public static Vector2 helpLowerRightCorner;
	#endregion
	
	#region Inspector Variables
	public GUISkin skin;
	public GameObject mainItems;
	public GameObject multiplayerItems;
	public GameObject optionsItems;
	public GameObject helpItems;
	public GameObject rankingItems;
	public Transform[] rankingRows;
	public Transform helpUpperLeft;//corners of the help board
	public Transform helpLowerRight;
	public SoundButton soundButton;
	public FullScreen_Button fullScreenButton;
	public Exit_Button exitButton;
	#endregion
	
	#region Private Variables
	/// <summary>
	/// Ticked with the frame time in Update and drawn in OnGUI; Show replaces it, and null ticks
	/// and draws nothing.
	/// </summary>
	private IScreen currentScreen;
	private string goBack;//the SCREEN event that GO_BACK stands for
	private ConnTester connTester;
	private RankingItem[] ranking;
	private XML rankingUsers;
	/// <summary>
	/// Zero-based page; its first user is rankingPage times the number of rows.
	/// </summary>
	private int rankingPage;
	#endregion
	
	#region Private Unity Engine Functions
	void Start(){
		// The lobby server's scene is the same: LobbyServer runs there, without the menu
		if(Main.appType == ApplicationType.LOBBY_SERVER){
			// Passing nulls deactivates every item group and clears the screen and the back
			// target; disabling the component then stops Update, LateUpdate and OnGUI.
			Show(null, null, null);
			enabled = false;
			return;
		}
		connTester = new ConnTester();
		ranking = new RankingItem[rankingRows.Length];
		for(int i = 0; i < rankingRows.Length; i++)
			ranking[i] = new RankingItem(rankingRows[i]);
		
		soundButton.MotionShow();
		fullScreenButton.MotionShow();
		exitButton.MotionShow();
		
		EventManager.AddListener(EventListener, "SCREEN");
		EventManager.Dispatch(this, "MAIN_MENU", "SCREEN");
		// Back from a multiplayer match: SelectServerMenu reconnects to the lobby
		if(Config.reconnectToLobby)
			EventManager.Dispatch(this, "SELECT_SERVER_MENU", "SCREEN");
	}
	
	void Update(){
		// The flag is static, so the test is polled until it leaves Undetermined once per run of
		// the application, not once per menu load.
		if(!connectionTested){
			natCapable = connTester.ConnectionTests();
			if(natCapable != ConnectionTesterStatus.Undetermined){
				useNat = Network.useNat;
				connectionTested = true;
			}
		}
		
		// Recomputed every frame so the help area follows the camera and the screen size.
		helpUpperLeftCorner = Camera.mainCamera.WorldToScreenPoint(helpUpperLeft.position);
		helpLowerRightCorner = Camera.mainCamera.WorldToScreenPoint(helpLowerRight.position);
		
		soundButton.RefreshState();
		fullScreenButton.RefreshState();
		exitButton.RefreshState();
		
		if(currentScreen != null)
			currentScreen.RealUpdate(Time.deltaTime);
	}
	
	void LateUpdate(){
		DataManager.Update();
		Timer.Update();
		Tween.Update();
	}
	
	void OnGUI(){
		if(currentScreen != null)
			currentScreen.Update();
	}
	#endregion
	
	#region Private Functions
	private void EventListener(object p_sender, GlobalEvent p_evt){
		switch(p_evt.name){
		case "MOUSE_CLICK":
			switch((SOLVAZAMenuItems)p_evt.param){
			case SOLVAZAMenuItems.SINGLE_PLAYER:
				SelectionScreenManager.gameType = GameType.SINGLEPLAYER;
				SOLVAZATracking.gameType = SOLVAZATrackingGameType.SINGLEPLAYER;
				Game.client = new Client();
				EventManager.Dispatch(this, "LOAD_CHARACTER_SELECTION_SCREEN", "SCREEN");
				// RoomControl.OnServerInitialized loads the selection screen
				Network.InitializeServer(1, 25000);
				break;
			case SOLVAZAMenuItems.MULTIPLAYER: Show(multiplayerItems, new MultiplayerMenu(), "MAIN_MENU"); break;
			case SOLVAZAMenuItems.OPTIONS: Show(optionsItems, new OptionsMenu(), "MAIN_MENU"); break;
			case SOLVAZAMenuItems.HELP: Show(helpItems, new HelpMenu(skin), "MAIN_MENU"); break;
			case SOLVAZAMenuItems.NEWS: Show(null, new NewsScreen(skin), "MAIN_MENU"); break;
			case SOLVAZAMenuItems.RANKING:
				Show(rankingItems, new HallOfFameMenu(skin), "MAIN_MENU");
				// Cleared first so that every row hides until OnRanking brings the new list.
				rankingUsers = null;
				rankingPage = 0;
				ShowRankingPage();
				DataManager.GetRanking(OnRanking);
				break;
			case SOLVAZAMenuItems.LEFT_RANKING:
				if(rankingPage > 0){
					rankingPage--;
					ShowRankingPage();
				}
				break;
			case SOLVAZAMenuItems.RIGHT_RANKING:
				// Example with five rows and 12 users: page 0 goes to 1 since 5 < 12, and 1 goes
				// to 2 since 10 < 12. Then 15 is not below 12, so page 2 is the last, showing
				// users 10 and 11.
				if(rankingUsers != null && (rankingPage + 1) * ranking.Length < rankingUsers.Count){
					rankingPage++;
					ShowRankingPage();
				}
				break;
			case SOLVAZAMenuItems.MULTIPLAYER_LOGIN: Show(null, new LoginMenu(skin), "MULTIPLAYER_MENU"); break;
			case SOLVAZAMenuItems.MULTIPLAYER_REGISTRO: Show(null, new RegisterMenu(skin), "MULTIPLAYER_MENU"); break;
			case SOLVAZAMenuItems.MULTIPLAYER_VISITANTE:
				Game.client = new Client();
				Game.client.type = ClientType.GUEST;
				Show(null, new SelectServerMenu(5f, skin), "MULTIPLAYER_MENU");
				break;
			}
			break;
		
		// Volume sliders: level 0 to 5 from the item before each run, kept as level + 2 (Main reads (v-2)*0.2)
		case "MOUSE_OVER":
			SOLVAZAMenuItems item = (SOLVAZAMenuItems)p_evt.param;
			if(item >= SOLVAZAMenuItems.MUSIC && item <= SOLVAZAMenuItems.MUSIC4){
				// The range tests need the items from MUSIC to MUSIC4 to be consecutive in the
				// enum; the item two past MUSIC gives volume 0.4 and stores 4.
				Config.AUDIO_TRILHA = (item - SOLVAZAMenuItems.MUSIC) * 0.2f;
				PlayerPrefs.SetInt("musicVolumeInt", item - SOLVAZAMenuItems.MUSIC + 2);
			}else if(item >= SOLVAZAMenuItems.EFFECTS && item <= SOLVAZAMenuItems.EFFECTS4){
				Config.AUDIO_EFEITOS = (item - SOLVAZAMenuItems.EFFECTS) * 0.2f;
				PlayerPrefs.SetInt("fxVolumeInt", item - SOLVAZAMenuItems.EFFECTS + 2);
			}
			break;
		
		case "GO_BACK":
			if(goBack != null)
				EventListener(p_sender, new GlobalEvent(goBack, "SCREEN", null));
			break;
		case "MAIN_MENU": Show(mainItems, new MainMenu(), null); break;
		case "MULTIPLAYER_MENU": Show(multiplayerItems, new MultiplayerMenu(), "MAIN_MENU"); break;
		case "LOGIN_MENU":
			Show(null, p_evt.param == null ? new LoginMenu(skin) : new LoginMenu((string)p_evt.param, skin), "MULTIPLAYER_MENU");
			break;
		case "FORGOT_PASSWORD_MENU":
			Show(null, p_evt.param == null ? new ForgotPasswordMenu(skin) : new ForgotPasswordMenu((string)p_evt.param, skin), "LOGIN_MENU");
			break;
		case "SELECT_SERVER_MENU": Show(null, new SelectServerMenu(5f, skin), "MULTIPLAYER_MENU"); break;
		case "LOBBY_MENU": Show(null, new LobbyMenu(skin, 1f), "SELECT_SERVER_MENU"); break;
		}
	}
	
	private void Show(GameObject p_items, IScreen p_screen, string p_goBack){
		// Only the group equal to p_items stays active; null, as for the login or news screens,
		// hides all five groups.
		foreach(GameObject items in new GameObject[]{mainItems, multiplayerItems, optionsItems, helpItems, rankingItems})
			items.SetActiveRecursively(items == p_items);
		currentScreen = p_screen;
		goBack = p_goBack;
	}
	
	private void OnRanking(string p_error, string p_data){
		// Any non-empty error ends here, leaving the rows as they were, hidden after a RANKING
		// click.
		if(p_error != ""){
			EventManager.Dispatch(this, "NO_CONNECTION", "SCREEN");
			return;
		}
		// The reply carries escaped angle brackets, which are turned back into markup before
		// parsing; the user elements become the list.
		rankingUsers = new XML(p_data.Replace("&lt;", "<").Replace("&gt;", ">"))["user"];
		ShowRankingPage();
	}
	
	/// <summary>
	/// Fills the rows with the users of the page, best first; rows past the last user are hidden.
	/// </summary>
	private void ShowRankingPage(){
		for(int i = 0; i < ranking.Length; i++){
			// With five rows, page 2 row 1 shows user 11; rows whose n reaches the count are
			// hidden.
			int n = rankingPage * ranking.Length + i;
			bool filled = rankingUsers != null && n < rankingUsers.Count;
			rankingRows[i].gameObject.SetActiveRecursively(filled);
			if(filled){
				XML user = rankingUsers[n];
				ranking[i].nome = user["nickname"].Text;
				ranking[i].medals = user["points"].Text;
				ranking[i].vitorias = user["wins"].Text;
				ranking[i].partidas = user["games"].Text;
			}
		}
	}
	#endregion
}
