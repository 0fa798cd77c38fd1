/*
 * Toggles full-screen mode and slides itself and desenho in and out the same way as the exit
 * button. MotionShow moves both insets to y = -40 and MotionHide moves them back to y = 0, each
 * over 0.2 seconds.
 */
using UnityEngine;

public class FullScreen_Button : Button2D
{
    public GUITexture desenho;

    public void MotionShow()
    {
        gameObject.SetActiveRecursively(true);
        Tween.Add(thisGUITexture, "pixelInset", new Rect(thisGUITexture.pixelInset.x, -40, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height), 0.2f, Transition.OutCubic);
        Tween.Add(desenho, "pixelInset", new Rect(thisGUITexture.pixelInset.x, -40, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height), 0.2f, Transition.OutCubic);
    }

    public void MotionHide()
    {
        Tween.Add(thisGUITexture, "pixelInset", new Rect(thisGUITexture.pixelInset.x, 0, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height), 0.2f, Transition.InCubic);
        Tween.Add(desenho, "pixelInset", new Rect(thisGUITexture.pixelInset.x, 0, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height), 0.2f, Transition.InCubic);
    }
    public override void Click()
    {
        // Going full screen reuses the current screen resolution. Leaving full screen only clears
        // Screen.fullScreen and keeps the resolution.
        if(!Screen.fullScreen){
            Resolution r = Screen.currentResolution;
            Screen.SetResolution(r.width, Screen.currentResolution.height, true);
        }
        else{
            Screen.fullScreen = false;
        }
    }

}
