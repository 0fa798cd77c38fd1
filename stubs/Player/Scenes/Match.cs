// Part of the stand-in for the Unity player: the builder of scene 04_game, the match. Only what its
// scripts look up: Game with its scene NetworkView, the ball (Shadow child), the net's collider and the
// four players (named with their slot id last; CharacterController, the selected character's model
// with its bones, touch dummies, NetworkView (a human slot's handed to its client) and AnimationSync,
// the power bar, the emitters and a NickDisplay), Judge and ChatControl with their scene NetworkViews,
// Net, the HUD (GameHUD, CameraManager with the named cameras, Placar, MatchPoint, the camera,
// instructions, exit, sound and full screen buttons, the versus screen and the end screen with
// FinalScreen), ReplayControl, EffectManager with its effects, InGameChat, SoundManager,
// SetResolution and the scenery components. The art is blank placeholders.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.SceneParts;

namespace Player
{
	/// <summary>
	/// Builds the match scene's objects by name, in place of a Unity scene file, with blank
	/// placeholder art fetched through Engine.Asset. It makes the ball, the net and one player per
	/// entry of an array of Game.MAX_CLIENTS, then hands these to Game before adding the other
	/// scripts, effects, sounds, cameras, HUD and scenery. Each player's model comes from
	/// Game.selectedPlayers and its NetworkView owner from Game.clients, so both must already be
	/// filled when the scene loads. Scene NetworkViews take fixed numbers under "04_game": 1 for
	/// Judge, 2 for Game, 3 for ChatControl and 10 plus the slot for each player model.
	/// </summary>
	public static class Match
	{
		private const string Scene = "04_game";

		public static void Build()
		{
			GameObject ballObject = Make("ball", null, new Vector3(0f, 1f, 0f));
			ballObject.AddComponent<Collider>();
			ballObject.AddComponent<Rigidbody>().isKinematic = true;
			Make("Shadow", ballObject.transform, Vector3.zero);

			GameObject netObject = Make("net", null, Vector3.zero);
			Collider netCollider = netObject.AddComponent<Collider>();
			netObject.AddComponent<Animation>();
			netObject.AddComponent<Net>();

			Vector3[] places = { new Vector3(5f, 0f, 2f), new Vector3(5f, 0f, -2f), new Vector3(-5f, 0f, 2f), new Vector3(-5f, 0f, -2f) };
			GameObject[] playerObjects = new GameObject[Game.MAX_CLIENTS];
			for (int i = 0; i < playerObjects.Length; i++) playerObjects[i] = PlayerObject(i, places[i]);

			Game game = Networked<Game>(Scene, 2);
			game.ballObject = ballObject;
			game.netCollider = netCollider;
			game.playerObjects = playerObjects;
			game.animations = new AnimationClip[0];
			game.soundTrack = Engine.Asset<AudioClip>("soundTrack");
			game.soundTrackFast = Engine.Asset<AudioClip>("soundTrackFast");

			Networked<Judge>(Scene, 1);
			new GameObject("ReplayControl").AddComponent<ReplayControl>();
			Effects();
			Networked<ChatControl>(Scene, 3);
			new GameObject("InGameChat").AddComponent<InGameChat>().skin = Engine.Asset<GUISkin>("chat skin");
			Sounds();

			Camera[] cameras = Cameras();
			game.gameCamera = cameras[0];
			Hud(cameras);
			Scenery();
		}

