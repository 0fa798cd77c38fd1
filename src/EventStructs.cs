/*
 * Serializable value type whose only data is one private byte.
 */
using System;
using UnityEngine;

[Serializable]
public struct EventStructs {
	byte id;
}
