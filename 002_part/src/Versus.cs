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

    //empty until its issue
    public float Show(float p_delay)
    {
        return 0;
    }
}