		#region Players
		/// <summary>A player at its place facing the net, with the selected character's model.</summary>
		private static GameObject PlayerObject(int slot, Vector3 place)
		{
			GameObject player = Make("player" + slot, null, place);
			player.transform.eulerAngles = new Vector3(0f, place.x > 0f ? 270f : 90f, 0f);
			player.AddComponent<CharacterController>();

			GameObject model = Make(Game.selectedPlayers[slot].character.ToString().ToLower(), player.transform, Vector3.zero);
			model.AddComponent<Animation>();
			NetworkView view = model.AddComponent<NetworkView>();
			view.SetSceneViewID(Scene, 10 + slot);
			// A human slot's player is his peer's, in every process; the server keeps the computer's
			// (and single player's user's, who has no peer).
			NetworkPlayer owner = Game.clients[slot].netPlayer;
			if (!Game.selectedPlayers[slot].isIA && owner != default(NetworkPlayer)) view.SetOwner(owner);
			model.AddComponent<AnimationSync>();
			Bones(model.transform);

			LoadingBar powerBar = Make("powerBar", player.transform, new Vector3(0f, 2.5f, 0f)).AddComponent<LoadingBar>();
			Make("bar", powerBar.transform, Vector3.zero);
			Make("footEmitter", player.transform, Vector3.zero).AddComponent<ParticleEmitter>();
			Make("fallEffect", player.transform, Vector3.zero).AddComponent<ParticleEmitter>();

			GameObject nick = MeshText("nick" + slot, player.transform, new Vector3(0f, 2.8f, 0f)).gameObject;
			foreach (string drop in new[] { "nickDrop1", "nickDrop2" }) MeshText(drop, nick.transform, Vector3.zero);
			NickDisplay display = nick.AddComponent<NickDisplay>();
			display.id = slot;
			display.skin = Engine.Asset<GUISkin>("nick skin");
			return player;
		}

		/// <summary>The bones the touch references hang from, with the dummies at a body's heights.</summary>
		private static void Bones(Transform model)
		{
			Transform pelvis = Make("Bone Pelvis", model, new Vector3(0f, 1f, 0f)).transform;
			Transform spine = Chain(pelvis, Vector3.zero, "Bone Spine 1", "Bone Spine2");
			Make("Dummy cortada pulo direita", Chain(spine, Vector3.zero, "Bone R clav", "Bone R Uparm", "Bone R Forearm", "Bone R Hand"), new Vector3(0.3f, 1.5f, 0.2f));
			Transform leftHand = Chain(spine, Vector3.zero, "Bone L Clav", "Bone L Uparm", "Bone L Forearm", "Bone L Hand");
			Make("Dummy cortada pulo esquerda", leftHand, new Vector3(-0.3f, 1.5f, 0.2f));
			Make("Dummy idle saque", leftHand, new Vector3(-0.3f, 0.2f, 0.4f));
			Make("Dummy pegada pe", Chain(pelvis, Vector3.zero, "Bone L Leg", "Bone L Calf", "Bone L Foot"), new Vector3(0f, -0.9f, 0.3f));
			Make("Dummy toque", pelvis, new Vector3(0f, 1f, 0.3f));
			Make("Dummy manchete", pelvis, new Vector3(0f, -0.1f, 0.4f));
			Make("Dummy manchete direita", pelvis, new Vector3(0.4f, -0.1f, 0.3f));
			Make("Dummy manchete esquerda", pelvis, new Vector3(-0.4f, -0.1f, 0.3f));
			Make("Dummy peixinho", pelvis, new Vector3(0f, -0.7f, 0.6f));
		}

		private static Transform Chain(Transform parent, Vector3 position, params string[] names)
		{
			foreach (string name in names) parent = Make(name, parent, position).transform;
			return parent;
		}
		#endregion

		#region Effects and sounds
		private static void Effects()
		{
			GameObject trail = Make("ballTrail", null, Vector3.zero);
			trail.AddComponent<TrailRenderer>();
			trail.AddComponent<BallTrail>();
			string[] names = { "EFFECT_HIT_LOW", "EFFECT_HIT_MID", "EFFECT_HIT_STR", "EFFECT_CORTADA", "EFFECT_BREAK_COURT" };
			GameObject[] effects = new GameObject[names.Length + 1];
			effects[0] = trail;
			for (int i = 0; i < names.Length; i++)
			{
				effects[i + 1] = Make(names[i], null, Vector3.zero);
				effects[i + 1].AddComponent<ParticleEmitter>();
			}
			new GameObject("EffectManager").AddComponent<EffectManager>().effects = effects;
		}

		/// <summary>The clips the match's sound events play, by name.</summary>
		private static void Sounds()
		{
			var names = new System.Collections.Generic.List<string> { "Loop2", "oferecimento", "obvorix", "click" };
			foreach (var numbered in new[] { ("grito", 11), ("gritoFem", 4), ("bola passe", 8), ("cortada", 5), ("bolaChao", 3) })
				for (int i = 1; i <= numbered.Item2; i++) names.Add(numbered.Item1 + i);
			SceneParts.Sounds(names.ToArray());
		}
		#endregion

