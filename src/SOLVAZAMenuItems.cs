/// <summary>
/// Menu item identifiers, numbered implicitly and carried by the mouse events. MUSIC is 17 and
/// MUSIC0 is 18, and likewise EFFECTS is 23 and EFFECTS0 is 24, so each numbered item sits just
/// after its header. Inserting a member earlier shifts all of these values.
/// </summary>
public enum SOLVAZAMenuItems
{
	SINGLE_PLAYER,
	MULTIPLAYER,
	OPTIONS,
	RANKING,
	HELP,
	
	JOYSTICK_LIGADO,
	JOYSTICK_DESLIGADO,
	GRAFICOS_ALTO,
	GRAFICOS_BAIXO,
	
	HELP_MULTIPLAYER,
	HELP_HOW_TO_PLAY,
	HELP_RANKING,
	HELP_COMUNIDADES,
	
	MULTIPLAYER_LOGIN,
	MULTIPLAYER_VISITANTE,
	MULTIPLAYER_REGISTRO,
	
	GO_BACK,
	
	MUSIC,
	MUSIC0,
	MUSIC1,
	MUSIC2,
	MUSIC3,
	MUSIC4,
	
	EFFECTS,
	EFFECTS0,
	EFFECTS1,
	EFFECTS2,
	EFFECTS3,
	EFFECTS4,
	
	NONE,

	RESTART_MATCH,
	RETURN_TEAM_SELECT,
	LEFT_RANKING,
	RIGHT_RANKING,
	NEWS
}
