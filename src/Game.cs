using System.Collections.Generic;
using UnityEngine;
using jogo;

/// <summary>
/// Match controller of the game scene: creates the ball and the four players, ticks them and the
/// replay, moves the ball on the players' touches and leads the match from the versus screen to the
/// end of the set. It also holds the state the other scripts share through it.
/// </summary>
public class Game : MonoBehaviour {
	#region Constants
	public const int MAX_CLIENTS = 4;//players in a match, one per slot
	#endregion
	
	#region Static Variables
	public static Client client;//this session
	public static UserData user;//this session's user
	public static UserData[] clients;//users by slot id, built by the selection screen
	public static SelectedPlayer[] selectedPlayers;//characters and uniforms by slot id, built by the selection screen
	public static VolleyPlayer[] players = new VolleyPlayer[MAX_CLIENTS];//players by slot id
	public static Ball2 ball;
	public static GameStates state;
	public static string travelCamera;//name of the court's travelling camera
	public static Dictionary<Characters, string> charNames = new Dictionary<Characters, string>();//shown name of each character
	public static int maxPoints;//points that end the match
	public static float inactivityTime;//seconds since the local player's last input
	#endregion
	
	#region Inspector Variables
	public GameObject ballObject;//the ball, with its Shadow child
	public Collider netCollider;
	public GameObject[] playerObjects;//by slot id: named with the slot id last, holding the character's model
	public AnimationClip[] animations;//the players' clips
	public AudioClip soundTrack, soundTrackFast;
	public Camera gameCamera;//the camera of play, after the versus screen
	public int points = 12;//points that end the match
	public float versusTime = 3f;//the versus screen's time
	public float replayTime = 6f;//the replay's time, and the most it records
	#endregion
	
	#region Unity Engine Functions
	void Awake() {
		ReplayManager.Initialize(30, (int)replayTime);
		state = GameStates.VERSUS;
		maxPoints = points;
		foreach(Characters character in System.Enum.GetValues(typeof(Characters)))
			charNames[character] = System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(character.ToString().Replace('_', ' ').ToLower());
		
		ball = new Ball2(ballObject, netCollider);
		players = new VolleyPlayer[MAX_CLIENTS];
		for(int i = 0; i < MAX_CLIENTS; i++) {
			// The local user plays his slot; the server plays the computer's slots; the others come over the network.
			PlayerType type = PlayerType.NETWORK;
			if(i == client.slotId && !selectedPlayers[i].isIA)
				type = PlayerType.HUMAN;
			else if(selectedPlayers[i].isIA && !Network.isClient)
				type = PlayerType.IA;
			players[i] = new VolleyPlayer(playerObjects[i], type, selectedPlayers[i].character, i, animations);
		}
		for(int i = 0; i < MAX_CLIENTS; i++)
			players[i].SetPartner();
	}
	
	void Start() {
		EventManager.AddListener(EventListener, "GAME");
		// Sent once every script has started.
		EventManager.TimedEvent(0f, this, "INITIALIZATIONS_DONE", "GAME");
	}
	
	void Update() {
		for(int i = 0; i < MAX_CLIENTS; i++)
			players[i].Update();
		ReplayManager.Update();
	}
	
	// The ball steps its curve by the fixed step; during the replay the replay moves it.
	void FixedUpdate() {
		if(state != GameStates.REPLAY)
			ball.Update();
	}
	
	void LateUpdate() {
		DataManager.Update();
		Timer.Update();
		Tween.Update();
	}
	#endregion
	
	#region Events
	void EventListener(object sender, GlobalEvent ev) {
		switch(ev.name) {
		case "INITIALIZATIONS_DONE":
			EventManager.Dispatch(this, "SOUND_GAME_TRACK", "SOUND", soundTrack);
			EventManager.Dispatch(this, "SOUND_CREATE_FAST_TRACK", "SOUND", soundTrackFast);
			break;
		case "CHANGE_STATE":
			switch((GameStates)ev.param) {
			// After the versus screen the serve starts.
			case GameStates.BEGINING:
				EventManager.TimedEvent(versusTime, this, "CHANGE_STATE", "GAME", GameStates.SERVICE);
				break;
			// After the replay, the next serve, or the end when a team reached maxPoints.
			case GameStates.REPLAY:
				if(Judge.score[Judge.lastTeamScored] >= maxPoints)
					EventManager.TimedEvent(replayTime, this, "CHANGE_STATE", "GAME", GameStates.END);
				else
					EventManager.TimedEvent(replayTime, this, "NEW_SERVICE", "GAME", Judge.CalculateNextToServe(Judge.lastTeamScored));
				break;
			}
			break;
		// Every peer turns to the camera of play after the versus screen.
		case "STATE_CHANGED":
			if((GameStates)ev.param == GameStates.BEGINING) {
				CameraManager.gamePlayCamera = gameCamera.name;
				EventManager.TimedEvent(versusTime, this, "CHANGE_CAMERA", "HUD", gameCamera.name);
			}
			break;
		// The toucher's peer tells the others, who move the ball the same way from the same place.
		case "PLAYER_HIT_BALL":
			Touch touch = (Touch)ev.param;
			networkView.RPC("NetworkHitBall", RPCMode.Others, touch.player.id, (int)touch.action, touch.target, touch.height, touch.snapReference.position);
			HitBall(touch);
			break;
		// The server holds the ball; a new rally starts.
		case "SNAP_BALL":
			ball.Snap(players[(int)ev.param].serviceRef);
			ball.hittedNet = false;
			break;
		case "SNAP_BALL_SERVICE":
			Judge.lastAction = VolleyActions.SERVING;
			break;
		// The ball falls from the net with the rebound the server worked out.
		case "BALL_HIT_NET":
			if(Network.isServer)
				networkView.RPC("NetworkBallHitNet", RPCMode.Others, ball.position, ball.v0Aux);
			ball.StartPhysic(ball.v0Aux);
			EventManager.Dispatch(this, "NET_ANIMATION", "GAME", ball.position);
			break;
		case "BALL_NETWORK_HIT_GROUND":
			EventManager.Dispatch(this, "BALL_HIT_GROUND", "GAME", ball.position);
			break;
		// Single player leaves its own server.
		case "LOAD_MAIN_MENU":
			Network.Disconnect();
			LoadManager.LoadLevel((string)ev.param);
			break;
		case "LOAD_LEVEL":
			LoadManager.LoadLevel((string)ev.param);
			break;
		}
	}
	
