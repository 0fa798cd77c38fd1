/*
 * Runs a static tween engine. Add creates a TweenNode that animates a named field or property of a
 * target through reflection, and registers it both in one shared list that Update steps each frame
 * and in a per-target list used by Cancel, Pause and Unpause. Update must be called once per
 * frame; it advances every node and drops those whose Update returns false. Nodes report lifecycle
 * events to check. On AWAKE, check removes running or paused nodes of the same target and property
 * unless the waking node's ITweenable allows overlap. On COMPLETE or CANCEL, it takes the node out
 * of its target's list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

public class Tween : ITweenable
{
	/// <summary>
	/// Maps a target to the FixedList of its nodes; Add relies on an absent target reading as null.
	/// </summary>
	private static Dictionary cache;
	
	/// <summary>
	/// Every node still being stepped, in the order added.
	/// </summary>
	private static FixedList node;
	/// <summary>
	/// q, it, len, td and aux are scratch fields shared by Cancel, Pause, Unpause and check, so
	/// their values do not persist between calls.
	/// </summary>
	private static FixedList q;
	
	private static int it;
	private static int len;
	// Update's place in node, moved back when check removes an earlier node during Update.
	private static int updating;
	
	private static TweenNode td;
	private static TweenNode aux;

	private static System.Object k;
	
	/// <summary>
	/// Creates both collections on first use; Update and CancelAll instead return early while node
	/// is null.
	/// </summary>
	private static void initialize()
	{
		if ( node != null )
			return;
		
		node = new FixedList( 5000 );
		cache = new Dictionary( 1000 );			
	}
	
	public static TweenNode Add( ITweenable p_node, object p_target, string p_property, object p_value, float p_duration, float p_delay, float[] p_transition, TweenHandler p_callback )
	{	
		initialize();
		
		td = new TweenNode( p_node, p_target, p_property, p_value, p_duration, p_delay, p_transition, p_callback );	
		// check must be subscribed so AWAKE, COMPLETE and CANCEL keep the per-target list in step
		// with node states. The caller's callback, added in the constructor, runs before it.
		td.listener += new TweenHandler( check );
		
		node.Add( td );
			
		// The first tween on a target creates that target's list with capacity 20.
		if ( cache[ td.target ] == null )
		{
			cache[ td.target ] = new FixedList( 20 );
		}
		
		( (FixedList) cache[ td.target ] ).Add( td );
		
		return td;
	}

	// Sin el callback.	
	public static TweenNode Add( ITweenable p_node, object p_target, string p_property, object p_value, float p_duration, float p_delay, float[] p_transition )
	{
		return Add( p_node, p_target, p_property, p_value, p_duration, p_delay, p_transition, new TweenHandler( check ) );
	}

	// Sin el delay.	
	public static TweenNode Add( ITweenable p_node, object p_target, string p_property, object p_value, float p_duration, float[] p_transition )
	{
		return Add( p_node, p_target, p_property, p_value, p_duration, 0, p_transition, new TweenHandler( check ) );
	}

	// Sin la transición ni delay.
	public static TweenNode Add( ITweenable p_node, object p_target, string p_property, object p_value, float p_duration )
	{
		// Defaults to no delay and Transition.OutCubic.
		return Add( p_node, p_target, p_property, p_value, p_duration, 0, Transition.OutCubic, new TweenHandler( check ) );
	}

	public static TweenNode Add( object p_target, string p_property, object p_value, float p_duration, float p_delay, float[] p_transition, TweenHandler p_callback )
	{									
		// A Tween instance interpolates float, Vector2, Vector3, Vector4, Color, Rect and
		// Quaternion members.
		Tween twe = new Tween();
		
		initialize();
		
		td = new TweenNode( twe, p_target, p_property, p_value, p_duration, p_delay, p_transition, p_callback );	
		td.listener += new TweenHandler( check );
		
		node.Add( td );
		
		if ( cache[ td.target ] == null )
		{
			cache[ td.target ] = new FixedList( 20 );
		}
		
		( (FixedList) cache[ td.target ] ).Add( td );
		
		return td;
	}

	public static TweenNode Add( object p_target, string p_property, object p_value, float p_duration, float p_delay, float[] p_transition )
	{
		// Sin el callback.	
		return Add( new Tween(), p_target, p_property, p_value, p_duration, p_delay, p_transition, new TweenHandler( check ) );
	}

	public static TweenNode Add( object p_target, string p_property, object p_value, float p_duration, float[] p_transition )
	{
		// Sin le delay.	
		return Add( new Tween(), p_target, p_property, p_value, p_duration, 0, p_transition, new TweenHandler( check ) );
	}

	public static TweenNode Add( object p_target, string p_property, object p_value, float p_duration )
	{
		// Sin la transición ni delay.
		return Add( new Tween(), p_target, p_property, p_value, p_duration, 0, Transition.OutCubic, new TweenHandler( check ) );
	}

	/// <summary>
	/// Marks every node CANCELED and clears the target map. The nodes stay in node until the next
	/// Update, where they fire TweenCancel and CANCEL; check's CANCEL branch then finds no list and
	/// returns.
	/// </summary>
	public static void CancelAll()
	{
		if ( node != null )
		{
			int l = node.Count;
			for ( int i = 0; i < l; i++ )
			{
				( (TweenNode) node[i] ).Cancel();
			}
		
			cache.Clear();							
		}
	}
	
	public static void Cancel( object p_target, string p_property )
	{
		initialize();
		
		q = ( (FixedList) cache[ p_target ] );
		
		if ( q == null )
			return;
		
		len = q.Count;		
	
		for ( it = 0; it < len; it++ )
		{
			td = (TweenNode) q[it];
			
			// An empty property string matches every tween on the target. Otherwise only exact
			// name matches are affected. Cancel only sets state, so removal waits for the next
			// Update.
			if ( p_property == "" )
			{
				td.Cancel();
			}
			else
			{
				if ( td.property == p_property )
					td.Cancel();
			}
		}
	}

	public static void Cancel( object p_target )
	{
		Cancel( p_target, "" );
	}

	public static void Pause( object p_target, string p_property )
	{
		initialize();
		
		q = ( (FixedList) cache[ p_target ] );
		
		if ( q == null )
			return;
		
		len = q.Count;		
	
		for ( it = 0; it < len; it++ )
		{			
			td = (TweenNode) q[it];
			
			if ( p_property == "" )
			{
				// Pause dispatches PAUSE at once, but check has no PAUSE case, so check leaves q
				// unchanged during this loop.
				td.Pause();
			}
			else
			{
				if ( td.property == p_property )
					td.Pause();
			}
		}
	}

	public static void Pause( object p_target )
	{
		Pause( p_target, "" );
	}

	public static void Unpause( object p_target, string p_property )
	{
		initialize();
		
		q = ( (FixedList) cache[ p_target ] );
		
		if ( q == null )
			return;
		
		len = q.Count;		
	
		for ( it = 0; it < len; it++ )
		{			
			td = (TweenNode) q[it];
			
			if ( p_property == "" )
			{
				// Unpause restores each paused node's earlier state and leaves nodes that are not
				// paused as they are.
				td.Unpause();
			}
			else
			{
				if ( td.property == p_property )
					td.Unpause();
			}
		}
	}

	public static void Unpause( object p_target )
	{
		Unpause( p_target, "" );
	}
	
	public static void Update()
	{
		if ( node == null )
			return;

		// Nodes returning false, meaning completed, cancelled or in an unhandled state, are
		// removed during the same pass.
		for ( updating = 0; updating < node.Count; updating++ )
		{
			td = (TweenNode) node[updating];
						
			if ( !td.Update() )
			{				
				// Decrements the place so the element shifted into this slot is not skipped.
				node.Remove( node[updating--] );
			}
		}		
	}
	
	/// <summary>
	/// The sender is the node itself, since TweenNode.dispatch passes this.
	/// </summary>
	private static void check( System.Object p_sender, TweenEvent p_event )
	{
		initialize();
		
		td = p_event.node;
	
		switch ( p_event.type )
		{
			// Once a node leaves its delay, older running or paused tweens on the same target and
			// property are removed from both lists unless the waking node's TweenOverlap returns
			// true. Removed nodes get no TweenCancel or CANCEL event.
			case TweenEvent.AWAKE:
				q = ( (FixedList) cache[ td.target ] );
				
				if ( q == null )
					return;
				
				len = q.Count;		
				
				for ( it = 0; it < len; it++ )
				{
					aux = ( (TweenNode) q[it] );
					
					if ( aux == null )
						continue;
					
					if ( td == aux )
						continue;
					
					if ( td.property != aux.property )
						continue;
					
					// Entries in another state (delayed, done) are passed over.
					if ( aux.state != TweenState.RUNNING && aux.state != TweenState.PAUSED )
						continue;
					
					// With a Tween or AnyTween interpolator this returns false. As a result, a
					// second tween of x on one object cuts off the first the moment it wakes.
					if ( !td.tween.TweenOverlap( (TweenNode) p_sender, aux ) )
					{
						// An earlier node going shifts Update's place back with it.
						int at = node.IndexOf( aux );
						if ( at >= 0 && at < updating )
							updating--;
						node.Remove( aux );

						q = ( (FixedList) cache[ td.target ] );
						
						q.Remove( aux );
						// it and len step back so the entry that shifted into this slot is still
						// visited.
						it--;
						len--;
					}
				}
				
				break;
		
			// A finished node leaves its target's list; Update drops it from node when its Update
			// returns false.
			case TweenEvent.COMPLETE:
			
				q = ( (FixedList) cache[ td.target ] );
				
				q.Remove( td );
			
				break;
		
			case TweenEvent.CANCEL:
				
				// These guards cover a map cleared by CancelAll or a target with no list.
				if ( cache == null )
					return;
				
				if ( td == null )
					return;
								
				q = ( (FixedList) cache[ td.target ] );
				
				if ( q == null )
					return;
				
				q.Remove( td );
					
				break;
		}
	}
	
	public Tween()
	{	
	}
	
	public void TweenStart( TweenNode p_node ) { }
	
	public void TweenDelay( TweenNode p_node ) { }
		
	public void TweenAwake( TweenNode p_node ) 
	{ 
		// propertyValue is read through reflection again on each call.
		if ( p_node.propertyValue.GetType().FullName == "UnityEngine.Rect" )
		{
			Rect r = (Rect) p_node.fromValue;
			p_node.fromValue = new Rect ( r.x, r.y, r.width, r.height );
		}
	}
				
	public void TweenUpdate( TweenNode p_node ) 
	{
		// The interpolation is chosen by the runtime type of the member's current value. Any other
		// type is not interpolated and only receives the end value at completion. Unboxing needs
		// exact types: an int 5 given as the end of a float field throws InvalidCastException at
		// the cast.
		switch ( p_node.propertyValue.GetType().FullName ) 
		{
			case "System.Single":	
				p_node.propertyValue = Transition.sample( (float) 		p_node.fromValue, (float) 		p_node.value, p_node.ratio, p_node.transition );
				break;
			
			case "UnityEngine.Vector2":
				p_node.propertyValue = Transition.sample( (Vector2) 	p_node.fromValue, (Vector2) 	p_node.value, p_node.ratio, p_node.transition );
				break;
			
			case "UnityEngine.Vector3":
				p_node.propertyValue = Transition.sample( (Vector3)  	p_node.fromValue, (Vector3) 	p_node.value, p_node.ratio, p_node.transition );
				break;
			
			case "UnityEngine.Vector4":
				p_node.propertyValue = Transition.sample( (Vector4) 	p_node.fromValue, (Vector4) 	p_node.value, p_node.ratio, p_node.transition );	
				break;
			
			case "UnityEngine.Color":
				p_node.propertyValue = Transition.sample( (Color) 		p_node.fromValue, (Color) 		p_node.value, p_node.ratio, p_node.transition );	
				break;
			
			case "UnityEngine.Rect":
				p_node.propertyValue = Transition.sample( (Rect) 		p_node.fromValue, (Rect) 		p_node.value, p_node.ratio, p_node.transition );	
				break;
			
			case "UnityEngine.Quaternion":
				p_node.propertyValue = Transition.sample( (Quaternion) 	p_node.fromValue, (Quaternion) 	p_node.value, p_node.ratio, p_node.transition );	
				break;
		}
	}
				
	public void TweenComplete( TweenNode p_node ) 
	{ 
		
	}
	
	public void TweenCancel( TweenNode p_node ) 
	{ 
		
	}
	
	/// <summary>
	/// Returning false lets each waking Tween remove older tweens of the same target and property.
	/// </summary>
	public bool TweenOverlap( TweenNode p_node, TweenNode p_overlap ) { return false; }
}

/// <summary>
/// Holds one tween's settings and its state machine. Update advances it from INITIALIZED to DELAY,
/// RUNNING and COMPLETE, while Pause and Cancel move it to PAUSED or CANCELED from outside.
/// </summary>
public class TweenNode
{
	public ITweenable tween;
	
	public object target;
	public string property;
	public object value;
	public float[] transition;
	
	public float elapsed;
	public float duration;
	public float delay;
	public TweenState state;
	public float ratio;

	/// <summary>
	/// Holds the state Unpause returns to.
	/// </summary>
	private TweenState last_state;
	
	private float i_duration;

	/// <summary>
	/// Captured when the delay ends, so the tween starts from the member's value at that moment,
	/// not at Add.
	/// </summary>
	public object fromValue;
	
	private TweenHandler handlers;
	
	public TweenNode( ITweenable p_tween, object p_target, string p_property, object p_value, float p_duration, float p_delay, float[] p_transition, TweenHandler p_callback )
	{
		initialize( p_tween, p_target, p_property, p_value, p_duration, p_delay, p_transition, p_callback );
	}
	
	public event TweenHandler listener
	{	
		// Synchronized makes the accessor lock the instance while combining delegates.
		[MethodImplAttribute (MethodImplOptions.Synchronized)]
		add { handlers += value; }
		
		[MethodImplAttribute (MethodImplOptions.Synchronized)]
		remove { handlers -= value; }
	}
		
	private void initialize( ITweenable p_tween, object p_target, string p_property, object p_value, float p_duration, float p_delay, float[] p_transition, TweenHandler p_callback )
	{	
		state = TweenState.INITIALIZED;		
		last_state = TweenState.INITIALIZED;
		
		tween = p_tween;
		
		target = p_target;
		property = p_property;
		
		// A duration of 0 makes this infinity. Update's duration > 0 test then completes the tween
		// on its first running frame.
		i_duration = 1 / ( duration = p_duration );
		elapsed = 0;
		
		ratio = duration > 0 ? 0 : 1;
		delay = p_delay;
		
		transition = p_transition;
		
		value = p_value;
		
		handlers += p_callback;
	}
	
	public object propertyValue
	{
		get 
		{
			// A field is looked up first, public or not, then a property with that name. Static
			// members are never found because only Instance is in the flags. A name matching
			// neither makes pinfo null and the call throws NullReferenceException.
			if ( target.GetType().GetField( property, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public ) != null )
			{
				return target.GetType().GetField( property, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public ).GetValue( target );
			}
			else
			{
				PropertyInfo pinfo = ( target.GetType().GetProperty( property, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public ) );
				return pinfo.GetValue( target, new object[]{} );
			}
		}
		
		set
		{		
			if ( target.GetType().GetField( property, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public ) != null )
			{				
				target.GetType().GetField( property, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public ).SetValue( target, value );
			}
			else
			{
				target.GetType().GetProperty( property, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public ).SetValue( target, value, new object[]{} );
			}
		}
	}
	
	// <summary>
	// Resets tween.
	// </summary>
	public void Reset()
	{				
		ratio = 0;
		elapsed = 0;
		
		state = TweenState.INITIALIZED;
		last_state = TweenState.INITIALIZED;

		dispatch( TweenEvent.RESET );
	}
	
	// <summary>
	// Cancels tween.
	// </summary> 
	public void Cancel()
	{
		// No event fires here; TweenCancel and CANCEL run on the next Update, which returns false
		// so the node is removed.
		state = TweenState.CANCELED;
		last_state = TweenState.CANCELED;
	}
	
	// <summary>
	// Pauses tween.
	// </summary>
	public void Pause()
	{
		// A repeated Pause returns early so last_state keeps the state from before pausing.
		if ( state == TweenState.PAUSED )
			return;
		
		last_state = state;
		state = TweenState.PAUSED;
		
		dispatch( TweenEvent.PAUSE );
	}
	
	// <summary>
	// Unpauses tween.
	// </summary>
	public void Unpause()
	{
		if ( state != TweenState.PAUSED )
			return;
		
		// For example, a node paused during DELAY resumes in DELAY with its remaining delay
		// intact, since delay only counts down in that state.
		state = last_state;
		last_state = TweenState.PAUSED;
		
		dispatch( TweenEvent.UNPAUSE );
	}
	
	private void dispatch( int p_type )
	{
		handlers( this, new TweenEvent( p_type, this ) );
	}
	
	// <summary>
	// Updates tween.
	// </summary>
	public bool Update()
	{
		// Time.deltaTime is scaled by Time.timeScale, so tweens follow scaled time.
		float f_deltatime = Time.deltaTime;
		
		switch ( state )
		{
			case TweenState.PAUSED:				
				return true;
				
			case TweenState.CANCELED:				
				tween.TweenCancel( this );
				dispatch( TweenEvent.CANCEL );				
				return false;
		
			case TweenState.INITIALIZED:				
				// One frame is spent here before the delay countdown, so even a zero-delay tween
				// wakes on its second Update.
				state = TweenState.DELAY;				
				return true;
				
			case TweenState.DELAY:
				
				// For example, a delay of 0.25 at 0.125 seconds per frame stays delayed once
				// (0.125 left) and wakes on the next frame, when it reaches 0.
				if ( ( delay -= f_deltatime ) > 0 )
				{					
					state = TweenState.DELAY;					
					last_state = TweenState.DELAY;					
					tween.TweenDelay( this );					
					dispatch( TweenEvent.DELAY );
				}
				else if ( state == TweenState.DELAY )
				{					
					// AWAKE is dispatched before state becomes RUNNING, so during check this node
					// is still in DELAY.
					fromValue = propertyValue;
					tween.TweenAwake( this );									
					dispatch( TweenEvent.AWAKE );					
					state = TweenState.RUNNING;					
					last_state = TweenState.RUNNING;
				}
				
				return true;		
		
			case TweenState.RUNNING:				
				// The member is written from the previous frame's ratio before ratio advances. So
				// the first running frame writes the start value, and the last step is the exact
				// end value assigned at completion.
				tween.TweenUpdate( this );				
				dispatch( TweenEvent.UPDATE );	
				
				// For example, with duration 0.5, elapsed 0.4 and delta 0.2, ratio is 0.6 × 2 =
				// 1.2, which is clamped to 1 and completes the tween.
				ratio = ( elapsed += f_deltatime ) * i_duration;
				
				ratio = ratio > 1 ? 1 : ratio;
				
				if ( ratio < 1 && duration > 0 )
				{					
					return true;				
				}
				else
				{				
					state = TweenState.COMPLETE;					
					last_state = TweenState.COMPLETE;					
					propertyValue = value;					
					tween.TweenComplete( this );				
					dispatch( TweenEvent.COMPLETE );				
					return false;
				}
			
			default:
			
				// Any state not handled above, such as COMPLETE, becomes CANCELED and the node is
				// dropped.
				state = TweenState.CANCELED;
				
				return false;
		}
	}
}
