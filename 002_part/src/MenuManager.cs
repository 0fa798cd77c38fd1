using UnityEngine;

/// <summary>
/// Main menu's controller. For now only the state other scripts read from it.
/// </summary>
public class MenuManager : MonoBehaviour {
	#region Static Variables
	public static bool connectionTested;//natCapable holds the connection test's result
	public static ConnectionTesterStatus natCapable;
	public static bool useNat;//a hosted room needs NAT punchthrough
	public static Vector2 helpUpperLeftCorner;//help area's corners, in bottom-up screen units
	public static Vector2 helpLowerRightCorner;
	#endregion
}
