using UnityEngine;

/// <summary>
/// Versus screen. Each frame corLightPisca is pushed to the light's _TintColor. Hide does nothing
/// and returns 0.
/// </summary>
public class Versus : MonoBehaviour, IScreen
{
    public TextMesh[] namesUsuario;
    public TextMesh[] sombrasUsuario;
    public TextMesh[] namesJogadores;
    public TextMesh[] sombrasJogadores;
    public Renderer[] imagensJogadores;
    public Texture2D[] texturesJogadores;
    Color corLightPisca;
    public Renderer lightPisca;
    public Texture2D[] texturesQuadras;

    void IScreen.Update()
    {
        lightPisca.renderer.material.SetColor("_TintColor", corLightPisca);
    }

    public void RealUpdate(float p_deltaTime) {}

    public float Hide(float p_delay)
    {
        return 0;
    }

    /// <summary>
    /// Shows each slot's player, character name and picture, then dispatches START_GAME, on which
    /// the server loads the match.
    /// </summary>
    public float Show(float p_delay)
    {
        for (int i = 0; i < 4; i++)
        {
            CharacterSlot slot = SelectionScreenManager.characterSlots[i];
            namesUsuario[i].text = slot.nameUsuario.text;
            sombrasUsuario[i].text = slot.nameUsuario.text;
            namesJogadores[i].text = slot.nameJogador.text;
            sombrasJogadores[i].text = slot.nameJogador.text;
            imagensJogadores[i].material.SetTexture("_MainTex", texturesJogadores[slot.characterChoosed]);
        }

        // Timers tick twice a frame on this screen, so this is about 4 s: the camera's 3.2 s travel
        // to the versus, then a moment on it.
        EventManager.TimedEvent(p_delay + 8f, this, "START_GAME");
        return 0;
    }
}
