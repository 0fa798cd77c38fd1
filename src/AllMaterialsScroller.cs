/*
 * Scrolls the lightmap offset on all of this renderer's materials, using a running offset that
 * grows by scrollSpeed per second. Start must run first to cache the materials and set the offset
 * to zero.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class AllMaterialsScroller : MonoBehaviour {
    public float scrollSpeed = 0.1f;
    public Material[] allMats;
    public object offset;
    public void Start() {
        allMats = renderer.materials;
        offset = 0;
    }
    public void Update() {
        offset = RuntimeServices.InvokeBinaryOperator("op_Addition", offset, scrollSpeed * Time.deltaTime);
        for (int index = 0; index < allMats.Length; index++) {
            // U moves at one fifteenth the speed of V: an offset of 1.5 gives (0.1, 1.5).
            allMats[index].SetTextureOffset("_LightMap", new Vector2(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", offset, 15)), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", offset, 1))));
        }
    }
}
