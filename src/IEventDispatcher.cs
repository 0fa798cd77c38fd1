/// <summary>
/// Generic dispatcher contract that adds or removes BaseEventHandler callbacks, then dispatches a
/// sender, a name and any number of extra arguments.
/// </summary>
public interface IEventDispatcher <T, U>
{
	void AddListener(BaseEventHandler<T, U> p_callback);

	void RemoveListener(BaseEventHandler<T, U> p_callback);

	void RemoveAllListeners();

	void Dispatch(T sender, U p_name, params object[] p_args);
}
