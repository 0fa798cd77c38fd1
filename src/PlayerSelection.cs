/*
 * Connection and client type enums, plus plain structs holding slot and selection pairs and a
 * next-screen request given as an IScreen or a name.
 */
using UnityEngine;

public enum ConnectionType { 
	CLIENT, 
	MODERATOR 
}

public enum ClientType {
	GUEST,
	REGISTERED,
	INVALID
}

public struct ChangeCharacterStruct
{
	public int slot;
	public int selection;
	public bool motion;
}

public struct CanChangeCharacter
{
	public int slot;
	public int selection;
}

public struct ChangeScreenStruct
{
	public IScreen nextScreen;
	public bool up;
	public string strNextScreen;
}
