/*
 * Shows this object's GUIText once ManualRefresh has had isOver true for more than 0.2 s of summed
 * deltaTime, and hides it at once on false.
 */
using UnityEngine;

public class GUITextToolTip : MonoBehaviour
{
    GUIText thisGUIText;

    float timerToShow;

    /// <summary>
    /// Until Start caches the GUIText, ManualRefresh does nothing.
    /// </summary>
    public void Start()
    {
        thisGUIText = gameObject.guiText;
    }

    public void ManualRefresh(bool isOver)
    {
        if(thisGUIText != null)
        {
            if(isOver)
            {
                timerToShow += Time.deltaTime;
            }
            else
            {
                timerToShow = 0.0f;
            }

            if(timerToShow > 0.2f)
            {
                thisGUIText.enabled = true ;
            }
            else
            {
                thisGUIText.enabled = false ;
            }
        }
    }

}