		#region Cameras and HUD
		/// <summary>The cameras of play first (camera1 is the first one), the travelling cameras of the
		/// four courts, the replay cameras on their animated rigs; all off until CameraManager chooses.</summary>
		private static Camera[] Cameras()
		{
			string[] names = { "camera1", "camera2", "camera3", "pracaTravelCamera", "coberturaTravelCam", "galpaoTravelCam", "esquinaTravelCam", "ReplayCameraAnim", "ReplayCameraLookAt" };
			Camera[] cameras = new Camera[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				Transform parent = null;
				if (names[i].StartsWith("Replay"))
				{
					parent = Make(names[i] + "Rig", null, Vector3.zero).transform;
					parent.gameObject.AddComponent<Animation>();
				}
				cameras[i] = Make(names[i], parent, new Vector3(0f, 0f, -10f)).AddComponent<Camera>();
				cameras[i].enabled = false;
			}
			return cameras;
		}

		private static void Hud(Camera[] cameras)
		{
			GameObject hudObject = new GameObject("GameHUD");
			hudObject.AddComponent<CameraManager>().cameras = cameras;
			for (int i = 0; i < 3; i++)
			{
				ChangeCameraButton button = Texture("cameraButton" + (i + 1), 0f, 0f, new Rect(0f, 0f, 32f, 32f), true).gameObject.AddComponent<ChangeCameraButton>();
				button.camera = cameras[i];
				button.offset = new Vector2(-40f * (i + 1), -80f);
				button.on = Engine.Asset<Texture2D>("camera on");
				button.off = Engine.Asset<Texture2D>("camera off");
			}
			Texture("instructionsButton", 0f, 1f, new Rect(8f, -40f, 32f, 32f), true).gameObject.AddComponent<InstructionsButton>();
			GUITexture instructionsPanel = Texture("instructionsPanel", 0.5f, 0.5f, new Rect(-300f, -200f, 600f, 400f), false);
			instructionsPanel.gameObject.AddComponent<InstructionsPanel>();
			Texture("matchPoint", 0.5f, 1f, new Rect(-64f, -80f, 128f, 32f), false).gameObject.AddComponent<MatchPoint>();

			GameHUD hud = hudObject.AddComponent<GameHUD>();
			hud.elements = new[]
			{
				Texture("fadeTexture", 0f, 0f, new Rect(0f, 0f, Screen.width, Screen.height), false),
				Texture("replay", 0f, 1f, new Rect(8f, -80f, 64f, 24f), true),
				instructionsPanel
			};
			hud.elements[0].color = Color.clear;
			hud.elements[1].color = Color.clear;
			int characters = Enum.GetValues(typeof(Characters)).Length;
			hud.placar3dTextures = new Texture2D[characters];
			for (int i = 0; i < characters; i++) hud.placar3dTextures[i] = Engine.Asset<Texture2D>(((Characters)i).ToString().ToLower());
			hud.placar3dPlayers = Materials("placar player", 4);
			hud.versusScreen = Materials("versus player", 4);
			hud.spikeOnTimeMessages = new[] { Engine.Asset<Texture2D>("spike on time") };
			hud.spikeMessageMaterial = Engine.Asset<Material>("spike message");
			hud.spikeMessage = Make("spikeMessage", null, Vector3.zero).transform;
			hud.connectionError = Text("connectionError", 0.5f, 0.5f);
			hud.connectionError.enabled = false;
			hud.exitButton = Button<Exit_Button>("Exit_Button", -40f);
			hud.exitButton.desenho = Drawing(hud.exitButton, "Drawing");
			hud.exitButton.skin = Engine.Asset<GUISkin>("exit skin");
			hud.soundButton = Button<SoundButton>("soundButton", -80f);
			hud.soundButton.desenho = Drawing(hud.soundButton, "Drawing");
			hud.fullButton = Button<FullScreen_Button>("fullScreenButton", -120f);
			hud.fullButton.desenho = Drawing(hud.fullButton, "Drawing");

			hud.elements3d = new[]
			{
				Animated("placarMovel"), Animated("vinhetaRENROFEN"), Animated("transicao"),
				Text3DObject("score3d1", null, Vector3.zero).textMesh.gameObject, Text3DObject("score3d2", null, Vector3.zero).textMesh.gameObject,
				EndScreen(hud)
			};

			Placar placar = new GameObject("Placar").AddComponent<Placar>();
			placar.names = new[] { Text("name0", 0.02f, 0.98f), Text("name1", 0.02f, 0.95f), Text("name2", 0.8f, 0.98f), Text("name3", 0.8f, 0.95f) };
			placar.score = new[] { Text("scoreRed", 0.3f, 0.98f), Text("scoreBlue", 0.6f, 0.98f) };
			foreach (GUIText score in placar.score)
			{
				score.text = "00";
				GameObject drop = Make("drop", score.transform, Vector3.zero);
				drop.AddComponent<GUIText>().text = "00";
			}

			Versus();
			GameObject guiCamera = Make("GUICamera", null, Vector3.zero);
			guiCamera.AddComponent<Camera>();
			guiCamera.AddComponent<GUILayer>();
			BackCamera(guiCamera, "backCamera");
		}

