/*
 * Runs the team-selection screen, where each human's game pad sits on the left or the right team.
 * Show hands pads 0 to n-1 to humans in playersSelect order and gives bots the numbers after them.
 * Each Update rewrites names, turns the Horizontal axis or a click on one's own pad into a
 * MOVE_CONTROL event, pulses one's arrow and handles the return button. Pads move only when
 * MOVE_CONTROL_NET reaches EventListener, and the moderator's OK is re-evaluated by AtualizaOK.
 * Clicking the enabled OK plane runs ChooseSlotsToPlayers, which fills the four character slots,
 * then moves to character selection.
 */
using UnityEngine;

public class TeamSelect : MonoBehaviour, IScreen
{
    public GamePad[] gamePads;
    public Camera mainCamera;
    public TextMeshToolTip toolTipClient;
    public TextMeshToolTip toolTipEnabledModerator;
    public TextMeshToolTip toolTipDisabledModerator;
    public Transform[] arrows;

    /// <summary>
    /// True while one arrow pulse is running; a timer clears it after 1 s so Update starts the
    /// next.
    /// </summary>
    bool isScalingArrow;

    /// <summary>
    /// Set when the moderator confirms teams; from then on pad moves from MOVE_CONTROL_NET are
    /// ignored until Show clears it.
    /// </summary>
    private bool okClicked;

