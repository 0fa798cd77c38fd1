/*
 * Drives the selection menus, with their screens, buttons and tooltips kept in static fields so
 * other code can reach them. Start finds the screen components and buttons by tag and picks the
 * first screen from gameType. Each frame, Update ticks Tween and Timer, then the current screen,
 * the buttons and the tooltips. ChangeScreen, called directly or from a network event, hides one
 * screen and shows the next, then plays the "move" clip forward or backward. Update stops the clip
 * at the keyframe time for telaAtual and sets liberaKeys again.
 */
using UnityEngine;

public class SelectionScreenManager : MonoBehaviour {

	public static TeamSelect teamSelect;
	public static CharacterSelect characterSelect;
	public static StageSelect stageSelect;
	public static Versus versus;

	/// <summary>
	/// Set to versus in Start and to the screen being left on each ChangeScreen.
	/// </summary>
	public static IScreen oldScreen;

	public static IScreen currentScreen;

	public static GameType gameType; 
	
	public static PlayerSelect[] playersSelect;
	public static PlayerSelect myPlayerSelect;
	public static int numberHumanPlayers;

	public GUITextToolTip toolTipSound;
	public GUITextToolTip toolTipFullScreen;
	public GUITextToolTip toolTipExit;
	public GUITextToolTip toolTipReturnModerador;
	public GUITextToolTip toolTipReturnClient;


	/// <summary>
	/// Static copies of the inspector tooltips, filled in Start, so static code can reach them.
	/// </summary>
	public static GUITextToolTip _toolTipReturnModerador;
	public static GUITextToolTip _toolTipReturnClient;



	public GUITexture guiTextureSound;
	public GUITexture guiTextureFullScreen;
	public GUITexture guiTextureExit;
	public GUITexture guiTextureReturn;

	static private float currentAnimationProgress = 0f;

	/// <summary>
	/// Times in the "move" clip where each screen rests, indexed by telaAtual, so telaAtual must
	/// stay within 0 to 4.
	/// </summary>
	static private readonly float[] arrayFramesAnimations = {0f, 1.3f, 3.21f, 4.81f, 8f};

	public static CharacterSlot[] characterSlots;
	/// <summary>
	/// Inspector array copied into the static characterSlots in Start; it needs at least four
	/// entries.
	/// </summary>
	public CharacterSlot[] initializeCharacterSlots;

	/// <summary>
	/// Cleared when a screen move starts and set again once the clip reaches its keyframe.
	/// </summary>
	static public bool liberaKeys;

	static public RaycastHit mouseRay;

	public static Stages choosedStage;


	static private Animation an_selectScreen;

	public static int telaAtual;
	
	/// <summary>
	/// isMoving tells whether the "move" clip is heading to a keyframe; isUp gives its direction,
	/// which picks the comparison Update uses.
	/// </summary>
	static bool isMoving = false;
	static bool isUp = true;
	
	public static OK_Button buttonOk;
	public static Return_Button buttonReturn;
	public static Exit_Button buttonExit;
	public static FullScreen_Button buttonFullScreen;
	public static SoundButton buttonAudio;

	public Texture2D returnTextureModerator;
	public Texture2D returnTextureClient;

	public FadeToBlack fadeToBlack;

	public static FadeToBlack fadeToBlackStatic;

	public AudioClip okSound;

