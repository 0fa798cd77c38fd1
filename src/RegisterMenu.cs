/*
 * Runs the player registration form as a state machine over RegisterState. The constructor
 * requests the current game version, and OnVersionChecked turns the reply into the form state or a
 * version message. DrawMain validates the fields and calls DataManager.Register, and
 * OnRegisterDone maps the reply's status code to a result state. Update draws the window and hands
 * off to one Draw method per state; the result screens' OK buttons go back to WAITING_USER and
 * clear fields according to what failed. A successful registration fills Game.client, sets
 * DataManager.loggedIn and dispatches the server selection screen.
 */
using System;
using UnityEngine;
using System.Xml;

public class RegisterMenu : IScreen {

    private enum RegisterState {
        WAITING_USER,
        CONNECTING_SERVER,
        SERVER_ERROR,
        LOGGED,
        INVALID_DATA,
        EMAIL_EXISTS,
        NICKNAME_EXISTS,
        CHECKING_VERSION,
        NOT_CONNECTED,
        WRONG_VERSION
    }

    /// <summary>
    /// Form inputs kept between draws; the result screens clear some of them so the player retypes
    /// only what failed.
    /// </summary>
    private string regNickname;
    private string regEmail;
    private string regPassword;

    private GUISkin guiSkin;
    private RegisterState state;

    /// <summary>
    /// Recomputed at the start of each Update and read by every Draw method for positioning; those
    /// methods are only called from Update, after it is set.
    /// </summary>
    private Rect window;

    public RegisterMenu(GUISkin p_guiSkin) {

        // State is set before the request, so a handler that runs before the constructor returns
        // keeps its result.
        state = RegisterState.CHECKING_VERSION;

        DataManager.GetCurrentGameVersion(new ConnectionHandler(OnVersionChecked));

        regNickname = "";
        regEmail = "";
        regPassword = "";
        guiSkin = p_guiSkin;
    }

    public void Update() {
        GUI.skin = guiSkin;
        // The window sits at 60% of the width and is 230 by 225 px, with its top at half the
        // height minus 110.
        window = new Rect(Screen.width * 0.6f, Screen.height * 0.5f - 110, 230, 225);
        GUI.Box(window,"",GUI.skin.GetStyle("window"));

        switch(state) {
            case RegisterState.WAITING_USER: DrawMain(); break;
            case RegisterState.CONNECTING_SERVER: DrawConnectingServer(); break;
            case RegisterState.SERVER_ERROR: DrawServerError(); break;
            case RegisterState.LOGGED: DrawLogged(); break;
            case RegisterState.INVALID_DATA: DrawInvalidData(); break;
            case RegisterState.EMAIL_EXISTS: DrawEmailExists(); break;
            case RegisterState.NICKNAME_EXISTS: DrawNicknameExists(); break;
            default: // the version check: its message only, left with the back button
                GUI.Label(new Rect(window.x + 5,window.y + 70,window.width - 10,100),AllTexts.GetText(state == RegisterState.CHECKING_VERSION ? "checkingGameVersion" : state == RegisterState.WRONG_VERSION ? "wrongVersion" : "notConnected"));
                break;
        }
    }

    public void RealUpdate( float p_deltaTime ) {

    }

