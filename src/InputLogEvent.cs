/// <summary>
/// Input log phases, where START is zero and is therefore the default value.
/// </summary>
public enum InputLogEvent
{
	START, UPDATE, COMPLETE, IDLE
}
