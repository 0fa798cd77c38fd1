/*
 * Runs the court-selection screen: each Update raycasts from the mouse to find the hovered court
 * or OK plane, then handles the return button. Only the moderator can move the cursor, pick a
 * court or advance, and does so by dispatching events; the visible change happens when the
 * matching _NET events reach EventListener. Show resets highlights, cursor and choosedStage, and
 * Hide pulls the shared buttons away and turns tooltips off. Indexes 0 to 3 line up across
 * positionQuadras, gameObjectNames, stringNamesQuadras, selectedCenario, texturesPaineis and the
 * Stages cast.
 */
using UnityEngine;

public class StageSelect : MonoBehaviour, IScreen
{
    public Camera mainCamera;

    public TextMeshToolTip toolTipEnabledClient;
    public TextMeshToolTip toolTipDisabledClient;
    public TextMeshToolTip toolTipEnabledModerator;
    public TextMeshToolTip toolTipDisabledModerator;

    public Transform selection;
    public Vector3[] positionQuadras;
    public TextMesh nameQuadra;
    public TextMesh sombraNameQuadra;
    string[] stringNamesQuadras;

    public Renderer[] selectedCenario;
    public Renderer fundoPainel;
    public Texture2D[] texturesPaineis;

    /// <summary>
    /// Court index the moderator's mouse last hovered; it is -1 after Show, so the first hover
    /// always dispatches a cursor event.
    /// </summary>
    int currentSelection;
    string[] gameObjectNames = new string [] { "Quadra1", "Quadra2", "Quadra3", "Quadra4" } ;

    void IScreen.Update()
    {
        RayCollisionTest();

        //RETURN BUTTON
        if(SelectionScreenManager.buttonReturn.thisGUITexture.HitTest(SetResolution.selectionScreenAux))
        {
            if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                    {
                        // liberaKeys must be set, otherwise the moderator's click on return is
                        // ignored.
                        if (SelectionScreenManager.liberaKeys)
                        {
                            // Setting up to false goes back to character selection; in multiplayer
                            // the return button comes back 1.3 s later.
                            ChangeScreenStruct changeScreenStruct = new ChangeScreenStruct();
                            changeScreenStruct.nextScreen = SelectionScreenManager.characterSelect;
                            changeScreenStruct.up = false;

                            Timer.TimedFunction(0.0f, SelectionScreenManager.buttonReturn, "MotionHide");

                            if (SelectionScreenManager.gameType == GameType.MULTIPLAYER)
                            {
                                Timer.TimedFunction(1.3f, SelectionScreenManager.buttonReturn, "MotionShow");
                            }
                            EventManager.Dispatch(null, "CHANGE_SCREEN", changeScreenStruct);
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                // Anyone but the moderator leaves the selection. A multiplayer server first drops
                // its master server listing, and reconnectToLobby records whether to go back to
                // the lobby.
                if (SelectionScreenManager.gameType == GameType.MULTIPLAYER)
                {
                    if (Network.isServer)
                    {
                        MasterServer.UnregisterHost();
                    }

                    Network.Disconnect();
                    Config.reconnectToLobby = true;
                }
                else
                {
                    Network.Disconnect();
                    Config.reconnectToLobby = false;
                }

                SelectionScreenManager.fadeToBlackStatic.WhiteToBlack(1f, 0.0f);
                // The 1.1 s delay lets the 1 s fade finish before level 1 loads.
                Timer.TimedFunction(1.1f, this, "GoToLevel", 1);
            }
        }
    }

    public void Start()
    {
        EventManager.AddListener(EventListener);

        // The order must match gameObjectNames and the Stages values cast in ChangeQuadra.
        stringNamesQuadras = new string[] { AllTexts.GetText("quadraPraca"), AllTexts.GetText("quadraTerraco"), AllTexts.GetText("quadraGalpao"), AllTexts.GetText("quadraEsquina") } ;
    }

    public void RealUpdate(float p_deltaTime) {}

    public void EventListener(object sender, GlobalEvent ev)
    {
        switch (ev.name)
        {
            //CHANGE CURSOR SELECTION SCREEN
            case "CHANGE_CURSOR_QUADRA_NET":
                // ev.param must be a boxed int in 0..3, since it indexes the court arrays.
                ChangeCursorQuadra ((int)ev.param);
                break;
            //CHANGE SELECTION SCREEN
            case "CHANGE_QUADRA_NET":
                ChangeQuadra((int)ev.param);
                break;
        }
    }

    void GoToLevel(int p_level)
    {
        LoadManager.LoadLevel(p_level);
    }

    public float Hide(float p_delay)
    {
        SelectionScreenManager.buttonAudio.MotionHide();
        SelectionScreenManager.buttonExit.MotionHide();
        SelectionScreenManager.buttonFullScreen.MotionHide();

        DesabilitaToolTips();

        return 0.0f;
    }

    public float Show(float p_delay)
    {
        // Return tooltips name where each role goes: the moderator back to character selection,
        // others back to the lobby.
        SelectionScreenManager._toolTipReturnModerador.guiText.text =  AllTexts.GetText("backToCharacterSelect");
        SelectionScreenManager._toolTipReturnClient.guiText.text =  AllTexts.GetText("backToLobby");

        if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
            Timer.TimedFunction (1f, this, "ChangeOk" );

        // Clears all four court highlights to alpha 0; selectedCenario needs at least four
        // entries.
        for (int i = 0; i < 4; i++)
        {
            selectedCenario[i].material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 0f)) ;
        }

        selection.localPosition = positionQuadras[0];
        nameQuadra.text = stringNamesQuadras[0] ; sombraNameQuadra.text = stringNamesQuadras[0];

