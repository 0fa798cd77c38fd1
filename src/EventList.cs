/*
 * Holds the string keys that the game's events are named by, grouped by region into global,
 * network, chat, server, command, in-game, sound, effect, menu, room-list and ranking keys. Each
 * constant's value is spelled exactly like its own identifier, so every value in the class is
 * distinct. Keep that true for any new key so it cannot be confused with an existing one. The
 * trailing comments record what each event carries as arguments and in what order, and null means
 * nothing is passed. Because these are const, their values are compiled into every place that uses
 * them.
 */
using UnityEngine;

public static class EventList
{
	#region GLOBAL EVENTS
	/// <summary>
	/// Carries the message first, then whatever further arguments the sender chooses, so a listener
	/// cannot count on a fixed length past the first argument.
	/// </summary>
	public const string SPECIAL_MESSAGE = "SPECIAL_MESSAGE";//message, custom args
	public const string LANGUAGE_SET = "LANGUAGE_SET";//l_language
	#endregion
	
	#region NETWORK_MANAGER
	/// <summary>
	/// Use these constants rather than retyping the literal. A misspelt literal still compiles,
	/// while a misspelt constant name does not.
	/// </summary>
	public const string NO_CONNECTION = "NO_CONNECTION";
	public const string CONNECTION_TIMEOUT_CLIENT = "CONNECTION_TIMEOUT_CLIENT";
	public const string FAILED_TO_CONNECT_TO_LOBBY = "FAILED_TO_CONNECT_TO_LOBBY";
	#endregion

	#region SOLVAZA CHAT
	public const string VINHETA_END = "VINHETA_END";

	public const string CHAT_SEND_MESSAGE = "CHAT_SEND_MESSAGE";

	public const string PLAYER_HIT_BALL = "PLAYER_HIT_BALL";
	#endregion

	#region SFS

	/// <summary>
	/// The payload is the server url to try. VALID_SERVER and INVALID_SERVER list no payload, so
	/// the outcome is told by which key is used, not by an argument.
	/// </summary>
	public const string TRY_TO_CONNECT = "TRY_TO_CONNECT"; // url
	public const string VALID_SERVER = "VALID_SERVER";
	public const string INVALID_SERVER = "INVALID_SERVER";

	/// <summary>
	/// MESSAGE_RECEIVED passes the message. The flooding and invalid keys pass null, so their
	/// handlers have no argument to read.
	/// </summary>
	public const string MESSAGE_RECEIVED = "MESSAGE_RECEIVED"; // message
	public const string MESSAGE_FLOODING = "MESSAGE_FLOODING"; // null
	public const string MESSAGE_INVALID = "MESSAGE_INVALID"; // null

	public const string UPDATE_MESSAGE_LIST = "UPDATE_MESSAGE_LIST"; // null

	/// <summary>
	/// REGISTER_USER takes only the nickname. The variant below puts the user first, so there the
	/// nickname sits at index 1 rather than 0.
	/// </summary>
	public const string REGISTER_USER = "REGISTER_USER"; // nickname
	public const string REGISTER_USER_ON_SPECIFIED_CLIENT = "REGISTER_USER_ON_SPECIFIED_CLIENT"; //l_user, nickname
	
	/// <summary>
	/// All four room outcomes here pass null.
	/// </summary>
	public const string ROOM_FULL = "ROOM_FULL"; // null
	public const string CONNECTED_TO_ROOM = "CONNECTED_TO_ROOM"; // null
	public const string LEAVED_ROOM = "LEAVED_ROOM"; // null
	public const string KICKED_FROM_ROOM = "KICKED_FROM_ROOM"; // null
	
	public const string INITIALIZATIONS_DONE = "INITIALIZATIONS_DONE"; // null
	
	/// <summary>
	/// NEW_SERVICE carries a bool. The two keys after it list no payload.
	/// </summary>
	public const string NEW_SERVICE = "NEW_SERVICE"; // bool
	public const string PLAYER_TOUCHED = "PLAYER_TOUCHED";
	public const string PLAYER_HAS_DISCONECTED = "PLAYER_HAS_DISCONECTED";

