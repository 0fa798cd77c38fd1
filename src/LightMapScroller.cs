/*
 * Scrolls the lightmap offset from elapsed time.
 */
using UnityEngine;

[System.Serializable]
public class LightMapScroller : MonoBehaviour {
    public float scrollSpeed = 0.1f;
    public void Update() {
        // The offset comes from total time, so it keeps growing rather than wrapping.
        float offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_LightMap", new Vector2(offset / 15, offset / 1));
    }
}
