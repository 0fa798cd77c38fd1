/*
 * Samples a Catmull-Rom curve through a Spline's pushed points, giving position and tangent.
 */
using UnityEngine;

//===================================================================
// Catmull Rom Splines
// An intepolating spline (passes through the specified points)
//===================================================================

public class CatmullRom : Spline 
{
	public CatmullRom( int p_point_count ) : base( p_point_count ) {}
	
	public override void Sample( float p_ratio, out SplinePoint p_point )
	{ Sample( this, p_ratio, out p_point ); }
	
	// evaluates an interpolation point and it's tangent
	public static void Sample( Spline p_spline, float p_ratio, out SplinePoint p_point )
	{
		float t;
		Vector3 a, c, d; 
		int n = p_spline.Length;
		t = ( n - 1 ) * p_ratio; //interpolant
		t -= ( int )t;
		
		int index;
		Vector3 p1, p0, p2, p3;
		
		// Example: with 5 points, ratio 0.6 gives 4 * 0.6 = 2.4, so index is 2 and t is 0.4, and
		// points 1 to 4 serve as p0 to p3.
		index = ( int ) ( ( n - 1 ) * p_ratio );    
		p1 = p_spline[ index ];
		p0 = p_spline[ ( index >= 1 ) ? index - 1 : 0 ];
		p2 = p_spline[ ( index < n - 1 ) ? index + 1 : n - 1 ];
		// Past the last point, the spline indexer clamps n+1 and any higher key to the last point.
		p3 = p_spline[ ( index > ( n - 1 ) - 1 ) ? n + 1 : index + 2 ];
		aux.point = 0.5f * ( 2 * p1 + t * ( ( a = p2 - p0 ) + t * ( ( c = 2 * p0 - 5 * p1 + 4 * p2 - p3 ) + ( d = ( ( ( -p0 ) + 3 * ( p1 - p2 ) ) + p3 ) * t ) ) ) );
		aux.derivative = 0.5f * ( a ) + t * ( c + 1.5f * ( d ) ); 
		
		// p_point is the static aux shared by all splines, so the next Sample overwrites it; copy
		// the values to keep them.
		p_point = aux;
	}
}
