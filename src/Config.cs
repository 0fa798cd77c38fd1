using UnityEngine;

/// <summary>
/// Settings shared by every scene. Static fields live for the whole process, so values set in one
/// scene (language, login, room, audio, quality) are still there after the next scene loads;
/// nothing here resets them.
/// </summary>
public static class Config {
	public const string   LANGUAGE_XML_FILE			= "language.xml";
	public const string   SCENE_PRESENTATION		= "01_presentation";
	public const string   SCENE_MAIN_MENU 			= "02_main_menu";
	public const string   SCENE_SELECT_PLAYER 		= "03_selection_screen";
	public const string   SCENE_GAME 				= "04_game";
	
	public static bool    receivedWelcome			= false;
	/// <summary>
	/// No initializer, so this holds the enum's zero value until something assigns it.
	/// </summary>
	public static AllTexts.Languages LANGUAGE;
	
	public const string WEBSERVICE_BASE_ADDRESS		= "http://www2.game-service.example/service.asmx";
	public const string WEBSERVICE_VALIDATION_KEY	= "VALIDATION_KEY_PLACEHOLDER";
	
	
	/// <summary>
	/// Static field rather than const, so it can be changed at run time and is not copied into
	/// other code at compile time.
	/// </summary>
	public static int GAME_VERSION					= 11;
	public static bool SPECTATOR 					= false;
	public static string CONNECTED_LOBBY;
	public static bool firstMatch 					= false;
	public static bool CONNECTED_TO_INTERNET 		= false;
	public static bool serverGoingDown 				= false;
	public static string LobbyPassword;
	
	
	//Login information
	public static string   loginUserName;
	public static string   loginPassword;
	
	//Room information
	public const string GAME_TYPE_LOBBY  			= "SOLVAZA2";
	public const string GAME_TYPE_ROOM	 			= "SOLVAZA2 Room - ";
	public static string GAME_TYPE;
	public static string GAME_NAME;
	public static string ROOM_TYPE;
	public static string ROOM_NAME;
	public static string ROOM_TO_ENTER				= "";
	public static string ROOM_PASSWORD;
	public static int ROOM_MAX_PLAYERS;
	public static int ROOM_MAX_SPECTATORS			= 0;	
	public static int ROOM_CONNECTED_PLAYERS		= 0;
	
	//Server connect
	public static HostData desiredServer;
	public static bool reconnectToLobby				= false;
	public static float maxWaitTime					= 90f;  //90 seconds, the PHP is 120 but we need less, because the game starts this counter at Unity exhibition too
	
	
	//Used for level designer
  	public static int levelPrefix = 0; //This need to be zero because we will sync with Photon,
	
	
	//Audio
	public static float AUDIO_TRILHA;
  	public static float AUDIO_EFEITOS;
	
	
	//Controls
	public static bool JOYSTICK_ENABLED = false;
	
	
	//Graphics
	public static int GRAPHIC_QUALITY;		//Desempenhÿÿo=0 | ÿÿnico=1 | Beleza=2 -> QualitySettnings
	
	
	//Screen
	public static string LobbyName;
	public static int LobbyMaxUsers					= 0;
	public static int LobbyPort						= 0;
}
