/*
 * Runs a Unity immediate-mode login screen as a small state machine. Construction sets the
 * checking-version state and starts an asynchronous version request, whose callback moves the
 * screen to the form, a wrong-version message or a not-connected message. Each Update call redraws
 * the window and picks a drawing method by state. The form checks the e-mail and password, copies
 * them into Config and starts a login request. That request's callback parses the XML reply, fills
 * Game.client and either sets a result state or dispatches the next screen through EventManager,
 * while the OK buttons on error screens send the user back to the form.
 */
using System;
using UnityEngine;
using System.Xml;

public class LoginMenu : IScreen
{
    /// <summary>
    /// Both values are kept between frames because immediate-mode text fields hand back the edited
    /// text on every call.
    /// </summary>
    private string loginUsername, loginPassword;
    /// <summary>
    /// States 6, 7 and 8 have no drawing method of their own and fall into the default branch of
    /// Update.
    /// </summary>
    private enum LoginState { WAITING_USER = 0, CONNECTING_SERVER = 1, SERVER_ERROR = 2, LOGGED = 3, ALREADY_LOGGED = 4, INVALID_USERNAME_PASSWORD = 5, CHECKING_VERSION = 6, NOT_CONNECTED = 7, WRONG_VERSION = 8 };
    /// <summary>
    /// Update reads this on every call; the button handlers and both server callbacks write it.
    /// </summary>
    private LoginState state;

    private GUISkin guiSkin;
    /// <summary>
    /// Recomputed on each Update from the screen size, so every control placed relative to it
    /// follows a resize.
    /// </summary>
    private Rect window;
    /// <summary>
    /// In OnLoginDone this decides whether the e-mail is written to PlayerPrefs.
    /// </summary>
    private bool remember;

    /// <summary>
    /// Later sources win: the Config credentials replace the empty strings, and a non-empty saved
    /// e-mail in PlayerPrefs replaces both and ticks remember.
    /// </summary>
    public LoginMenu(GUISkin p_guiSkin)
    {
        state = LoginState.CHECKING_VERSION;
        // The reply arrives through OnVersionChecked, and until then Update shows the checking
        // message.
        DataManager.GetCurrentGameVersion(new ConnectionHandler(OnVersionChecked));

        loginUsername = "";
        loginPassword = "";

        loginUsername = Config.loginUserName;
        loginPassword = Config.loginPassword;

        guiSkin = p_guiSkin;
        remember = false;

        // An empty stored username counts as nothing remembered. The saved password is read with
        // it, but OnLoginDone writes it as an empty string in both of its branches.
        if (PlayerPrefs.GetString("loginUsername") != "")
        {
            loginUsername = PlayerPrefs.GetString("loginUsername");
            loginPassword = PlayerPrefs.GetString("loginPassword");
            remember = true;
        }
    }

    /// <summary>
    /// Prefills the e-mail from the caller with an empty password; unlike the other constructor it
    /// reads neither Config nor PlayerPrefs, so remember keeps its default of false.
    /// </summary>
    public LoginMenu(string p_username, GUISkin p_guiSkin)
    {
        state = LoginState.CHECKING_VERSION;
        DataManager.GetCurrentGameVersion(new ConnectionHandler(OnVersionChecked));
        loginUsername = p_username;
        loginPassword = "";
        guiSkin = p_guiSkin;
    }

    /// <summary>
    /// Any non-empty error string gives NOT_CONNECTED. Otherwise bad XML, a missing current_version
    /// element (the list index then yields null) or non-numeric text all end in the catch and give
    /// NOT_CONNECTED too.
    /// </summary>
    public void OnVersionChecked(string p_error, string p_data)
    {
        if (p_error != "")
        {
            state = LoginState.NOT_CONNECTED;
        }
        else
        {
            XmlDocument xml = new XmlDocument();
            try
            {
                xml.LoadXml(p_data);
                int currentVersion = Int32.Parse(xml.GetElementsByTagName("current_version")[0].InnerText);
                // Only a server version above the client's own blocks login: with GAME_VERSION 5,
                // a reply of 5 or 4 gives WAITING_USER and a reply of 6 gives WRONG_VERSION.
                if (currentVersion <= Config.GAME_VERSION)
                    state = LoginState.WAITING_USER;
                else
                    state = LoginState.WRONG_VERSION;
            }
            catch (Exception error)
            {
                WebDebugger.Log("Error loading xml file: " + error.Message);
                state = LoginState.NOT_CONNECTED;
            }

        }
    }