	/// <summary>
	/// The ball leaves the touch's snap reference for its target. A pass's target carries its arc
	/// (degrees above the lowest arc over the net) in y. The toss of a serve is no touch; every other
	/// touch is counted after the last action has been judged.
	/// </summary>
	void HitBall(Touch p_touch) {
		Vector3 target = p_touch.target;
		target.y = 0;
		ball.Snap(p_touch.snapReference);
		bool spike = false;
		switch(p_touch.action) {
		case VolleyActions.RAISING_BALL:
			// Up to the touch's height and back down at the target.
			float flightTime = 2f * Mathf.Sqrt(2f * p_touch.height / (ball.gravity * ball.gravity_ratio));
			ball.Rise(p_touch.height, (target.x - ball.x) / flightTime);
			return;
		case VolleyActions.NORMAL_SERVICE:
			ball.Touch(target, p_touch.player.atributtes.service, 0, 0);
			break;
		case VolleyActions.JUMPING_SERVICE:
			ball.Spike(target, p_touch.player.atributtes.service, 0);
			spike = true;
			break;
		case VolleyActions.CORTADA:
			if(ball.InsideBestSpikeArea())
				EventManager.Dispatch(this, "SPIKE_ON_TIME", "HUD", 0);
			ball.Spike(target, p_touch.player.atributtes.power, 0);
			spike = true;
			break;
		case VolleyActions.LARGADINHA:
			ball.Largada(target, 1, 0, 0);
			break;
		default:
			ball.Touch(target, 1, p_touch.target.y, 0);
			break;
		}
		EventManager.Dispatch(this, spike ? "SOUND_CORTADA_HIT" : "SOUND_NORMAL_HIT", "SOUND", p_touch.player.id);
		// The toucher's peer reports the touch to the referee.
		if(p_touch.player.nv.isMine)
			EventManager.Dispatch(this, "PLAYER_TOUCHED", "GAME", p_touch.player.id);
		if(p_touch.action != VolleyActions.NORMAL_SERVICE && p_touch.action != VolleyActions.JUMPING_SERVICE)
			Judge.lastAction = p_touch.action;
	}
	#endregion
	
	#region Network
	/// <summary>Another peer's touch, from where the ball was there.</summary>
	[RPC]
	void NetworkHitBall(int p_playerId, int p_action, Vector3 p_target, float p_height, Vector3 p_position) {
		Touch touch = new Touch();
		touch.player = players[p_playerId];
		touch.action = (VolleyActions)p_action;
		touch.target = p_target;
		touch.height = p_height;
		ball.position = p_position;
		touch.snapReference = ball.transform;
		HitBall(touch);
	}
	
	[RPC]
	void NetworkBallHitNet(Vector3 p_position, Vector3 p_velocity) {
		ball.position = p_position;
		ball.v0Aux = p_velocity;
		EventManager.Dispatch(this, "BALL_HIT_NET", "GAME", ball);
	}
	
	// On the server: a client left, everyone is told whose player it was (a computer's slot may keep
	// the peer of who left it in the selection).
	void OnPlayerDisconnected(NetworkPlayer p_player) {
		for(int i = 0; i < MAX_CLIENTS; i++)
			if(!selectedPlayers[i].isIA && clients[i].netPlayer == p_player)
				networkView.RPC("PlayerDisconnected", RPCMode.All, i);
	}
	
	[RPC]
	void PlayerDisconnected(int p_slot) {
		EventManager.Dispatch(this, "PLAYER_HAS_DISCONECTED", "GAME", p_slot);
	}
	
	// On a client: the server is gone; the HUD says so, then back to the menu (and the lobby).
	void OnDisconnectedFromServer(NetworkDisconnection p_mode) {
		EventManager.Dispatch(this, "DISCONNECTED_FROM_GAME_SERVER", "HUD", 0);
		EventManager.TimedEvent(4f, this, "LOAD_LEVEL", "GAME", "02_main_menu");
	}
	#endregion
}
