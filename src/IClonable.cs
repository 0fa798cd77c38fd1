/// <summary>
/// Copy contract returning object, so callers must cast the result back to its type.
/// </summary>
public interface IClonable
{
	object Clone();
}