    public void Update()
    {
        // The skin and window are set before any drawing because every Draw method positions its
        // controls from window.
        GUI.skin = guiSkin;
        // On a 1280x720 screen the 230x215 window sits at x 768 and y 250, which is 110 above the
        // vertical middle.
        window = new Rect(Screen.width * 0.6f, Screen.height * 0.5f - 110, 230, 215);
        GUI.Box(window, "", GUI.skin.GetStyle("window"));

        switch (state)
        {
            case LoginState.WAITING_USER: DrawMainScreen(); break;
            case LoginState.CONNECTING_SERVER: DrawConnectingServerScreen(); break;
            case LoginState.SERVER_ERROR: DrawServerErrorScreen(); break;
            case LoginState.LOGGED: DrawLoggedScreen(); break;
            case LoginState.ALREADY_LOGGED: DrawAlreadyLoggedScreen(); break;
            case LoginState.INVALID_USERNAME_PASSWORD: DrawInvalidDataScreen(); break;
            default: // the version check: its message only, left with the back button
                GUI.Label(new Rect(window.x + 5, window.y + 70, window.width - 10, 100), AllTexts.GetText(state == LoginState.CHECKING_VERSION ? "checkingGameVersion" : state == LoginState.WRONG_VERSION ? "wrongVersion" : "notConnected"));
                break;
        }
    }

    /// <summary>
    /// The per-frame hook of IScreen is left empty; all the work happens in Update.
    /// </summary>
    public void RealUpdate(float p_deltaTime)
    {
    }

    private void DrawMainScreen()
    {
        // Return is read before the fields are drawn, so pressing it submits the form the same way
        // as clicking OK.
        bool loginEnter = false;
        if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return)
        {
            loginEnter = true;
        }

        GUI.Label(new Rect(window.x + 5, window.y + 35, 80, 20), AllTexts.GetText("email"));
        GUI.SetNextControlName("loginUsername");
        loginUsername = GUI.TextField(new Rect(window.x + 5, window.y + 55, 220, 20), loginUsername);

        GUI.Label(new Rect(window.x + 5, window.y + 85, 80, 20), AllTexts.GetText("password"));
        GUI.SetNextControlName("loginPassword");
        loginPassword = PasswordField.passwordField(new Rect(window.x + 5, window.y + 105, 220, 20), loginPassword, '*', 16);

        // Keeps keyboard focus inside the form: when neither field has focus, the e-mail field
        // takes it.
        string focusedControl = GUI.GetNameOfFocusedControl();
        if (focusedControl != "loginUsername" && focusedControl != "loginPassword")
        {
            GUI.FocusControl("loginUsername");
        }

        // Removes line breaks from both fields so they never reach validation or the server.
        if (loginUsername.IndexOf('\n') != -1 || loginPassword.IndexOf('\n') != -1)
        {
            loginPassword = loginPassword.Replace("\n", "");
            loginUsername = loginUsername.Replace("\n", "");
        }

        // The checkbox is a styled box rather than a toggle control, so clicks on it are detected
        // by hand below.
        if (remember)
        {
            GUI.Box(new Rect(window.x + 100, window.y + 140, 10, 10), "", GUI.skin.GetStyle("checkboxChecked"));
        }
        else
        {
            GUI.Box(new Rect(window.x + 100, window.y + 140, 10, 10), "", GUI.skin.GetStyle("checkboxUnchecked"));
        }
        GUI.Label(new Rect(window.x + 115, window.y + 135, 100, 20), AllTexts.GetText("rememberMe"));

        // Input.mousePosition counts y from the bottom, so the rect is flipped. With a screen
        // height of 720 and window.y 250, the drawn box spans GUI y 390–400 and this rect spans
        // 320–330.
        Rect rememberRect = new Rect(window.x + 100, Screen.height - (window.y + 150), 10, 10);
        // Only a left-button mouse-up counts, so one click toggles the box once.
        if (rememberRect.Contains(Input.mousePosition) && Event.current.type == EventType.MouseUp && Event.current.button == 0)
        {
            remember = !remember;
        }
     
