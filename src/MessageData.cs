using UnityEngine;

/// <summary>
/// Class that represents a message received by a user in chat
///  a message can be received from:
/// - SERVER : when it has 0 as senderId
/// - PLAYER : when it has an id that points to a player, which is also located on clients array
/// </summary>
public class MessageData 
{		
	public int    senderId;
	public string senderName;
	public string message;
	/// <summary>
	/// 1 means normal, 0 means logged but not broadcast, and -1 or -2 are reject codes that
	/// ChatControl turns into a notice.
	/// </summary>
	public int valid = 1;
	
	/// <summary>
	/// Arguments come in (message, name) order, unlike the other constructors. A senderId of 0
	/// marks the server.
	/// </summary>
	public MessageData(string p_message, string p_senderName)
	{
		senderId = 0;
		senderName = p_senderName;
		message = p_message;
		valid = 1;
	}
	
	public MessageData(int p_senderId, string p_message)
	{
		senderId = p_senderId;
		message = p_message;
		valid = 1;
		// senderName stays null when there is no users table, and is "PLAYER" when the id is not
		// in it.
		if (UsersControl.users != null)
		{
			if (UsersControl.users.ContainsKey(senderId))
				senderName = ((UserData)UsersControl.users[senderId]).userNick;
			else
				senderName = "PLAYER";
		}
	}
	
	public MessageData(int p_senderId, string p_message, int p_valid)
	{
		senderId = p_senderId;
		message = p_message;
		valid = p_valid;
		if (UsersControl.users != null)
		{
			if (UsersControl.users.ContainsKey(senderId))
				senderName = ((UserData)UsersControl.users[senderId]).userNick;
			else
				senderName = "PLAYER";
		}
	}
}
