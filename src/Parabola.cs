using UnityEngine;

/// <summary>
/// Unit arch: Sample(0) = Sample(1) = 0, and the peak is Sample(0.5) = 1.
/// </summary>
static internal class Parabola {
	
	public static float Sample( float p_r ) {
		
		return 4 * (p_r) * (-p_r + 1);
		
	}//END SAMPLE FUNCTION
	
	//returns in r the two parabola moments when f(x) = h is mapped
	public static Vector2 Inverse( float p_h ) {
		
		// Solves 4r(1-r) = h, so it is meaningful only for h in [0,1]. Above 1 the square root
		// gives NaN. For h = 0.75 the result is (0.25, 0.75).
		float minimo = (1-Mathf.Sqrt(1-p_h))*0.5f;
		float maximo = 1 - minimo;
		
		Vector2 r = new Vector2(Mathf.Min(minimo,maximo),Mathf.Max(minimo,maximo));
		
		return r;
		
	}//END INVERSE FUNCTION
	
	//returns the derive of the function
	public static float Derive( float p_r ) {
		
		return 4 - 8 * p_r;
		
	}//END DERIVE FUNCTION
	
	//SAMPLES THE VECTOR3 PARABOLA
	public static Vector3 Sample( Vector3 p_ini,Vector3 p_end,float p_height,float p_r ) {
		
		// The height is the straight line between the two end heights, plus an arch that rises
		// p_height above that line at p_r 0.5.
		float height = p_ini.y + ((p_end.y - p_ini.y) * p_r) + (Sample (p_r) * p_height);
		
		Vector3 val = new Vector3(p_ini.x + (p_end.x - p_ini.x) * p_r,
								  height,
								  p_ini.z + (p_end.z - p_ini.z) * p_r);
		return val;
		
	}//END SAMPLE METHOD VECTOR3 METHOD
	
	//SAMPLES THE DERIVATIVE OF THE VECTOR3 PARABOLA
	public static Vector3 Derive( Vector3 p_ini,Vector3 p_end,float p_height,float p_r ) {
		
		float derivedh = Derive(p_r);
		Vector3 deriveo = p_end - p_ini;
		
		Vector3 val = new Vector3(deriveo.x,derivedh*p_height,deriveo.z);
		
		return val;
		
	}//END DERIVE VECTOR3 METHOD
}
