/*
 * A screen that lists lobbies advertised on the Unity master server and connects the player to one
 * of them. The constructor starts a game-version check and a host-list request. RealUpdate is
 * driven with a frame delta. It polls the master server, folds lobby and room entries into the
 * static runningLobbies table, copies that table into auxServers, and watches for a pending
 * connection to finish. Update is the immediate-mode GUI pass: it draws the window for the current
 * state and changes state on clicks. ConnectToServer starts a connection; RealUpdate picks up a
 * success and schedules the lobby screen, while a refusal arrives through EventListener.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class SelectServerMenu : IScreen {

    // Enum dos estados de exibicao dos servidores
    private enum SelectServerStates
    {
        /// <summary>
        /// Only WAITING_USER shows the lobby list. CHECKING_VERSION and CONNECTING show progress
        /// text with no buttons. NOT_CONNECTED and WRONG_VERSION only offer a way out of this
        /// screen, and the other message states return to WAITING_USER on OK.
        /// </summary>
        WAITING_USER,
        CONNECTING,
        CONNETION_ERROR,
        CHECKING_VERSION,
        NOT_CONNECTED,
        FULL_ROOM,
        ASK_FOR_PASS,
        WRONG_VERSION,
        INVALID_PASSWORD
    }

    // Servidores retornados
    private HostData[] servers;

    // Server box
    private Vector2 scrollPosition;

    // Servidor selecionado
    public static HostData desiredServer;
    
    // Index utilizado para updates
    private int serverToUpdate;

    // Timeouts
    private float timeOut;
    public float delayToUpdateServers;

    // GUI Skin
    private GUISkin guiSkin;

    // Nome do server selecionado
    private string selectedServerName;

    // Time.time retornado no ultimo click
    private float lastClick;

    // Delay para double click
    public float doubleClickDelay = 0.8f;

    // Salas presentes no Master Server
    public static Hashtable runningLobbies;

    // Senha inserida pelo usuario
    private string roomPassword;

    /// <summary>
    /// Holds runningLobbies copied as DictionaryEntry items and is rebuilt after each non-empty
    /// poll. It is what WAITING_USER draws, and it stays on screen while a new fetch is pending
    /// because clearing servers does not clear it.
    /// </summary>
    private object[] auxServers;

    /// <summary>
    /// Set when the periodic refetch fires, so it fires only once in a second whose whole part is
    /// 19 modulo 20. It is cleared in a second whose whole part is 0 modulo 20.
    /// </summary>
    private bool sended;

    // Conectando: o lobby aparece quando ele aceitar a conexao (a senha eh conferida por ele)
    private bool waitingLobby;

    // Estado da tela de selecao dos servidores
    private SelectServerStates state;

    public SelectServerMenu(float p_delay, GUISkin p_skin) {
        auxServers = null;
        roomPassword = "";

        // Vejo se estou logado, caso esteja, vejo a versao
        if (Game.client.type == ClientType.REGISTERED) {
            // Registered clients see the list at once while the version check runs in the
            // background; OnVersionChecked can still replace this state with WRONG_VERSION or
            // NOT_CONNECTED.
            state = SelectServerStates.WAITING_USER;
        } else {
            // Any other client type waits on CHECKING_VERSION until the answer arrives.
            state = SelectServerStates.CHECKING_VERSION;
        }
        // If the reconnect below has already set CONNECTING when the answer arrives, the answer is
        // ignored and the connection attempt keeps its state.
        DataManager.GetCurrentGameVersion(OnVersionChecked);

        // A fresh table is made on each construction; RealUpdate clears and refills it from every
        // non-empty host-list reply.
        runningLobbies = new Hashtable();

        selectedServerName = "";

        delayToUpdateServers = p_delay;

        scrollPosition = Vector2.zero;

        // Reconectando ao lobby onde havia parado
        if (Config.reconnectToLobby) {
            // Reuses the server stored by the last successful ConnectToServer, which also loads
            // the stored password itself while reconnectToLobby is set.
            desiredServer = Config.desiredServer;
            state = SelectServerStates.CONNECTING;
            ConnectToServer(desiredServer);
        } else {
            desiredServer = null;
        }

        // Zerando conexoes feitas pelo jogo
        if (Network.isClient) {
            Network.Disconnect();
        }

        // The first poll happens once RealUpdate has counted down 3 seconds of delta time.
        timeOut = 3f;

        // Requisitando os servidores
        MasterServer.RequestHostList("SOLVAZA2");
        // A null servers array is the signal for RealUpdate to count timeOut down and poll the
        // master server.
        servers = null;

        // The click that selects a row always overwrites this before any double-click comparison
        // reads it, because that comparison only runs on the row that is already selected.
        lastClick = float.PositiveInfinity;

        guiSkin = p_skin;

        // Subscribes to SCREEN events so that a refused connection (FAILED_TO_CONNECT_TO_LOBBY)
        // can change the state; the finalizer removes the subscription.
        EventManager.AddListener(EventListener, "SCREEN");
    }

    /// <summary>
    /// Checa a versao do jogo
    /// </summary>
    /// <param name="p_error">String de erro. Se a string eh vazia, nao ha erros</param>
    /// <param name="p_data">Resposta</param>
    public void OnVersionChecked (string p_error, string p_data) {
        // Reconectando ao lobby: a conexao em andamento segue
        if (state == SelectServerStates.CONNECTING) {
            return;
        }

        // Registrando erro
        if (p_error != "") {
            // Any non-empty error string counts as a failure.
            state = SelectServerStates.NOT_CONNECTED;
            return;
        }

        // Carregando xml de resposta
        XmlDocument xml = new XmlDocument();

        try {
            // Parsing and lookup share one try block. Malformed XML, a missing current_version
            // element or non-numeric text all throw and end in NOT_CONNECTED through the catch.
            xml.LoadXml(p_data);
        
		    XmlNodeList respNodes = xml.GetElementsByTagName("current_version");

		    int gameVersion = int.Parse(respNodes[0].InnerText);
		
		    // Se for diferente, nao permito que o usuario se conecte a salas
		    if (gameVersion <= Config.GAME_VERSION) {
                // Only a server version newer than Config.GAME_VERSION blocks the list. With a
                // local version of 5, a reply of 4 or 5 gives WAITING_USER and a reply of 6 gives
                // WRONG_VERSION.
                state = SelectServerStates.WAITING_USER;
		    } else {
                state = SelectServerStates.WRONG_VERSION;
		    }
       
        } catch(Exception e) {
            WebDebugger.Log("Error loading xml file: " + e.Message);
            state = SelectServerStates.NOT_CONNECTED;
        }
    }

    // Listener
    private void EventListener(System.Object p_sender, GlobalEvent p_evt) {
        // Only FAILED_TO_CONNECT_TO_LOBBY is handled, and its param is cast to
        // NetworkConnectionError.
        switch (p_evt.name) {
            case "FAILED_TO_CONNECT_TO_LOBBY":
                // O lobby recusou a conexao
                waitingLobby = false;
                // Clearing waitingLobby stops RealUpdate from opening the lobby screen for this
                // attempt. An invalid password gets its own message; every other error gets the
                // generic one.
                state = (NetworkConnectionError)p_evt.param == NetworkConnectionError.InvalidPassword ? SelectServerStates.INVALID_PASSWORD : SelectServerStates.CONNETION_ERROR;
            break;
        }
    }

    ~SelectServerMenu() {
        // Unsubscribes the listener added in the constructor when the object is finalized.
        EventManager.RemoveListener(EventListener, "SCREEN");
    }

    /// <summary>
    /// Update para ser executada independente da tela estar no foco ou nao
    /// </summary>
    /// <param name="p_deltaTime">Delta time</param>
    public void RealUpdate (float p_deltaTime) {
        // A NoError result from ConnectToServer sets waitingLobby. Once this peer reports being a
        // client, the lobby screen is requested half a second later. The flag is cleared first so
        // the request is sent only once.
        if (waitingLobby && Network.isClient) {
            waitingLobby = false;
            EventManager.TimedEvent(0.5f, this, "LOBBY_MENU", "SCREEN");
        }

        // Nao atualizar se estiver na tela de espera
        if (servers == null) {
            // Polling waits for timeOut to run out: 3 s after construction or a periodic refetch,
            // and 5 s after an empty reply.
            timeOut -= p_deltaTime;
            if (timeOut <= 0) {
                // Trocando para poder dar update nos hosts updates
                if (MasterServer.PollHostList().Length > 0) {
                    // Copying the list into servers makes it non-null, which moves later calls to
                    // the periodic-refresh branch. The master server's list is then cleared so the
                    // next poll sees only a fresh reply.
                    servers = new HostData[MasterServer.PollHostList().Length];
                    MasterServer.PollHostList().CopyTo(servers, 0);
                    MasterServer.ClearHostList();
                    // The table is rebuilt from scratch on each reply, so lobbies that are no
                    // longer advertised drop out.
                    runningLobbies.Clear();

                    // Update real aqui
                    string tipoDaSala = "";
                    // The first character of gameName decides the kind of entry: 'S' is a lobby
                    // host, 'Q' is a room belonging to a lobby, and any other entry is ignored.
                    for (int i = 0; i < servers.Length; ++i) {
                        if (servers[i] != null) {
                            tipoDaSala = servers[i].gameName;
                            // For a lobby entry, the first two characters are cut off and the rest
                            // becomes both the display name and the table key, so a 7-character
                            // gameName keeps its last 5 characters.
                            if (tipoDaSala[0] == 'S') {
                                // Leitura do lobby
                                servers[i].gameName = tipoDaSala.Substring(2, tipoDaSala.Length - 2);

                                // The key may already exist, either as an address-less placeholder
                                // from an earlier room entry or as another lobby entry with the
                                // same name. The existing HostData adds this entry's players to
                                // its count and takes this entry's address, port, NAT flag,
                                // password flag and comment, which makes the row connectable.
                                if (runningLobbies.ContainsKey(servers[i].gameName)) {
                                    HostData auxHostServer = ((HostData)runningLobbies[servers[i].gameName]);
                                    auxHostServer.connectedPlayers += servers[i].connectedPlayers;
                                    auxHostServer.comment = servers[i].comment;
                                    auxHostServer.gameName = servers[i].gameName;
                                    auxHostServer.ip = servers[i].ip;
                                    auxHostServer.passwordProtected = servers[i].passwordProtected;
                                    auxHostServer.playerLimit = servers[i].playerLimit;
                                    auxHostServer.port = servers[i].port;
                                    auxHostServer.useNat = servers[i].useNat;
                                } else {
                                    // On first sighting, the master-server HostData itself is
                                    // stored with its own player count.
                                    runningLobbies.Add(servers[i].gameName, servers[i]);
                                }

                            } else if (tipoDaSala[0] == 'Q') {
                                // Leitura das rooms do lobby
                                tipoDaSala = tipoDaSala.Substring(2, tipoDaSala.LastIndexOf('#') - 2);
         
                                // The lobby name is the text between index 2 and the last '#'. For
                                // "QxArena#7", LastIndexOf gives 7, so Substring(2, 5) yields
                                // "Arena". A room only adds its players to that lobby's count.
                                if (runningLobbies.ContainsKey(tipoDaSala)) {
                                    HostData hostServerData = ((HostData)runningLobbies[tipoDaSala]);
                                    hostServerData.connectedPlayers += servers[i].connectedPlayers;
                                } else {
                                    // When a room is seen before its lobby, a placeholder with
                                    // just the name and player count is stored. Its ip stays null,
                                    // so Update skips it unless a later 'S' entry with the same
                                    // name fills in the address.
                                    HostData roomHostServer = new HostData();
                                    roomHostServer.connectedPlayers = servers[i].connectedPlayers;
                                    roomHostServer.gameName = tipoDaSala;
                                    runningLobbies.Add(tipoDaSala, roomHostServer);
                                }
                            }
                        }
                    }

                    // The Hashtable is copied into an object array of DictionaryEntry values for
                    // Update to iterate, so rows follow the Hashtable's order, not the reply's
                    // order.
                    auxServers = null;
                    if (runningLobbies != null) {
                        auxServers = new object[runningLobbies.Count];
                        runningLobbies.CopyTo(auxServers, 0);
                    }
                } else {
                    // An empty reply, which may simply not have arrived yet, repeats the request
                    // and waits 5 s. servers stays null, so the previous auxServers snapshot stays
                    // on screen.
                    MasterServer.ClearHostList();
                    MasterServer.RequestHostList("SOLVAZA2");
                    timeOut = 5f;
                }
            }
        } else {
            // Periodic refetch on the game clock: in any second where (int)Time.time % 20 is 19,
            // such as 19.x or 39.x, the list is requested again unless sended is still set. sended
            // is cleared only in a second where that value is 0 and this branch is running.
            if ((int)Time.time % 20 == 19 && !sended) {
                sended = true;
                servers = null;
                timeOut = 3f;
                MasterServer.ClearHostList();
                MasterServer.RequestHostList("SOLVAZA2");
            } else if ((int)Time.time % 20 == 0 && sended) {
                sended = false;
            }
        }
    }

    /// <summary>
    /// Método da tela LobbySelector para desenhar os componentes GUI
    /// </summary>
    public void Update() {
        // Immediate-mode drawing: every rect and widget is rebuilt on each call, and button
        // results are read in the same call.
        SOLVAZATracking.gameType = SOLVAZATrackingGameType.MULTIPLAYER;
        GUI.skin = guiSkin;

        // The window is placed by screen fractions; on 1280x720 it starts at (736, 180) and is 448
        // by 360. The title takes its top 30 px, the column header the next 20, and the footer the
        // last 30, and content starts 55 px down.
        Rect mainWindow = new Rect(Screen.width * 0.575f, Screen.height * 0.25f, 
                                   Screen.width * 0.35f, Screen.height * 0.5f);

        // Box principal
        GUI.Box(mainWindow, "", GUI.skin.GetStyle("window"));

        // Box de titulo
        Rect titleBox = new Rect(mainWindow.x, mainWindow.y, mainWindow.width, 30f);
        GUI.Box(titleBox, "", GUI.skin.GetStyle("windowTitle"));
        
        float auxPos;

        // Lobby list
        Rect mainLabel = new Rect(mainWindow.x + 10f, mainWindow.y + 5f, mainWindow.width - 10f, 20f);
        GUI.Label(mainLabel, AllTexts.GetText("chooseYourRoom"), GUI.skin.GetStyle("title"));

        // Header
        Rect headerBg = new Rect(mainWindow.x, mainWindow.y + 30f, mainWindow.width, 20f);
        GUI.Box(headerBg, "", GUI.skin.GetStyle("headerBackground"));

        // Name label
        Rect labelBox = new Rect(mainWindow.x + 15f, mainWindow.y + 30f, 300f, 20f);
        GUI.Label(labelBox, AllTexts.GetText("name"), GUI.skin.GetStyle("descriptors"));

        // Max online players label
        Rect maxPlayers = new Rect(mainWindow.x + 0.53f * mainWindow.width + 15f, mainWindow.y + 30f, 300f, 20f);
        GUI.Label(maxPlayers, AllTexts.GetText("playersOnline"), GUI.skin.GetStyle("descriptors"));

        // Divisor
        Rect divisor = new Rect(mainWindow.x + 0.53f * mainWindow.width, mainWindow.y + 30f, 3f, 20f);
        // The column split sits at 53% of the window width, and the players label and the per-row
        // counts start just to the right of it.
        GUI.Label(divisor, "", GUI.skin.GetStyle("barraDivisao"));

        // Footer
        Rect footer = new Rect(mainWindow.x, mainWindow.y + mainWindow.height - 30f, mainWindow.width, 30f);
        GUI.Box(footer, "", GUI.skin.GetStyle("windowFooter"));

        // Only the current state's content is drawn on each call, and a state changed by a button
        // is drawn from the next call on.
        switch (state) {
            // Exibindo que esta checando a versao do jogo
            case SelectServerStates.CHECKING_VERSION:
                Rect checkingText = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 5, mainWindow.height - 90);
                GUI.Label(checkingText, AllTexts.GetText("checkingGameVersion"));
            break;
            
            // Dizendo que o usuario nao esta conectado
            case SelectServerStates.NOT_CONNECTED:
                Rect notConnText = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 5, mainWindow.height - 90);
                GUI.Label(notConnText, AllTexts.GetText("notConnected"));

                // Footer buttons share one row 25 px above the window bottom, each 85 px wide.
                // They sit 270 (OK), 180 (Cancel) and 90 (Update) px left of the right edge.
                Rect okButton0 = new Rect(mainWindow.x + mainWindow.width - 270, mainWindow.y + mainWindow.height - 25, 85, 20);
                // GO_BACK is the only exit from NOT_CONNECTED, and WRONG_VERSION below works the
                // same way.
                if (GUI.Button(okButton0, AllTexts.GetText("ok"))) {
                    EventManager.Dispatch(this, "GO_BACK", "SCREEN");
                }
            break;
            
            // Dizendo que a versao nao eh a atual
            case SelectServerStates.WRONG_VERSION:
                Rect notLatestText = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 5, mainWindow.height - 90);
                GUI.Label(notLatestText, AllTexts.GetText("wrongVersion"));

                Rect okButton1 = new Rect(mainWindow.x + mainWindow.width - 270, mainWindow.y + mainWindow.height - 25, 85, 20);
                if (GUI.Button(okButton1, AllTexts.GetText("ok"))) {
                    EventManager.Dispatch(this, "GO_BACK", "SCREEN");
                }
            break;
            
            // Pedindo senha
            case SelectServerStates.ASK_FOR_PASS:
                Rect messageBox = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 15, mainWindow.height - 90);
                GUI.Label(messageBox, AllTexts.GetText("roomDemandsPassword"));
        
                Rect label = new Rect(mainWindow.x + 10, mainWindow.y + 120, 120, 20);
                GUI.Label(label, AllTexts.GetText("password"));
        
                Rect pwTextField = new Rect(mainWindow.x + 100, mainWindow.y + 120, mainWindow.width - 115, 20);
                // The typed text stays in roomPassword between calls, and ConnectToServer sends it
                // when it is not empty.
                roomPassword = PasswordField.passwordField(pwTextField, roomPassword, '*', 16);
        
                Rect okButton = new Rect(mainWindow.x + mainWindow.width - 270, mainWindow.y + mainWindow.height - 25, 85, 20);
                // OK goes straight to ConnectToServer, which sets CONNECTING, CONNETION_ERROR or
                // FULL_ROOM itself.
                if (GUI.Button(okButton, AllTexts.GetText("ok"))){
                    // Conecta a sala; uma senha errada volta como FAILED_TO_CONNECT_TO_LOBBY
                    ConnectToServer(desiredServer);
                } else {
                    // Cancel is drawn only when OK was not pressed in this call.
                    Rect cancelButton = new Rect(mainWindow.x + mainWindow.width - 180, mainWindow.y + mainWindow.height - 25, 85, 20);
                    if (GUI.Button(cancelButton, AllTexts.GetText("cancel"))) {
                        // Cancela a entrada no lobby
                        roomPassword = "";
                        state = SelectServerStates.WAITING_USER;
                    }
                }
            break;
            
            // Senha invalida
            case SelectServerStates.INVALID_PASSWORD:
                Rect messageBox1 = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 15, mainWindow.height - 90);
                GUI.Label(messageBox1, AllTexts.GetText("roomInvalidPassword"));
                Rect okButton2 = new Rect(mainWindow.x + mainWindow.width - 270, mainWindow.y + mainWindow.height - 25, 85, 20);
                // To retry, the user has to pick the lobby from the list again, which asks for the
                // password afresh.
                if (GUI.Button(okButton2, AllTexts.GetText("ok"))) {
                    // Sai da sala
                    roomPassword = "";
                    state = SelectServerStates.WAITING_USER;
                }
            break;

            // Aguardando que o usuario faca alguma acao
            case SelectServerStates.WAITING_USER:
                // auxServers stays null until the first non-empty reply is processed, so the
                // searching text is shown until then.
                if (auxServers != null) {
                    // Scroll dos servidores
                    Rect serversWindow = new Rect(mainWindow.x, mainWindow.y + 55, mainWindow.width - 5, mainWindow.height - 90);

                    // The content height allows 22 px per entry (a 20 px row plus a 2 px gap), and
                    // it counts entries that are skipped below.
                    scrollPosition = GUI.BeginScrollView(serversWindow, scrollPosition, 
                                                         new Rect(0, 0, mainWindow.width - 25, auxServers.Length * 22f));

                    // Desenho das linhas que representam os servidores
                    auxPos = 0;
                    // i counts only the rows that are drawn, so skipped placeholders leave no gap.
                    int i = 0;
                    foreach (DictionaryEntry server in auxServers) {
                        // Each item is a DictionaryEntry whose Value is the HostData stored in
                        // runningLobbies.
                        HostData hostData = ((HostData)server.Value);

                        // Salas de um lobby que nao esta na lista nao tem endereco para conectar
                        if (hostData.ip == null) {
                            continue;
                        }

                        auxPos = i * 22f;
                        Rect lineBox = new Rect(1, auxPos, mainWindow.width - 25, 20f);
                        // Mouse input has its origin at the bottom-left, while GUI rects start at
                        // the top-left, so the row is mirrored vertically and shifted by the
                        // scroll offset. On a 720 px screen with the window at y=180, unscrolled
                        // row 0 spans mouse y 465 to 485, which matches GUI y 235 to 255.
                        Rect lineScreenRect = new Rect(mainWindow.x, Screen.height - (mainWindow.y + 55f + lineBox.height + auxPos) + scrollPosition.y, lineBox.width,  lineBox.height); 

                        GUI.Label(lineBox, "", GUI.skin.GetStyle("linhaConteudo"));

                        // Nome do servidor
                        Rect hostDataRect = new Rect(15, auxPos, 400, 20);
                        GUI.Label(hostDataRect, hostData.gameName);

                        // Max players
                        Rect maxPlayers1 = new Rect(20f + mainWindow.width * 0.53f, auxPos, 400, 20);
                        // Counts are shown against a fixed 40, the same limit ConnectToServer
                        // checks.
                        GUI.Label(maxPlayers1, hostData.connectedPlayers + "/40");

                        // Servidor selecionado
                        if (selectedServerName == hostData.gameName) {
                            GUI.Label(lineBox, "", GUI.skin.GetStyle("conteudoSelecionado"));

                            // A left-button release on the selected row counts as a double click
                            // if it comes within doubleClickDelay of the previous click. Clicks at
                            // 10.0 and 10.5 connect, while a second click at 11.0 only restarts
                            // the timing from 11.0.
                            if(lineScreenRect.Contains(Input.mousePosition) && Event.current.type == EventType.MouseUp && Event.current.button == 0) {
                                if (Time.time - lastClick < doubleClickDelay) {
                                    if (desiredServer != null) {
                                        
                                        // This follows the same path as the OK button below:
                                        // tracking, a cleared password, then either the password
                                        // prompt or a direct connection.
                                        SOLVAZATracking.TrackSala(desiredServer.gameName, Game.client.type == ClientType.GUEST ? SOLVAZATrackingUserType.VISITANTE : SOLVAZATrackingUserType.REGISTRADO);

                                        roomPassword = "";

                                        // Lobby com senha
                                        if (desiredServer.passwordProtected) {
                                            state = SelectServerStates.ASK_FOR_PASS;
                                        } else {
                                            ConnectToServer(desiredServer);
                                        }
                                    }
                                } else {
                                        lastClick = Time.time;
                                }
                            }
                        } else {
                            // Hovering an unselected row highlights it, and releasing the left
                            // button there selects it.
                            if (lineScreenRect.Contains(Input.mousePosition)) {
                                //Desenhando o background do item
                                GUI.Label(lineBox, "", GUI.skin.GetStyle("conteudoOver"));

                                // Click detecado
                                if (Event.current.type == EventType.MouseUp && Event.current.button == 0) {
                                    lastClick = Time.time;
                                    // The selection is kept by name, so the same lobby stays
                                    // highlighted after the list is rebuilt. desiredServer keeps
                                    // the HostData object from the moment of the click.
                                    selectedServerName = hostData.gameName;
                                    desiredServer = hostData;
                                }
                            } 
                        }

                        // Proxima linha
                        i++;
                    }

                    GUI.EndScrollView();

                    // Desenhando o divisor novamente para ele nao ficar coberto pela scrollView
                    Rect divisor2 = new Rect(mainWindow.x + 0.53f * mainWindow.width, mainWindow.y + 55f, 3f, mainWindow.height - 92f);
                    GUI.Label(divisor2, "", GUI.skin.GetStyle("barraDivisao"));
                } else {
                    // Desenhando labels para nao parecer que esta congelado
                    string points = ".";
                    // Adds (int)Time.time % 10 extra dots, so the text cycles from 1 to 10 dots;
                    // at 13.4 s it shows four.
                    for (int i = (int)Time.time % 10; i > 0; i--) {
                        points += ".";
                    }

                    // Nao achou servidores
                    Rect searchingText = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 5, mainWindow.height - 90);
                    GUI.Label(searchingText, AllTexts.GetText("searchingServers") + points);
                }

                // Botao OK
                Rect serverOkButton = new Rect(mainWindow.x + mainWindow.width - 270, mainWindow.y + mainWindow.height - 25, 85, 20);
                // The footer buttons are nested, so at most one of OK, Update and Cancel acts per
                // call. OK does nothing when nothing is selected.
                if (GUI.Button(serverOkButton, AllTexts.GetText("ok"))) {
                    // Coneccao com o servidor
                    if (desiredServer != null) {

                        SOLVAZATracking.TrackSala(desiredServer.gameName, Game.client.type == ClientType.GUEST ? SOLVAZATrackingUserType.VISITANTE : SOLVAZATrackingUserType.REGISTRADO);

                        roomPassword = "";

                        // Lobby com senha
                        if (desiredServer.passwordProtected) {
                            // Password-protected lobbies go to ASK_FOR_PASS first, and the
                            // connection is made from that state.
                            state = SelectServerStates.ASK_FOR_PASS;
                        } else {
                            ConnectToServer(desiredServer);
                        }
                    }
                } else {
                    // Update dos servidores
                    Rect updateButton = new Rect(mainWindow.x + mainWindow.width - 90, mainWindow.y + mainWindow.height - 25, 85, 20);
                    if (GUI.Button(updateButton, AllTexts.GetText("update"))) {
                        // Clearing servers sends RealUpdate back to polling without resetting
                        // timeOut. The current auxServers snapshot stays visible until the new
                        // reply is processed.
                        servers = null;
                        MasterServer.ClearHostList();
                        MasterServer.RequestHostList("SOLVAZA2");
                    } else {
                        Rect cancelButton = new Rect(mainWindow.x + mainWindow.width - 180, mainWindow.y + mainWindow.height - 25, 85, 20);
                        if (GUI.Button(cancelButton, AllTexts.GetText("cancel"))) {
                            // Cancel dispatches MULTIPLAYER_MENU to switch screens.
                            EventManager.Dispatch(this, "MULTIPLAYER_MENU", "SCREEN");
                        }
                    }
                }
            break;

            // Exibindo a mensagem "conectando"
            case SelectServerStates.CONNECTING:
                // Uses the same 1-to-10 dot cycle as the searching text. This state is left
                // through RealUpdate, which opens the lobby screen, or through EventListener,
                // which sets an error state.
                string points2 = ".";
                for (int i = (int)Time.time % 10; i > 0; i--) {
                    points2 += ".";
                }

                Rect connectingText = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 5, mainWindow.height - 90);
                GUI.Label(connectingText, AllTexts.GetText("connecting") + points2);
            break;

            // Erro enquanto conectando
            case SelectServerStates.CONNETION_ERROR:
                Rect errorMessageBox = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 5, mainWindow.height - 90);
                GUI.Label(errorMessageBox, AllTexts.GetText("serverError"));

                Rect okButton4 = new Rect(mainWindow.x + mainWindow.width - 270, mainWindow.y + mainWindow.height - 25, 85, 20);
                if (GUI.Button(okButton4, AllTexts.GetText("ok"))) {
                    // Returns to the list with the selection still set, so OK retries the same
                    // lobby.
                    state = SelectServerStates.WAITING_USER;
                }
            break;

            // Sala cheia
            case SelectServerStates.FULL_ROOM:
                Rect messageBox2 = new Rect(mainWindow.x + 10, mainWindow.y + 55, mainWindow.width - 5, mainWindow.height - 90);
                GUI.Label(messageBox2, AllTexts.GetText("fullRoom"));
                
                Rect okButton5 = new Rect(mainWindow.x + mainWindow.width - 270, mainWindow.y + mainWindow.height - 25, 85, 20);
                if (GUI.Button(okButton5, AllTexts.GetText("ok"))) {
                    // ConnectToServer already cleared the selection, so the user must pick a lobby
                    // again.
                    state = SelectServerStates.WAITING_USER;
                }
            break;
        }
    }

    /// <summary>
    /// Método para conectar em um servidor
    /// </summary>
    /// <param name="hostData">hostData a ser conectado</param>
    private void ConnectToServer(HostData hostData) {
        // Nao conectando caso a sala esteja cheia
        if (hostData.connectedPlayers < 40) {
            // Lobbies with 40 or more players are refused before any network call: 39 connects, 40
            // goes to FULL_ROOM. The lobby name is recorded before the attempt, whatever its
            // result.
            Config.CONNECTED_LOBBY = hostData.gameName;

            state = SelectServerStates.CONNECTING;

            // Zerando conexoes
            if (Network.isServer || Network.isClient) {
                // Any current session, client or server, is closed before the new attempt.
                Network.Disconnect();
            }

            // NAT use follows the flag the host advertised.
            Network.useNat = hostData.useNat;

            // Reconectando na mesma sala
            if(Config.reconnectToLobby){
                // On a reconnect, the stored password replaces whatever is in roomPassword, even
                // when the stored one is empty.
                roomPassword = Config.LobbyPassword;
            }

            // Conectando a sala
            NetworkConnectionError connRes;
            if (roomPassword == "") {
                // An empty password selects the overload without one. NoError only means the
                // attempt started; acceptance or refusal arrives later.
                connRes = Network.Connect(hostData.ip, hostData.port);
            } else {
                connRes = Network.Connect(hostData.ip, hostData.port, roomPassword);
            }

            // Zerando os dados guardados dos usuarios
            UsersControl.users.Clear();
            RoomControl.rooms.Clear();
            RoomControl.runningRooms.Clear();
            ChatControl.messages.Clear();

            if (connRes == NetworkConnectionError.NoError) {
                // Indo pro menu com o lobby
                Config.GAME_TYPE = "SOLVAZA2";
                // On success, the lobby name becomes the game name, the room type and the client's
                // room server, and the room name is reset. Server and password are stored in
                // Config so that a later construction can reconnect.
                Config.GAME_NAME = hostData.gameName;
                Config.ROOM_TYPE = hostData.gameName;
                Config.ROOM_NAME = "";
                Game.client.roomServer = hostData.gameName;

                Config.desiredServer = hostData;
                Config.LobbyPassword = roomPassword;

                // RealUpdate watches this flag and opens the lobby screen once Network.isClient
                // turns true.
                waitingLobby = true;
            } else {
                // An immediate Connect error shows the generic server error and keeps the
                // selection.
                state = SelectServerStates.CONNETION_ERROR;
            }
        } else {
            // A full lobby clears the selection, so OK does nothing until another lobby is picked.
            desiredServer = null;
            selectedServerName = "";
            state = SelectServerStates.FULL_ROOM;
        }
    }

    /// <summary>
    /// Metodo da IScreen para esconder
    /// </summary>
    /// <param name="p_delay">Delay para iniciar</param>
    /// <returns>Retorna o tempo da animação</returns>
    public float Hide(float p_delay) {
        // Returns 0 seconds of hide animation.
        return 0f;
    }

    /// <summary>
    /// Metodo do IScreen para mostrar
    /// </summary>
    /// <param name="p_delay">Tempo para iniciar a animacao</param>
    /// <returns>Retorna o tempo da animacao</returns>
    public float Show(float p_delay) {
        // Likewise returns 0 seconds of show animation.
        return 0f;
    }

}
