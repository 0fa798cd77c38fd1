/*
 * Tweens objectBlack's colour linearly to half-transparent black or to fully transparent, over
 * p_time seconds after p_delay, dimming or undimming the screen.
 */
using UnityEngine;

public class FadeToBlack : MonoBehaviour
{
    public GUITexture objectBlack;

    public void WhiteToBlack(float p_time, float p_delay)
    {
        Tween.Add(objectBlack, "color", new Color(0.0f, 0.0f, 0.0f, 0.5f), p_time, p_delay, Transition.Linear);
    }

    public void BlackToWhite(float p_time, float p_delay)
    {
        Tween.Add(objectBlack, "color", new Color(0.0f, 0.0f, 0.0f, 0.0f), p_time, p_delay, Transition.Linear);
    }
}
