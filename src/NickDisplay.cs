/*
 * Shows a client's nickname on a TextMesh and two drop-shadow TextMeshes, turned toward the active
 * camera each frame. On SERVE, or on this client's disconnect, the meshes flash and fade out. On
 * disconnect the text becomes "CPU" and a centred GUI box names the player who left. The GAME
 * listener is added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class NickDisplay : MonoBehaviour {

	/// <summary>
	/// Index into Game.clients, read in Start, so that entry must exist by then.
	/// </summary>
	public int id;
	Transform transform;
	Material material;
	TextMesh textMesh;
	TextMesh drop1;
	TextMesh drop2;
	Vector3 lookRotation;
	/// <summary>
	/// A non-empty value makes OnGUI draw the box; DisableText clears it.
	/// </summary>
	string playerName;
	Color guiColor;
	Color originalGUIColor;
	public GUISkin skin;

	void Start() {
		playerName = "";
		EventManager.AddListener(EventListener, "GAME");
		transform = base.transform;
		textMesh = (TextMesh)(base.GetComponent("TextMesh"));
		drop1 = (TextMesh)transform.Find("nickDrop1").GetComponent("TextMesh");
		drop2 = (TextMesh)transform.Find("nickDrop2").GetComponent("TextMesh");
		material = base.renderer.materials[0];
		string userNick = Game.clients[id].userNick;
		drop2.text = userNick;
		drop1.text = userNick;
		textMesh.text = userNick;
	}

	void OnDestroy() {
		EventManager.RemoveListener(EventListener, "GAME");
	}

	void Update() {
		if(CameraManager.activeTransform != null){
			this.lookRotation = CameraManager.activeTransform.position - this.transform.position;
			// Skipped when the camera sits exactly at the object, where there is no direction to
			// face.
			if(this.lookRotation != Vector3.zero){
				// Turned so the object's forward points away from the camera.
				this.transform.rotation = Quaternion.LookRotation(-this.lookRotation);
			}
		}
	}

	void OnGUI() {
		if(playerName != ""){
			GUI.skin = skin;
			originalGUIColor = GUI.color;
			GUI.color = guiColor;
			Rect viewRect = new Rect(0.0f,0.0f,Screen.width,Screen.height);
			Vector2 viewCenter = new Vector2(viewRect.x + 0.5f * viewRect.width,viewRect.y + 0.5f * viewRect.height);
			Vector2 menuSize = new Vector2(320.0f,68.0f);
			// A 320×68 box centred on screen; a 1280×720 screen puts it at (480, 326).
			Rect menuRect = new Rect(viewCenter.x - (0.5f * menuSize.x), viewCenter.y - (0.5f * menuSize.y),menuSize.x,menuSize.y);
			GUI.Box(menuRect,"",GUI.skin.GetStyle("window"));
			Rect areaRect = new Rect(menuRect.x + 10.0f, menuRect.y + 5.0f, menuRect.width - 20.0f, menuRect.height - 10.0f);
			GUILayout.BeginArea(areaRect);
			GUILayout.BeginVertical();
			GUILayout.Label(AllTexts.GetText("thePlayer"),GUI.skin.GetStyle("alertTexts"));
			GUILayout.Label(playerName,GUI.skin.GetStyle("alertTexts"));
			GUILayout.Label(AllTexts.GetText("playerDisconnected"),GUI.skin.GetStyle("alertTexts"));
			GUILayout.EndVertical();
			GUILayout.EndArea();
			GUI.color = originalGUIColor;
		}
	}
	
	void EventListener(object sender,GlobalEvent ev) {
		switch(ev.name) {
		case "PLAYER_HAS_DISCONECTED": 
			if((int)ev.param == id) {
				// The nick is read before the meshes are overwritten with "CPU".
				playerName = Game.clients[id].userNick;
				drop2.text = "CPU";
				drop1.text = "CPU";
				textMesh.text = "CPU";
				ShowNick();
			}
			break;
		case "SERVE":
			ShowNick();
			break;
		}
	}
	
	void ShowNick() {
		// guiColor starts transparent, is tweened to opaque over 1 s, then tweened back with an
		// extra 3.0 argument. The 4-second timer clears playerName so OnGUI stops drawing. The
		// meshes start white or black and tween to clear.
		guiColor = GUI.color;
		guiColor.a = 0.0f;
		Color opaqueColor = guiColor;
		opaqueColor.a = 1.0f;
		Tween.Add(this,"guiColor",opaqueColor,1.0f,Transition.Linear);
		Tween.Add(this,"guiColor",guiColor,1.0f,3.0f,Transition.Linear);
		Timer.TimedFunction(4.0f,this,"DisableText");
		material.color = Color.white;
		Tween.Add(material,"color",Color.clear,2.0f,1.0f,Transition.OutCubic);
		drop1.renderer.materials[0].color = Color.black;
		Tween.Add(drop1.renderer.materials[0],"color",Color.clear,2.0f,1.0f,Transition.OutCubic);
		drop2.renderer.materials[0].color = Color.black;
		Tween.Add(drop2.renderer.materials[0],"color",Color.clear,2.0f,1.0f,Transition.OutCubic);
	}
	
	void DisableText() {
		playerName = "";
	}
	
}
