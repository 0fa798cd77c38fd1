/*
 * Draws a small password-recovery window with immediate-mode GUI calls, and one state field
 * decides what it shows. The user types an email and confirms with the OK button or Return. The
 * address goes to DataManager.RecoverPassword, and the window waits in CONNECTING_SERVER until
 * OnRetrievePassword parses the XML reply and picks the next state. The error panels go back to
 * entry with OK, while the success panel dispatches LOGIN_MENU with the email. Cancel also returns
 * to the login menu and passes the typed text only when it looks like an address.
 */
using UnityEngine;
using System.Xml;

public class ForgotPasswordMenu : IScreen
{
    private enum ForgotPasswordState
    {
		WAITING_USER,
		CONNECTING_SERVER,
		SERVER_ERROR,
		EMAIL_SENDED,
		INVALID_EMAIL
    }

	private string recoverMail;
    private GUISkin guiSkin;
    private Rect window;
	private ForgotPasswordState state;

    public ForgotPasswordMenu(GUISkin p_guiSkin)
    {
		this.recoverMail = "";
		this.guiSkin = p_guiSkin;
		this.state = ForgotPasswordState.WAITING_USER;
    }
	
	public ForgotPasswordMenu(string p_username, GUISkin p_guiSkin)
    {
		this.recoverMail = p_username;
		this.guiSkin = p_guiSkin;
		this.state = ForgotPasswordState.WAITING_USER;
    }

    public void Update()
    {
        GUI.skin = this.guiSkin;
        // The window is rebuilt on every call from the current screen size, so the panels follow
        // resizes; on 1024x768 it sits at (614.4, 274), 230 wide and 140 tall.
        this.window = new Rect(Screen.width * 0.6f, Screen.height * 0.5f - 110, 230, 140);
        GUI.Box(this.window, "", GUI.skin.GetStyle("window"));

        switch (this.state)
        {
            case ForgotPasswordState.WAITING_USER: DrawMain(); break;
            case ForgotPasswordState.CONNECTING_SERVER: DrawConnectingServer(); break;
            case ForgotPasswordState.SERVER_ERROR: DrawServerError(); break;
            case ForgotPasswordState.EMAIL_SENDED: DrawEmailSended(); break;
            case ForgotPasswordState.INVALID_EMAIL: DrawInvalidEmail(); break;
        }
    }

    public void RealUpdate(float p_deltaTime)
    {
    }
	
	private void DrawServerError()
	{
		Rect modalRect = new Rect(this.window.x + 5, this.window.y + 70, this.window.width - 10, 100);
		GUI.Label(modalRect, AllTexts.GetText("serverError"));
		
        Rect okButton = new Rect(this.window.x + this.window.width - 180, this.window.y + this.window.height - 25, 85, 20);
        if (GUI.Button(okButton, AllTexts.GetText("ok")))
        {
			// The typed email is kept here, so the user can send it again.
			this.state = ForgotPasswordState.WAITING_USER;
        }
	}
	
	private void DrawInvalidEmail()
	{
		Rect modalRect = new Rect(this.window.x + 5, this.window.y + 70, this.window.width - 10, 100);
		GUI.Label(modalRect, AllTexts.GetText("invalidEmail"));
		
        Rect okButton = new Rect(this.window.x + this.window.width - 180, this.window.y + this.window.height - 25, 85, 20);
        if (GUI.Button(okButton, AllTexts.GetText("ok")))
        {
			this.state = ForgotPasswordState.WAITING_USER;
			// An address the server rejected is cleared, so the user starts over.
			this.recoverMail = "";
        }
	}
	
	private void DrawEmailSended()
	{
		Rect modalRect = new Rect(this.window.x + 5, this.window.y + 70, this.window.width - 10, 100);
		GUI.Label(modalRect, AllTexts.GetText("passwordSended"));
		
        Rect okButton = new Rect(this.window.x + this.window.width - 180, this.window.y + this.window.height - 25, 85, 20);
        if (GUI.Button(okButton, AllTexts.GetText("ok")))
        {
            // The login menu receives the email as the event parameter.
            EventManager.Dispatch(this, "LOGIN_MENU", "SCREEN", this.recoverMail);
        }
	}
	
	private void DrawConnectingServer()
	{
		string dots = "";
		// Whole seconds modulo 5 cycle from 0 to 4 dots; at 7.3 seconds, 7 % 5 = 2 gives "..". The
		// switch covers every value the modulo can produce.
		int dotCount = (int)Time.time % 5;
		
		switch(dotCount)
		{
		case 0:
			dots = "";
			break;
		case 1:
			dots = ".";
			break;
		case 2:
			dots = "..";
			break;
		case 3:
			dots = "...";
			break;
		case 4:
			dots = "....";
			break;
		}
		
		Rect modalRect = new Rect(this.window.x + 5, this.window.y + 70, this.window.width - 10, 100);
		GUI.Label(modalRect, AllTexts.GetText("connecting") + dots);
	}
	
