/*
 * Serializable state for one of the four character slots: who controls it and who chose it, its
 * on-screen pieces, and the chosen character and uniform.
 */
using UnityEngine;

[System.Serializable]
public class CharacterSlot
{
    public PlayerSelect myPlayerSelect;
    public PlayerSelect choosedPlayerSelect;
    public Transform cursor;
    public Renderer background;
    public Renderer imageJogador;
    public Renderer painelJogadorSelecionado;
    public Renderer marcacaoRapidaJogadorSelecionado;

    [HideInInspector]
    public int currentSelection;
    public GameObject setaEsquerda;
    public GameObject setaDireita;

    /// <summary>
    /// Reads and writes the marker material's _TintColor; Renderer.material gives this renderer its
    /// own material instance, so other renderers keep their colour.
    /// </summary>
    public Color corMarcacaoRapidaJogadorSelecionado
    {
        get
        {
            return marcacaoRapidaJogadorSelecionado.material.GetColor("_TintColor");
        }
        set
        {
            marcacaoRapidaJogadorSelecionado.material.SetColor("_TintColor", value);
        }
    }

    public CharacterPrefab characterPrefab;

    public int characterChoosed;
    public int uniform;

    public TextMesh nameUsuario;
    public TextMesh sombraNameUsuario;

    public TextMesh nameJogador;
    public TextMesh sombraNameJogador;

    public float textureOffsetX;
    public int randomAnimation;

    public bool isReady;
    public bool endAnimation;

    /// <summary>
    /// Ensures each new slot starts with its own CharacterPrefab.
    /// </summary>
    private CharacterSlot()
    {
        characterPrefab = new CharacterPrefab();
    }

}
