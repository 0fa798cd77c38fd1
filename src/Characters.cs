/// <summary>
/// Character names as enum values, numbered from zero in declaration order.
/// </summary>
public enum Characters
{
	BRUNO,
	DANTE,
	EDER,
	GIBA,
	LEANDRO,
	LUCAS,
	MARLON,
	MURILO,
	RODRIGAO,
	SAMUEL,
	SERGINHO,
	SIDAO,
	BERNARDINHO,
	GUSTAVO,
	ANDRE_N,
	ANDRE_H,
	JOSEROBERTO,
	DANI,
	MARI,
	FABI,
	FABIANA,
	JAQUELINE,
	SHEILA
}
