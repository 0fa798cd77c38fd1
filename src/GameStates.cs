// Game State Machine States
public enum GameStates
{
	/// <summary>
	/// The state machine switches on these values; new states must be appended so that stored or
	/// sent ordinals stay valid.
	/// </summary>
	INGAME, SERVICE, STANDBY, VERSUS, END, BEGINING, REPLAY
}

//GameType
public enum GameType
{
	MULTIPLAYER, SINGLEPLAYER
}
