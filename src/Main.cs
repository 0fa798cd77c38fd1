/*
 * Boots the application as a lobby server or a game client, chosen by the inspector value. Start
 * restores audio settings from PlayerPrefs, resets login and tracking flags, and starts
 * DataManager. The server branch runs InitializeServer, which reads lobby_config.xml into network
 * and lobby settings, falls back to built-in XML, then loads the main menu. The client branch sets
 * fixed network endpoints, starts the vignettes and begins four help-text downloads, which Update
 * copies into HelpMenu. LateUpdate drives the shared DataManager, Timer and Tween updates.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections;

public class Main : MonoBehaviour {
	#region Inspector Variables
	public ApplicationType applicationType;
	public static ApplicationType appType;
	
	public Vinhetas vinhetasRef;
	#endregion
	
	#region Private Variables
	private string backupXML;
	
	private WWW conHowToPlay;
	private WWW conMultiplayer;
	private WWW conRanking;
	private WWW conComunidades;
	#endregion
	
	#region Private Unity Engine Functions
	/// <summary>
	/// Fallback lobby configuration with the same tags InitializeServer reads from
	/// lobby_config.xml. It is built in Awake so it exists before Start launches InitializeServer.
	/// </summary>
	private void Awake(){
		backupXML = "";
		backupXML += "<?xml version=\"1.0\" encoding=\"iso-8859-3\"?>";
		backupXML += "<data>";
		backupXML +=	"<ServerIP>203.0.113.10</ServerIP>";
		backupXML +=	"<MasterServerPort>23456</MasterServerPort>";
		backupXML +=	"<FacilitatorPort>50001</FacilitatorPort>";
		backupXML +=	"<ConnectionTesterPort>10735</ConnectionTesterPort>";
		backupXML +=	"<LobbyName>ZALREZO</LobbyName>";
		backupXML +=	"<LobbyMaxUsers>40</LobbyMaxUsers>";
		backupXML +=	"<LobbyPort>47368</LobbyPort>";
		backupXML += "</data>";
	}
	
	void Start(){
		Config.receivedWelcome = false;
		
		// A disableAudio value of 1 mutes, and any other positive value plays at full volume. An
		// unset key reads as 0, so the first run stores 2 and plays at full volume.
		if(PlayerPrefs.GetInt("disableAudio") > 0){
			if(PlayerPrefs.GetInt("disableAudio") == 1){
				AudioListener.volume = 0f;
			}else{
				AudioListener.volume = 1f;
			}
		}else{
			PlayerPrefs.SetInt("disableAudio", 2);
			AudioListener.volume = 1f;
		}
		if(PlayerPrefs.GetInt("fxVolumeInt") > 0){
			// Stored steps map linearly to a volume: 7 gives (7-2)*0.2 = 1.0 and 4 gives 0.4,
			// while an unset key gives 1.
			Config.AUDIO_EFEITOS = (PlayerPrefs.GetInt("fxVolumeInt")-2)*0.2f;
		}else{
			Config.AUDIO_EFEITOS = 1f;
		}
		if(PlayerPrefs.GetInt("musicVolumeInt") > 0) {
			Config.AUDIO_TRILHA = ((PlayerPrefs.GetInt("musicVolumeInt")-2)*(0.2f));
		}else{
			Config.AUDIO_TRILHA = 1f;
		}
		
		SOLVAZATracking.CleanUser();
		AG2Action.tracked = false;
		Time.timeScale = 1;
		Config.loginUserName = "";
		Config.loginPassword = "";
		string dataPath = "";
		switch(Application.platform){
		case RuntimePlatform.OSXWebPlayer:
		case RuntimePlatform.WindowsWebPlayer:
			break;
		default:
			dataPath = "file://";
			break;
		}
		
		Config.reconnectToLobby = false;
		
		// This static copy lets code without a reference to this instance read the mode.
		appType = applicationType;
		DataManager.Start();
		switch(applicationType){
		case ApplicationType.LOBBY_SERVER:
			WebDebugger.Log("SOLVAZA2 Lobby", "Starting game server...");
			StartCoroutine(InitializeServer());
			break;
		
		case ApplicationType.GAME_CLIENT:
			switch(Application.platform){
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
				// On standalone players the go.dat marker is created on the first run, so the
				// install is tracked only once per data folder.
				string gooFile = Application.dataPath +"/go.dat";
				
				if(!File.Exists(gooFile))
				{
					SOLVAZATracking.TrackInstalado();
					File.Create(gooFile).Close();
				}
				break;
			}
			dataPath += Application.dataPath;
			
			// The four requests run in parallel, and Update collects each one as it finishes.
			conHowToPlay = new WWW(dataPath +"/how_to_play.xml");
			conMultiplayer = new WWW(dataPath +"/multiplayer.xml");
			conRanking = new WWW(dataPath +"/ranking.xml");
			conComunidades = new WWW(dataPath +"/comunidades.xml");
			
			MasterServer.ipAddress = "203.0.113.20";
			MasterServer.port = 10001;
			Network.natFacilitatorIP = "203.0.113.20";
			Network.natFacilitatorPort = 11000;
			Network.connectionTesterIP = "203.0.113.20";
			Network.connectionTesterPort = 12000;
			
			WebDebugger.Log("SOLVAZA2", "Starting game client...");
			Config.CONNECTED_TO_INTERNET = false;
			vinhetasRef.Initialize();
			break;
		}
	}
	private IEnumerator InitializeServer(){
		string dataPath = ""; 
		if(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer){
			dataPath = "http://";
		}else{
			dataPath = "file://";
		}
		WWW con = new WWW(dataPath +Application.dataPath +"/lobby_config.xml");
		// Waits for the request to finish before parsing.
		yield return con;
		
		XmlDocument doc = new XmlDocument();
		// A null or empty error counts as a successful read.
		if(con.error == null || con.error == ""){
			bool loadFailed = false;
			// Each lookup takes the first element with its tag. A missing tag gives a null node
			// and a NullReferenceException, and a non-numeric port gives a FormatException; both
			// are caught below.
			try{
				doc.LoadXml(con.data);
				MasterServer.ipAddress = doc.GetElementsByTagName("ServerIP")[0].InnerText;
				MasterServer.port = int.Parse(doc.GetElementsByTagName("MasterServerPort")[0].InnerText);
				Network.natFacilitatorIP = MasterServer.ipAddress;
				Network.natFacilitatorPort = int.Parse(doc.GetElementsByTagName("FacilitatorPort")[0].InnerText);
				Network.connectionTesterIP = MasterServer.ipAddress;
				Network.connectionTesterPort = int.Parse(doc.GetElementsByTagName("ConnectionTesterPort")[0].InnerText);
				
				Config.LobbyName = doc.GetElementsByTagName("LobbyName")[0].InnerText;
				Config.LobbyMaxUsers = int.Parse(doc.GetElementsByTagName("LobbyMaxUsers")[0].InnerText);
				Config.LobbyPort = int.Parse(doc.GetElementsByTagName("LobbyPort")[0].InnerText);
				
				// LobbyPassword is optional: an absent tag gives a null node and an empty
				// password.
				if(doc.GetElementsByTagName("LobbyPassword")[0] != null){
					Config.LobbyPassword = doc.GetElementsByTagName("LobbyPassword")[0].InnerText;
				}else{
					Config.LobbyPassword = "";
				}
				
			}catch(System.Exception e){
				WebDebugger.Log("Error while loading XML file: "+e);
				loadFailed = true;
			}finally{
				
			}
			
			// After any parse failure, every setting is reassigned from the backup, overwriting
			// values already set, and the password is left empty.
			if(loadFailed){
				doc.LoadXml(backupXML);
				MasterServer.ipAddress = doc.GetElementsByTagName("ServerIP")[0].InnerText;
				MasterServer.port = int.Parse(doc.GetElementsByTagName("MasterServerPort")[0].InnerText);
				Network.natFacilitatorIP = MasterServer.ipAddress;
				Network.natFacilitatorPort = int.Parse(doc.GetElementsByTagName("FacilitatorPort")[0].InnerText);
				Network.connectionTesterIP = MasterServer.ipAddress;
				Network.connectionTesterPort = int.Parse(doc.GetElementsByTagName("ConnectionTesterPort")[0].InnerText);
				
				Config.LobbyName = doc.GetElementsByTagName("LobbyName")[0].InnerText;
				Config.LobbyMaxUsers = int.Parse(doc.GetElementsByTagName("LobbyMaxUsers")[0].InnerText);
				Config.LobbyPort = int.Parse(doc.GetElementsByTagName("LobbyPort")[0].InnerText);
				
				Config.LobbyPassword = "";
			}
			
		}else{
			// If the read itself failed, settings come from the backup and LobbyPassword keeps
			// whatever value it had.
			doc.LoadXml(backupXML);
			MasterServer.ipAddress = doc.GetElementsByTagName("ServerIP")[0].InnerText;
			MasterServer.port = int.Parse(doc.GetElementsByTagName("MasterServerPort")[0].InnerText);
			Network.natFacilitatorIP = MasterServer.ipAddress;
			Network.natFacilitatorPort = int.Parse(doc.GetElementsByTagName("FacilitatorPort")[0].InnerText);
			Network.connectionTesterIP = MasterServer.ipAddress;
			Network.connectionTesterPort = int.Parse(doc.GetElementsByTagName("ConnectionTesterPort")[0].InnerText);
			
			Config.LobbyName = doc.GetElementsByTagName("LobbyName")[0].InnerText;
			Config.LobbyMaxUsers = int.Parse(doc.GetElementsByTagName("LobbyMaxUsers")[0].InnerText);
			Config.LobbyPort = int.Parse(doc.GetElementsByTagName("LobbyPort")[0].InnerText);
		}
		
		// Every path ends by loading the main menu.
		LoadManager.LoadLevel("02_main_menu");
	}
	private void Update(){
		// Each request is handled once it is done. A failed one leaves its HelpMenu text
		// unchanged, and clearing the field stops further checks.
		if(conHowToPlay != null){
			if(conHowToPlay.isDone){
				if(conHowToPlay.error == null){
					Debug.Log(conHowToPlay.data);
					HelpMenu.HOW_TO_PLAY = conHowToPlay.data;
				}
				conHowToPlay.Dispose();
				conHowToPlay = null;
			}
		}
		
		if(conMultiplayer != null){
			if(conMultiplayer.isDone){
				if(conMultiplayer.error == null){
					Debug.Log(conMultiplayer.data);
					HelpMenu.MULTIPLAYER = conMultiplayer.data;
				}
				conMultiplayer.Dispose();
				conMultiplayer = null;
			}
		}
		
		if(conRanking != null){
			if(conRanking.isDone){
				if(conRanking.error == null){
					Debug.Log(conRanking.data);
					HelpMenu.RANKING = conRanking.data;
				}
				conRanking.Dispose();
				conRanking = null;
			}
		}
		
		if(conComunidades != null){
			if(conComunidades.isDone){
				if(conComunidades.error == null){
					Debug.Log(conComunidades.data);
					HelpMenu.COMUNIDADES = conComunidades.data;
				}
				conComunidades.Dispose();
				conComunidades = null;
			}
		}
	}

	void LateUpdate(){
		// These shared per-frame updates run after all Update calls.
		DataManager.Update();
		Timer.Update();
		Tween.Update();
	}
	#endregion
}