		/// <summary>A button of the HUD's top right corner with its drawing on top.</summary>
		private static T Button<T>(string name, float x) where T : Button2D
		{
			return SceneParts.Button<T>(Texture(name, 1f, 1f, new Rect(x, 0f, 32f, 32f), true), "_");
		}

		/// <summary>The versus screen, taken away by its AutoDestroy once the match is ready.</summary>
		private static void Versus()
		{
			GameObject versusObject = Make("versusScreen", null, new Vector3(0f, 0f, 5f));
			versusObject.AddComponent<Animation>();
			AutoDestroy destroy = versusObject.AddComponent<AutoDestroy>();
			destroy.enabled = false;
			VersusScreen versus = versusObject.AddComponent<VersusScreen>();
			versus.destroyVersus = destroy;
			versus.material = Engine.Asset<Material>("versus court");
			versus.quadras = new Texture2D[4];
			for (int i = 0; i < 4; i++) versus.quadras[i] = Engine.Asset<Texture2D>(((Stages)i).ToString().ToLower());
			versus.names = Text3Ds("versusName", versusObject.transform, 4);
			versus.nicks = Text3Ds("versusNick", versusObject.transform, 4);
		}

		/// <summary>The end screen, off until GameHUD shows it: texts, the places of the players and the
		/// restart and return buttons (colliders with SOLVAZAMenuItem holding their texts).</summary>
		private static GameObject EndScreen(GameHUD hud)
		{
			GameObject end = Make("fim_de_jogo", null, new Vector3(0f, 0f, 10f));
			end.AddComponent<Animation>();
			hud.endScreenCharPlaces = new Transform[4];
			for (int i = 0; i < 4; i++) hud.endScreenCharPlaces[i] = Make("charPlace" + i, end.transform, new Vector3(-3f + 2f * i, -2f, 0f)).transform;
			hud.endScreenCharImages = Materials("end player", 2);

			FinalScreen final = end.AddComponent<FinalScreen>();
			final.victory = Text3DObject("victory", end.transform, new Vector3(-2f, 2f, 0f));
			final.defeat = Text3DObject("defeat", end.transform, new Vector3(2f, 2f, 0f));
			final.restartMatchButton = MenuButton("restartMatchButton", SOLVAZAMenuItems.RESTART_MATCH, end.transform, new Vector3(-2f, -1f, 0f));
			final.returnToTeamsButton = MenuButton("returnToTeamsButton", SOLVAZAMenuItems.RETURN_TEAM_SELECT, end.transform, new Vector3(2f, -1f, 0f));
			final.restartMatch = Text3DObject("restartMatch", final.restartMatchButton, Vector3.zero);
			final.returnTeamSelect = Text3DObject("returnTeamSelect", final.returnToTeamsButton, Vector3.zero);
			final.highLight = Make("highLight", end.transform, Vector3.zero).transform;
			final.players = Text3Ds("finalPlayer", end.transform, 4);
			final.nicks = Text3Ds("finalNick", end.transform, 4);
			final.playersWon = Text3Ds("playerWon", end.transform, 2);
			final.scores = new TextMesh[4];
			final.scoresGained = new TextMesh[4];
			for (int i = 0; i < 4; i++)
			{
				final.scores[i] = Make("finalScore" + i, end.transform, Vector3.zero).AddComponent<TextMesh>();
				final.scoresGained[i] = Make("finalScoreGained" + i, end.transform, Vector3.zero).AddComponent<TextMesh>();
			}
			final.greenFont = Engine.Asset<Material>("green font");
			final.redFont = Engine.Asset<Material>("red font");
			end.SetActiveRecursively(false);
			return end;
		}

