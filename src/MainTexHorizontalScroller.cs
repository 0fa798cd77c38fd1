/*
 * Scrolls the main texture along U only, moving scrollSpeed UV units per second of elapsed time.
 */
using UnityEngine;

[System.Serializable]
public class MainTexHorizontalScroller : MonoBehaviour {
    public float scrollSpeed = 0.1f;
    public void Update() {
        float offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
