// Part of the stand-in for the Unity player: the builder of scene 03_selection_screen, where the
// players choose teams, characters, uniforms and the court, then see the versus. Only what its
// scripts look up: the cameras (SetResolution), the SoundManager's clips, SelectionScreenNetControl
// with its scene NetworkView, and the root it activates once the players are in: the manager (tag
// "manager": SelectionScreenManager and the four screens), the "move" animation (tag
// "selectScreenObject"), the OK button with its collider Plane01, the 2D buttons (tags retButton,
// exitButton, fullButton, audioButton) and their tooltips, the fade, the four character slots with
// their uniform arrows and the character prefabs (children rendererCorpo, braco1, braco2 and the
// animation clips), the faces, the game pads (collider triggerGamePad), the courts Quadra1-Quadra4
// and the versus texts. The art is blank placeholders.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.SceneParts;

namespace Player
{
	public static class Selection
	{
		private static readonly string[] characters = Enum.GetNames(typeof(Characters));

		public static void Build()
		{
			Camera mainCamera = MainCamera();
			Sounds(new[] { "Loop3", "Loop5", "Loop6", "vs", "characterOver", "characterSelected", "okSound",
				"grito1", "grito2", "grito3", "grito4", "grito5", "grito6", "grito7", "grito8", "grito9",
				"gritoFem1", "gritoFem2", "gritoFem3", "gritoFem4" });

			GUISkin skin = Engine.Asset<GUISkin>("selection skin");
			GameObject root = new GameObject("SelectionScreen");
			root.SetActiveRecursively(false);
			SelectionScreenNetControl net = Networked<SelectionScreenNetControl>("03_selection_screen", 1);
			net.selectionScreen = root;
			net.skin = skin;

			GameObject manager = Child("Manager", root);
			manager.tag = "manager";
			SelectionScreenManager screens = manager.AddComponent<SelectionScreenManager>();
			TeamSelect team = manager.AddComponent<TeamSelect>();
			CharacterSelect character = manager.AddComponent<CharacterSelect>();
			StageSelect stage = manager.AddComponent<StageSelect>();
			Versus versus = manager.AddComponent<Versus>();

			// The camera's travel between the screens; it plays as soon as the root is active, and its
			// clip runs past the last stop frame (8 s, the versus).
			Animation move = Child("SelectScreen", root).AddComponent<Animation>();
			move.tag = "selectScreenObject";
			AnimationClip moveClip = Engine.Asset<AnimationClip>("move");
			// Setting the length works only in this stub; in Unity, AnimationClip.length is
			// read-only and comes from the clip's own keys.
			moveClip.length = 9f;
			move.AddClip(moveClip, "move");
			move.Play("move");

			OK_Button ok = Child("OK_Button", root).AddComponent<OK_Button>();
			ok.tag = "okButton";
			Clickable("Plane01", ok.gameObject);
			ok.rollOverFlare = Mesh("rollOverFlare", ok.gameObject).gameObject;
			ok.somaRotacaoCenarios = new int[5];
			ok.textoOkEnable = Text("textoOkEnable", ok.gameObject);
			ok.textoSombraOkEnable = Text("textoSombraOkEnable", ok.gameObject);
			ok.textoOkDisable = Text("textoOkDisable", ok.gameObject);
			ok.textoSombraOkDisable = Text("textoSombraOkDisable", ok.gameObject);
			ok.splashEnable = Mesh("splashEnable", ok.gameObject);
			ok.splashDisable = Mesh("splashDisable", ok.gameObject);

			// The 2D buttons hang from the top of the screen; MotionShow slides them down into sight.
			Return_Button back = Button<Return_Button>("Return_Button", "retButton", root, 0.02f, 128f, 80f);
			back.texto = Label("returnText", back.gameObject, 17f);
			back.sombraTexto = Label("returnTextShadow", back.gameObject, 15f);
			SoundButton audio = Button<SoundButton>("Sound_Button", "audioButton", root, 0.85f, 40f, 40f);
			audio.desenho = Drawing(audio, "_desenho");
			audio.texturaLigado = Engine.Asset<Texture2D>("sound on");
			audio.texturaDesligado = Engine.Asset<Texture2D>("sound off");
			FullScreen_Button full = Button<FullScreen_Button>("FullScreen_Button", "fullButton", root, 0.9f, 40f, 40f);
			full.desenho = Drawing(full, "_desenho");
			Exit_Button exit = Button<Exit_Button>("Exit_Button", "exitButton", root, 0.95f, 40f, 40f);
			exit.desenho = Drawing(exit, "_desenho");
			exit.skin = skin;

			screens.guiTextureReturn = back.thisGUITexture;
			screens.guiTextureSound = audio.thisGUITexture;
			screens.guiTextureFullScreen = full.thisGUITexture;
			screens.guiTextureExit = exit.thisGUITexture;
			screens.toolTipReturnModerador = Tip("toolTipReturnModerador", back.gameObject);
			screens.toolTipReturnClient = Tip("toolTipReturnClient", back.gameObject);
			screens.toolTipSound = Tip("toolTipSound", audio.gameObject);
			screens.toolTipFullScreen = Tip("toolTipFullScreen", full.gameObject);
			screens.toolTipExit = Tip("toolTipExit", exit.gameObject);
			screens.returnTextureModerator = Engine.Asset<Texture2D>("return moderator");
			screens.returnTextureClient = Engine.Asset<Texture2D>("return client");
			screens.fadeToBlack = Child("FadeToBlack", root).AddComponent<FadeToBlack>();
			screens.fadeToBlack.objectBlack = Gui("Black", screens.fadeToBlack.gameObject, 0f, 0f, new Rect(0f, 0f, Screen.width, Screen.height));
			screens.fadeToBlack.objectBlack.color = new Color(0f, 0f, 0f, 0.5f);

			team.mainCamera = mainCamera;
			team.toolTipClient = MeshTip("teamTipClient", root);
			team.toolTipEnabledModerator = MeshTip("teamTipEnabledModerator", root);
			team.toolTipDisabledModerator = MeshTip("teamTipDisabledModerator", root);
			team.gamePads = new GamePad[4];
			team.arrows = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject pivot = Child("GamePadPivot" + i, root);
				GamePad pad = Child("GamePad" + i, pivot).AddComponent<GamePad>();
				// Unity's Material has no constructor without arguments (it needs a shader or
				// another material to copy), so this stub's new Material() gives an object that a
				// real Unity project could not build this way.
				pad.gameObject.AddComponent<MeshRenderer>().materials = new[] { new Material(), new Material() };
				pad.numberGamePad = i;
				pad.parentGameObject = pivot;
				Clickable("triggerGamePad", pad.gameObject);
				pad.playerName = Text("playerName" + i, pad.gameObject);
				pad.playerNameSombra = Text("playerNameSombra" + i, pad.gameObject);
				pad.arrow = Mesh("arrow" + i, pad.gameObject).gameObject;
				team.gamePads[i] = pad;
				team.arrows[i] = pad.arrow.transform;
			}

