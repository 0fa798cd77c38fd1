/*
 * Names the Unity MonoBehaviour callback points, from frame updates to legacy networking
 * connection and failure messages.
 */
using UnityEngine;

public enum FunctionType
{
	AWAKE,
	START,
	UPDATE,
	FIXED_UPDATE,
	LATE_UPDATE,
	ON_GUI,
	ON_PLAYER_CONNECTED,
	ON_SERVER_INITIALIZED,
	ON_CONNECTED_TO_SERVER,
	ON_PLAYER_DISCONNECTED,
	ON_DISCONNECTED_FROM_SERVER,
	ON_FAILED_TO_CONNECT,
	ON_FAILED_TO_CONNECT_TO_MASTER_SERVER
}
