/*
 * Callback signature receiving a Unity WWW request object.
 */
using UnityEngine;

public delegate void SOLVAZATrackingReturn(WWW p_connection);
