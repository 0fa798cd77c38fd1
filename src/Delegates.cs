/// <summary>
/// A generic sender-and-event handler, plus a callback taking error and data strings.
/// </summary>
public delegate void BaseEventHandler<T,U>( T sender, BaseEvent<U> ev );

public delegate void ConnectionHandler( string p_error, string p_data );