        // Because of the else-if chain, at most one of the three buttons acts per event.
        if (GUI.Button(new Rect(window.x + window.width - 180, window.y + window.height - 25, 85, 20), AllTexts.GetText("ok")) || loginEnter)
        {
            if (loginPassword.Length < 2 || loginUsername.Length < 6 || loginUsername.IndexOf("@") == -1 || loginUsername.IndexOf(".") == -1)
            {
                state = LoginState.INVALID_USERNAME_PASSWORD;
            }
            else
            {
                state = LoginState.CONNECTING_SERVER;
                // Copying the values into Config makes them the defaults the first constructor
                // uses the next time this menu is built.
                Config.loginUserName = loginUsername;
                Config.loginPassword = loginPassword;
                // The result arrives in OnLoginDone, and the connecting screen animates until
                // then.
                DataManager.ValidateLogin(loginUsername, loginPassword, new ConnectionHandler(OnLoginDone));
            }
        }
        else if (GUI.Button(new Rect(window.x + window.width - 90, window.y + window.height - 25, 85, 20), AllTexts.GetText("cancel")))
        {
            EventManager.Dispatch(this, "MULTIPLAYER_MENU", "SCREEN");
        }
        else if (GUI.Button(new Rect(window.x + 17.5f, window.y + 165, 195, 20), AllTexts.GetText("forgotPassword")))
        {
            // The e-mail is passed on only when it has more than 5 characters and an '@';
            // otherwise the screen opens without it.
            if (loginUsername.Length > 5 && loginUsername.IndexOf("@") != -1)
            {
                EventManager.Dispatch(this, "FORGOT_PASSWORD_MENU", "SCREEN", loginUsername);
            }
            else
            {
                EventManager.Dispatch(this, "FORGOT_PASSWORD_MENU", "SCREEN");
            }

        }

    }

    private void DrawInvalidDataScreen()
    {
        GUI.Label(new Rect(window.x + 5, window.y + 70, window.width - 10, 100), AllTexts.GetText("invalidUsernamePass"));

        if (GUI.Button(new Rect(window.x + window.width - 180, window.y + window.height - 25, 85, 20), AllTexts.GetText("ok")))
        {
            state = LoginState.WAITING_USER;
            // Going back to the form clears the password but keeps the e-mail.
            loginPassword = "";
        }

    }

    private void DrawConnectingServerScreen()
    {
        string connectingString = "";
        // Whole seconds modulo 5 give 0 to 4 dots, so the suffix gains a dot each second and
        // restarts every five seconds.
        int dotCount = (int)(Time.time) % 5;
        switch (dotCount)
        {
            case 0: connectingString = ""; break;
            case 1: connectingString = "."; break;
            case 2: connectingString = ".."; break;
            case 3: connectingString = "..."; break;
            case 4: connectingString = "...."; break;
        }
        GUI.Label(new Rect(window.x + 5, window.y + 70, window.width - 10, 100), AllTexts.GetText("connecting") + connectingString);
    }

    private void DrawLoggedScreen()
    {
        GUI.Label(new Rect(window.x + 5, window.y + 70, window.width - 10, 100), AllTexts.GetText("logged"));
        // This runs on every GUI event while the state lasts, not just once.
        SOLVAZATracking.gameType = SOLVAZATrackingGameType.MULTIPLAYER;

        if (GUI.Button(new Rect(window.x + window.width - 180, window.y + window.height - 25, 85, 20), AllTexts.GetText("ok")))
        {
            EventManager.Dispatch(this, "SELECT_SERVER_MENU", "SCREEN");
        }

    }

    private void DrawServerErrorScreen()
    {
        GUI.Label(new Rect(window.x + 5, window.y + 70, window.width - 10, 100), AllTexts.GetText("serverError"));

        if (GUI.Button(new Rect(window.x + window.width - 180, window.y + window.height - 25, 85, 20), AllTexts.GetText("ok")))
        {
            state = LoginState.WAITING_USER;
            loginPassword = "";
        }
    }

    private void DrawAlreadyLoggedScreen()
    {
        GUI.Label(new Rect(window.x + 5, window.y + 70, window.width - 10, 100), AllTexts.GetText("alreadyLogged"));

        if (GUI.Button(new Rect(window.x + window.width - 180, window.y + window.height - 25, 85, 20), AllTexts.GetText("ok")))
        {
            state = LoginState.WAITING_USER;
            loginPassword = "";
            // Unlike the other error screens, this one clears the e-mail as well.
            loginUsername = "";
        }
    }

    /// <summary>
    /// A non-empty error, empty data, unparsable XML or a missing status element each give
    /// SERVER_ERROR. Otherwise status is mapped: 0 completes the login, -2 gives invalid
    /// credentials, -3 gives already logged, and -1, -4 or any other value gives a server error.
    /// </summary>
    public void OnLoginDone(string p_error, string p_data)
    {
        if (p_error.Length > 0)
        {
            state = LoginState.SERVER_ERROR;
        }
        else
        {
            if (p_data != null && p_data != "")
            {
                // Turns entity-escaped markup back into tags so LoadXml can read it; for example
                // "&lt;status&gt;0&lt;/status&gt;" becomes "<status>0</status>".
                p_data = p_data.Replace("&lt;", "<").Replace("&gt;", ">");
                XmlDocument xml = new XmlDocument();
                try
                {
                    xml.LoadXml(p_data);
                }
                catch (Exception error)
                {
                    WebDebugger.Log("LoginMenu - OnLoginDone(): " + error.ToString());
                    xml = null;
                }

                if (xml != null)
                {
                    if (xml.GetElementsByTagName("status")[0] != null)
                    {
                        int status = int.Parse(xml.GetElementsByTagName("status")[0].InnerText);
                        switch (status)
                        {
                            case 0: //Valid
                                state = LoginState.LOGGED;
                                // A new Client replaces Game.client before any of its fields are
                                // filled.
                                Game.client = new Client();

                                // A missing userId leaves the value the new Client starts with and
                                // keeps LOGGED. A userId that fails to parse switches to
                                // SERVER_ERROR, which the check below uses to stop the login.
                                if (xml.GetElementsByTagName("userId")[0] != null)
                                {
                                    try
                                    {
                                        Game.client.userId = Int32.Parse(xml.GetElementsByTagName("userId")[0].InnerText);
                                    }
                                    catch (Exception error)
                                    {
                                        WebDebugger.Log("LoginMenu - OnLoginDone(): " + error.ToString());
                                        state = LoginState.SERVER_ERROR;
                                    }

                                }
                                if (state == LoginState.LOGGED)
                                {
                                    Game.client.nickname = xml.GetElementsByTagName("nickname")[0].InnerText;

                                    // Only the nickname comes from the reply; the counters start
                                    // at zero and the type is set to registered.
                                    Game.client.victories = 0;
                                    Game.client.games = 0;
                                    Game.client.type = ClientType.REGISTERED;
                                    AG2Action.CallSite(Game.client.userId);

                                    // Marks the session as logged in before the screen changes.
                                    DataManager.loggedIn = true;

                                    // Remembering keeps the e-mail only; no password is kept on disk.
                                    if (remember)
                                    {
                                        PlayerPrefs.SetString("loginUsername", loginUsername);
                                        PlayerPrefs.SetString("loginPassword", "");
                                    }
                                    else
                                    {
                                        PlayerPrefs.SetString("loginUsername", "");
                                        PlayerPrefs.SetString("loginPassword", "");
                                    }

                                    // On success the menu moves straight to server selection, the
                                    // same screen that the OK button on the logged screen
                                    // dispatches.
                                    EventManager.Dispatch(this, "SELECT_SERVER_MENU", "SCREEN");
                                }
                                break;
                            case -1:
                                state = LoginState.SERVER_ERROR;
                                break;
                            case -2:
                                state = LoginState.INVALID_USERNAME_PASSWORD;
                                break;
                            case -3:
                                state = LoginState.ALREADY_LOGGED;
                                break;
                            case -4:
                            // A status of -4 shares this branch with every unlisted status.
                            default:
                                state = LoginState.SERVER_ERROR;
                                break;
                        }
                    }
                    else
                    {
                        state = LoginState.SERVER_ERROR;
                    }
                }
                else
                {
                    state = LoginState.SERVER_ERROR;
                }
            }
            else
            {
                state = LoginState.SERVER_ERROR;
            }
        }
    }

    /// <summary>
    /// Hide and Show return 0 and do nothing else.
    /// </summary>
    public float Hide(float p_delay)
    {
        return 0;
    }

    public float Show(float p_delay)
    {
        return 0;
    }
}
