/*
 * Callback signature receiving a NetworkConnectionError value from Unity's legacy networking API.
 */
using UnityEngine;

public delegate void HelperGODelegateNError(NetworkConnectionError p_error);