        // No court counts as chosen until ChangeQuadra runs again.
        SelectionScreenManager.choosedStage = Stages.NONE ;

        // Staggered by 0.1 s so the shared buttons come in one after another.
        Timer.TimedFunction(1.3f, SelectionScreenManager.buttonAudio, "MotionShow");
        Timer.TimedFunction(1.4f, SelectionScreenManager.buttonFullScreen, "MotionShow");
        Timer.TimedFunction(1.5f, SelectionScreenManager.buttonExit, "MotionShow");

        currentSelection = -1;
        return 0f;
    }

    void ChangeOk()
    {
        SelectionScreenManager.buttonOk.Rotate(false);
    }

    // RAY TEST
    void RayCollisionTest()
    {
        // The hit is stored in the static SelectionScreenManager.mouseRay rather than in a local.
        if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out SelectionScreenManager.mouseRay, Mathf.Infinity))
        {
            if (SelectionScreenManager.mouseRay.collider.name == "Plane01")    // MOUSE OVER NEXTSCREEN
            {
                //CHANGE SCREEN//
                if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                        {
                            // Advancing needs the OK button's enableSide; setting up to true moves
                            // on to the versus screen.
                            if (SelectionScreenManager.buttonOk.enableSide)
                            {
                                DesabilitaToolTips();

                                ChangeScreenStruct changeScreenStruct = new ChangeScreenStruct();
                                changeScreenStruct.nextScreen = SelectionScreenManager.versus;
                                changeScreenStruct.up = true;

                                Timer.TimedFunction(0.0f, SelectionScreenManager.buttonReturn, "MotionHide");

                                EventManager.Dispatch(null, "CHANGE_SCREEN", changeScreenStruct);
                            }
                        }
                    }
                }

                // Each frame over the plane picks one of four tooltips by role and by whether OK
                // is enabled; the other three are not refreshed here but are cleared by
                // DesabilitaToolTips whenever the pointer leaves.
                if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                {
                    if (SelectionScreenManager.buttonOk.enableSide)
                    {
                        toolTipEnabledModerator.ManualRefresh(true);
                    }
                    else
                    {
                        toolTipDisabledModerator.ManualRefresh(true);
                    }
                }
                else
                {
                    if (SelectionScreenManager.buttonOk.enableSide)
                    {
                        toolTipEnabledClient.ManualRefresh(true);
                    }
                    else
                    {
                        toolTipDisabledClient.ManualRefresh(true);
                    }
                }

                // ANIMACOES BOTAO OK
                if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                {
                    if (SelectionScreenManager.buttonOk.enableSide)
                    {
                        // Only the moderator's enabled OK button rolls over, and it is rolled back
                        // whenever the ray misses the plane.
                        SelectionScreenManager.buttonOk.RollOver(true);
                    }
                }
            }
            else
            {
                DesabilitaToolTips();
                SelectionScreenManager.buttonOk.RollOver(false);
            }

            // ESCOLHA DO CENARIO
            if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
            {
                // Runs on any hit, including the plane, since its name matches no court; the break
                // stops at the first match.
                for (int j = 0; j < 4; j++)
                {
                    if (SelectionScreenManager.mouseRay.collider.name == gameObjectNames[j])
                    {
                        // The cursor event goes out only when the hovered court changes, so
                        // holding still does not repeat the hover sound.
                        if (currentSelection != j)
                            EventManager.Dispatch(null, "CHANGE_CURSOR_QUADRA", j) ;

                        currentSelection = j;

                        if (Input.GetMouseButtonDown(0))
                        {
                            // A click selects the court; the cursor event for it was already sent
                            // when hovering began.
                            EventManager.Dispatch(null, "CHANGE_QUADRA", j) ;
                        }

                        break;
                    }
                }
            }


        }
        else
        {
            // Nothing is under the mouse: same reset as hovering something other than the plane.
            DesabilitaToolTips();
            SelectionScreenManager.buttonOk.RollOver(false);
        }
    }

    void ChangeCursorQuadra(int p_selection)
    {
        EventManager.Dispatch(this, "SOUND_CHARACTER_OVER", "SOUND", 0) ;

        selection.localPosition = positionQuadras[p_selection];
        nameQuadra.text = stringNamesQuadras[p_selection];
        sombraNameQuadra.text = stringNamesQuadras[p_selection];
    }

    void ChangeQuadra(int p_selection)
    {
        EventManager.Dispatch(this, "SOUND_CHARACTER_SELECTED", "SOUND", 0) ;

        SelectionScreenManager.buttonOk.Rotate(true);

        // Only the chosen court keeps a half-alpha highlight: for p_selection 2, index 2 gets
        // alpha 0.5 and indexes 0, 1 and 3 get 0.
        for (int i = 0; i < 4; i++)
        {
            if (i != p_selection)
            {
                selectedCenario[i].material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 0f)) ;
            }
            else
            {
                selectedCenario[i].material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 0.5f));
            }
        }

        // The court index is cast straight to Stages, so its values must follow the court order.
        SelectionScreenManager.choosedStage = (Stages)p_selection;

        // The panel texture goes on fundoPainel's second material, so that renderer needs at least
        // two.
        fundoPainel.materials[1].SetTexture("_MainTex", texturesPaineis[p_selection]);
    }

    void DesabilitaToolTips()
    {
        // Covers both roles' tooltips, since the caller does not know which one was showing.
        toolTipEnabledModerator.ManualRefresh(false);
        toolTipDisabledModerator.ManualRefresh(false);
        toolTipEnabledClient.ManualRefresh(false);
        toolTipDisabledClient.ManualRefresh(false);
    }   
}