			character.mainCamera = mainCamera;
			character.toolTipEnabledClient = MeshTip("characterTipEnabledClient", root);
			character.toolTipDisabledClient = MeshTip("characterTipDisabledClient", root);
			character.toolTipEnabledModerator = MeshTip("characterTipEnabledModerator", root);
			character.toolTipDisabledModerator = MeshTip("characterTipDisabledModerator", root);
			character.stringNamesJogadores = characters;
			character.painelTextures = Textures("painel ", characters);
			character.uniformesTexture = Textures("uniforme ", Enum.GetNames(typeof(Uniforms)));
			character.uniformesTextureFeminino = Textures("uniforme feminino ", Enum.GetNames(typeof(Uniforms)));
			character.texturaArrowOn = Engine.Asset<Texture2D>("arrow on");
			character.texturaArrowOff = Engine.Asset<Texture2D>("arrow off");
			character.boxCharacterFaces = new GameObject[characters.Length];
			character.cursorPositions = new Vector3[characters.Length];
			character.charactersAssets = new CharacterPrefab[characters.Length];
			for (int c = 0; c < characters.Length; c++)
			{
				character.boxCharacterFaces[c] = Clickable("face_" + characters[c].ToLowerInvariant(), root);
				character.boxCharacterFaces[c].transform.localPosition = new Vector3(c % 8, c / 8, 0f);
				character.cursorPositions[c] = character.boxCharacterFaces[c].transform.localPosition;
				// The body's materials: the uniform first, then the shirt number; the arm's is its first.
				character.charactersAssets[c] = new CharacterPrefab { numberIDUniform = 0, numberIDNumeroCamiseta = 1, numberIDBraco = 0,
					numberTextures = Textures("number " + characters[c] + " ", new[] { "0", "1", "2" }) };
			}

