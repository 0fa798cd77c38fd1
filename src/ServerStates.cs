/// <summary>
/// Server states, where INVALID is zero, so an unset field reads INVALID.
/// </summary>
public enum ServerStates
{
	INVALID,
	TESTING,
	DISCONNECTED,
	INITIALIZING,
	RUNNING,
	ERROR
}