	private void DrawMain()
	{
        bool validateKeyPressed = false;
        // Return is read from the raw GUI event, so the keyboard submits the same way as the OK
        // button.
        if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return)
        {
            validateKeyPressed = true;
        }
		
        Rect mailText = new Rect(this.window.x + 5, this.window.y + 50, 80, 20);
        GUI.Label(mailText, AllTexts.GetText("email"));
        this.recoverMail = GUI.TextField(new Rect(this.window.x + 5, this.window.y + 70, 220, 20), this.recoverMail);
		
        Rect okButton = new Rect(this.window.x + this.window.width - 180, this.window.y + this.window.height - 25, 85, 20);
        if ((GUI.Button(okButton, AllTexts.GetText("ok"))) || validateKeyPressed)
        {
			// The state changes once the request has started, and the reply callback sets it again
			// later.
			DataManager.RecoverPassword(this.recoverMail, OnRetrievePassword);
			this.state = ForgotPasswordState.CONNECTING_SERVER;
        }
        else
        {
            // The Cancel button is not drawn in the frame in which OK fired.
            Rect cancelButton = new Rect(this.window.x + this.window.width - 90, this.window.y + this.window.height - 25, 85, 20);
            if (GUI.Button(cancelButton, AllTexts.GetText("cancel")))
            {
	            // More than five characters plus an "@" count as an address worth handing back to
	            // the login menu; otherwise the menu opens with no parameter.
	            if ((this.recoverMail.Length > 5) && (this.recoverMail.IndexOf("@") != -1))
	            {
                    EventManager.Dispatch(this, "LOGIN_MENU", "SCREEN", this.recoverMail);
	            }
	            else
	            {
                    EventManager.Dispatch(this, "LOGIN_MENU", "SCREEN");
	            }
            }
        }
	}
	
    /// <summary>
    /// Any non-empty p_error means a server error. With no error, a null or empty p_data leaves the
    /// state unchanged, so the window keeps showing the connecting animation.
    /// </summary>
    public void OnRetrievePassword(string p_error, string p_data)
    {	
		if(p_error != "")
		{
			this.state = ForgotPasswordState.SERVER_ERROR;			
		}
		else
		{
			if( (p_data != null) && (p_data != ""))
			{
                // The reply can arrive with escaped angle brackets, and turning them back lets it
                // load as XML.
                p_data = p_data.Replace("&lt;", "<");
                p_data = p_data.Replace("&gt;", ">");
				
				XmlDocument xmlDoc = new XmlDocument();
				// With no resolver, the parser does not fetch external resources that the reply
				// refers to.
				xmlDoc.XmlResolver = null;
                
				try
                {
					xmlDoc.LoadXml(p_data);
				}
                catch(System.Exception ex)
                {
					WebDebugger.Log("ForgotPasswordMenu - OnRetrievPassword(): " + ex.ToString());
					xmlDoc = null;
				}
                
                if(xmlDoc != null)
                {
					// Only the first status element is read, and a reply without one counts as a
					// server error.
					if(xmlDoc.GetElementsByTagName("status")[0] != null)
                    {
					    int xmlStatus = int.Parse(xmlDoc.GetElementsByTagName("status")[0].InnerText);
						
					    // Status values other than these five leave the state at
					    // CONNECTING_SERVER.
					    switch(xmlStatus)
					    {
					        case 0: // Senha enviada com sucesso...
						        this.state = ForgotPasswordState.EMAIL_SENDED;
						        break;
					
					        case -1: // Usuário inexistente
						        this.state = ForgotPasswordState.INVALID_EMAIL;
						        break;
						
					        case -2: // Erro no envio de e-mail...
						        this.state = ForgotPasswordState.SERVER_ERROR;
						        break;
						
					        case -3: // Falta de parâmetros...
						        this.state = ForgotPasswordState.SERVER_ERROR;
						        break;
						
					        case -4: // Erro no banco de dados...
						        this.state = ForgotPasswordState.SERVER_ERROR;
						        break;
					    }
                    }
                    else
                    {
                        this.state = ForgotPasswordState.SERVER_ERROR;
                    }
                }
                else
                {
                    this.state = ForgotPasswordState.SERVER_ERROR;
                }
			}
		}
    }

    public float Hide(float p_delay)
    {
        return 0.0f;
    }

    public float Show(float p_delay)
    {
        return 0.0f;
    }
}
