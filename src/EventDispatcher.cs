/*
 * A generic listener list: callbacks are added to and removed from one multicast delegate.
 * Dispatch wraps the event type and arguments in a BaseEvent and calls every listener with a
 * sender.
 */
using UnityEngine;

//===================================================================
// EventDispatcher.cs
// This file contains the definition of a generic Event Dispatcher
//===================================================================

internal class EventDispatcher{ public EventDispatcher(){} }
public class EventDispatcher<T,U> : IEventDispatcher<T,U>
{
	public BaseEventHandler<T,U> OnEvent;
	
	private T sender;
	public EventDispatcher( T p_sender ) { sender = p_sender; }
	public EventDispatcher(){}

	public void AddListener( BaseEventHandler<T,U> p_callback ) { OnEvent += p_callback; }
	public void RemoveListener( BaseEventHandler<T,U> p_callback ) { OnEvent -= p_callback; }
	public void RemoveAllListeners() { OnEvent = null; }
	public void Dispatch( T p_sender, U p_type, params object[] p_args )
	{ if( OnEvent == null ) return; OnEvent( p_sender, new BaseEvent<U>( p_type, p_args ) ); }
	
	/// <summary>
	/// Uses the sender given to the constructor; the parameterless constructor leaves it at its
	/// default.
	/// </summary>
	public void Dispatch( U p_type, params object[] p_args )
	{ if( OnEvent == null ) return; OnEvent( sender, new BaseEvent<U>( p_type, p_args ) ); }
}
