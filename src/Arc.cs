using UnityEngine;

/// <summary>
/// Only y follows the power curve r^exp. x and z stay linear in the ratio, so the path bends in
/// height alone.
/// </summary>
static internal class Arc {
	
	public static float Sample( float p_r,float p_exp ) {
		
		return Mathf.Pow(p_r,p_exp);
		
	}//END SAMPLE METHOD.
	
	public static float Inverse( float p_h,float p_exp ) {
		
		// Undoes the one-argument Sample: with exponent 2, height 0.25 gives ratio 0.5.
		return Mathf.Pow(p_h, 1/p_exp);
		
	}//END INVERSE METHOD.
	
	public static float Derive( float p_r,float p_exp ) {
		
		return Mathf.Pow(p_r,p_exp-1) * p_exp;
		
	}//END DERIVE METHOD
	
	/// <summary>
	/// With p_exp 2 and p_r 0.5, x and z are halfway but y has covered only a quarter of its span.
	/// </summary>
	public static Vector3 Sample( Vector3 p_ini,Vector3 p_end,float p_r,float p_exp ) {
		
		return new Vector3(p_ini.x + (p_end.x - p_ini.x) * p_r,
						   p_ini.y + (p_end.y - p_ini.y) * Sample(p_r,p_exp),
						   p_ini.z + (p_end.z - p_ini.z) * p_r);
		
	}//END SAMPLE VECTOR3 METHOD.
	
	/// <summary>
	/// Rate of change with respect to p_r. x and z are constant and y is scaled by the curve's
	/// slope.
	/// </summary>
	public static Vector3 Derive( Vector3 p_ini,Vector3 p_end,float p_r,float p_exp ) {
		
		float derivedh = Derive(p_r,p_exp);
		Vector3 deriveo = p_end - p_ini;
		
		return new Vector3(deriveo.x,derivedh*deriveo.y,deriveo.z);
		
	}//END DERIVE VECTOR3 METHOD
}//END ARC STATIC CLASS
