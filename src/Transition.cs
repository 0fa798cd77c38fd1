/*
 * Stores easing curves as five coefficients of a quintic polynomial with no constant term and
 * evaluates them by Horner's rule. The typed overloads turn the eased factor into a blend between
 * two values of common Unity types.
 */
using UnityEngine;

public class Transition
{
	
	/// <summary>
	/// Each array is {a,b,c,d,e} for a·t⁵+b·t⁴+c·t³+d·t²+e·t, so every curve starts at 0. The
	/// coefficients of each curve here sum to 1, so each ends at 1 when t is 1.
	/// </summary>
	public static float[] Linear = new float[] 			{ 0, 0, 0, 0, 1 };
	public static float[] InQuadratic = new float[] 	{ 0, 0, 0, 1, 0 };
	public static float[] InCubic = new float[] 		{ 0, 0, 1, 0, 0 };
	public static float[] InQuartic = new float[] 		{ 0, 1, 0, 0, 0 };
	public static float[] InQuintic = new float[] 		{ 1, 0, 0, 0, 0 };
	
	
	/// <summary>
	/// At t = 0.5, OutQuadratic gives -0.25 + 1 = 0.75, ahead of Linear's 0.5.
	/// </summary>
	public static float[] OutQuadratic = new float[] 	{ 0, 0, 0, -1, 2 };
	public static float[] OutCubic = new float[] 		{ 0, 0, 1, -3, 3 };
	public static float[] OutQuartic = new float[] 		{ 0, -1, 4, -6, 4 };
	public static float[] OutQuintic = new float[] 		{ 1, -5, 10, -10, 5 };
	
	public static float[] InOutCubic = new float[] 		{ 0, 0, -2, 3, 0 };
	public static float[] InOutQuintic = new float[] 	{ 6, -15, 10, 0, 0 };
	
	public static float[] OutInCubic = new float[] 		{ 0, 0, 4, -6, 3 };
	public static float[] OutInQuartic = new float[] 	{ 0, 0, 4, -6, 3 };
	
	public static float[] OutBackQuartic = new float[] 	{ 0, -2, 10, -15, 8 };
	/// <summary>
	/// These overshoot: OutBackCubic at t = 0.75 gives 1.6875 - 5.0625 + 4.5 = 1.125 before
	/// settling back to 1.
	/// </summary>
	public static float[] OutBackCubic = new float[] 	{ 0, 0, 4, -9, 6 };
	
	public static float[] BackInQuartic = new float[] 	{ 0, 2, 2, -3, 0 };
	public static float[] BackInCubic = new float[] 	{ 0, 0, 4, -3, 0 };
	
	/// <summary>
	/// The large coefficients make the curve swing around 1. For example, OutElasticBig gives about
	/// 1.12 at t = 0.3, 0.81 at 0.5 and 1.07 at 0.8.
	/// </summary>
	public static float[] OutElasticBig = new float[]	{ 56, -175, 200, -100, 20 };
	public static float[] OutElasticSmall = new float[] { 33, -106, 126,  -67, 15 };
	public static float[] InElasticSmall = new float[] 	{ 33, -59,  32,   -5,  0 };
	public static float[] InElasticBig = new float[] 	{ 56, -105,  60,  -10,  0 };
	
		
	public static float sample( float p_ratio, float[] p_transition )
	{
		// p_ratio is not clamped, so inputs outside 0..1 extrapolate the polynomial.
		return p_ratio * ( p_ratio * ( p_ratio * ( p_ratio * ( p_transition[0] * p_ratio + p_transition[1] ) + p_transition[2] ) + p_transition[3] ) + p_transition[4] );
	}

	public static float sample( float p_from, float p_to, float p_ratio, float[] p_transition )
	{
		// The factor can leave 0..1 for back and elastic curves. For example, 0 to 10 with
		// OutBackCubic at 0.75 gives 11.25.
		float f_sample = sample( p_ratio, p_transition );
		return p_from + ( p_to - p_from ) * f_sample;
	}

	public static Vector2 sample( Vector2 p_from, Vector2 p_to, float p_ratio, float[] p_transition )
	{
		float f_sample = sample( p_ratio, p_transition );
		return p_from + ( p_to - p_from ) * f_sample;
	}

	public static Vector3 sample( Vector3 p_from, Vector3 p_to, float p_ratio, float[] p_transition )
	{
		float f_sample = sample( p_ratio, p_transition );			
		return p_from + ( p_to - p_from ) * f_sample;
	}

	public static Vector4 sample( Vector4 p_from, Vector4 p_to, float p_ratio, float[] p_transition )
	{
		float f_sample = sample( p_ratio, p_transition );
		return p_from + ( p_to - p_from ) * f_sample;
	}

	public static Color sample( Color p_from, Color p_to, float p_ratio, float[] p_transition )
	{
		float f_sample = sample( p_ratio, p_transition );
		return p_from + ( p_to - p_from ) * f_sample;
	}

	public static Rect sample( Rect p_from, Rect p_to, float p_ratio, float[] p_transition )
	{
		float f_sample = sample( p_ratio, p_transition );	
		// Each of x, y, width and height is blended separately.
		return new Rect ( p_from.x +     ( p_to.x - p_from.x ) 		* f_sample, 
								   p_from.y +     ( p_to.y - p_from.y ) 		* f_sample, 
								   p_from.width +  ( p_to.width - p_from.width ) 	* f_sample,
								   p_from.height + ( p_to.height - p_from.height ) * f_sample );
	}
	
	public static Quaternion sample ( Quaternion p_from, Quaternion p_to, float p_ratio, float[] p_transition )
	{
		float f_sample = sample( p_ratio, p_transition );	
		
		// Quaternion.Lerp clamps its factor to 0..1, so for rotations, overshooting curves flatten
		// at the ends, unlike the other overloads.
		return Quaternion.Lerp(p_from, p_to, f_sample);
	}
}
