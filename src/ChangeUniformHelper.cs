/// <summary>
/// A plain data holder pairing a slot index, 0 by default, with a side flag, false by default.
/// </summary>
public class ChangeUniformHelper
{
    public int slot = 0;
    public bool side = false;
}
