/*
 * Draws a centered "no connection" alert only after a NO_CONNECTION event arrives on the "SCREEN"
 * channel; until then Update draws nothing. The alert's OK button cancels all tweens and
 * dispatches GO_BACK.
 */
using UnityEngine;

public class HallOfFameMenu : IScreen 
{
    private bool showAlert;
    private GUISkin skin;

    public HallOfFameMenu(GUISkin p_skin)
    {
        this.skin = p_skin;
        this.showAlert = false;

        // The listener is registered here and removed only in the finalizer.
        EventManager.AddListener(EventListener, "SCREEN");
    }

    ~HallOfFameMenu()
    {
        this.showAlert = false;

        EventManager.RemoveListener(EventListener, "SCREEN");
    }

    public void EventListener(object p_sender, GlobalEvent p_evt)
    {
        switch(p_evt.name)
        {
            case "NO_CONNECTION":
            this.showAlert = true;
            break;
        }
    }

    public void Update()
    {
        if(this.showAlert)
        {
            GUI.skin = this.skin;

            Rect resolution = new Rect(0, 0, Screen.width, Screen.height);
            Vector2 center = new Vector2(resolution.x + 0.5f * resolution.width, resolution.y + 0.5f * resolution.height);
            Vector2 size = new Vector2(320, 68);
            // The alert is 320 by 68 around the screen center, so on 1024x768 it starts at (352,
            // 350).
            Rect rectAlert = new Rect(center.x - 0.5f * size.x, center.y - 0.5f * size.y, size.x, size.y);

            // The background box reaches 25 pixels higher than the alert, which gives (352, 325,
            // 320, 93) on 1024x768.
            Rect backgroundAlert = new Rect(rectAlert.x, rectAlert.y - 25, rectAlert.width, rectAlert.height + 25);
            GUI.Box(backgroundAlert, "", GUI.skin.GetStyle("window"));

            Rect textAreaAlert = new Rect(rectAlert.x + 10, rectAlert.y - 20, rectAlert.width - 20, rectAlert.height - 10);
            GUILayout.BeginArea(textAreaAlert);

            GUILayout.BeginVertical();


            GUILayout.Label(AllTexts.GetText("noConnectionRanking"), GUI.skin.GetStyle("alertTexts"));

            GUILayout.EndVertical();

            GUILayout.EndArea();

            // An 85-wide button, centered horizontally, 30 pixels above the alert's bottom edge.
            Rect buttonAlert = new Rect(rectAlert.x + (rectAlert.width - 85) * 0.5f, rectAlert.y + rectAlert.height - 30, 85, 20);
            if(GUI.Button(buttonAlert, AllTexts.GetText("ok")))
            {
                // showAlert stays true after OK, so the alert is still drawn on later calls.
                Tween.CancelAll();
                EventManager.Dispatch(this, "GO_BACK", "SCREEN");
            }
        }
    }

    public void RealUpdate(float p_deltaTime)
    {
    }

    #region IScreen Members

    public float Hide(float p_delay)
    {
        return 0.0f;
    }

    public float Show(float p_delay)
    {
        return 0.0f;
    }

    #endregion
}