	/// <summary>
	/// The client and server start keys share the order stageID then uniformID, so both can be read
	/// the same way. START_ROOM in the commands region carries the stage alone.
	/// </summary>
	public const string START_ROOM_CLIENT = "START_ROOM_CLIENT"; // stageID, uniformID
	public const string START_ROOM_SERVER = "START_ROOM_SERVER"; // stageID, uniformID
	/// <summary>
	/// Passes the room, the same argument that DESTROY_ROOM carries below.
	/// </summary>
	public const string ROOM_DESTROYED = "ROOM_DESTROYED"; // room
	#endregion

	#region EVENTS_COMMANDS
	
	//network
	public const string CREATE_ROOM_ON_USER = "CREATE_ROOM_ON_USER"; // user, userType
	/// <summary>
	/// CREATE_ROOM_ON_USER passes user then userType without a room. JOIN_ROOM passes three
	/// arguments in the order room, user, userType.
	/// </summary>
	public const string CREATE_ROOM = "CREATE_ROOM"; // room
	public const string DESTROY_ROOM = "DESTROY_ROOM"; // room
	public const string JOIN_ROOM = "JOIN_ROOM"; // room, user, userType
	public const string LEAVE_ROOM = "LEAVE_ROOM"; // room
	/// <summary>
	/// Passes the user first and then a KickReason value.
	/// </summary>
	public const string KICK_PLAYER = "KICK_PLAYER"; // user, KickReason
	public const string START_ROOM = "START_ROOM"; // stage
	public const string REMOVE_USER = "REMOVE_USER"; // user
	//global
	public const string SINGLE_PLAYER_MENU = "SINGLE_PLAYER_MENU";	// null
	/// <summary>
	/// These menu keys pass null, so the key alone selects what happens.
	/// </summary>
	public const string MULTIPLAYER_MENU = "MULTIPLAYER_MENU";		// null
	public const string OPTIONS_MENU = "OPTIONS_MENU";				// null
	public const string HALL_OF_FAME_MENU = "HALL_OF_FAME_MENU";	// null
	public const string HELP_MENU = "HELP_MENU";					// null
	
	public const string LOGIN_MENU = "LOGIN_MENU";					// null
	public const string REGISTER_MENU = "REGISTER_MENU";			// null
	public const string FORGOT_PASSWORD_MENU = "FORGOT_PASSWORD_MENU"; // null
	public const string MAIN_MENU = "MAIN_MENU";					// null
	
	public const string PLAY_AS_GUEST = "PLAY_AS_GUEST";			// null
	
	public const string LOBBY_MENU = "LOBBY_MENU";					// null

	public const string SELECT_SERVER_MENU = "SELECT_SERVER_MENU";					// null

	// network
	public const string INVITE_RECEIVED = "INVITE_RECEIVED";
	public const string SEND_INVITE = "SEND_INVITE";
	public const string JOIN_ROOM_ON_USER = "JOIN_ROOM_ON_USER"; // room
	public const string UPDATE_USER_LIST = "UPDATE_USER_LIST"; // null
	public const string OPEN_INSTRUCTIONS = "OPEN_INSTRUCTIONS"; // uint
	public const string DISCONNECTED_FROM_GAME_SERVER = "DISCONNECTED_FROM_GAME_SERVER"; // 0
	
