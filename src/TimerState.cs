// Timer states
public enum TimerState
{
	/// <summary>
	/// RUNNING is the default value.
	/// </summary>
	RUNNING, STOPPED, PAUSED
}
