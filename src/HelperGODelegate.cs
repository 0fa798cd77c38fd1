/// <summary>
/// Parameterless callback signature with no return value, so any matching method fits.
/// </summary>
public delegate void HelperGODelegate();
