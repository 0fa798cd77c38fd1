/*
 * Each RefreshState call hit-tests the GUITexture against SetResolution.selectionScreenAux and
 * swaps between the normal, hover and pressed textures. On the press frame it calls the
 * overridable Click. An optional tooltip appears once the pointer has stayed over the button long
 * enough.
 */
using UnityEngine;

public class Button2D : MonoBehaviour
{
    public GUITexture thisGUITexture;
    public GUITexture toolTipGUITexture;
    public Texture2D normalTexture2D;
    public Texture2D mouseOverTexture2D;
    public Texture2D clickedTexture2D;

    /// <summary>
    /// Seconds of deltaTime summed over consecutive hovered calls, reset to zero as soon as the
    /// pointer leaves; at 60 frames per second, about 25 hovered calls pass before it exceeds 0.4.
    /// </summary>
    float timerToShow;

    public virtual void RefreshState()
    {
        if (thisGUITexture.HitTest(SetResolution.selectionScreenAux))
        {
            if (Input.GetMouseButton(0))
            {
                thisGUITexture.texture = clickedTexture2D;
            }
            else
            {
                thisGUITexture.texture = mouseOverTexture2D;
            }

            if (toolTipGUITexture)
            {
                this.ToolTip(true);
            }

            // Click fires only on the frame the button goes down, while the pressed texture stays
            // for as long as the button is held.
            if (Input.GetMouseButtonDown(0))
            {
                Click();
            }
        }
        else
        {
            thisGUITexture.texture = normalTexture2D;

            if (toolTipGUITexture)
            {
                this.ToolTip(false);
            }
        }
    }

    void ToolTip(bool isOver)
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

    public virtual void Click() {}
}
