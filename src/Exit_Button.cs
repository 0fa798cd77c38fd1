/*
 * Asks for confirmation before leaving the current screen, then leaves it. MotionShow and
 * MotionHide slide the button and desenho to y = -40 or y = 0 of their pixel inset over 0.2
 * seconds. Click only raises the clicked flag. OnGUI draws the dialog each frame while that flag
 * is set, and either answer lowers it. On yes, the outcome depends on the scene name, the game
 * type and whether a web player is running.
 */
using UnityEngine;
using System.Timers;

public class Exit_Button : Button2D
{
    public GUITexture desenho;
    /// <summary>
    /// Cleared by MotionShow and by both dialog answers; OnGUI draws nothing while it is false.
    /// </summary>
    private bool clicked = false;
    public GUISkin skin;

    public void MotionShow()
    {
        clicked = false;
        gameObject.SetActiveRecursively(true);
        Tween.Add(thisGUITexture, "pixelInset", new Rect(thisGUITexture.pixelInset.x, -40.0f, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height), 0.2f, Transition.OutCubic);
        Tween.Add(desenho, "pixelInset", new Rect(thisGUITexture.pixelInset.x, -40.0f, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height), 0.2f, Transition.OutCubic);
    }

    public void MotionHide()
    {
        Tween.Add(thisGUITexture, "pixelInset", new Rect(thisGUITexture.pixelInset.x, 0.0f, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height), 0.2f, Transition.InCubic);
        Tween.Add(desenho, "pixelInset", new Rect(thisGUITexture.pixelInset.x, 0.0f, thisGUITexture.pixelInset.width, thisGUITexture.pixelInset.height), 0.2f, Transition.InCubic);
    }
    public override void Click()
    {
        // Repeated clicks while the dialog is open change nothing.
        if(clicked == false){
            clicked = true;
        }
    }

    private void OnGUI()
    {
        if (clicked){
            GUI.depth = 80;
            GUI.skin = skin;
            string message = "";
            // Inside 04_game, a running single-player match shows areYouSureQuitMatch, while an
            // ended one or any other game type shows areYouSureMenu. Elsewhere, web players get
            // areYouSureMenu and other platforms get areYouSureExit.
            if(Application.loadedLevelName == "04_game"){
                if(SelectionScreenManager.gameType == GameType.SINGLEPLAYER){
                    if(Game.state == GameStates.END) message = AllTexts.GetText("areYouSureMenu");
                    else message = AllTexts.GetText("areYouSureQuitMatch");
                }else{
                    message = AllTexts.GetText("areYouSureMenu");
                }
            }else{
                switch(Application.platform)
                {
                    case RuntimePlatform.OSXWebPlayer:
                    case RuntimePlatform.WindowsWebPlayer:
                        message = AllTexts.GetText("areYouSureMenu");
                        break;
                    default:
                        message = AllTexts.GetText("areYouSureExit");
                    break;
                }
            }
            Rect dialogArea = new Rect(0, 0, Screen.width, Screen.height);
            Vector2 dialogCenter = new Vector2(dialogArea.x + 0.5f * (dialogArea.width), dialogArea.y + 0.5f * (dialogArea.height));
            Vector2 dialogSize = new Vector2(320.0f, 68.0f);
            // The 320x68 box is centered on the screen. On 1024x768 it starts at (352, 350), and
            // the window frame drawn below reaches 25 pixels higher.
            Rect boxRect = new Rect(dialogCenter.x - 0.5f * (dialogSize.x), dialogCenter.y - 0.5f * (dialogSize.y), dialogSize.x, dialogSize.y);
            GUI.Box(new Rect(boxRect.x, boxRect.y - 25, boxRect.width, boxRect.height + 25), "", GUI.skin.GetStyle("window"));
            GUILayout.BeginArea(new Rect(boxRect.x + 10, boxRect.y - 20, boxRect.width - 20, boxRect.height-10));
            GUILayout.BeginVertical();
            GUILayout.Label(message, GUI.skin.GetStyle("alertTexts"));
            GUILayout.EndVertical();
            GUILayout.EndArea();
            // Yes sits 100 pixels left of the box center and No sits 15 pixels right of it, both
            // 30 pixels above the box bottom. On 1024x768 that puts them at x = 412 and x = 527, y
            // = 388.
            if( GUI.Button(new Rect(boxRect.x+boxRect.width*.5f-100+0, boxRect.y + boxRect.height  - 30 , 85, 20),AllTexts.GetText("yes") ) ){
                clicked = false;
                    if(Application.loadedLevelName == "04_game"){
                        // True only for a multiplayer match.
                        Config.reconnectToLobby = SelectionScreenManager.gameType == GameType.MULTIPLAYER ? true : false;
                        EventManager.Dispatch(this, "FADE_TO_BLACK", "HUD", Color.black);
                        // The load event fires 2 seconds after the fade request: LOAD_MAIN_MENU
                        // for single-player and LOAD_LEVEL otherwise, both naming 02_main_menu.
                        if (SelectionScreenManager.gameType == GameType.SINGLEPLAYER)
                            EventManager.TimedEvent(2f, this, "LOAD_MAIN_MENU", "GAME", "02_main_menu");
                            else 
                            EventManager.TimedEvent(2f, this, "LOAD_LEVEL", "GAME", "02_main_menu");
                    }else{
                        if(Application.loadedLevelName == "02_main_menu"){
                            // In 02_main_menu a web player dispatches GO_BACK instead of quitting.
                            switch(Application.platform)
                            {
                                case RuntimePlatform.OSXWebPlayer:
                                case RuntimePlatform.WindowsWebPlayer:
                                    EventManager.Dispatch(this, "GO_BACK", "SCREEN");
                                    break;
                                default:
                                    Application.Quit();
                                    break;
                            }
                        }else{
                            switch(Application.platform) {
                                case RuntimePlatform.OSXWebPlayer:
                                case RuntimePlatform.WindowsWebPlayer: {
                                    // In other scenes a multiplayer web player unregisters its
                                    // host if it is the server, then disconnects and flags a lobby
                                    // reconnect.
                                    if(SelectionScreenManager.gameType == GameType.MULTIPLAYER){
                                        if(Network.isServer) MasterServer.UnregisterHost();
                                        Network.Disconnect();
                                        Config.reconnectToLobby = true;
                                    } else
                                        Config.reconnectToLobby = false;
                                    SelectionScreenManager.fadeToBlackStatic.WhiteToBlack(1f,0f);
                                    // GoToLevel is passed by name as a string, so renaming the
                                    // method breaks this call; level 1 loads 1.1 seconds later.
                                    Timer.TimedFunction(1.1f, this, "GoToLevel", 1);
                                    break;
                                    }
                                default:
                                    Application.Quit();
                                    break;
                            }
                        }
                    }
            }else if( GUI.Button(new Rect(boxRect.x+boxRect.width*.5f+15+0, boxRect.y + boxRect.height  - 30 , 85, 20),AllTexts.GetText("no") ) ){
                clicked = false;
            }
        }
    }
    private void GoToLevel(int p_level){
        LoadManager.LoadLevel(p_level);
    }
}
