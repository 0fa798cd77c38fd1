/// <summary>
/// Build indexes of the scenes (Application.loadedLevel).
/// </summary>
public enum ESCENES
{
	GAME = 3 //04_game
}
