/// <summary>
/// The two teams, used as 0/1 indexes (VolleyPlayer.team): RED is slots 0 and 1, BLUE slots 2 and 3.
/// </summary>
public enum Teams
{
	RED, BLUE
}
