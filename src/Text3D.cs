/*
 * Writes one string to both a text mesh and its drop shadow, keeping them matched.
 */
using UnityEngine;


[System.Serializable]
public class Text3D
{
    public TextMesh textMesh;
    public TextMesh dropShadow;

    public void SetText(string p_text)
    {
        textMesh.text   = p_text;
        dropShadow.text = p_text;
    }
}
