/// <summary>
/// Uniform choices numbered 0 to 5 in declaration order, with AMARELO_E_VERDE_SEM_MANGA at zero as
/// the default.
/// </summary>
public enum Uniforms 
{
	AMARELO_E_VERDE_SEM_MANGA,
	VERDE_SEM_MANGA,
	BRANCO_SEM_MANGA,
	VERDE_SEM_MANGA_TREINO,
	VERDE,
	AMARELO_E_VERDE
}
