/*
 * Draws the multiplayer chat overlay from ChatControl.messages and sends typed text as
 * CHAT_SEND_MESSAGE events on the CHAT context. Outside multiplayer, Start and Update destroy the
 * object. Otherwise ChatListener opens the panel on MESSAGE_RECEIVED and asks OnGUI to scroll to
 * the newest line. OnGUI toggles typing with Return, copies the shared list each pass and lays the
 * messages out by computed height. Update counts chatTime, which key presses, typing and received
 * messages reset to 0, and hides the panel after 6 seconds.
 */
using UnityEngine;

public partial class InGameChat : MonoBehaviour
{
	public GUISkin skin;
	
	private string currentMessage;
	private bool showing;
	private bool focusPressedEnter;
	private bool focusReceivedMessage;
	private float chatTime;
	private Vector2 scroolPos;
	/// <summary>
	/// Snapshot of ChatControl.messages that is rebuilt on every OnGUI pass, so the layout loop
	/// reads an array that cannot change under it.
	/// </summary>
	private MessageData[] allMessages;
    /// <summary>
    /// Total height of the messages laid out on the previous pass. It is used as the scroll view's
    /// content height, then reset and summed again during the same pass.
    /// </summary>
    private float previousChatTop;

	// Use this for initialization
	void Start ()
	{
        if (SelectionScreenManager.gameType == GameType.MULTIPLAYER)
        {
            previousChatTop = 0;
            currentMessage = "";
            showing = false;
            scroolPos = new Vector2();
            EventManager.AddListener(ChatListener, "CHAT");
            allMessages = null;
        } else {
            Destroy(gameObject);
        }
	}
	
	//messages of the CHAT context: a message received shows the chat
	void ChatListener(object sender, GlobalEvent ev)
	{
		if(ev.name == "MESSAGE_RECEIVED")
		{
			showing = true;
			focusReceivedMessage = true;
			chatTime = 0;
		}
	}
	
	// Return opens the message field and then sends what was typed; the chat shows for a while
	// after a key or a message.
	void OnGUI()
	{
		if(Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return)
		{
			// The first Return opens the text field. The second one sends if there is text, or
			// only closes the field if it is empty. ChatControl.IsValid also counts the message
			// for flood detection.
			if(focusPressedEnter && currentMessage.Length > 0)
			{
				MessageData chatMessageData = new MessageData(Game.client.userId, currentMessage, ChatControl.IsValid(currentMessage));
				EventManager.Dispatch(this, "CHAT_SEND_MESSAGE", "CHAT", chatMessageData);
				currentMessage = "";
			}
			focusPressedEnter = !focusPressedEnter;
			showing = true;
			chatTime = 0;
			// Marking the event Used keeps the TextField drawn later in this pass from also
			// handling this Return.
			Event.current.type = EventType.Used;
		}
		if(!showing)
			return;
		
		GUI.skin = skin;
		Rect chatRect = new Rect(10, Screen.height*0.5f, Screen.width*0.4f, Screen.height*0.3f);
		GUI.Box(chatRect, "", GUI.skin.GetStyle("window"));
		
		allMessages = new MessageData[ChatControl.messages.Count];
		ChatControl.messages.CopyTo(allMessages, 0);
		
		// Content height is never below the visible area (chatRect.height - 25), so the
		// bottom-scroll offset set next is not negative. For example, a 600 px screen gives
		// chatRect.height 180 and a 155 px view.
		if(previousChatTop < chatRect.height - 25)
			previousChatTop = chatRect.height - 25;
		//a message received shows the latest ones
		if(focusReceivedMessage)
			scroolPos.y = previousChatTop - (chatRect.height - 25);
		
		scroolPos = GUI.BeginScrollView(new Rect(chatRect.x, chatRect.y, chatRect.width, chatRect.height - 25), scroolPos, new Rect(0, 0, chatRect.width - 20, previousChatTop), false, true);
		previousChatTop = 0;
		for(int i = 0; i < allMessages.Length; i++)
		{
			// Each line holds about (width - 130) / 6.5 characters, giving 20 px per line. With
			// chatRect.width 400, a 100-character message gives 1 + 650 / 270 = 3.4, truncated to
			// 3, which is 60 px.
			float heigthLabel = ((int)(1.0f + allMessages[i].message.Length * 6.5f/(chatRect.width - 130)))*20;
			GUI.Label(new Rect(5, previousChatTop, 100, 20), allMessages[i].senderName);
			GUI.Label(new Rect(102, previousChatTop, 20, 20), ">>");
			GUI.Label(new Rect(120, previousChatTop, chatRect.width - 150, heigthLabel), allMessages[i].message);
			previousChatTop = previousChatTop + heigthLabel;
		}
		GUI.EndScrollView();
		
		if(focusPressedEnter)
		{
			// Focus is requested by the name that SetNextControlName gives the TextField drawn
			// just after it.
			GUI.FocusControl("chatMessage");
			GUI.SetNextControlName("chatMessage");
			// Input is capped at 200 characters.
			string message = GUI.TextField(new Rect(chatRect.x, chatRect.y + chatRect.height - 22, chatRect.width, 20), currentMessage, 200);
			//typing keeps the chat open
			if(message != currentMessage)
				chatTime = 0;
			currentMessage = message;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (SelectionScreenManager.gameType != GameType.MULTIPLAYER)
        {
            Destroy(gameObject);
        }

		// After 6 seconds with no reset, the panel hides and both focus flags clear, so the next
		// Return opens the field again rather than sending.
		if (chatTime < 6f)
			chatTime += Time.deltaTime;
		else {
			showing = false;
			
			focusPressedEnter = false;
			focusReceivedMessage = false;
		}
	}
}
