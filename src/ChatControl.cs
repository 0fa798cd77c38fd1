using System.Collections;
using UnityEngine;

/// <summary>
/// Class that controls the chat system by keeping an ArrayList of messages to be displayed
/// It also keeps track of flooding detection by controlling if a user has sant a whole number of messages
/// in a short ammount of time. If this happens, user is prevented from sending messages for a while
/// </summary>
public class ChatControl : MonoBehaviour {
	const int maxMessages = 40;
			
    private NetworkView nv;	
	/// <summary>
	/// Static so InGameChat can read it directly. Start replaces it with a new list, and every add
	/// below drops the oldest entry once the count passes maxMessages (40).
	/// </summary>
	public static ArrayList messages;
	/// <summary>
	/// Flood state is static, so IsValid and every instance share a single counter and lockout.
	/// </summary>
	private static float floodingTime;
	private static bool flooding;
	private static float totalTime;
	private static float messagesSent;
	
	/// <summary>
	/// Set standard values to all mandatory variables
	/// </summary>
    public void Start()
    {
		flooding = false;
		floodingTime = 0;
		totalTime = 0;
		messagesSent = 0;
		
        nv = networkView;
        messages = new ArrayList();
		
		//add the listener of an Event Manager to certain events
		EventManager.AddListener(EventListener, "CHAT");
    }	
	
	private void Update()
	{
		if (flooding == false)
		{
			// The count is checked only when a 1-second window closes. For example, 6 sends within
			// one window start a 30-second lockout at the next boundary.
			if (totalTime <= 0)
			{
				//checks if flood has occurred on the previous time frame
				if (messagesSent >= 6f)
				{
					floodingTime = 30f;
					flooding = true;
				}
				totalTime = 1f;
				messagesSent = 0;
			}
			
			totalTime -= Time.deltaTime;
		} else {
			// While flooding, IsValid still increments messagesSent. The reset when the lockout
			// ends keeps those sends from triggering a new lockout straight away.
			floodingTime -= Time.deltaTime;
			if (floodingTime <= 0)
			{
				//normal chat operation
				totalTime = 1f;
				messagesSent = 0;
				flooding = false;
			}
		}
	}
	
	/// <summary>
	/// Listener of an Event Manager.
	/// Receives messages from Event Manager and processes them
	/// </summary>
	/// <param name='p_sender'>
	/// Sender of the event
	/// </param>
	/// <param name='p_evt'>
	/// The event that was sent
	/// </param>
	private void EventListener(object p_sender, GlobalEvent p_evt)
	{
		switch (p_evt.name)
		{
		case "SPECIAL_MESSAGE":
			//receive special message as a MessageData
		{
			// The param must be a MessageData; any other type makes this cast throw.
			MessageData l_message = (MessageData)p_evt.param;
			messages.Add (l_message);
			EventManager.Dispatch(this, "MESSAGE_RECEIVED", "CHAT");
			//control if the server is sending too many messages
			if (messages.Count > maxMessages)
				messages.RemoveAt(0);
		}
		break;
		
		case "CHAT_SEND_MESSAGE":
			//client is sending a message
		{
			//checks if user is not flooding
			if (!flooding)
			{
				MessageData l_msg = (MessageData)p_evt.param;
				// Negative values are the reject codes shown under MESSAGE_INVALID. Setting the
				// value to 0 means the server still logs the message but never broadcasts it,
				// because broadcasting needs valid > 0.
				if (l_msg.valid < 0)
				{
					EventManager.Dispatch(this, "MESSAGE_INVALID", "CHAT", l_msg.valid);
					l_msg.valid = 0;
				}
				//sends the message to the server
				if (Network.isServer)
				{
					ServerMessage(l_msg.senderId, l_msg.message, l_msg.valid, new NetworkMessageInfo());
				} else
					nv.RPC("ServerMessage", RPCMode.Server, l_msg.senderId, l_msg.message, l_msg.valid);
			} else {
				EventManager.Dispatch(this, "MESSAGE_FLOODING", "CHAT");
			}
		}
		break;
		
		case "MESSAGE_FLOODING":
			//sends a special message to this client, telling that he is flooding
		{
			// floodingTime is truncated, so 29.7 seconds left is shown as "Wait 29 seconds".
			MessageData l_msg2 = new MessageData(Game.client.userId, "Flood detected! Wait " + ((int)floodingTime).ToString() + " seconds before sending messages again!");
			messages.Add(l_msg2);
			//control if the server is sending too many messages
			if (messages.Count > maxMessages)
				messages.RemoveAt(0);
		}
		break;
		case "MESSAGE_INVALID":
		{
			int l_typeException = (int)p_evt.param;
			// A code other than -1 or -2 leaves this empty, and an empty notice is still added to
			// the list.
			string l_sentencaExce = "";
			switch (l_typeException)
			{
			case -2:
				l_sentencaExce = "NAO SAO PERMITIDOS XINGAMENTOS!";
			break;
			case -1:
				//Server URL
				l_sentencaExce = "VOCÊ NÃO PODE ENVIAR LINKS NA MENSAGEM!";
			break;
			}
			MessageData l_msgInvalid = new MessageData(Game.client.userId, l_sentencaExce);
			messages.Add(l_msgInvalid);
			//control if the server is sending too many messages
			if (messages.Count > maxMessages)
				messages.RemoveAt(0);
		}
		break;
		}
	}

