/// <summary>
/// Area categories, where UP is zero and so is the default for an unassigned field.
/// </summary>
public enum PlayerAreas
{
	UP,
	MIDDLE,
	DOWN,
	OUT,
	DESPERATE,
	JUST_TRY,
	BLOCK
}
