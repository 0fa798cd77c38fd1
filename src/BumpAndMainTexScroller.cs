[System.Serializable]
public class BumpAndMainTexScroller : UnityEngine.MonoBehaviour {
    public float scrollSpeed;
    public BumpAndMainTexScroller() => scrollSpeed = 0.1f;
    public void Update() {
        // The bump map moves 1/15 sideways and fully vertically, while the main texture moves 1/20
        // and 1/2, so the layers drift apart.
        float offset = UnityEngine.Time.time * scrollSpeed;
        ((UnityEngine.Component)this).renderer.material.SetTextureOffset("_BumpMap", new UnityEngine.Vector2(offset / 15, offset / 1));
        ((UnityEngine.Component)this).renderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(offset / 20, offset / 2));
    }
}