    /// <summary>
    /// Function that is called only on server side.
    /// The client users send RPC to this method, then the server sends the message
    /// to the clients, as the user of that id only when that user's player sent it
    /// 
    /// IMPORTANT: This is only an intermediate
    /// </summary>
    /// <param name="p_userId">
    /// The user id.
    /// </param>
    /// <param name="p_message">
    /// The message.
    /// </param>
    /// <param name="p_info">
    /// Who sent it; the server's own call passes a new one, which is the server's.
    /// </param>
	[RPC]
    public void ServerMessage(int p_userId, string p_message, int p_valid, NetworkMessageInfo p_info)
    {
		if (Network.isServer)
		{
			string l_senderName = "";
			// The name is resolved only when the id's registered NetworkPlayer is the RPC sender.
			// An id sent from a different connection ends up as "INVALID" and is not broadcast.
			if (UsersControl.users.ContainsKey(p_userId) && ((UserData)UsersControl.users[p_userId]).netPlayer == p_info.sender)
			{
				UserData l_user = (UserData)UsersControl.users[p_userId];
				l_senderName = l_user.userNick;
			} else {
				if (Game.clients != null)
				{
					bool found = false;
					// The loop has no break, so when several entries match, the last one sets the
					// name.
					for (int i=0;i<Game.MAX_CLIENTS;i++)
					{
						if (Game.clients[i].userId == p_userId && Game.clients[i].netPlayer == p_info.sender)
						{
							l_senderName = Game.clients[i].userNick;
							found = true;
						}
						
					}
					if (found == false)
						l_senderName = "INVALID";
				} else 
					l_senderName = "INVALID";
			}
			
			// Broadcasting needs both a positive validity and a resolved sender.
			if (p_valid > 0 && l_senderName != "INVALID")
				networkView.RPC("ClientMessage", RPCMode.All, p_userId, p_message);
			
			// Every message that reaches the server is logged, including rejected and unresolved
			// ones.
			DataManager.ChatLog(p_userId, p_valid, p_message, null);
		}
    }
    /// <summary>
    /// Function that is called only on client side (even the server itself).
    /// The server will send RPC to all clients, so they can print the entire Chat and add this
    /// new message to the Messages ArrayList.
    ///  
    /// </summary>
    /// <param name="p_userId">
    /// The user id.
    /// </param>
    /// <param name="p_message">
    /// The message.
    /// </param>
	[RPC]
    public void ClientMessage(int p_userId, string p_message)
    {
        // The users table is checked first, then the clients array. An id found in neither is
        // dropped without adding anything.
        if (UsersControl.users.ContainsKey(p_userId))
        {
			
				// The constructor may already have set senderName; it is overwritten with the nick
				// from the entry found here.
				MessageData l_message = new MessageData(p_userId, p_message);
			UserData l_user = (UserData)UsersControl.users[p_userId];
			l_message.senderName = l_user.userNick;
			EventManager.Dispatch(this, "MESSAGE_RECEIVED", "CHAT");
            messages.Add(l_message);
			
			//control if the server is sending too many messages
			if (messages.Count > maxMessages)
				messages.RemoveAt(0);
        }
		else if (Game.clients != null)
		{
			for (int i=0;i<Game.clients.Length;i++)
			{
				if (Game.clients[i].userId == p_userId)
				{
				MessageData l_message = new MessageData(p_userId, p_message);
				UserData l_user = Game.clients[i];
				l_message.senderName = l_user.userNick;
				EventManager.Dispatch(this, "MESSAGE_RECEIVED", "CHAT");
				messages.Add(l_message);
				//control if the server is sending too many messages
				if (messages.Count > maxMessages)
					messages.RemoveAt(0);
				}
			}
		}
    }
	
	/// <summary>
	/// Counts a message sent by this client for the flooding detection.
	/// </summary>
	/// <returns>
	/// the validity of the message, always 1
	/// </returns>
	/// <param name='chatMessage'>
	/// Chat message.
	/// </param>
	public static int IsValid(string chatMessage)
	{
		// Each call counts as one send attempt, including calls made during a lockout. Callers
		// must call it exactly once per message sent.
		messagesSent++;
		return 1;
	}
}
