using UnityEngine;

public class AlignGuiText : MonoBehaviour {
	GUITexture father;
	public Vector2 offSet;
	public Vector2 targetSize;
	// Use this for initialization
	void Start () {
		father = transform.parent.guiTexture;
	}
	
	// Update is called once per frame
	void Update () {
		guiText.pixelOffset = new Vector2(father.pixelInset.x + offSet.x, father.pixelInset.y + offSet.y);
		// The text shows only while the parent texture is enabled and sized exactly to targetSize.
		guiText.enabled = (father.pixelInset.width == targetSize.x && father.pixelInset.height == targetSize.y) && father.enabled;
	}
}
