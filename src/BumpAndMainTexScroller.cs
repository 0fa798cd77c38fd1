/*
 * Scrolls the bump map and main texture offsets, recomputed each frame from elapsed time.
 */
using UnityEngine;

[System.Serializable]
public class BumpAndMainTexScroller : MonoBehaviour {
    public float scrollSpeed = 0.1f;
    public void Update() {
        float offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_BumpMap", new Vector2(offset / 15, offset / 1));
        // An offset of 3 puts the bump map at (0.2, 3) and the main texture at (0.15, 1.5).
        renderer.material.SetTextureOffset("_MainTex", new Vector2(offset / 20, offset / 2));
    }
}
