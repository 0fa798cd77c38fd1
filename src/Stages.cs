/// <summary>
/// Stage identifiers, where NONE comes last with value 4, so the default zero is PRACA, not NONE.
/// </summary>
public enum Stages
{
	PRACA,
	TERRACO,
	GALPAO,
	ESQUINA,
	NONE
}