    void IScreen.Update()
    {
        // Humans' names go on pads 0, 1, … in playersSelect order, as Show hands the pads out.
        // Requires four entries in both playersSelect and gamePads.
        int nGamePadHumano = 0;
        for (int i = 0; i < 4; i++)
        {
            if (SelectionScreenManager.playersSelect[i].playerType != PlayerType.HUMAN)
                continue;
            gamePads[nGamePadHumano].playerName.text = SelectionScreenManager.playersSelect[i].name;
            gamePads[nGamePadHumano].playerNameSombra.text = SelectionScreenManager.playersSelect[i].name;
            nGamePadHumano++;
        }

        // Right on the axis is sent only while one's pad is on the left, and left only while it is
        // on the right; the event carries one's pad number and fires on every such frame.
        if (Input.GetAxis("Horizontal") > 0.0f)
        {
            if (gamePads[SelectionScreenManager.myPlayerSelect.myGamePad.numberGamePad].isLeftSide)
            {
                EventManager.Dispatch(null, "MOVE_CONTROL", SelectionScreenManager.myPlayerSelect.myGamePad.numberGamePad);
            }
        }
        else if (Input.GetAxis("Horizontal") < 0.0f)
        {
            if (!gamePads[SelectionScreenManager.myPlayerSelect.myGamePad.numberGamePad].isLeftSide)
            {
                EventManager.Dispatch(null, "MOVE_CONTROL", SelectionScreenManager.myPlayerSelect.myGamePad.numberGamePad);
            }
        }

        RayCollisionTest();

        // ARROW ANIMATIONS
        if (!isScalingArrow)
        {
            isScalingArrow = true;

            Timer.TimedAttrib(1.0f, this, "isScalingArrow", false);

            // Shrinks to about 0.917 over 0.5 s, then a second tween after a 0.5 s delay grows it
            // back to 1, so one pulse fills the 1 s before isScalingArrow clears.
            Tween.Add(arrows[SelectionScreenManager.myPlayerSelect.myGamePad.numberGamePad], "localScale", new Vector3(0.9169446f, 0.9169446f, 0.9169446f), 0.5f, Transition.OutCubic);
            Tween.Add(arrows[SelectionScreenManager.myPlayerSelect.myGamePad.numberGamePad], "localScale", new Vector3(1f, 1f, 1f), 0.5f, 0.5f, Transition.InCubic);
        }

        //RETURN BUTTON
        if(SelectionScreenManager.buttonReturn.thisGUITexture.HitTest(SetResolution.selectionScreenAux))
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Same exit as the court screen, but open to every role here: disconnect, drop a
                // server's master server listing in multiplayer, note whether to return to the
                // lobby, fade for 1 s and load level 1 at 1.1 s.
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
                Timer.TimedFunction(1.1f, this, "GoToLevel", 1);
            }
        }
    }

    public void Start()
    {
        EventManager.AddListener(EventListener);
    }

    public void RealUpdate(float p_deltaTime) {}

    public void EventListener(object sender, GlobalEvent ev)
    {
        switch (ev.name)
        {
            case "MOVE_CONTROL_NET":
                // okClicked stops late moves from changing teams after the slots were assigned.
                if (!okClicked)
                {
                    // ev.param is the pad number, boxed as an int.
                    gamePads[(int)ev.param].Move();

                    // Only the moderator recounts sides, since only its OK button is used to
                    // advance.
                    if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                    {
                        AtualizaOK();
                    }
                }
                break;

            case "CHANGE_SCREEN_NET":
                ChangeScreenStruct changeScreenStruct = (ChangeScreenStruct)ev.param;

                // Rebuilding slots here as well as on the moderator's click covers a screen change
                // that arrives as an event. ChooseSlotsToPlayers clears choosedPlayerSelect first,
                // so running it twice gives the same result for the same pad sides.
                if (changeScreenStruct.strNextScreen == "characterselect" && changeScreenStruct.up)
                {
                    ChooseSlotsToPlayers();
                }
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
        SelectionScreenManager._toolTipReturnClient.guiText.text =  AllTexts.GetText("backToLobby");
        // Both roles' return tooltips point to the lobby on this screen.
        SelectionScreenManager._toolTipReturnModerador.guiText.text =  AllTexts.GetText("backToLobby");
        okClicked = false;

        int nGamePadHumano = 0;
        int nGamePadBot = 0;

        for (int i = 0; i < 4; i++)
        {
            // Humans take pads 0, 1, … in playersSelect order; this also sets the myGamePad that
            // Update and ChooseSlotsToPlayers read.
            if (SelectionScreenManager.playersSelect[i].playerType == PlayerType.HUMAN)
            {
                SelectionScreenManager.playersSelect[i].myGamePad = gamePads[nGamePadHumano];
                gamePads[nGamePadHumano].playerName.text = SelectionScreenManager.playersSelect[i].name;
                gamePads[nGamePadHumano].playerNameSombra.text = SelectionScreenManager.playersSelect[i].name;
                nGamePadHumano++;
            }
            else
            {
                // Bots get only a number after the humans' pads: with 2 humans, the bots become 2
                // and 3. Their myGamePad must already exist.
                SelectionScreenManager.playersSelect[i].myGamePad.numberGamePad = SelectionScreenManager.numberHumanPlayers + nGamePadBot;
                nGamePadBot++;
            }
        }

        // Only the first numberHumanPlayers pads are shown, matching the pads handed out above.
        for (int i = 0; i < SelectionScreenManager.numberHumanPlayers; i++)
        {
            gamePads[i].Show();
        }

        for (int i = SelectionScreenManager.numberHumanPlayers; i < 4; i++)
        {
            gamePads[i].Hide();
        }


        // All four arrows are hidden, then the local player's pad's arrow is shown; this relies on
        // the loop above having given the local player a pad.
        arrows[0].renderer.enabled = false;
        arrows[1].renderer.enabled = false;
        arrows[2].renderer.enabled = false;
        arrows[3].renderer.enabled = false;

        gamePads[SelectionScreenManager.myPlayerSelect.myGamePad.numberGamePad].arrow.renderer.enabled = true;

        if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
        {
            // The moderator's OK is turned with Rotate(true) after 1.3 s, before any pad has
            // moved.
            Timer.TimedFunction(1.3f, SelectionScreenManager.buttonOk, "Rotate", true);
        }

        // Pads start alternating left, right, left, right, so pads 0 and 2 are on the left; with
        // four humans that is two per side.
        gamePads[0].MoveToSide(true);
        gamePads[1].MoveToSide(false);
        gamePads[2].MoveToSide(true);
        gamePads[3].MoveToSide(false);

        // Clearing the flag lets the first Update start a pulse even if a timer from an earlier
        // visit has not fired.
        isScalingArrow = false;

        Timer.TimedFunction(1.3f, SelectionScreenManager.buttonAudio, "MotionShow");
        Timer.TimedFunction(1.4f, SelectionScreenManager.buttonFullScreen, "MotionShow");
        Timer.TimedFunction(1.5f, SelectionScreenManager.buttonExit, "MotionShow");
        Timer.TimedFunction(1.5f, SelectionScreenManager.buttonReturn, "MotionShow");

        return 0f;
    }

    // RAY TEST
    void RayCollisionTest()
    {
        // Stores the hit in the static SelectionScreenManager.mouseRay, as the court screen does.
        if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out SelectionScreenManager.mouseRay, Mathf.Infinity))
        {
            if (SelectionScreenManager.mouseRay.collider.name == "Plane01")    // MOUSE OVER NEXTSCREEN
            {
                //CHANGE SCREEN//
                if (Input.GetMouseButtonDown(0))
                {
                    if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                    {
                        // okClicked goes up first so that later MOVE_CONTROL_NET events leave the
                        // teams alone, and the slots are filled before CHANGE_SCREEN is
                        // dispatched.
                        if (SelectionScreenManager.buttonOk.enableSide)
                        {
                            okClicked = true;
                            ChooseSlotsToPlayers();

                            DesabilitaToolTips();

                            ChangeScreenStruct changeScreenStruct = new ChangeScreenStruct();
                            changeScreenStruct.nextScreen = SelectionScreenManager.characterSelect;
                            changeScreenStruct.up = true;

                            // The return button is shown again 1.5 s after leaving.
                            Timer.TimedFunction(1.5f, SelectionScreenManager.buttonReturn, "MotionShow");

                            EventManager.Dispatch(null, "CHANGE_SCREEN", changeScreenStruct);
                        }
                    }
                }

                // Moderators see one of two tooltips, depending on OK state; every other role has
                // a single tooltip.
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
                    toolTipClient.ManualRefresh(true);
                }

                // ANIMACOES BOTAO OK
                if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                {
                    if (SelectionScreenManager.buttonOk.enableSide)
                    {
                        SelectionScreenManager.buttonOk.RollOver(true);
                    }
                }
            }
            else
            {
                DesabilitaToolTips();
                SelectionScreenManager.buttonOk.RollOver(false);
            }

            // Checked on every hit, so it runs even after the plane branch; the GamePad component
            // sits on the trigger collider's parent.
            if (SelectionScreenManager.mouseRay.collider.name == "triggerGamePad")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    GamePad clickedGamePad = (GamePad)SelectionScreenManager.mouseRay.collider.transform.parent.GetComponent("GamePad");

                    // Only one's own pad can be clicked to move; clicks on other pads do nothing.
                    if (SelectionScreenManager.myPlayerSelect.myGamePad.numberGamePad == clickedGamePad.numberGamePad)
                    {
                        EventManager.Dispatch(null, "MOVE_CONTROL", clickedGamePad.numberGamePad) ;
                    }
                }
            }
        }
        else
        {
            DesabilitaToolTips();
            SelectionScreenManager.buttonOk.RollOver(false);
        }
    }

    public void DesabilitaToolTips()
    {
        toolTipDisabledModerator.ManualRefresh(false);
        toolTipEnabledModerator.ManualRefresh(false);
        toolTipClient.ManualRefresh(false);
    }  

    /// <summary>
    /// Counts the sides of the human pads 0..numberHumanPlayers-1 only, since bot pads are hidden.
    /// OK is turned with Rotate(false) when either side holds three or more. Example: 3 humans all
    /// on the left gives leftHumans 3, so Rotate(false); a 2 and 1 split gives Rotate(true).
    /// </summary>
    public void AtualizaOK()
    {
        int leftHumans = 0;
        int rightHumans = 0;

        for (int i = 0; i < SelectionScreenManager.numberHumanPlayers; i++)
        {
            if (gamePads[i].isLeftSide)
            {
                leftHumans++;
            }
            else
            {
                rightHumans++;
            }
        }

        if (leftHumans > 2 || rightHumans > 2)
        {
            SelectionScreenManager.buttonOk.Rotate(false);
        }
        else
        {
            SelectionScreenManager.buttonOk.Rotate(true);
        }
    }

    /// <summary>
    /// Fills the four character slots: 0 and 1 for the left team, 2 and 3 for the right. Humans
    /// take the next free slot on their pad's side, in playersSelect order. Each bot entry then
    /// takes the lowest free slot, shows CPU and is controlled by its side's first human, or by the
    /// moderator if that side has none. Example: human A left, human B right and two bots gives A
    /// slot 0 and B slot 2, with the bots in slots 1 (run by A) and 3 (run by B).
    /// </summary>
    void ChooseSlotsToPlayers()
    {
        int leftHumans = 0;
        int rightHumans = 0;

        // slotTaken marks filled slots; temHumano[i] ends false for each non-human playersSelect
        // entry.
        bool[] slotTaken = new bool[4];
        bool[] temHumano = { true, true, true, true };

        for (int i = 0; i < 4; i++)
        {
            // Bot slots keep choosedPlayerSelect null; only humans set it below.
            SelectionScreenManager.characterSlots[i].choosedPlayerSelect = null;
        }

        // ASSOCIA HUMANOS PRIMEIRO

        for (int i = 0; i < 4; i++)
        {
            if (SelectionScreenManager.playersSelect[i].playerType == PlayerType.HUMAN)
            {
                if (SelectionScreenManager.playersSelect[i].myGamePad.isLeftSide)
                {
                    // 0 + leftHumans stays within the left slots only while at most two humans are
                    // on the left, the limit AtualizaOK checks; a third would land in slot 2.
                    SelectionScreenManager.characterSlots[0 + leftHumans].myPlayerSelect = SelectionScreenManager.playersSelect[i];
                    SelectionScreenManager.characterSlots[0 + leftHumans].choosedPlayerSelect = SelectionScreenManager.playersSelect[i];
                    SelectionScreenManager.characterSlots[0 + leftHumans].nameUsuario.text = SelectionScreenManager.characterSlots[0 + leftHumans].myPlayerSelect.name;
                    SelectionScreenManager.characterSlots[0 + leftHumans].sombraNameUsuario.text = SelectionScreenManager.characterSlots[0 + leftHumans].myPlayerSelect.name;
                    // The local player's main and current slot are matched by ID.
                    if (SelectionScreenManager.playersSelect[i].ID == SelectionScreenManager.myPlayerSelect.ID)
                    {
                        SelectionScreenManager.myPlayerSelect.mainCharacterSlot = 0 + leftHumans;
                        SelectionScreenManager.myPlayerSelect.currentCharacterSlot = 0 + leftHumans;
                    }

                    slotTaken[0 + leftHumans] = true;
                    leftHumans++;
                }
                else
                {
                    SelectionScreenManager.characterSlots[2 + rightHumans].myPlayerSelect = SelectionScreenManager.playersSelect[i];
                    SelectionScreenManager.characterSlots[2 + rightHumans].choosedPlayerSelect = SelectionScreenManager.playersSelect[i];
                    SelectionScreenManager.characterSlots[2 + rightHumans].nameUsuario.text = SelectionScreenManager.characterSlots[2 + rightHumans].myPlayerSelect.name;
                    SelectionScreenManager.characterSlots[2 + rightHumans].sombraNameUsuario.text = SelectionScreenManager.characterSlots[2 + rightHumans].myPlayerSelect.name;
                    if (SelectionScreenManager.playersSelect[i].ID == SelectionScreenManager.myPlayerSelect.ID)
                    {
                        SelectionScreenManager.myPlayerSelect.mainCharacterSlot = 2 + rightHumans;
                        SelectionScreenManager.myPlayerSelect.currentCharacterSlot = 2 + rightHumans;
                    }

                    SelectionScreenManager.playersSelect[i].mainCharacterSlot = 2 + rightHumans;
                    slotTaken[2 + rightHumans] = true;
                    rightHumans++;
                }
            }
            else
            {
                temHumano[i] = false;
            }
        }

        // ASSOCIA BOTS DPS, CASO TENHAM VAGAS

        for (int k = 0; k < 4; k++)
        {
            if (!temHumano[k])
            {
                // A bot with no free slot left is skipped; the break takes only the first free
                // slot.
                for (int s = 0; s < 4; s++)
                {
                    if (!slotTaken[s])
                    {
                        SelectionScreenManager.characterSlots[s].nameUsuario.text = "CPU";
                        SelectionScreenManager.characterSlots[s].sombraNameUsuario.text = "CPU";

                        if (s < 2)
                        {
                            if (leftHumans == 0)
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    // With no left human, the loop keeps the last moderator it
                                    // finds in playersSelect.
                                    if(SelectionScreenManager.playersSelect[i].connectionType == ConnectionType.MODERATOR)
                                    {
                                        SelectionScreenManager.characterSlots[s].myPlayerSelect = SelectionScreenManager.playersSelect[i]; // NAO EXISTE NA ESQUERDA, ITERA ATRAS DA FIRST PERSON
                                    }
                                }
                            }
                            else
                            {
                                // characterSlots[0] holds the first left human, since humans fill
                                // slots 0 and 2 upward.
                                SelectionScreenManager.characterSlots[s].myPlayerSelect = SelectionScreenManager.characterSlots[0].myPlayerSelect; // EXISTE NA ESQUERDA, ASSOCIA A PRIMEIRA PESSOA DA ESQUERDA
                            }
                        }
                        else
                        {
                            if (rightHumans == 0)
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    if(SelectionScreenManager.playersSelect[i].connectionType == ConnectionType.MODERATOR)
                                    {
                                        SelectionScreenManager.characterSlots[s].myPlayerSelect = SelectionScreenManager.playersSelect[i];
                                    }
                                }
                            }
                            else
                            {
                                SelectionScreenManager.characterSlots[s].myPlayerSelect = SelectionScreenManager.characterSlots[2].myPlayerSelect;
                            }
                        }

                        slotTaken[s] = true;
                        break;
                    }
                }
            }
        }

        //SETA OS SLOTS COMO CONTROLAVEIS CASO SEJA HUMANO

        for (int i = 0; i < 4; i++)
        {
            // Control flags are rebuilt for all four slots: true where the slot's controller has
            // the local player's name, which also covers bots run by the local player. Those slots
            // get the lit arrow textures.
            SelectionScreenManager.myPlayerSelect.playersControl[i] = false;

            if (SelectionScreenManager.characterSlots[i].myPlayerSelect.name == SelectionScreenManager.myPlayerSelect.name)
            {
                SelectionScreenManager.myPlayerSelect.playersControl[i] = true;
                SelectionScreenManager.characterSlots[i].setaDireita.renderer.material.SetTexture("_MainTex", CharacterSelect.texturaArrowOns);
                SelectionScreenManager.characterSlots[i].setaEsquerda.renderer.material.SetTexture("_MainTex", CharacterSelect.texturaArrowOns);
            }
            else
            {
                SelectionScreenManager.characterSlots[i].setaDireita.renderer.material.SetTexture("_MainTex", CharacterSelect.texturaArrowOffs);
                SelectionScreenManager.characterSlots[i].setaEsquerda.renderer.material.SetTexture("_MainTex", CharacterSelect.texturaArrowOffs);
            }
        }

    }

}
