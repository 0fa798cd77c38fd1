/*
 * Lobby server settings; maxPlayers plus maxSpectators sets connection slots.
 */
using UnityEngine;

public class ServerData
{
	public string gameType;
	public string gameName;
	public string gamePassword;
	public int    maxPlayers;
	public int    maxSpectators;
	public int    port;
}