	// Use this for initialization
	void Start () {

		_toolTipReturnModerador = toolTipReturnModerador;
		_toolTipReturnClient = toolTipReturnClient;

		fadeToBlackStatic = fadeToBlack;

		// Must be filled before StartSinglePlayer runs, since that method writes into these slots.
		characterSlots = new CharacterSlot[4];

		choosedStage = Stages.NONE;
		
		isMoving = true;
		isUp = true;

		fadeToBlack.BlackToWhite(1f, 0f);

		// Encontra os teamSelect, characterSelect, e outras tuias no gameManager
		GameObject manager = GameObject.FindGameObjectWithTag("manager");
		teamSelect = (TeamSelect)manager.GetComponent("TeamSelect");
		characterSelect = (CharacterSelect)manager.GetComponent("CharacterSelect");
		stageSelect = (StageSelect)manager.GetComponent("StageSelect");
		versus = (Versus)manager.GetComponent("Versus");

		
		// Treats versus as the previous screen until the first ChangeScreen overwrites it.
		oldScreen = versus;

		an_selectScreen = GameObject.FindWithTag("selectScreenObject").animation;
		

		buttonOk = (OK_Button)GameObject.FindWithTag("okButton").GetComponent("OK_Button");
		buttonReturn = (Return_Button)GameObject.FindWithTag("retButton").GetComponent("Return_Button");
		buttonExit = (Exit_Button)GameObject.FindWithTag("exitButton").GetComponent("Exit_Button");
		buttonFullScreen = (FullScreen_Button)GameObject.FindWithTag("fullButton").GetComponent("FullScreen_Button");
		buttonAudio = (SoundButton)GameObject.FindWithTag("audioButton").GetComponent("SoundButton");

		// This copy has to come before StartSinglePlayer below, which reads characterSlots.
		characterSlots[0] = initializeCharacterSlots[0];
		characterSlots[1] = initializeCharacterSlots[1];
		characterSlots[2] = initializeCharacterSlots[2];
		characterSlots[3] = initializeCharacterSlots[3];

		// INICIALIZA A TELA DE ACORDO COM O TIPO DE GAME
		if(gameType == GameType.SINGLEPLAYER)
		{
			StartSinglePlayer();
		
			// Starts the clip at 1.6 with isMoving and isUp set, so Update holds it once it passes
			// 3.21, the keyframe for telaAtual 2.
			an_selectScreen["move"].time = 1.6f;
			
			characterSelect.Show(0f);

			currentScreen = characterSelect;
		
			telaAtual = 2;
		}
		else if(gameType == GameType.MULTIPLAYER)
		{
			teamSelect.Show(0f);

			currentScreen = teamSelect;
			
			telaAtual = 1;
		}

		// Troca a texture do botão RET para Moderador ou Cliente
		Texture2D returnTexture = myPlayerSelect.connectionType == ConnectionType.MODERATOR ? returnTextureModerator : returnTextureClient;
		buttonReturn.normalTexture2D = returnTexture;
		buttonReturn.thisGUITexture.texture = returnTexture;

		// Network screen changes arrive through EventListener only after this registration.
		EventManager.AddListener(EventListener);
	}
		
	// Update is called once per frame
	void Update () {

		Tween.Update();
		
		Timer.Update();

		// Update de todas as telas
		currentScreen.Update();

		// Atualiza as animações dos botoões
		buttonExit.RefreshState();
		buttonFullScreen.RefreshState();
		buttonAudio.RefreshState();
		buttonReturn.RefreshState();
		
		CheckToolTips();

		// Toca a animação de troca de tela
		if(isMoving)
		{
			if(isUp)
			{
				// Going up, once the clip passes the target, for example past 4.81 when telaAtual
				// is 3, it is clamped back to 4.81 and paused.
				if(an_selectScreen["move"].time > arrayFramesAnimations[telaAtual])
				{
					isMoving = false;

					an_selectScreen["move"].time = arrayFramesAnimations[telaAtual];
					an_selectScreen["move"].speed = 0f;
					
					liberaKeys = true;
				}
			}
			else
			{
				// Going down the test is mirrored: the clip stops once its time falls below the
				// target keyframe.
				if(an_selectScreen["move"].time < arrayFramesAnimations[telaAtual])
				{
					isMoving = false;

					an_selectScreen["move"].time = arrayFramesAnimations[telaAtual];
					an_selectScreen["move"].speed = 0f;
					
					liberaKeys = true;
				}
			}
		}
	}

