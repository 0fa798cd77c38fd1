/*
 * Enables the GUITexture once Show has been called with isOver true for more than 0.4 seconds of
 * accumulated frame time. Any call with false hides it and restarts the count.
 */
using UnityEngine;

public class ToolTip : MonoBehaviour
{
    [HideInInspector]public GUITexture thisGuiTexture;
    private float timerToShow;
    public int deslocamentoX;
    public int deslocamentoY;

    public void Start()
    {
        thisGuiTexture = guiTexture;
    }

    public void Show(bool isOver)
    {
        if (isOver)
        {
            timerToShow += Time.deltaTime;
        }
        else
        {
            timerToShow = 0.0f;
        }

        if (timerToShow > 0.4f)
        {
            thisGuiTexture.enabled = true;
        }
        else
        {
            thisGuiTexture.enabled = false;
        }

    }


}
