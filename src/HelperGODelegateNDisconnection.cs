/*
 * Callback signature receiving a NetworkDisconnection value from Unity's legacy networking API.
 */
using UnityEngine;

public delegate void HelperGODelegateNDisconnection(NetworkDisconnection p_info);