    /// <summary>
    /// An empty error string means success; any other value, null included, gives NOT_CONNECTED. On
    /// success the first current_version element is parsed. For example, a server value of 12
    /// against Config.GAME_VERSION 12 opens the form, while 13 gives WRONG_VERSION. Malformed XML,
    /// a missing element or a non-numeric value all throw inside the try and also end in
    /// NOT_CONNECTED.
    /// </summary>
    public void OnVersionChecked(string p_error,string p_data) {

        if(p_error != "") {
            state = RegisterState.NOT_CONNECTED;
        }
        else {

            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.LoadXml(p_data);

                int version = int.Parse(xmlDoc.GetElementsByTagName("current_version")[0].InnerText);

                if(version <= Config.GAME_VERSION) {
                    state = RegisterState.WAITING_USER;
                }
                else {
                    state = RegisterState.WRONG_VERSION;
                }
            }
            catch (Exception e)
            {
                WebDebugger.Log("Error loading xml file: " + e.Message);
                state = RegisterState.NOT_CONNECTED;
            }
        }
    }

    private void DrawConnectingServer() {

        // show start loading
        string loadingText = "";
        // Whole seconds modulo 5 pick 0 to 4 dots, so the text grows by one dot a second and
        // wraps; for example, Time.time 7.3 gives two dots.
        int i = (int)Time.time % 5;
        switch(i) {
            case 0:
                loadingText = "";
            break;
            case 1:
                loadingText = ".";
            break;
            case 2:
                loadingText = "..";
            break;
            case 3:
                loadingText = "...";
            break;
            case 4:
                loadingText = "....";
            break;
        }

        Rect serverMsg = new Rect(window.x + 5,
                                  window.y + 70,
                                  window.width - 10,
                                  100);

        GUI.Label(serverMsg,AllTexts.GetText("connecting") + loadingText);
    }

    private void DrawEmailExists() {

        Rect serverMsg = new Rect(window.x + 5,
                                  window.y + 70,
                                  window.width - 10,
                                  100);

        GUI.Label(serverMsg,AllTexts.GetText("emailExists"));

        Rect okButton = new Rect(window.x + window.width - 90*2,
                                 window.y + window.height - 25,
                                 85,
                                 20);
        // Goes back to the form but keeps the nickname, so only the e-mail and password have to be
        // retyped.
        if(GUI.Button(okButton,AllTexts.GetText("ok"))) {
            state = RegisterState.WAITING_USER;
            regPassword = "";
            regEmail = "";
        }
    }

    private void DrawInvalidData() {

        Rect serverMsg = new Rect(window.x + 5,
                                  window.y + 70,
                                  window.width - 10,
                                  100);

        GUI.Label(serverMsg,AllTexts.GetText("mustProvideValidInfo"));

        Rect okButton = new Rect(window.x + window.width - 90*2,
                                 window.y + window.height - 25,
                                 85,
                                 20);
        // Every field is kept so the player can correct the entry.
        if(GUI.Button(okButton,AllTexts.GetText("ok"))) {
            state = RegisterState.WAITING_USER;
        }
    }

    private void DrawLogged() {

        Rect serverMsg = new Rect(window.x + 5,
                                  window.y + 70,
                                  window.width - 10,
                                  100);

        GUI.Label(serverMsg,AllTexts.GetText("registerDone"));

        SOLVAZATracking.gameType = SOLVAZATrackingGameType.MULTIPLAYER;

        Rect okButton = new Rect(window.x + window.width - 90*2,
                                 window.y + window.height - 25,
                                 85,
                                 20);
        // OK moves on to the server selection screen, which OnRegisterDone also dispatches
        // directly on success.
        if(GUI.Button(okButton,AllTexts.GetText("ok"))) {
            EventManager.Dispatch(this,"SELECT_SERVER_MENU","SCREEN");
        }
    }

    private void DrawNicknameExists() {

        Rect serverMsg = new Rect(window.x + 5,
                                  window.y + 70,
                                  window.width - 10,
                                  100);

        GUI.Label(serverMsg,AllTexts.GetText("nicknameExists"));

        Rect okButton = new Rect(window.x + window.width - 90*2,
                                 window.y + window.height - 25,
                                 85,
                                 20);
        // Keeps the e-mail but clears the nickname and password.
        if(GUI.Button(okButton,AllTexts.GetText("ok"))) {
            state = RegisterState.WAITING_USER;
            regPassword = "";
            regNickname = "";
        }
    }
    
    private void DrawServerError() {

        Rect serverMsg = new Rect(window.x + 5,
                                  window.y + 70,
                                  window.width - 10,
                                  100);

        GUI.Label(serverMsg,AllTexts.GetText("serverError"));

        Rect okButton = new Rect(window.x + window.width - 90*2,
                                 window.y + window.height - 25,
                                 85,
                                 20);
        // Only the password is cleared; the nickname and e-mail survive a server error.
        if(GUI.Button(okButton,AllTexts.GetText("ok"))) {
            state = RegisterState.WAITING_USER;
            regPassword = "";
        }
    }

    private void DrawMain() {

        // Return is read from the current event before the fields are drawn, so pressing Enter
        // while typing submits just like the OK button.
        bool enter = false;
        if(Event.current.type == EventType.KeyDown &&
           Event.current.keyCode == KeyCode.Return) {
            enter = true;
        }

        Rect nicknameString = new Rect(window.x + 5,
                                       window.y + 50,
                                       80,20);
        GUI.Label(nicknameString,AllTexts.GetText("nickname"));
        
        Rect nicknameField = new Rect(window.x + 5,
                                      window.y + 70,
                                      220,20);
        // Nickname input is capped at 13 characters.
        regNickname = GUI.TextField(nicknameField,
                                     regNickname,13);
        
        Rect emailString = new Rect(window.x + 5,
                                    window.y + 100,
                                    80,20);
        GUI.Label(emailString,AllTexts.GetText("email"));
        
        Rect emailField = new Rect(window.x + 5,
                                   window.y + 120,
                                   220,20);
        regEmail = GUI.TextField(emailField,
                                 regEmail);
        
        Rect passwordString = new Rect(window.x + 5,
                                       window.y + 150,
                                       80,20);
        
        GUI.Label(passwordString,AllTexts.GetText("password"));
        
        Rect passwordField = new Rect(window.x + 5,
                                      window.y + 170,
                                      220,20);
        
        regPassword = PasswordField.passwordField(passwordField,
                                                  regPassword,'*',16);
        
        // OK sits 180 px and Cancel 90 px from the window's right edge, both 85 px wide and 25 px
        // above the bottom; with width 230 that is x+50 and x+140.
        Rect okButton = new Rect(window.x + window.width - 90*2,
                                 window.y + window.height - 25,
                                 85,
                                 20);
        
        // GUI.Button is evaluated first, so the button is still drawn on the frame Enter is
        // pressed. Cancel is drawn only in the else branch, so it is absent on the frame a submit
        // happens.
        if(GUI.Button(okButton,AllTexts.GetText("ok")) || enter) {
            
            if(regNickname.Length < 2 || 
               regNickname.IndexOf("#") != -1 ||
               regPassword.Length == 0 ||
               regEmail.IndexOf("@") == -1 ||
               regEmail.IndexOf(".") == -1 ||
               ChatControl.IsValid(regNickname.Replace('@','_')) != 1) {
                state = RegisterState.INVALID_DATA; 
            }
            else { 
                // CONNECTING_SERVER is set before the request, so a handler that runs during the
                // call is not overwritten.
                state = RegisterState.CONNECTING_SERVER;
                DataManager.Register(regEmail,
                                      regNickname,
                                      regPassword,
                                      new ConnectionHandler(OnRegisterDone)
                                      );
            }
        }
        else {
            Rect cancelButton = new Rect(window.x + window.width - 90,
                                     window.y + window.height - 25,
                                     85,20);
            if(GUI.Button(cancelButton,AllTexts.GetText("cancel"))) {
                EventManager.Dispatch(this,"MULTIPLAYER_MENU","SCREEN");
            }
        }
    }

    public void OnRegisterDone(string p_error,string p_data) {

        // A non-empty error string means failure. The check calls Length, so the error must not be
        // null. Null or empty data is a server error too.
        if(p_error.Length > 0) {
            state = RegisterState.SERVER_ERROR;
        }
        else {
            if(p_data != null && p_data != "") {

                // The reply may contain escaped markup, so &lt; and &gt; are decoded before the
                // XML is parsed.
                p_data = p_data.Replace("&lt;","<").Replace("&gt;",">");
                XmlDocument xmlDoc = new XmlDocument();

                try
                {
                    xmlDoc.LoadXml(p_data);
                }
                catch (Exception e)
                {
                    WebDebugger.Log("RegisterMenu: OnRegisterDone() Exception - " + e.ToString());
                    
                    xmlDoc = null;
                }
                if(xmlDoc != null) {

                    // The indexer yields null when no status element exists, and that case is
                    // routed to SERVER_ERROR.
                    if(xmlDoc.GetElementsByTagName("status")[0] != null) {

                        // Status codes: 0 means registered, -2 means the e-mail is taken, -3 means
                        // the nickname is taken, and -1, -4 and any other value are server errors.
                        int status = int.Parse(xmlDoc.GetElementsByTagName("status")[0].InnerText);

                        switch(status) {

                            case 0 :
                                state = RegisterState.LOGGED;

                                Game.client = new Client();

                                // When no userId element exists, the parse is skipped and the
                                // client keeps whatever userId a new Client starts with.
                                if(xmlDoc.GetElementsByTagName("userId")[0] != null) {

                                    try
                                    {
                                        Game.client.userId = int.Parse(xmlDoc.GetElementsByTagName("userId")[0].InnerText);

                                    }catch(Exception e){

                                        WebDebugger.Log("RegisterMenu: OnRegisterDone() Exception - " + e.ToString());

                                        state = RegisterState.SERVER_ERROR;
                                    }
                                }

                                // state doubles as the success flag here: a userId parse failure
                                // has already switched it to SERVER_ERROR, so this block is
                                // skipped.
                                if(state == RegisterState.LOGGED) {

                                    Game.client.nickname = regNickname;
                                    Game.client.victories = 0;
                                    Game.client.games = 0;
                                    Game.client.type = ClientType.REGISTERED;

                                    // Runs after userId is assigned, since it receives that value.
                                    AG2Action.CallSite(Game.client.userId);

                                    DataManager.loggedIn = true;
                                    EventManager.Dispatch(this,"SELECT_SERVER_MENU","SCREEN");
                                }
                                
                                
                            break;
                            
                            case -1 :
                                state = RegisterState.SERVER_ERROR;
                            break;
                            
                            case -2 :
                                state = RegisterState.EMAIL_EXISTS;
                            break;

                            case -3 :
                                state = RegisterState.NICKNAME_EXISTS;
                            break;
                            
                            case -4 :
                            default :
                                state = RegisterState.SERVER_ERROR;
                            break;
                        }
                    }
                    else {
                        state = RegisterState.SERVER_ERROR;
                    }
                }
                else {
                    state = RegisterState.SERVER_ERROR;
                }
            }
            else {
                state = RegisterState.SERVER_ERROR;
            }
        }
    }

    /// <summary>
    /// Both return 0 and ignore p_delay.
    /// </summary>
    public float Hide( float p_delay ) {
        return 0.0f;
    }
    public float Show( float p_delay ) {
        return 0.0f;
    }
}
