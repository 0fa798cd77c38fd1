using UnityEngine;
using System.Collections;

//controle geral da hud do jogo
//parent: Scripts/MainGame -> GameManager
public class GameHUD : MonoBehaviour {
	//armazena dos elementos 2D da hud
	public static Hashtable hudElements;
	//armazena dos elementos 3D da hud
	public static Hashtable hudElements3d;
	
	//elementos 2D: visor e placar 2D, fades
	public GUITexture[] elements;
	//elementos 3D: visor e painel do placar 3D, fades
	public GameObject[] elements3d;
	//texturas dos personagens que aparecem no placar 3D e na tela de fim de jogo
	public Material[] placar3dPlayers;
	//imagens dos personagens
	public Texture2D[] placar3dTextures;
	//usados na tela de fim de jogo
	public Transform[] endScreenCharPlaces;
	public Material[] endScreenCharImages;
	
	public Material[] versusScreen;
	
	//erro de conexão no jogo
	public GUIText connectionError;
	
	//mensagens do spike ontime
	public Texture2D[] spikeOnTimeMessages;
	
	//botões de interface
	public FullScreen_Button fullButton;
	public Exit_Button exitButton;
	public SoundButton soundButton;
	
	public Material spikeMessageMaterial;
	public Transform spikeMessage;
	
	private Animation placarMovel;
	private Animation vinhetaRENROFEN;
	private Animation transition;
	
	void Start(){
		EventManager.AddListener(EventListenerHUD, "HUD");
		EventManager.AddListener(EventListenerGAME, "GAME");
		
		hudElements = new Hashtable();
		hudElements3d = new Hashtable();
		//preenche a tabela dos elementos 2D
		for(int i = 0; i < elements.Length; i++){
			// Keys are the element names, so two elements with the same name make Hashtable.Add
			// throw and stop Start.
			hudElements.Add(elements[i].name, elements[i]);
		}
		//preenche a tabela dos elementos 3D
		for(int i = 0; i < elements3d.Length; i++){
			hudElements3d.Add(elements3d[i].name, elements3d[i]);
		}
		
		// Starts the spike message fully transparent so it stays hidden until a SPIKE_ON_TIME
		// event fades it in.
		spikeMessageMaterial.color = Color.clear;
		
		//acessa as animações do placar 3d 
		placarMovel = ((GameObject)hudElements3d["placarMovel"]).animation;
		vinhetaRENROFEN = ((GameObject)hudElements3d["vinhetaRENROFEN"]).animation;
		transition = ((GameObject)hudElements3d["transicao"]).animation;
		
		//colocar os fotos dos personagens nos placares e tela de versus
		for(int i = 0; i < placar3dPlayers.Length; i++){
			// Slot i of the materials pairs with Game.selectedPlayers[i]; the character enum value
			// indexes placar3dTextures, so that array must follow the enum order.
			placar3dPlayers[i].SetTexture("_MainTex", placar3dTextures[(int) Game.selectedPlayers[i].character]);
			versusScreen[i].SetTexture("_MainTex", placar3dTextures[(int) Game.selectedPlayers[i].character]);
		}
		
		//mostra os botões de interface
		fullButton.MotionShow();
		exitButton.MotionShow();
		soundButton.MotionShow();
	}
	
	void Update(){
		fullButton.RefreshState();
		exitButton.RefreshState();
		soundButton.RefreshState();
	}
	
	//escuta do evento de interface
	void EventListenerHUD(object sender, GlobalEvent ev){
		switch(ev.name){
			
		case "FADE_IN":
			transition.Play("Take 001");
			break;	
			
		case "FADE_TO_BLACK":
			// The fade texture tweens to the color sent as the event parameter over one second,
			// after a one second delay.
			Tween.Add((GUITexture) hudElements["fadeTexture"], "color", (Color) ev.param, 1.0f, 1.0f, Transition.OutCubic);
			break;
			
		case "CHANGE_CAMERA":
			CameraManager.ChangeCamera(ev.param.ToString());
			break;
			
		case "SHOW_PLACAR_3D":
			int total = Judge.score[0] + Judge.score[1];
			// The 3D panel only drops in when the combined score is a multiple of five, e.g. 3 to
			// 2 gives 5 and shows it, 3 to 1 gives 4 and does not.
			if(total % 5 == 0){
				placarMovel.Play("Take 001");
				((TextMesh)((GameObject) hudElements3d["score3d1"]).GetComponent("TextMesh")).text = Judge.score[0].ToString();
				((TextMesh)((GameObject) hudElements3d["score3d2"]).GetComponent("TextMesh")).text = Judge.score[1].ToString();	
			}
			break;
		
		case "SHOW_VINHETA":
			string logo = ev.param.ToString();
			switch(logo){
				case "obvorix":
					vinhetaRENROFEN.Play("Take 001");
					break;
			}
			break;
			
		//mostra controles e instruções
		case "OPEN_INSTRUCTIONS":
			((GUITexture) hudElements["instructionsPanel"]).enabled = true;
			Tween.Add((GUITexture) hudElements["instructionsPanel"], "color", Color.grey, 1.0f, 0.0f, Transition.OutCubic);
			break;
			
		case "DISCONNECTED_FROM_GAME_SERVER":
			// Config.reconnectToLobby is set along with the message; the message hides itself
			// after four seconds.
			connectionError.text = AllTexts.GetText("connectionErrorInGame")+Config.GAME_NAME;
			connectionError.enabled = true;
			Config.reconnectToLobby = true;
			Timer.TimedAttrib(4.0f, connectionError, "enabled", false);
			break;
		
		case "SPIKE_ON_TIME":
			int msg = Random.Range(0, spikeOnTimeMessages.Length);
			spikeMessageMaterial.mainTexture = spikeOnTimeMessages[msg];
			spikeMessage.position = Game.ball.position;
			
			// Any running tweens are cancelled first, so a new spike restarts the fade and rise
			// instead of mixing with the previous one.
			Tween.Cancel(spikeMessageMaterial);
			Tween.Cancel(spikeMessage);
			
			Tween.Add(spikeMessageMaterial, "color", Color.grey, 0.2f, 0.0f, Transition.OutCubic);
			// Fades in within 0.2 s, then fades out starting one second later, while the message
			// rises one unit over 1.5 s.
			Tween.Add(spikeMessageMaterial, "color", Color.clear, 0.2f, 1.0f, Transition.OutCubic);
			Tween.Add(spikeMessage, "position", spikeMessage.position + Vector3.up, 1.5f, 0.0f, Transition.OutCubic);
			
			break;	
		}
	}
	
