/// <summary>
/// Player kinds, where HUMAN is zero, so an unset field reads HUMAN.
/// </summary>
public enum PlayerType
{
	HUMAN, IA, NETWORK, ESPECTADOR
}
