/*
 * Two application roles as enum values: lobby server and game client.
 */
using UnityEngine;

public enum ApplicationType
{
	LOBBY_SERVER,
	GAME_CLIENT,
};
