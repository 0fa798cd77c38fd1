[System.Serializable]
public class MainTexVerticalScroller : UnityEngine.MonoBehaviour {
    public float scrollSpeed;
    public MainTexVerticalScroller() => scrollSpeed = 0.1f;
    public void Update() {
        // Only the vertical axis moves, at 1/20 of the offset, so one repeat takes 200 seconds at
        // 0.1.
        float offset = UnityEngine.Time.time * scrollSpeed;
        ((UnityEngine.Component)this).renderer.material.SetTextureOffset("_MainTex", new UnityEngine.Vector2((float)0, offset / 20));
    }
}
