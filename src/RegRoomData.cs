using UnityEngine;

/*
 * Classe que carrega os dados para enviar uma sala especifica ao cliente
 */
public class RegRoomData
{
	public NetworkPlayer targetPlayer;
	/// <summary>
	/// LobbyServer fills this with an occupied slot's user id for JOIN_ROOM_ON_USER.
	/// </summary>
	public int leavingUserId;
	public RoomData room;
}