	// ingame
	public const string BALL_HIT_GROUND = "BALL_HIT_GROUND"; // Vector3
	public const string BALL_HIT_NET = "BALL_HIT_NET"; // null
	public const string NET_ANIMATION = "NET_ANIMATION"; // Vector3
	public const string END_OF_GAME = "END_OF_GAME"; // null
	/// <summary>
	/// CHANGE_STATE carries a GameStates value, while STATE_CHANGED carries none.
	/// </summary>
	public const string CHANGE_STATE = "CHANGE_STATE"; // GameStates
	public const string STATE_CHANGED = "STATE_CHANGED"; // null
	public const string SERVE = "SERVE"; // null
	/// <summary>
	/// Both snap keys pass custom args, so each sender sets the length and types of the argument
	/// list.
	/// </summary>
	public const string SNAP_BALL = "SNAP_BALL"; // custom args
	public const string SNAP_BALL_SERVICE = "SNAP_BALL_SERVICE"; // custom args
	/// <summary>
	/// SCORE and CHANGE_CAMERA carry an id. FADE_IN, FADE_OUT and SHOW_PLACAR_3D carry a delay.
	/// </summary>
	public const string SCORE = "SCORE"; // 	id
	public const string FADE_IN = "FADE_IN"; // 	delay
	public const string FADE_OUT = "FADE_OUT"; // 	delay
	public const string FADE_TO_BLACK = "FADE_TO_BLACK";
	public const string CHANGE_SCORE_DISPLAY = "CHANGE_SCORE_DISPLAY";
	public const string MATCH_POINT = "MATCH_POINT";
	public const string CHANGE_CAMERA = "CHANGE_CAMERA"; // 	id
	public const string SHOW_PLACAR_3D = "SHOW_PLACAR_3D"; // 	delay
	
	// sound
	public const string LOAD_LEVEL = "LOAD_LEVEL"; // GameStates
	public const string LOAD_MAIN_MENU = "LOAD_MAIN_MENU"; // null
	public const string SHOW_VINHETA = "SHOW_VINHETA"; // null
	public const string SPIKE_ON_TIME = "SPIKE_ON_TIME"; // null
	/// <summary>
	/// Among the SOUND_ keys only this one carries a Vector3. Every other SOUND_ key passes null.
	/// </summary>
	public const string SOUND_NORMAL_HIT = "SOUND_NORMAL_HIT"; // Vector3
	public const string SOUND_CORTADA_HIT = "SOUND_CORTADA_HIT"; // null
	public const string SOUND_BALL_HIT_GROUND = "SOUND_BALL_HIT_GROUND"; // null
	//menus
	public const string SOUND_MENUS_TRACK = "SOUND_MENUS_TRACK"; // null
	public const string SOUND_MENUS_PASSAGE = "SOUND_MENUS_PASSAGE"; // null
	// vinhetas
	public const string SOUND_VINHETAS = "SOUND_VINHETAS"; // null
	// game
	public const string SOUND_TRACK_FADE = "SOUND_TRACK_FADE"; // null
	public const string SOUND_PLAYER_JUMP = "SOUND_PLAYER_JUMP"; // null
	// menus
	public const string SOUND_OK_BUTTON = "SOUND_OK_BUTTON"; // null
	public const string SOUND_PLAYER_SELECTED = "SOUND_PLAYER_SELECTED"; // null
	public const string SOUND_AMBIENCE = "SOUND_AMBIENCE"; // null
	public const string SOUND_STAGE_SELECT = "SOUND_STAGE_SELECT"; // null
	public const string SOUND_CHARACTER_SELECT = "SOUND_CHARACTER_SELECT"; // null
	public const string SOUND_VERSUS_SCREEN = "SOUND_VERSUS_SCREEN"; // null
	public const string SOUND_VERSUS_FX = "SOUND_VERSUS_FX"; // null
	public const string SOUND_GAME_TRACK = "SOUND_GAME_TRACK"; // null
	public const string SOUND_END_SCREEN = "SOUND_END_SCREEN"; // null
	public const string SOUND_CHARACTER_OVER = "SOUND_CHARACTER_OVER"; // null
	public const string SOUND_CHARACTER_SELECTED = "SOUND_CHARACTER_SELECTED"; // null
	public const string SOUND_CREATE_FAST_TRACK = "SOUND_CREATE_FAST_TRACK"; // null
	// effects
	public const string EFFECT_HIT_LOW = "EFFECT_HIT_LOW"; // Vector3
	public const string EFFECT_HIT_MID = "EFFECT_HIT_MID"; // Vector3
	public const string EFFECT_HIT_STR = "EFFECT_HIT_STR"; // Vector3
	public const string EFFECT_HIDE = "EFFECT_HIDE"; // float
	public const string EFFECT_CORTADA = "EFFECT_CORTADA"; // Vector3
	public const string EFFECT_BREAK_COURT = "EFFECT_BREAK_COURT"; // Vector3
	
