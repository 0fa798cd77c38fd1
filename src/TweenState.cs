/// <summary>
/// Tween states, where DELAY is zero, so a default value reads DELAY rather than INITIALIZED.
/// </summary>
public enum TweenState
{
	DELAY, RUNNING, PAUSED, COMPLETE, CANCELED, INITIALIZED
}
