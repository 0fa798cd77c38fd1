/*
 * Serializable data for one character model: its prefab, hidden renderer and arm references, and
 * ID numbers and number textures.
 */
using UnityEngine;

[System.Serializable]
public class CharacterPrefab
{
    public GameObject objectPrefab;
    [HideInInspector]
    public Renderer rendererCorpo;
    [HideInInspector]
    public GameObject braco1, braco2;
    public int numberIDUniform;
    public int numberIDBraco;
    public int numberIDNumeroCamiseta;
    public Texture2D[] numberTextures;
}