	//escuta os eventos do jogo
	void EventListenerGAME(object sender, GlobalEvent ev){
		switch(ev.name){
			
		case "STATE_CHANGED":
			switch((GameStates) ev.param){
				//caso o novo estaod do jogo seja fim, mostra tela de fim
				case GameStates.END:
					//encaminha camera para camera de cobertura
					EventManager.TimedEvent(1.0f, this, "CHANGE_CAMERA", "HUD", Game.travelCamera);
					//mostra a tela de fim de jogo depois de seis segundos
					Timer.TimedFunction(6.0f,this,"ShowEndScreen");
					//toca a música de fundo de fim de jogo
					EventManager.TimedEvent(6.0f, this, "SOUND_END_SCREEN", "SOUND", 0);
					break;
					
				case GameStates.REPLAY:
					Tween.Add((GUITexture) hudElements["replay"], "color", Color.grey, 1.0f, 0.0f, Transition.OutCubic);
					// The replay label shows for about six seconds and then fades out; INGAME or
					// SERVICE fades it out sooner.
					Tween.Add((GUITexture) hudElements["replay"], "color", Color.clear, 1.0f, 6.0f, Transition.OutCubic);
					break;
					
				case GameStates.INGAME:
				case GameStates.SERVICE:
					Tween.Add((GUITexture) hudElements["replay"], "color", Color.clear, .3f, 0.1f, Transition.OutCubic);
					break;
			}
			break;
		}
	}
	
	//mostra a tela de fim de jogo
	void ShowEndScreen(){
		//ativa a parte 3d da tela de fim e também toca a animação que move a tela do placar 
		GameObject endScreen = (GameObject) hudElements3d["fim_de_jogo"];
		endScreen.SetActiveRecursively(true);
		
		//escolhe as posições das imagens e a mudança de layer
		if(Judge.lastTeamScored == 0){
			Game.players[0].transform.parent = endScreenCharPlaces[0];
			Game.players[1].transform.parent = endScreenCharPlaces[1];
			Game.players[2].transform.parent = endScreenCharPlaces[2];
			Game.players[3].transform.parent = endScreenCharPlaces[3];
			
			Game.players[0].transform.eulerAngles = Vector3.zero;
			Game.players[1].transform.eulerAngles = Vector3.zero;
			Game.players[2].transform.eulerAngles = new Vector3(90, 0, 0);
			Game.players[3].transform.eulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
			
			endScreenCharImages[0].SetTexture("_MainTex", placar3dTextures[(int) Game.selectedPlayers[0].character]);
			endScreenCharImages[1].SetTexture("_MainTex", placar3dTextures[(int) Game.selectedPlayers[1].character]);
		}
		else{
			Game.players[2].transform.parent = endScreenCharPlaces[0];
			Game.players[3].transform.parent = endScreenCharPlaces[1];
			Game.players[0].transform.parent = endScreenCharPlaces[2];
			Game.players[1].transform.parent = endScreenCharPlaces[3];
			
			Game.players[0].transform.eulerAngles = new Vector3(90, 0, 0);
			Game.players[1].transform.eulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
			Game.players[2].transform.eulerAngles = Vector3.zero;
			Game.players[3].transform.eulerAngles = Vector3.zero;
			
			endScreenCharImages[0].SetTexture("_MainTex", placar3dTextures[(int) Game.selectedPlayers[2].character]);
			endScreenCharImages[1].SetTexture("_MainTex", placar3dTextures[(int) Game.selectedPlayers[3].character]);
		}
		
		// Once reparented, a zero local position puts each player exactly on its end screen place.
		Game.players[0].transform.localPosition = Vector3.zero;
		Game.players[1].transform.localPosition = Vector3.zero;
		Game.players[2].transform.localPosition = Vector3.zero;
		Game.players[3].transform.localPosition = Vector3.zero;
		
		//passa os modelos dos personagens para layer 10, caso da duplicação de câmera e evitar que os botões de interface apareçam nas imagens
		for(int j = 0; j < Game.MAX_CLIENTS; j++){
			for (int i = 0; i < Game.players[j].model.transform.childCount; i++){
				Game.players[j].model.transform.GetChild(i).gameObject.layer = 10;
			}
		}
		
		//ANIMAÇÃO DA TELA DE FIM DE JOGO ONDE O PLACAR SE ENCAIXA NA COLUNA
		endScreen.animation["Take 001"].speed = .5f;
		endScreen.animation.Play("Take 001");
	}
	
}
