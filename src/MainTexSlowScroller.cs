/*
 * Scrolls the main texture horizontally at one twentieth of scrollSpeed, so the default gives
 * 0.005 per second.
 */
using UnityEngine;

[System.Serializable]
public class MainTexSlowScroller : MonoBehaviour {
    public float scrollSpeed = 0.1f;
    public void Update() {
        float offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(offset / 20, 0));
    }
}
