[System.Serializable]
public class UVScroller : UnityEngine.MonoBehaviour {
    public float scrollSpeed;
    public UVScroller() => scrollSpeed = 0.1f;
    public void Update() {
        // The light map moves one twentieth horizontally and fully vertically, so it repeats
        // vertically every 10 seconds at 0.1.
        float offset = UnityEngine.Time.time * scrollSpeed;
        ((UnityEngine.Component)this).renderer.material.SetTextureOffset("_LightMap", new UnityEngine.Vector2(offset / 20, offset));
    }
}