	// menu events
	public const string CHANGE_SCREEN = "CHANGE_SCREEN"; //screen
	
	// menu control
	public const string CHANGE_SCREEN_NET = "CHANGE_SCREEN_NET"; //screen, player
	/// <summary>
	/// MOVE_CONTROL passes only a direction, while MOVE_CONTROL_NET passes direction then playerID.
	/// CHANGE_SCREEN_NET likewise adds a player after the screen.
	/// </summary>
	public const string MOVE_CONTROL = "MOVE_CONTROL"; // direction
	public const string MOVE_CONTROL_NET = "MOVE_CONTROL_NET"; // direction, playerID
	public const string BALL_NETWORK_HIT_GROUND = "BALL_NETWORK_HIT_GROUND"; // Vector3
	/// <summary>
	/// All three mouse keys pass a SOLVAZAMenuItems value.
	/// </summary>
	public const string MOUSE_OVER = "MOUSE_OVER"; // SOLVAZAMenuItems
	public const string MOUSE_CLICK = "MOUSE_CLICK"; // SOLVAZAMenuItems
	public const string MOUSE_EXIT = "MOUSE_EXIT"; // SOLVAZAMenuItems
	public const string GO_BACK = "GO_BACK"; // null
	/// <summary>
	/// Argument order differs within this pair. CHANGE_CHARACTER is playerID then characterID,
	/// while CHANGE_CHARACTER_NET is characterID, playerID, teamID, so the character id sits at
	/// index 1 in the first and at index 0 in the second.
	/// </summary>
	public const string CHANGE_CHARACTER = "CHANGE_CHARACTER"; // playerID, characterID
	public const string CHANGE_CHARACTER_NET = "CHANGE_CHARACTER_NET"; // characterID, playerID, teamID
	public const string CAN_CHANGE_CHARACTER = "CAN_CHANGE_CHARACTER"; // null
	public const string CAN_CHANGE_CHARACTER_NET = "CAN_CHANGE_CHARACTER_NET"; // null
	public const string CANT_CHANGE_CHARACTER_NET = "CANT_CHANGE_CHARACTER_NET"; // null
	/// <summary>
	/// The cursor key and its _NET form share playerID then stageID. The plain CHANGE_QUADRA pair
	/// carries stageID alone.
	/// </summary>
	public const string CHANGE_CURSOR_QUADRA = "CHANGE_CURSOR_QUADRA"; // playerID, stageID
	public const string CHANGE_QUADRA = "CHANGE_QUADRA"; // stageID
	public const string CHANGE_CURSOR_QUADRA_NET = "CHANGE_CURSOR_QUADRA_NET"; // playerID, stageID
	public const string CHANGE_QUADRA_NET = "CHANGE_QUADRA_NET"; // stageID
	public const string START_GAME = "START_GAME"; // null
	/// <summary>
	/// Both uniform keys use the order playerID then uniformID.
	/// </summary>
	public const string CHANGE_UNIFORM = "CHANGE_UNIFORM"; // playerID, uniformID
	public const string CHANGE_UNIFORM_NET = "CHANGE_UNIFORM_NET"; // playerID, uniformID
	
	// popup events
	public	const string LOAD_CHARACTER_SELECTION_SCREEN = "LOAD_CHARACTER_SELECTION_SCREEN";

	#endregion

	#region UI ROOM LIST
	/// <summary>
	/// These three keys list no payload, so the CAN/CANT outcome travels in the key itself rather
	/// than as an argument.
	/// </summary>
	public const string TRY_TO_CREATE_ROOM = "TRY_TO_CREATE_ROOM";
	public const string CAN_CREATE_ROOM = "CAN_CREATE_ROOM";
	public const string CANT_CREATE_ROOM = "CANT_CREATE_ROOM";
	#endregion

	#region UI CHAT
	public const string RECONNECT_TO_LOBBY = "RECONNECT_TO_LOBBY";
	#endregion

	/// <summary>
	/// Neither ranking key lists a payload.
	/// </summary>
	public const string RANKING_LEFT = "RANKING_LEFT";

	public const string RANKING_RIGHT = "RANKING_RIGHT";
}