			string[] clips = { "idleMouseOver", "selected1", "selected2", "selected3", "selected4", "selected5", "selected6", "selected7",
				"idleSelected1", "idleSelected2", "idleSelected3", "idleSelected4", "idleSelected5", "idleSelected6", "idleSelected7",
				"mulheres.selected_1", "mulheres.selected_2", "mulheres.selected_3", "mulheres.selected_4",
				"mulheres.idle_selected_1", "mulheres.idle_selected_2", "mulheres.idle_selected_3", "mulheres.idle_selected_4" };
			AnimationClip[] clipAssets = Array.ConvertAll(clips, Engine.Asset<AnimationClip>);
			CharacterSlot[] slots = new CharacterSlot[4];
			character.prefabsSlots = new GameObjects[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject slotObject = Child("Slot" + i, root);
				CharacterSlot slot = (CharacterSlot)Activator.CreateInstance(typeof(CharacterSlot), true);
				slot.cursor = Child("cursor" + i, slotObject).transform;
				slot.background = Mesh("background" + i, slotObject);
				slot.imageJogador = Mesh("imageJogador" + i, slotObject);
				slot.painelJogadorSelecionado = Mesh("painelJogadorSelecionado" + i, slotObject);
				slot.marcacaoRapidaJogadorSelecionado = Mesh("marcacaoRapidaJogadorSelecionado" + i, slotObject);
				slot.setaEsquerda = Clickable("uniformLeft" + i, slotObject);
				slot.setaDireita = Clickable("uniformRight" + i, slotObject);
				slot.nameUsuario = Text("nameUsuario" + i, slotObject);
				slot.sombraNameUsuario = Text("sombraNameUsuario" + i, slotObject);
				slot.nameJogador = Text("nameJogador" + i, slotObject);
				slot.sombraNameJogador = Text("sombraNameJogador" + i, slotObject);
				slots[i] = slot;

				character.prefabsSlots[i] = new GameObjects { prefabs = new GameObject[characters.Length] };
				for (int c = 0; c < characters.Length; c++)
				{
					GameObject prefab = Child(characters[c] + " " + i, slotObject);
					Animation animation = prefab.AddComponent<Animation>();
					for (int k = 0; k < clips.Length; k++) animation.AddClip(clipAssets[k], clips[k]);
					Mesh("rendererCorpo", prefab).materials = new[] { new Material(), new Material() };
					Mesh("braco1", prefab);
					Mesh("braco2", prefab);
					character.prefabsSlots[i].prefabs[c] = prefab;
				}
			}
			screens.initializeCharacterSlots = slots;

