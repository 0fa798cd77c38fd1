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
	private MessageData[] allMessages;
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
	
	//messages of the CHAT context; empty until its issue
	void ChatListener(object sender, GlobalEvent ev)
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (SelectionScreenManager.gameType != GameType.MULTIPLAYER)
        {
            Destroy(gameObject);
        }

		if (chatTime < 6f)
			chatTime += Time.deltaTime;
		else {
			showing = false;
			
			focusPressedEnter = false;
			focusReceivedMessage = false;
		}
	}
}
