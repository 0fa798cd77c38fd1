// Part of the stand-in for the Unity player: the builder of scene 02_main_menu, one scene for the
// client and the lobby server. Only what its scripts look up: the camera (SetResolution), the
// SoundManager with the menus' clips, MenuManager with its skin, the groups of 3D menu items (a
// SOLVAZAMenuItem, a collider and an empty TextMesh each, named after its item), the volume
// sliders (SliderSound), the ranking rows, the help board's corners, the back, sound, full screen
// and exit buttons, and the lobby's UsersControl, RoomControl and ChatControl with their scene
// NetworkViews and the LobbyServer. The art is blank placeholders.
using UnityEngine;
using UnityEngine.StandIn;
using static Player.SceneParts;

namespace Player
{
	public static class MainMenuScene
	{
		private const string Scene = "02_main_menu";

		public static void Build()
		{
			// The camera looks along z: 3D items at z 10, one unit is about 66 pixels.
			Camera camera = MainCamera();
			Sounds(new[] { "click", "introMenu", "trackMenu", "menusPassage", "okSound" });

			MenuManager menu = new GameObject("MenuManager").AddComponent<MenuManager>();
			menu.skin = Engine.Asset<GUISkin>("menu skin");
			menu.mainItems = Group("MainMenuItems", SOLVAZAMenuItems.SINGLE_PLAYER, SOLVAZAMenuItems.MULTIPLAYER,
				SOLVAZAMenuItems.OPTIONS, SOLVAZAMenuItems.RANKING, SOLVAZAMenuItems.HELP, SOLVAZAMenuItems.NEWS);
			menu.multiplayerItems = Group("MultiplayerMenuItems", SOLVAZAMenuItems.MULTIPLAYER_LOGIN,
				SOLVAZAMenuItems.MULTIPLAYER_REGISTRO, SOLVAZAMenuItems.MULTIPLAYER_VISITANTE);
			menu.helpItems = Group("HelpMenuItems", SOLVAZAMenuItems.HELP_HOW_TO_PLAY, SOLVAZAMenuItems.HELP_MULTIPLAYER,
				SOLVAZAMenuItems.HELP_RANKING, SOLVAZAMenuItems.HELP_COMUNIDADES);
			menu.helpUpperLeft = Make("helpUpperLeft", menu.helpItems.transform, new Vector3(1f, 3.5f, 10f)).transform;
			menu.helpLowerRight = Make("helpLowerRight", menu.helpItems.transform, new Vector3(7f, -3.5f, 10f)).transform;
			menu.rankingItems = Group("RankingMenuItems", SOLVAZAMenuItems.LEFT_RANKING, SOLVAZAMenuItems.RIGHT_RANKING);
			menu.rankingRows = new Transform[10];
			for (int i = 0; i < menu.rankingRows.Length; i++)
			{
				GameObject row = Text("ranking" + (i + 1), menu.rankingItems.transform, new Vector3(0f, 3f - 0.6f * i, 10f));
				Text("medals", row.transform, new Vector3(3f, 0f, 0f));
				Text("vitorias", row.transform, new Vector3(4.5f, 0f, 0f));
				Text("partidas", row.transform, new Vector3(5.5f, 0f, 0f));
				menu.rankingRows[i] = row.transform;
			}
			menu.optionsItems = Group("OptionsMenuItems");
			Sliders(menu.optionsItems, camera);

			GUITexture goBack = Make("GoBackButton", null, Vector3.zero).AddComponent<GUITexture>();
			goBack.pixelInset = new Rect(0f, 0f, 64f, 64f);
			GoBackButton goBackButton = goBack.gameObject.AddComponent<GoBackButton>();
			goBackButton.normal = Engine.Asset<Texture2D>("goBack");
			goBackButton.over = Engine.Asset<Texture2D>("goBack_over");
			goBackButton.activeTexture = Engine.Asset<Texture2D>("goBack_active");

			// The top right buttons hang above the screen; MotionShow slides them down into sight.
			menu.soundButton = Button<SoundButton>("Sound_Button", -150f);
			menu.soundButton.desenho = Drawing(menu.soundButton, "_desenho");
			menu.soundButton.texturaLigado = Engine.Asset<Texture2D>("sound on");
			menu.soundButton.texturaDesligado = Engine.Asset<Texture2D>("sound off");
			menu.fullScreenButton = Button<FullScreen_Button>("FullScreen_Button", -100f);
			menu.fullScreenButton.desenho = Drawing(menu.fullScreenButton, "_desenho");
			menu.exitButton = Button<Exit_Button>("Exit_Button", -50f);
			menu.exitButton.desenho = Drawing(menu.exitButton, "_desenho");
			menu.exitButton.skin = menu.skin;

			Networked<UsersControl>(Scene, 1);
			Networked<RoomControl>(Scene, 2);
			Networked<ChatControl>(Scene, 3);
			new GameObject("LobbyServer").AddComponent<LobbyServer>();
		}

		/// <summary>A group of menu items in a column on the left of the screen.</summary>
		private static GameObject Group(string name, params SOLVAZAMenuItems[] items)
		{
			GameObject group = new GameObject(name);
			for (int i = 0; i < items.Length; i++)
			{
				GameObject item = Text(items[i].ToString(), group.transform, new Vector3(-5f, 3f - i, 10f));
				item.AddComponent<Collider>();
				item.AddComponent<SOLVAZAMenuItem>().menuItem = items[i];
			}
			return group;
		}

		/// <summary>The music (upper) and effects (lower) sliders: five segments each, on layer 8, in
		/// five columns of the whole slider's height, on layer 9; segment i gives level i + 1.</summary>
		private static void Sliders(GameObject group, Camera camera)
		{
			SliderSound slider = group.AddComponent<SliderSound>();
			slider.mainCamera = camera;
			slider.layerMask = new LayerMask { value = 1 << 9 };
			slider.layerMask2 = new LayerMask { value = 1 << 8 };
			slider.colisoresGrande = new Collider[5];
			slider.sliderTrilha = new GameObject[5];
			slider.sliderEfeitos = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				GameObject column = Make("volume" + i, group.transform, new Vector3(-5f + i, 0f, 10f));
				column.layer = 9;
				slider.colisoresGrande[i] = column.AddComponent<Collider>();
				slider.sliderTrilha[i] = Segment("MUSIC" + i, column, 1f);
				slider.sliderEfeitos[i] = Segment("EFFECTS" + i, column, -1f);
			}
		}

		private static GameObject Segment(string name, GameObject column, float y)
		{
			GameObject segment = Text(name, column.transform, new Vector3(0f, y, 0f));
			segment.layer = 8;
			segment.AddComponent<Collider>();
			return segment;
		}

		/// <summary>A button of the top right corner, with its drawing as a child.</summary>
		private static T Button<T>(string name, float x) where T : Button2D
		{
			GUITexture texture = Make(name, null, new Vector3(1f, 1f, 0f)).AddComponent<GUITexture>();
			texture.pixelInset = new Rect(x, 0f, 40f, 40f);
			return SceneParts.Button<T>(texture, "_");
		}

		private static GameObject Text(string name, Transform parent, Vector3 localPosition)
		{
			GameObject go = Make(name, parent, localPosition);
			go.AddComponent<TextMesh>();
			return go;
		}
	}
}
