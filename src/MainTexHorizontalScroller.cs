[System.Serializable]
public class MainTexHorizontalScroller : UnityEngine.MonoBehaviour {
    public float scrollSpeed;
    public MainTexHorizontalScroller() => scrollSpeed = 0.1f;
    public void Update() {
        // Offset grows with total time, so at 0.1 it reaches 1 (one full texture repeat) after 10
        // seconds.
        float offset = UnityEngine.Time.time * scrollSpeed;
        ((UnityEngine.Component)this).renderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(offset, (float)0));
    }
}
