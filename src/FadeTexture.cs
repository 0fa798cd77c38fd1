using UnityEngine;

/// <summary>
/// Stretches its GUITexture over the whole screen every frame, following resolution changes.
/// </summary>
public class FadeTexture : MonoBehaviour {
	
	GUITexture guiTexture;	
	// Use this for initialization
	void Start () {
		guiTexture = base.guiTexture;
	}
	
	// Update is called once per frame
	void Update () {
		guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
	}
}