		private static Transform MenuButton(string name, SOLVAZAMenuItems item, Transform parent, Vector3 position)
		{
			GameObject button = Make(name, parent, position);
			button.AddComponent<Collider>();
			button.AddComponent<SOLVAZAMenuItem>().menuItem = item;
			return button.transform;
		}
		#endregion

		#region Scenery
		/// <summary>The crowd, a shield facing the camera, scrolling water, lights, signs and sky, turning
		/// ornaments and a car on its path.</summary>
		private static void Scenery()
		{
			GameObject crowd = Make("torcida", null, new Vector3(0f, 0f, 12f));
			crowd.AddComponent<Animation>();
			crowd.AddComponent<Torcida>().torcida = new[] { new TorcidaSt { name = "torcida1", time = 4f }, new TorcidaSt { name = "torcida2", time = 3f } };
			Make("escudo", null, new Vector3(10f, 2f, 8f)).AddComponent<Billboard>();
			Scrolled<MainTexHorizontalScroller>("agua", new Vector3(0f, -1f, 20f));
			Scrolled<LightMapScroller>("luzes", new Vector3(0f, 6f, 12f));
			Scrolled<AllMaterialsScroller>("placas", new Vector3(0f, 1f, 10f));
			Scrolled<BumpAndMainTexScroller>("ondas", new Vector3(0f, -1f, 30f));
			Scrolled<LightMapAndMainTexScroller>("refletores", new Vector3(0f, 8f, 12f));
			Scrolled<MainTexSlowScroller>("nuvens", new Vector3(0f, 30f, 40f));
			Scrolled<MainTexVerticalScroller>("telao", new Vector3(-10f, 4f, 12f));
			Scrolled<UVScroller>("reflexo", new Vector3(0f, -1f, 25f));
			Make("enfeite", null, new Vector3(-10f, 2f, 8f)).AddComponent<SimpleRotate>();
			Make("catavento", null, new Vector3(12f, 5f, 10f)).AddComponent<RotateInAxis>().axis = new Vector3(0f, 0f, 90f);
			GameObject car = Make("carro", null, Vector3.zero);
			car.AddComponent<carsManager>();
			Make("roda", car.transform, new Vector3(0.8f, 0.3f, 1.2f)).AddComponent<carWheelRotation>();
		}

		/// <summary>A blank mesh with the scroller of its material.</summary>
		private static void Scrolled<T>(string name, Vector3 position) where T : Component
		{
			GameObject go = Make(name, null, position);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<T>();
		}
		#endregion

		#region Helpers
		private static GameObject Animated(string name)
		{
			GameObject go = Make(name, null, Vector3.zero);
			go.AddComponent<Animation>();
			return go;
		}

		/// <summary>A GUITexture at (x, y) of the screen with a blank picture.</summary>
		private static GUITexture Texture(string name, float x, float y, Rect inset, bool enabled)
		{
			GUITexture texture = Make(name, null, new Vector3(x, y, 0f)).AddComponent<GUITexture>();
			texture.pixelInset = inset;
			texture.texture = Engine.Asset<Texture2D>(name);
			texture.enabled = enabled;
			return texture;
		}

		private static GUIText Text(string name, float x, float y)
		{
			return Make(name, null, new Vector3(x, y, 0f)).AddComponent<GUIText>();
		}

		/// <summary>A 3D text with its drop shadow as a child.</summary>
		private static Text3D Text3DObject(string name, Transform parent, Vector3 position)
		{
			GameObject text = Make(name, parent, position);
			GameObject drop = Make(name + "Drop", text.transform, Vector3.zero);
			return new Text3D { textMesh = text.AddComponent<TextMesh>(), dropShadow = drop.AddComponent<TextMesh>() };
		}

		private static Text3D[] Text3Ds(string name, Transform parent, int count)
		{
			Text3D[] texts = new Text3D[count];
			for (int i = 0; i < count; i++) texts[i] = Text3DObject(name + i, parent, new Vector3(-3f + 2f * i, 1f, 0f));
			return texts;
		}

		private static Material[] Materials(string name, int count)
		{
			Material[] materials = new Material[count];
			for (int i = 0; i < count; i++) materials[i] = Engine.Asset<Material>(name + i);
			return materials;
		}
		#endregion
	}
}
