/*
 * Scrolls the main texture along V only at one twentieth of scrollSpeed, so the default gives
 * 0.005 per second.
 */
using UnityEngine;

[System.Serializable]
public class MainTexVerticalScroller : MonoBehaviour {
    public float scrollSpeed = 0.1f;
    public void Update() {
        float offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(0, offset / 20));
    }
}
