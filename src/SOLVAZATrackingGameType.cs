/// <summary>
/// Game type for tracking, where NULL is an ordinary member and not a null reference.
/// </summary>
public enum SOLVAZATrackingGameType
{
	MULTIPLAYER,
	SINGLEPLAYER,
	NULL
}
