/*
 * Runs a four-slot character selection screen. Each frame it casts one mouse ray and turns what it
 * hits into events sent through EventManager: hovering a face box, clicking a face box, clicking a
 * uniform arrow, or clicking the "Plane01" confirm area. The visible result of a request is
 * applied in EventListener when the matching "_NET" event arrives, through ChangeCharacter,
 * SelectPlayer and ChangeUniform. All slot state lives in the static SelectionScreenManager
 * fields, mostly characterSlots[0..3] and myPlayerSelect. Start has to run before Show, because
 * Show calls ChangeCharacter, and ChangeCharacter reads the cursorPositions array that Start
 * fills.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// One row of prefabs for each slot. prefabsSlots[slot].prefabs[selection] is the model shown for
/// that slot and selection, so every row uses the same selection numbering as boxCharacterFaces.
/// </summary>
[System.Serializable]
public class GameObjects
{
    public GameObject[] prefabs;
}

public class CharacterSelect : MonoBehaviour, IScreen
{
    /// <summary>
    /// Builds the mouse ray in RayCollisionTest.
    /// </summary>
    public Camera mainCamera;
    /// <summary>
    /// Only one of these four tooltips is refreshed on at a time. The choice depends on whether the
    /// local player is a moderator and on buttonOk.enableSide. DesabilitaToolTips turns all four
    /// off.
    /// </summary>
    public TextMeshToolTip toolTipEnabledClient;
    public TextMeshToolTip toolTipDisabledClient;
    public TextMeshToolTip toolTipEnabledModerator;
    public TextMeshToolTip toolTipDisabledModerator;
    /// <summary>
    /// Start overwrites this with the local positions of boxCharacterFaces, so the cursor position
    /// for selection n is the position of face box n.
    /// </summary>
    public Vector3[] cursorPositions;
    /// <summary>
    /// Indexed by selection number in ChangeCharacter, as is painelTextures.
    /// </summary>
    public string[] stringNamesJogadores;
    public Texture2D[] painelTextures;
    /// <summary>
    /// Indexed by the slot's uniform value, which ChangeUniform wraps within
    /// uniformesTexture.Length. uniformesTextureFeminino is read with the same index, so it needs
    /// at least as many entries.
    /// </summary>
    public Texture2D[] uniformesTexture;
    public Texture2D[] uniformesTextureFeminino;
    /// <summary>
    /// Face boxes are matched to the ray hit by GameObject name. The position of a box in this
    /// array is the selection number that the hover and the click send.
    /// </summary>
    public GameObject[] boxCharacterFaces;
    /// <summary>
    /// Indexed by selection. Each entry gives the material indices and the shirt number textures
    /// that ChangeUniform applies.
    /// </summary>
    public CharacterPrefab[] charactersAssets;
    public GameObjects[] prefabsSlots;
    public Texture2D texturaArrowOn;
    public Texture2D texturaArrowOff;
    /// <summary>
    /// Static copies of the arrow textures, assigned in Start. Show itself uses the instance field
    /// texturaArrowOn.
    /// </summary>
    public static Texture2D texturaArrowOns;
    public static Texture2D texturaArrowOffs;

    /// <summary>
    /// The face index last hovered for each slot. A hover sends CHANGE_CHARACTER only when it
    /// differs from this entry. Start uses the initial values 13, 15, 9 and 11 to place the
    /// cursors, so boxCharacterFaces needs at least 16 entries. Show later overwrites the values
    /// with the slots' currentSelection.
    /// </summary>
    private int[] cursorCurrentPosition = { 13, 15, 9, 11 };

    /// <summary>
    /// Per-frame order: raycast and hover handling first, then the return button, then the
    /// scrolling slot background, then the ready and animation checks.
    /// </summary>
    void IScreen.Update()
    {
        RayCollisionTest();

        // The return button does different things by mode. A multiplayer moderator goes back to
        // the team select screen. Any other multiplayer player leaves the network session and
        // reloads level 1 to reach the lobby again. Single player reloads level 1 without the
        // reconnect flag.
        if (SelectionScreenManager.buttonReturn.thisGUITexture.HitTest(SetResolution.selectionScreenAux))
        {
            if (SelectionScreenManager.gameType == GameType.MULTIPLAYER)
            {
                // Only the multiplayer path is gated by liberaKeys. The single-player click below
                // is not.
                if (Input.GetMouseButtonDown(0) && SelectionScreenManager.liberaKeys)
                {
                    if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR)
                    {
                        ChangeScreenStruct changeScreen = new ChangeScreenStruct();
                        changeScreen.nextScreen = SelectionScreenManager.teamSelect;
                        changeScreen.up = false;
                        Timer.TimedFunction(0,SelectionScreenManager.buttonReturn,"MotionHide");
                        EventManager.Dispatch(null, "CHANGE_SCREEN", changeScreen);
                    }
                    else
                    {
                        // A hosting peer unregisters from the Unity master server before
                        // disconnecting.
                        if (Network.isServer)
                        {
                            MasterServer.UnregisterHost();
                        }
                        Network.Disconnect();

                        Config.reconnectToLobby = true;
                        SelectionScreenManager.fadeToBlackStatic.WhiteToBlack(1, 0);

                        // Timer invokes GoToLevel by its name string, so renaming that private
                        // method breaks this call without a compile error.
                        Timer.TimedFunction(1.1f, this, "GoToLevel", 1);
                    }
                }
            }
            if (SelectionScreenManager.gameType == GameType.SINGLEPLAYER)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Network.Disconnect();

                    Config.reconnectToLobby = false;
                    SelectionScreenManager.fadeToBlackStatic.WhiteToBlack(1, 0);

                    Timer.TimedFunction(1.1f, this, "GoToLevel", 1);
                }
            }
        }


        // While the local player is still choosing, the background of the slot being chosen
        // scrolls 0.015 per frame. Slots 0 and 1 scroll toward negative offsets, and slots 2 and 3
        // toward positive ones. After 100 frames slot 0 sits at -1.5. The rate is per frame, not
        // per second.
        if (!SelectionScreenManager.myPlayerSelect.endChoose)
        {
            if (SelectionScreenManager.myPlayerSelect.currentCharacterSlot < 2)
                SelectionScreenManager.characterSlots[SelectionScreenManager.myPlayerSelect.currentCharacterSlot].textureOffsetX -= .015f;
            else
                SelectionScreenManager.characterSlots[SelectionScreenManager.myPlayerSelect.currentCharacterSlot].textureOffsetX += .015f;

            SelectionScreenManager.characterSlots[SelectionScreenManager.myPlayerSelect.currentCharacterSlot].background.material.SetTextureOffset("_MainTex",new Vector2(SelectionScreenManager.characterSlots[SelectionScreenManager.myPlayerSelect.currentCharacterSlot].textureOffsetX,0));
        }

        for (int i = 0; i < 4; ++i)
        {
            // When all four slots report isReady, the OK button is rotated to its enabled side.
            // Show schedules Rotate(false) to turn it back.
            if (SelectionScreenManager.characterSlots[0].isReady && SelectionScreenManager.characterSlots[1].isReady && SelectionScreenManager.characterSlots[2].isReady && SelectionScreenManager.characterSlots[3].isReady)
            {
                SelectionScreenManager.buttonOk.Rotate(true);
            }

            // endAnimation latches to true on the first frame the slot's model animation is no
            // longer playing. Show resets it to false.
            if (!SelectionScreenManager.characterSlots[i].endAnimation && !SelectionScreenManager.characterSlots[i].characterPrefab.objectPrefab.animation.isPlaying)
            {
                SelectionScreenManager.characterSlots[i].endAnimation = true;
            }
        }
    }

    /// <summary>
    /// Caches the face positions and places every cursor. It must run before any ChangeCharacter
    /// call, because that method indexes cursorPositions.
    /// </summary>
    public void Start()
    {
        cursorPositions = new Vector3[boxCharacterFaces.Length];
        for (int i = 0; i < boxCharacterFaces.Length; ++i)
        {
            cursorPositions[i] = boxCharacterFaces[i].transform.localPosition;
        }

        for (int i = 0; i < 4; ++i)
        {
            SelectionScreenManager.characterSlots[i].cursor.localPosition = cursorPositions[cursorCurrentPosition[i]];
        }

        texturaArrowOns = texturaArrowOn;
        texturaArrowOffs = texturaArrowOff;

        EventManager.AddListener(new GlobalHandler(this.EventListener));
    }

    /// <summary>
    /// Casts ev.param to the struct expected for each event name. A param of any other type throws
    /// InvalidCastException. Names not listed here are ignored.
    /// </summary>
    public void EventListener(object sender, GlobalEvent ev)
    {
        switch(ev.name)
        {
            case "CHANGE_CHARACTER_NET":
                ChangeCharacter(((ChangeCharacterStruct)ev.param).slot, ((ChangeCharacterStruct)ev.param).selection, ((ChangeCharacterStruct)ev.param).motion);
            break;

            case "CAN_CHANGE_CHARACTER_NET":
                CanChangeCharacter canChange = (CanChangeCharacter)ev.param;
                SelectPlayer(canChange.slot, canChange.selection);
            break;
            case "CANT_CHANGE_CHARACTER_NET":
                CantSelectPlayer();
            break;

            // side true means the right arrow, which steps the uniform by +1. false steps it by
            // -1.
            case "CHANGE_UNIFORM_NET":
                ChangeUniformHelper changeUniform = (ChangeUniformHelper)ev.param;
                ChangeUniform(changeUniform.slot, changeUniform.side);
            break;
        }
    }

    public void RealUpdate(float p_deltaTime)
    {

    }

    /// <summary>
    /// Hides the audio, exit and fullscreen buttons plus every tooltip, and reports no delay.
    /// buttonReturn and buttonOk are not touched here.
    /// </summary>
    public float Hide(float p_delay)
    {
        SelectionScreenManager.buttonAudio.MotionHide();
        SelectionScreenManager.buttonExit.MotionHide();
        SelectionScreenManager.buttonFullScreen.MotionHide();

        DesabilitaToolTips();
        return 0;
    }

    /// <summary>
    /// Resets the screen each time it opens: return tooltip texts, default models, cached body
    /// parts, panel tints, names and arrows, ready flags and uniforms. It then applies the starting
    /// characters and schedules the corner buttons. It reports no delay.
    /// </summary>
    public float Show(float p_delay)
    {
        if ((SelectionScreenManager.gameType == GameType.MULTIPLAYER))
        {
            SelectionScreenManager._toolTipReturnModerador.guiText.text = AllTexts.GetText("backToTeamSelect");
        }
        else
        {
            SelectionScreenManager._toolTipReturnModerador.guiText.text = AllTexts.GetText("backToMainMenu");
        }
        SelectionScreenManager._toolTipReturnClient.guiText.text = AllTexts.GetText("backToLobby");
        // The default model for each slot comes from its own row: selections 0, 2, 9 and 11 for
        // slots 0 to 3.
        SelectionScreenManager.characterSlots[0].characterPrefab.objectPrefab = prefabsSlots[0].prefabs[0];
        SelectionScreenManager.characterSlots[1].characterPrefab.objectPrefab = prefabsSlots[1].prefabs[2];
        SelectionScreenManager.characterSlots[2].characterPrefab.objectPrefab = prefabsSlots[2].prefabs[9];
        SelectionScreenManager.characterSlots[3].characterPrefab.objectPrefab = prefabsSlots[3].prefabs[11];

        // Deactivates every prefab in each row except that slot's default. Each row is walked
        // using the length of row 0, so every row must be at least that long.
        for(int i = 0; i < prefabsSlots.Length; ++i)
        {
            for(int j = 0; j < prefabsSlots[0].prefabs.Length; ++j)
            {
                if(i == 0)
                {
                    if(j != 0)
                    {
                        prefabsSlots[0].prefabs[j].SetActiveRecursively(false);
                    }
                }
                else
                if(i == 1)
                {
                    if(j != 2)
                    {
                        prefabsSlots[1].prefabs[j].SetActiveRecursively(false);
                    }
                }
                else
                if(i == 2)
                {
                    if(j != 9)
                    {
                        prefabsSlots[2].prefabs[j].SetActiveRecursively(false);
                    }
                }
                else
                if(i == 3)
                {
                    if(j != 11)
                    {
                        prefabsSlots[3].prefabs[j].SetActiveRecursively(false);
                    }
                }
            }
        }

        for (int i = 0; i < 4; ++i)
        {
            // Caches the child parts named rendererCorpo, braco1 and braco2 from the default
            // model. If a child is missing, FindChild returns null and the member access throws.
            SelectionScreenManager.characterSlots[i].characterPrefab.rendererCorpo = SelectionScreenManager.characterSlots[i].characterPrefab.objectPrefab.transform.FindChild("rendererCorpo").renderer;
            SelectionScreenManager.characterSlots[i].characterPrefab.braco1 = SelectionScreenManager.characterSlots[i].characterPrefab.objectPrefab.transform.FindChild("braco1").gameObject;
            SelectionScreenManager.characterSlots[i].characterPrefab.braco2 = SelectionScreenManager.characterSlots[i].characterPrefab.objectPrefab.transform.FindChild("braco2").gameObject;

            // Sets the selected-panel tint alpha to 0 and keeps its RGB. SelectPlayer raises the
            // alpha to 0.19 once the slot is confirmed.
            Color cor = SelectionScreenManager.characterSlots[i].painelJogadorSelecionado.material.GetColor("_TintColor");
            cor.a = 0;
            SelectionScreenManager.characterSlots[i].painelJogadorSelecionado.material.SetColor("_TintColor",cor);
        }

        SelectionScreenManager.characterSlots[0].currentSelection = 0;
        SelectionScreenManager.characterSlots[1].currentSelection = 2;
        SelectionScreenManager.characterSlots[2].currentSelection = 9;
        SelectionScreenManager.characterSlots[3].currentSelection = 11;
        // The hover starts from these selections, so hovering any other face changes it.
        for (int i = 0; i < 4; ++i)
        {
            cursorCurrentPosition[i] = SelectionScreenManager.characterSlots[i].currentSelection;
        }

        // In single player the local player owns slot 0 and slots 1 to 3 are labelled "CPU". All
        // eight arrows get the "on" texture. Only this mode shows the return button here, 1.5 s
        // after opening.
        if (SelectionScreenManager.gameType == GameType.SINGLEPLAYER)
        {
            SelectionScreenManager.characterSlots[0].nameUsuario.text = SelectionScreenManager.myPlayerSelect.name;
            SelectionScreenManager.characterSlots[0].sombraNameUsuario.text = SelectionScreenManager.myPlayerSelect.name;
            SelectionScreenManager.characterSlots[0].choosedPlayerSelect = SelectionScreenManager.myPlayerSelect;

            SelectionScreenManager.characterSlots[0].setaDireita.renderer.material.SetTexture("_MainTex",texturaArrowOn);
            SelectionScreenManager.characterSlots[0].setaEsquerda.renderer.material.SetTexture("_MainTex",texturaArrowOn);
            for (int i = 1; i < 4; ++i)
            {
                SelectionScreenManager.characterSlots[i].nameUsuario.text = "CPU";
                SelectionScreenManager.characterSlots[i].sombraNameUsuario.text = "CPU";

                SelectionScreenManager.characterSlots[i].setaDireita.renderer.material.SetTexture("_MainTex", texturaArrowOn);
                SelectionScreenManager.characterSlots[i].setaEsquerda.renderer.material.SetTexture("_MainTex", texturaArrowOn);
            }
            Timer.TimedFunction(1.5f, SelectionScreenManager.buttonReturn, "MotionShow");
        }
        // After 2 s the OK button is turned back to its disabled side. The check in Update turns
        // it again once all four slots are ready.
        Timer.TimedFunction(2, SelectionScreenManager.buttonOk, "Rotate", false);
        // Choosing resumes at the local player's main slot, and endChoose is cleared so the
        // background scroll in Update starts again.
        SelectionScreenManager.myPlayerSelect.currentCharacterSlot = SelectionScreenManager.myPlayerSelect.mainCharacterSlot;
        SelectionScreenManager.myPlayerSelect.endChoose = false;
        for (int i = 0; i < 4; ++i)
        {
            SelectionScreenManager.characterSlots[i].isReady = false;
            SelectionScreenManager.characterSlots[i].painelJogadorSelecionado.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
            SelectionScreenManager.characterSlots[i].endAnimation = false;
            // Each slot starts on the uniform equal to its own index, so slots 0 to 3 begin on
            // uniforms 0 to 3.
            SelectionScreenManager.characterSlots[i].uniform = i;
            SelectionScreenManager.characterSlots[i].characterPrefab.objectPrefab.animation.Play("idleMouseOver");
        }

        // These calls set each slot's final starting selection, cursor, labels, model and uniform.
        // Slot 1 ends on selection 9 and slot 2 on selection 2. motion false snaps the cursors
        // into place instead of tweening them.
        ChangeCharacter(0, 0, false);
        ChangeCharacter(1, 9, false);
        ChangeCharacter(2, 2, false);
        ChangeCharacter(3, 11, false);

        Timer.TimedFunction(1.3f, SelectionScreenManager.buttonAudio, "MotionShow");
        Timer.TimedFunction(1.4f, SelectionScreenManager.buttonFullScreen, "MotionShow");
        Timer.TimedFunction(1.5f, SelectionScreenManager.buttonExit, "MotionShow");

        return 0;
    }

    /// <summary>
    /// Reached only through Timer.TimedFunction calls made by name.
    /// </summary>
    private void GoToLevel(int p_level)
    {
        LoadManager.LoadLevel(p_level);
    }

    /// <summary>
    /// Casts a single unlimited-distance ray from the mouse and stores the hit in the shared
    /// SelectionScreenManager.mouseRay. The hit is then tested against three areas in turn: the
    /// confirm plane, the face boxes, and the uniform arrows. When nothing is hit, the tooltips and
    /// the OK rollover are turned off.
    /// </summary>
    private void RayCollisionTest()
    {
        if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out SelectionScreenManager.mouseRay, Mathf.Infinity))
        {
            if (SelectionScreenManager.mouseRay.collider.name == "Plane01")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Only a moderator, and only while the OK button shows its enabled side, can
                    // move on to the stage select screen. The return button hides at 0.3 s and
                    // comes back at 1.2 s.
                    if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR && SelectionScreenManager.buttonOk.enableSide)
                    {
                        DesabilitaToolTips();
                        ChangeScreenStruct changeScreen = new ChangeScreenStruct();
                        changeScreen.nextScreen = SelectionScreenManager.stageSelect;
                        changeScreen.up = true;
                        Timer.TimedFunction(.3f, SelectionScreenManager.buttonReturn, "MotionHide");
                        Timer.TimedFunction(1.2f, SelectionScreenManager.buttonReturn, "MotionShow");
                        EventManager.Dispatch(null, "CHANGE_SCREEN", changeScreen);
                    }
                }

                // Exactly one tooltip is refreshed, chosen from two inputs: moderator or client,
                // and OK enabled or disabled.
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
                if (SelectionScreenManager.myPlayerSelect.connectionType == ConnectionType.MODERATOR && SelectionScreenManager.buttonOk.enableSide)
                {
                    SelectionScreenManager.buttonOk.RollOver(true);
                }
            }
            else
            {
                // Any collider other than the confirm plane clears the tooltips and the OK
                // rollover. Face and arrow checks still run afterwards.
                DesabilitaToolTips();
                SelectionScreenManager.buttonOk.RollOver(false);
            }

            // Faces are matched by GameObject name, so face names must be unique and must differ
            // from "Plane01". The loop stops at the first matching face even when the current slot
            // is already ready.
            for (int i = 0; i < boxCharacterFaces.Length; ++i)
            {
                if (SelectionScreenManager.mouseRay.collider.name == boxCharacterFaces[i].name)
                {
                    if (!SelectionScreenManager.characterSlots[SelectionScreenManager.myPlayerSelect.currentCharacterSlot].isReady)
                    {
                        // Example: slot 0 is current, its record is 0, and the mouse moves onto
                        // face 5. The record becomes 5 and one CHANGE_CHARACTER goes out with slot
                        // 0, selection 5 and motion false. Staying on face 5 sends nothing more.
                        if (cursorCurrentPosition[SelectionScreenManager.myPlayerSelect.currentCharacterSlot] != i)
                        {
                            cursorCurrentPosition[SelectionScreenManager.myPlayerSelect.currentCharacterSlot] = i;

                            ChangeCharacterStruct changeCharacter;
                            changeCharacter.motion = false;
                            changeCharacter.selection = i;
                            changeCharacter.slot = SelectionScreenManager.myPlayerSelect.currentCharacterSlot;

                            EventManager.Dispatch(null, "CHANGE_CHARACTER", changeCharacter);
                        }

                        // Unlike the hover, a click sends a CAN_CHANGE_CHARACTER request on every
                        // press. The slot only becomes ready when CAN_CHANGE_CHARACTER_NET reaches
                        // SelectPlayer.
                        if (Input.GetMouseButtonDown(0))
                        {
                            CanChangeCharacter canChange = new CanChangeCharacter();
                            canChange.slot = SelectionScreenManager.myPlayerSelect.currentCharacterSlot;
                            canChange.selection = i;

                            EventManager.Dispatch(this, "CAN_CHANGE_CHARACTER", canChange);
                        }
                    }
                    break;
                }
            }
            //Troca de uniforme
            for (int i = 0; i < 4; ++i)
            {
                if (SelectionScreenManager.mouseRay.collider == SelectionScreenManager.characterSlots[i].setaEsquerda.collider)
                {
                    if (SelectionScreenManager.myPlayerSelect.playersControl[i])
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            ChangeUniformHelper changeUniform = new ChangeUniformHelper();
                            changeUniform.side = false;
                            changeUniform.slot = i;

                            EventManager.Dispatch(this, "CHANGE_UNIFORM", changeUniform);
                        }
                    }
                    break;
                }
                else
                if (SelectionScreenManager.mouseRay.collider == SelectionScreenManager.characterSlots[i].setaDireita.collider)
                {
                    if (SelectionScreenManager.myPlayerSelect.playersControl[i])
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            ChangeUniformHelper changeUniform = new ChangeUniformHelper();
                            changeUniform.side = true;
                            changeUniform.slot = i;

                            EventManager.Dispatch(this, "CHANGE_UNIFORM", changeUniform);
                        }
                    }
                    break;
                }
            }
        }
        else
        {
            DesabilitaToolTips();
            SelectionScreenManager.buttonOk.RollOver(false);
        }
    }

    /// <summary>
    /// Called from Hide and on every frame the confirm plane is not under the mouse.
    /// </summary>
    private void DesabilitaToolTips()
    {
        toolTipEnabledModerator.ManualRefresh(false);
        toolTipDisabledModerator.ManualRefresh(false);
        toolTipEnabledClient.ManualRefresh(false);
        toolTipDisabledClient.ManualRefresh(false);
    }

    /// <summary>
    /// Shows selectionNumber in slotNumber. It plays the hover sound only for slots the local
    /// player controls, moves the cursor (a 0.1 s linear tween or a snap), updates the picture and
    /// the upper-cased names, and swaps the active model to prefabsSlots[slot].prefabs[selection].
    /// It then reapplies the slot's current uniform.
    /// </summary>
    private void ChangeCharacter(int slotNumber, int selectionNumber, bool motionMovement)
    {
        if(SelectionScreenManager.myPlayerSelect.playersControl[slotNumber])
        {
            EventManager.Dispatch(this, "SOUND_CHARACTER_OVER", "SOUND", 0);
        }

        if (motionMovement)
        {
            Tween.Add(SelectionScreenManager.characterSlots[slotNumber].cursor, "localPosition", cursorPositions[selectionNumber], .1f, Transition.Linear);
        }
        else
        {
            SelectionScreenManager.characterSlots[slotNumber].cursor.localPosition = cursorPositions[selectionNumber];
        }

        SelectionScreenManager.characterSlots[slotNumber].imageJogador.material.SetTexture("_MainTex", painelTextures[selectionNumber]);
        SelectionScreenManager.characterSlots[slotNumber].nameJogador.text = stringNamesJogadores[selectionNumber].ToUpper();
        SelectionScreenManager.characterSlots[slotNumber].sombraNameJogador.text = stringNamesJogadores[selectionNumber].ToUpper();
        SelectionScreenManager.characterSlots[slotNumber].currentSelection = selectionNumber;
        // The old model must be deactivated before objectPrefab is replaced, or it would stay
        // visible with nothing referencing it.
        SelectionScreenManager.characterSlots[slotNumber].characterPrefab.objectPrefab.SetActiveRecursively(false);

        SelectionScreenManager.characterSlots[slotNumber].characterPrefab.objectPrefab = prefabsSlots[slotNumber].prefabs[selectionNumber];
        SelectionScreenManager.characterSlots[slotNumber].characterPrefab.objectPrefab.SetActiveRecursively(true);
                                
        // For selections 12 and 16 the cached parts and material ids are left as they were.
        // ChangeUniform skips those two selections as well.
        switch (selectionNumber)
        {
            case 12:
            case 16:
            break;
            default:
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo = SelectionScreenManager.characterSlots[slotNumber].characterPrefab.objectPrefab.transform.FindChild("rendererCorpo").renderer;

                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.braco1 = SelectionScreenManager.characterSlots[slotNumber].characterPrefab.objectPrefab.transform.FindChild("braco1").gameObject;
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.braco2 = SelectionScreenManager.characterSlots[slotNumber].characterPrefab.objectPrefab.transform.FindChild("braco2").gameObject;

                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDBraco = charactersAssets[selectionNumber].numberIDBraco;
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDUniform = charactersAssets[selectionNumber].numberIDUniform;
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDNumeroCamiseta = charactersAssets[selectionNumber].numberIDNumeroCamiseta;
            break;
        }

        // Adding 100 tells ChangeUniform to reapply the slot's existing uniform without stepping
        // it. For example, slot 2 is passed as 102, and ChangeUniform subtracts 100 to get back to
        // 2.
        ChangeUniform(slotNumber + 100, false);
    }

    /// <summary>
    /// With slotNumber below 100 the uniform steps by ±1 and wraps. With 6 uniform textures, 5 + 1
    /// becomes 0 and 0 - 1 becomes 5. Values of 100 and above only reapply. The method then chooses
    /// the visible arm, the shirt number and the body texture for the slot's selection.
    /// </summary>
    private void ChangeUniform(int slotNumber, bool rightUniform)
    {
        if (slotNumber < 100)
        {
            SelectionScreenManager.characterSlots[slotNumber].uniform += rightUniform ? 1 : -1;
            if (SelectionScreenManager.characterSlots[slotNumber].uniform < 0)
            {
                SelectionScreenManager.characterSlots[slotNumber].uniform = uniformesTexture.Length - 1;
            }
            else if (SelectionScreenManager.characterSlots[slotNumber].uniform > uniformesTexture.Length - 1)
            {
                SelectionScreenManager.characterSlots[slotNumber].uniform = 0;
            }
        }
        else
        {
            slotNumber -= 100;
        }

        if (SelectionScreenManager.characterSlots[slotNumber].currentSelection != 12 && SelectionScreenManager.characterSlots[slotNumber].currentSelection != 16)
        {
            // Uniforms above 3 show braco2 and hide braco1. Uniforms 0 to 3 do the reverse.
            if (SelectionScreenManager.characterSlots[slotNumber].uniform > 3)
            {
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.braco2.renderer.enabled = true;
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.braco1.renderer.enabled = false;
            }
            else
            {
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.braco2.renderer.enabled = false;
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.braco1.renderer.enabled = true;
            }

            // For selections below 16, uniforms 0 to 2 show numberTextures[uniform] at full alpha.
            // Higher uniforms set the number material's alpha to 0.
            if (SelectionScreenManager.characterSlots[slotNumber].currentSelection < 16)
            {
                if (SelectionScreenManager.characterSlots[slotNumber].uniform == 0)
                {
                    SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDNumeroCamiseta].SetColor("_Color", new Color(.5f, .5f, .5f, 1f));
                    SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDNumeroCamiseta].SetTexture("_MainTex",charactersAssets[SelectionScreenManager.characterSlots[slotNumber].currentSelection].numberTextures[0]);
                }
                else if (SelectionScreenManager.characterSlots[slotNumber].uniform == 1)
                {
                    SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDNumeroCamiseta].SetColor("_Color", new Color(.5f, .5f, .5f, 1f));
                    SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDNumeroCamiseta].SetTexture("_MainTex", charactersAssets[SelectionScreenManager.characterSlots[slotNumber].currentSelection].numberTextures[1]);
                }
                else if (SelectionScreenManager.characterSlots[slotNumber].uniform == 2)
                {
                    SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDNumeroCamiseta].SetColor("_Color", new Color(.5f, .5f, .5f, 1f));
                    SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDNumeroCamiseta].SetTexture("_MainTex", charactersAssets[SelectionScreenManager.characterSlots[slotNumber].currentSelection].numberTextures[2]);
                }
                else
                {
                    SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDNumeroCamiseta].SetColor("_Color", new Color(.5f, .5f, .5f, 0f));
                }
            }

            // Selections below 16 texture both the body and braco2 from uniformesTexture. Higher
            // selections texture only the body, from uniformesTextureFeminino. Example: selection
            // 3 with uniform 4 shows braco2, hides the number, and uses uniformesTexture[4] on the
            // body and on braco2.
            if (SelectionScreenManager.characterSlots[slotNumber].currentSelection < 16)
            {
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDUniform].SetTexture("_MainTex", uniformesTexture[SelectionScreenManager.characterSlots[slotNumber].uniform]);
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.braco2.renderer.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDBraco].SetTexture("_MainTex", uniformesTexture[SelectionScreenManager.characterSlots[slotNumber].uniform]);
            }
            else
            {
                SelectionScreenManager.characterSlots[slotNumber].characterPrefab.rendererCorpo.materials[SelectionScreenManager.characterSlots[slotNumber].characterPrefab.numberIDUniform].SetTexture("_MainTex", uniformesTextureFeminino[SelectionScreenManager.characterSlots[slotNumber].uniform]);
            }
        }
    }

    /// <summary>
    /// Confirms p_characterChoosed for p_slot. It marks the slot ready, raises the panel tint alpha
    /// to 0.19, plays a random selected animation at double speed followed by its matching idle,
    /// moves the local player to the next slot to choose, and flashes the slot marker.
    /// </summary>
    private void SelectPlayer(int p_slot, int p_characterChoosed)
    {
        EventManager.Dispatch(this, "SOUND_CHARACTER_SELECTED", "SOUND", 0);

        SelectionScreenManager.characterSlots[p_slot].isReady = true;
        Color painelCorOriginal = SelectionScreenManager.characterSlots[p_slot].painelJogadorSelecionado.material.GetColor("_TintColor");
        SelectionScreenManager.characterSlots[p_slot].painelJogadorSelecionado.material.SetColor("_TintColor", new Color(painelCorOriginal.r, painelCorOriginal.g, painelCorOriginal.b, .19f));
        SelectionScreenManager.characterSlots[p_slot].characterChoosed = p_characterChoosed;

        SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation.wrapMode = WrapMode.Default;

        // Random.RandomRange with ints excludes the maximum. Selections below 17 therefore use
        // "selected1" to "selected7", and the others use "mulheres.selected_1" to "_4". The queued
        // idle clip uses the same number.
        if (p_characterChoosed < 17)
        {
            SelectionScreenManager.characterSlots[p_slot].randomAnimation = Random.RandomRange(1, 8);
            SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation["selected" + SelectionScreenManager.characterSlots[p_slot].randomAnimation].time = 0;
            SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation["selected" + SelectionScreenManager.characterSlots[p_slot].randomAnimation].speed = 2;
            SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation.CrossFade("selected" + SelectionScreenManager.characterSlots[p_slot].randomAnimation);
            SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation.CrossFadeQueued("idleSelected" + SelectionScreenManager.characterSlots[p_slot].randomAnimation);
        }
        else
        {
            SelectionScreenManager.characterSlots[p_slot].randomAnimation = Random.RandomRange(1, 5);
            SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation["mulheres.selected_" + SelectionScreenManager.characterSlots[p_slot].randomAnimation].time = 0;
            SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation["mulheres.selected_" + SelectionScreenManager.characterSlots[p_slot].randomAnimation].speed = 2;
            SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation.CrossFade("mulheres.selected_" + SelectionScreenManager.characterSlots[p_slot].randomAnimation);
            SelectionScreenManager.characterSlots[p_slot].characterPrefab.objectPrefab.animation.CrossFadeQueued("mulheres.idle_selected_" + SelectionScreenManager.characterSlots[p_slot].randomAnimation);
        }

        // Multiplayer moves to the first slot that is not ready and belongs to this player. Single
        // player moves to the first slot that is not ready at all. If slot 3 is reached without a
        // match, endChoose is set. Example: with slots 0 and 1 ready in single player, the current
        // slot becomes 2.
        if (SelectionScreenManager.gameType == GameType.MULTIPLAYER)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (!SelectionScreenManager.characterSlots[i].isReady && SelectionScreenManager.characterSlots[i].myPlayerSelect == SelectionScreenManager.myPlayerSelect)
                {
                    SelectionScreenManager.myPlayerSelect.currentCharacterSlot = i;
                    break;
                }
                else
                {
                    if (i == 3)
                    {
                        SelectionScreenManager.myPlayerSelect.endChoose = true;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < 4; ++i)
            {
                if (!SelectionScreenManager.characterSlots[i].isReady)
                {
                    SelectionScreenManager.myPlayerSelect.currentCharacterSlot = i;
                    break;
                }
                else
                {
                    if (i == 3)
                    {
                        SelectionScreenManager.myPlayerSelect.endChoose = true;
                    }
                }
            }
        }

        // Two tweens on the same marker colour, both keeping its current RGB. The first goes to
        // alpha 0.3 over 0.22 with OutCubic. The second goes to alpha 0 with InCubic and takes an
        // additional 0.22 argument.
        Tween.Add(SelectionScreenManager.characterSlots[p_slot], "corMarcacaoRapidaJogadorSelecionado", new Color(SelectionScreenManager.characterSlots[p_slot].marcacaoRapidaJogadorSelecionado.material.GetColor("_TintColor").r,
                                                                                                                  SelectionScreenManager.characterSlots[p_slot].marcacaoRapidaJogadorSelecionado.material.GetColor("_TintColor").g,
                                                                                                                  SelectionScreenManager.characterSlots[p_slot].marcacaoRapidaJogadorSelecionado.material.GetColor("_TintColor").b,
                                                                                                                  .3f),
                                                                                                                   (.22f), (Transition.OutCubic));
        
        Tween.Add(SelectionScreenManager.characterSlots[p_slot], "corMarcacaoRapidaJogadorSelecionado", new Color(SelectionScreenManager.characterSlots[p_slot].marcacaoRapidaJogadorSelecionado.material.GetColor("_TintColor").r,
                                                                                                                  SelectionScreenManager.characterSlots[p_slot].marcacaoRapidaJogadorSelecionado.material.GetColor("_TintColor").g,
                                                                                                                  SelectionScreenManager.characterSlots[p_slot].marcacaoRapidaJogadorSelecionado.material.GetColor("_TintColor").b,
                                                                                                                  0f),
                                                                                                                   (.22f), (.22f), (Transition.InCubic));


       // Sends the chosen selection number along with the selected sound event.
       EventManager.Dispatch(this, "SOUND_PLAYER_SELECTED", "SCREEN", p_characterChoosed);
    }

    /// <summary>
    /// Runs on CANT_CHANGE_CHARACTER_NET and changes no state, so the slot stays not ready and
    /// hover and click keep working as before.
    /// </summary>
    private void CantSelectPlayer()
    {

    }
}
