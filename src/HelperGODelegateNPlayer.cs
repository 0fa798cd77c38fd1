/*
 * Callback signature receiving a NetworkPlayer from Unity's legacy networking API.
 */
using UnityEngine;

public delegate void HelperGODelegateNPlayer(NetworkPlayer p_player);
