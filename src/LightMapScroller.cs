[System.Serializable]
public class LightMapScroller : UnityEngine.MonoBehaviour {
    public float scrollSpeed;
    public LightMapScroller() => scrollSpeed = 0.1f;
    public void Update() {
        // The vertical offset equals the full value and the horizontal is a fifteenth, so at 0.1
        // the light map scrolls one repeat upward every 10 seconds.
        float offset = UnityEngine.Time.time * scrollSpeed;
        ((UnityEngine.Component)this).renderer.material.SetTextureOffset("_LightMap", new UnityEngine.Vector2(offset / 15, offset / 1));
    }
}
