/*
 * Holds up to a fixed number of control points in an array, with next counting the used slots, and
 * clamps reads and writes to those slots. Points are pushed, popped, inserted or removed in place.
 * Subclasses override Sample to evaluate the curve into the SplinePoint shared by all splines.
 */
using UnityEngine;

//===================================================================
// Spline
// Base class for Catmul-Rom and other splines
// The module provides a C# syntax-sugar for splines with efficient static methods
//===================================================================

public class Spline
{
	protected Vector3[] point;
	protected int next;
	protected int count;
	
	/// <summary>
	/// Each constructor replaces this object, and every Sample returns it.
	/// </summary>
	protected static SplinePoint aux;
	
	public Spline( int p_point_count )
	{
		point = new Vector3[ count = p_point_count ];
		next = 0;
		aux = new SplinePoint();		
	}
	
	// particular method for the C# getter/setter syntax
	public int Length { get { return next; } }
	
	public Vector3 this[ int key ] 
	{
		// Out-of-range keys clamp to the first or last used point, so at least one point must be
		// pushed before indexing.
		get { if( key > next - 1){return point[ next - 1 ];} return ( key < 0 ) ? point[ 0 ] : point[ key ]; }
		set { if( key > next - 1){point[ next - 1 ] = value;} else if( key < 0 ) point[ 0 ] = value; else point[ key ] = value; }
	}
	
	// control methods
	public void Push( Vector3 p_point )	{ if( next >= count ) return; point[ next++ ] = p_point; }
	/// <summary>
	/// On an empty spline, returns point[0] and changes nothing.
	/// </summary>
	public Vector3 Pop() {return ( next > 0 ) ? point[ --next ] : point[0];}	
	public void Clear()	{ next = 0; }
	public Vector3 Remove ( int p_index )
	{
		if( next <= 0 ) return Vector3.zero;
		if( p_index < 0 ) return point[ 0 ];	
		if( p_index > next - 1 ) return point[ next - 1 ];
		
		Vector3 ret = point[ p_index ];
		for( int i = p_index + 1; i < next; i++ ) point[ i - 1 ] = point[ i ];
		next--;
		return ret;
	}
	
	
	public void Add( int p_index, Vector3 p_point )
	{
		if( p_index < 0 ) return;
		if( p_index > next - 1 ) return;
		if( next >= count ) return;
		// Inserts before p_index by shifting later points right, e.g. [A,B,C] with Add(1,X) gives
		// [A,X,B,C]. A p_index equal to next is rejected, so appending needs Push.
		int i = 0; for( i = next; i > p_index; i-- ) point[ i ] = point[ i - 1 ];
		point[ i ] = p_point;
		next++;
	}
	
	// evaluator method
	public virtual void Sample( float p_ratio, out SplinePoint p_point )
	{
		p_point = aux;
	}
	
	// static methods
	public static void Sample( Vector3[] p_curve, float p_ratio, out SplinePoint p_point )
	{ 
		p_point = aux;
	}
}	