			stage.mainCamera = mainCamera;
			stage.toolTipEnabledClient = MeshTip("stageTipEnabledClient", root);
			stage.toolTipDisabledClient = MeshTip("stageTipDisabledClient", root);
			stage.toolTipEnabledModerator = MeshTip("stageTipEnabledModerator", root);
			stage.toolTipDisabledModerator = MeshTip("stageTipDisabledModerator", root);
			stage.selection = Child("stageCursor", root).transform;
			stage.nameQuadra = Text("nameQuadra", root);
			stage.sombraNameQuadra = Text("sombraNameQuadra", root);
			stage.fundoPainel = Mesh("fundoPainel", root);
			stage.fundoPainel.materials = new[] { new Material(), new Material() };
			stage.texturesPaineis = Textures("painel quadra ", Enum.GetNames(typeof(Stages))[..4]);
			stage.positionQuadras = new Vector3[4];
			stage.selectedCenario = new Renderer[4];
			for (int j = 0; j < 4; j++)
			{
				GameObject quadra = Clickable("Quadra" + (j + 1), root);
				quadra.transform.localPosition = new Vector3(j, -1f, 0f);
				stage.positionQuadras[j] = quadra.transform.localPosition;
				stage.selectedCenario[j] = Mesh("selectedCenario" + j, quadra);
			}

			versus.namesUsuario = new TextMesh[4];
			versus.sombrasUsuario = new TextMesh[4];
			versus.namesJogadores = new TextMesh[4];
			versus.sombrasJogadores = new TextMesh[4];
			versus.imagensJogadores = new Renderer[4];
			for (int i = 0; i < 4; i++)
			{
				versus.namesUsuario[i] = Text("versusNameUsuario" + i, root);
				versus.sombrasUsuario[i] = Text("versusSombraUsuario" + i, root);
				versus.namesJogadores[i] = Text("versusNameJogador" + i, root);
				versus.sombrasJogadores[i] = Text("versusSombraJogador" + i, root);
				versus.imagensJogadores[i] = Mesh("versusImagemJogador" + i, root);
			}
			versus.texturesJogadores = Textures("versus ", characters);
			versus.lightPisca = Mesh("lightPisca", root);
		}

		/// <summary>A new object under the parent, at the parent's place.</summary>
		private static GameObject Child(string name, GameObject parent)
		{
			return Make(name, parent.transform, Vector3.zero);
		}

		private static Renderer Mesh(string name, GameObject parent)
		{
			return Child(name, parent).AddComponent<MeshRenderer>();
		}

		/// <summary>A visible object that the pointer can hit.</summary>
		private static GameObject Clickable(string name, GameObject parent)
		{
			Renderer renderer = Mesh(name, parent);
			renderer.gameObject.AddComponent<MeshCollider>();
			return renderer.gameObject;
		}

		private static TextMesh Text(string name, GameObject parent)
		{
			return MeshText(name, parent.transform, Vector3.zero);
		}

		private static TextMeshToolTip MeshTip(string name, GameObject parent)
		{
			TextMeshToolTip tip = Text(name, parent).gameObject.AddComponent<TextMeshToolTip>();
			tip.fundo = Mesh(name + " fundo", parent);
			return tip;
		}

		private static GUITexture Gui(string name, GameObject parent, float x, float y, Rect inset)
		{
			GUITexture texture = Child(name, parent).AddComponent<GUITexture>();
			texture.transform.position = new Vector3(x, y, 0f);
			texture.pixelInset = inset;
			return texture;
		}

		private static GUIText Label(string name, GameObject button, float y)
		{
			GUIText text = Child(name, button).AddComponent<GUIText>();
			text.pixelOffset = new Vector2(8f, y);
			return text;
		}

		private static GUITextToolTip Tip(string name, GameObject button)
		{
			GUITextToolTip tip = Child(name, button).AddComponent<GUITextToolTip>();
			GUIText text = tip.gameObject.AddComponent<GUIText>();
			text.pixelOffset = new Vector2(0f, -90f);
			text.enabled = false;
			return tip;
		}

		/// <summary>A button at the top of the screen, out of sight until MotionShow.</summary>
		private static T Button<T>(string name, string tag, GameObject parent, float x, float width, float height) where T : Button2D
		{
			T button = SceneParts.Button<T>(Gui(name, parent, x, 1f, new Rect(0f, 0f, width, height)), " ");
			button.tag = tag;
			return button;
		}

		private static Texture2D[] Textures(string prefix, string[] names)
		{
			return Array.ConvertAll(names, n => Engine.Asset<Texture2D>(prefix + n));
		}
	}
}
