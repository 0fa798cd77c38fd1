[System.Serializable]
public class MainTexSlowScroller : UnityEngine.MonoBehaviour {
    public float scrollSpeed;
    public MainTexSlowScroller() => scrollSpeed = 0.1f;
    public void Update() {
        // Dividing by 20 makes one full horizontal repeat take 200 seconds at the default speed.
        float offset = UnityEngine.Time.time * scrollSpeed;
        ((UnityEngine.Component)this).renderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2(offset / 20, (float)0));
    }
}