	/// <summary>
	/// Shows each tooltip while the pointer position in SetResolution.selectionScreenAux is over
	/// its texture and hides it otherwise. The return button uses the moderator or client tooltip
	/// to match the texture chosen in Start.
	/// </summary>
	void CheckToolTips()
	{
		if(guiTextureSound.HitTest(SetResolution.selectionScreenAux)) {
			toolTipSound.ManualRefresh(true);
		}
		else
			toolTipSound.ManualRefresh(false);

		if(guiTextureFullScreen.HitTest(SetResolution.selectionScreenAux)) {
			toolTipFullScreen.ManualRefresh(true);
		}
		else
			toolTipFullScreen.ManualRefresh(false);

		if(guiTextureExit.HitTest(SetResolution.selectionScreenAux)) {
			toolTipExit.ManualRefresh(true);
		}
		else
			toolTipExit.ManualRefresh(false);

		if(myPlayerSelect.connectionType == ConnectionType.MODERATOR)
		{
			if(guiTextureReturn.HitTest(SetResolution.selectionScreenAux)) {
				toolTipReturnModerador.ManualRefresh(true);
			}
			else
				toolTipReturnModerador.ManualRefresh(false);
		}
		else
		{
			if(guiTextureReturn.HitTest(SetResolution.selectionScreenAux)) {
				toolTipReturnClient.ManualRefresh(true);
			}
			else
				toolTipReturnClient.ManualRefresh(false);

		}

	}

	public void EventListener(object sender, GlobalEvent ev)
	{
		switch(ev.name)
		{
		case "CHANGE_SCREEN_NET":

			// Makes a temporary TeamSelect as the default, so a screen name that matches no case
			// still gives ChangeScreen a screen, and that object is kept.
			GameObject go = new GameObject();

			TeamSelect tempTeamSelect = (TeamSelect)go.AddComponent("TeamSelect");

			IScreen tempScreen = tempTeamSelect;

			string nextScreenName = ((ChangeScreenStruct)ev.param).strNextScreen;

			switch(nextScreenName)
			{
			case "teamselect":
				tempScreen = teamSelect;
				break;
			case "characterselect":
				tempScreen = characterSelect;
				break;
			case "stageselect":
				tempScreen = stageSelect;
				EventManager.Dispatch(this, "SOUND_STAGE_SELECT", "SOUND", 0);
				break;
			case "versus":
				tempScreen = versus;
				EventManager.Dispatch(this, "SOUND_VERSUS_SCREEN", "SOUND", 0);
				EventManager.TimedEvent(1.5f, this, "SOUND_VERSUS_FX", "SOUND", 0);
				break;
			}

			// The new TeamSelect goes again when a named screen was found.
			if(tempScreen != (IScreen)tempTeamSelect)
				Destroy(go);

			ChangeScreen(tempScreen, ((ChangeScreenStruct)ev.param).up);
			
			break;
		}
		
	}

	/// <summary>
	/// The next screen's Show receives the hide time of the current one, so it can start after the
	/// hide. If the clip is already moving, the screens still swap but telaAtual and the clip stay
	/// as they are. Each call moves telaAtual by exactly one.
	/// </summary>
	static public void ChangeScreen(object p_nextScreen, bool p_up)
	{
		// Fires on every change, both local and network.
		EventManager.Dispatch(null, "SOUND_OK_BUTTON", "SCREEN", 0);

		oldScreen = currentScreen;

		float hideTime = currentScreen.Hide(0f);
		
		currentScreen = (IScreen)p_nextScreen;
		
		currentScreen.Show(hideTime);

		// Calls ChangeText on the OK button through Timer 0.5 seconds later.
		Timer.TimedFunction(0.5f, buttonOk, "ChangeText", new object[0]);

		if(!isMoving)
		{
			liberaKeys = false;

			if(p_up)
			{
				an_selectScreen["move"].speed = 1f;
				isMoving = true;
				
				telaAtual ++;
				
				isUp = true;
			}
			else
			{
				an_selectScreen["move"].speed = -1f;
				isMoving = true;
				
				telaAtual --;

				isUp = false;
			}
		}
	}

	/// <summary>
	/// Binds each of the four slots to the matching playersSelect entry and gives myPlayerSelect
	/// control of all four, so playersSelect and playersControl each need at least four entries.
	/// </summary>
	void StartSinglePlayer () {

		characterSlots[0].myPlayerSelect = playersSelect[0];
		characterSlots[1].myPlayerSelect = playersSelect[1];
		characterSlots[2].myPlayerSelect = playersSelect[2];
		characterSlots[3].myPlayerSelect = playersSelect[3];

		myPlayerSelect.playersControl[0] = true;
		myPlayerSelect.playersControl[1] = true;
		myPlayerSelect.playersControl[2] = true;
		myPlayerSelect.playersControl[3] = true;
	}
}
