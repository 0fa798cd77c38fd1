/// <summary>
/// Movement states, where IDLE is zero and is therefore the default value.
/// </summary>
public enum PlayerMovements
{
	IDLE,
	MOVING,
	MOVING_TO_POINT
}
