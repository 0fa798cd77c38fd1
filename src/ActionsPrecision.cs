/// <summary>
/// Holds static, writable float values named after hit actions, plus a Standard value of 1.
/// </summary>
public class ActionsPrecision
{
	public static float Manchete = 7;
	public static float Toque = 6;
	public static float Foot = 10f;
	public static float Peixinho = 15f;
	public static float Standard = 1.0f;
}
