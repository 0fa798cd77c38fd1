[System.Serializable]
public class AllMaterialsScroller : UnityEngine.MonoBehaviour {
    public float scrollSpeed;
    public UnityEngine.Material[] allMats;
    public object offset;
    public AllMaterialsScroller() => scrollSpeed = 0.1f;
    public void Start() {
        // The materials array is read once at start, so materials added to the renderer later are
        // not scrolled.
        allMats = ((UnityEngine.Component)this).renderer.materials;
        offset = 0;
    }
    public void Update() {
        // Unlike the other scrollers, the offset accumulates per-frame deltas, so changing
        // scrollSpeed at runtime changes the rate from that moment on without a jump.
        offset = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", offset, (object)(scrollSpeed * UnityEngine.Time.deltaTime));
        for (int index = 0; index < ((System.Array)allMats).Length; index = checked(index + 1)) {
            UnityEngine.Material[] mats = allMats;
            // Every material gets the same light map offset: one fifteenth horizontally and the
            // full value vertically.
            mats[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex((System.Array)mats, index)].SetTextureOffset("_LightMap", new UnityEngine.Vector2(Boo.Lang.Runtime.RuntimeServices.UnboxSingle((object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", offset, (object)15)), Boo.Lang.Runtime.RuntimeServices.UnboxSingle((object)Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Division", offset, (object)1))));
        }
    }
}
