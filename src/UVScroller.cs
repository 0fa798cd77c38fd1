/*
 * Scrolls the lightmap offset from elapsed time, with U at one twentieth of V: an offset of 2
 * gives (0.1, 2).
 */
using UnityEngine;

[System.Serializable]
public class UVScroller : MonoBehaviour {
    public float scrollSpeed = 0.1f;
    public void Update() {
        float offset = Time.time * scrollSpeed;
        renderer.material.SetTextureOffset("_LightMap", new Vector2(offset / 20, offset));
    }
}
