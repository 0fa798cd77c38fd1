/*
 * Holds only the tooltip delay and show/hide of a 3D button: callers pass isOver to ToolTip each
 * frame, and toolTipGUITexture, which must be assigned, shows once hover time exceeds 0.4 s.
 */
using UnityEngine;

[System.Serializable]
public class Button3D : MonoBehaviour
{
    public GUITexture toolTipGUITexture;

    float timerToShow;

    public void ToolTip(bool isOver)
    {
        if (isOver)
        {
            timerToShow += Time.deltaTime;
        }
        else
        {
            timerToShow = 0f;
        }

        if (timerToShow > 0.4f)
        {
            toolTipGUITexture.enabled = true;
        }
        else
        {
            toolTipGUITexture.enabled = false;
        }
    }

    public void Show()
    {
        gameObject.SetActiveRecursively(true);
    }

    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }
}
