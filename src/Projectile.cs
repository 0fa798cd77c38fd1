using System;
using UnityEngine;

/** @brief A projectile simulation class with trajectory display methods.
 */
public class Projectile
{
	/// @return initial velocity of the launch
	public Vector3 v0;  // initial launch velocity
	
	/// @return initial start position or launch position
	public Vector3 start;  // starting position
	
	/// @return current calculated position
	public Vector3 position;  // current position
	
	/// @return Acceleration due to gravity, 9.8 m/s2 for earth
	public float gravity;  // the gravity that this projectile is in
	
	/// @return The projectile's current time in seconds since launch time.
	public float time;  // current time
	
	
	// variants of projectile creation based upon needed parameters
	/** @brief Create and populate a @ref Projectile from parameters.
	 */
	public Projectile(
		Vector3 p_start, Vector3 p_ini_velocity,
		float p_gravity, float p_time)
	{
		initialize (
			p_start, p_ini_velocity,
			p_gravity, p_time); 
	}
	
	/** @brief Create and populate a @ref Projectile from parameters.
	 */
	public Projectile( Vector3 p_start, Vector3 p_ini_velocity, float p_gravity )
	{
		initialize( p_start, p_ini_velocity, p_gravity, 0 ); 
	}
	
	/** @brief Create and populate a @ref Projectile from parameters.
	 */
	public Projectile( Vector3 p_start, Vector3 p_ini_velocity )
	{
		initialize(
			p_start, p_ini_velocity,
			9.8f, 0 /* earth, time 0 */ ); 
	}
	
	// current position
	/** @return current calculated position.x */
	public float x
	{
		// Setting a component changes position only, not start or time, and the next Update
		// overwrites it.
		get { return position.x; } set {
			Vector3 pos = position;
			pos.x = value;
			position = pos;
		}
	}
	
	/** @return current calculated position.y */
	public float y
	{
		get { return position.y; } set {
			Vector3 pos = position;
			pos.y = value;
			position = pos;
		}
	}
	
	/** @return current calculated position.z */
	public float z
	{
		get { return position.z; } set {
			Vector3 pos = position;
			pos.z = value;
			position = pos;
		}
	}
	
	
	// initial velocity utilities
	/** @return initial horizontal velocity, calc'ed from @ref v0.  */
	public Vector3 groundV0
	{
		get { return new Vector3( v0.x, 0, v0.z ); }
	}
	
	/** @return initial launch speed - vector magnitude of @ref v0.  */
	public float launchSpeed
	{
		get { return v0.magnitude; }
	}
	
	/** @return angle of launch (from @ref v0).  */
	public float angle
	{
		// Elevation from horizontal in radians. v0 (3,4,0) gives acos(3/5), about 0.927. A zero v0
		// gives NaN.
		get { return (float)Math.Acos( groundV0.magnitude / v0.magnitude ); }
	}
	
	
	// projectile timing method utilities
	/** @return time since launch that projectile is at level to launch point.
	 */
	public Vector2 groundTime
	{
		get {
			// formula: y = x*v0.y + 1/2 * t^2 * gravity + start.y
			//  gravity * t^2 + t*v0.y.2 + start.y.2 = 0
			//  t = -v0.y +/- sqrt(v0.y^2 + 2*gravity*start.y) / -gravity  (abc formula)
			
			float q = v0.y*v0.y + 2*gravity*start.y;
			if( q < 0 ) // no landing?
				return new Vector2(-1,-1); // if i don't hit, can't time
			
			float t1,t2;
			// The two roots are the times when y equals 0. With start.y 0, v0.y 9.8 and gravity
			// 9.8 the result is (0, 2).
			t1 = (-v0.y + Mathf.Sqrt(q)) / -gravity;
			t2 = (-v0.y - Mathf.Sqrt(q)) / -gravity;
			
			Vector2 times =  new Vector2(Mathf.Min(t1,t2),Mathf.Max(t1,t2));
			
			return times;
		}
	}
	
	/** @return total time to land in the projectile.
	 */
	public float flightTime
	{
		// Divides by ground speed, so a purely vertical launch has no finite flight time. With v0
		// (4,9.8,0), start.y 0 and gravity 9.8, the range is 8 and the time is 2 s.
		get { return maxRange / groundV0.magnitude; }
	}
	
	
	// basic projectile calculations - initial launch to final landing
	
	/** @return the range travelled by this projectile.
	 */
	public float range
	{
		get {
			Vector3 s = start, p = position;
			// Ground distance from start to the current position, with height ignored.
			s.y = 0; p.y = 0; // measure ground range only
			
			return Vector3.Distance(s,p);
		}
	}
	
	/** @return Returns a vector for the current projectile velocity.
	 */
	public Vector3 velocity
	{
		get {
			Vector3 v = groundV0;
			// Uses the time field, not position, so editing x, y or z leaves the velocity
			// unchanged.
			float y = v0.y - ( gravity * time );
			return new Vector3( v.x, y, v.z );
		}
	}
	
	/** @return Returns the position where the projectile crosses the earth.
	 */
	public Vector3 groundHit
	{
		// Sampled at flightTime, so the point has y = 0 rather than the launch height.
		get { return Sample(this.flightTime); }
	}
	
	/** @return Returns the current speed of the projectile
	 */
	public float speed
	{
		get { return velocity.magnitude; }
	}
	
	/** @return Returns the max height of the projectile at this timing/gravity.
	 */
	public float maxHeight
	{
		// v0.y 9.8 with gravity 9.8 peaks 4.9 above start.y.
		get { return (v0.y*v0.y)/(2*gravity) + start.y; }
	}
	
	/** @return Returns the max range of the projectile at this timing/gravity.
	 */
	public float maxRange
	{
		get {
			// Ground speed times the later root of y = 0. With v0 (4,9.8,0), start.y 0 and gravity
			// 9.8 this gives (4/9.8)*19.6 = 8.
			return (groundV0.magnitude / gravity) *
				( v0.y + Mathf.Sqrt( v0.y*v0.y + 2*gravity*start.y ) );
		}
	}
	
	/** @brief Create and populate a @ref Projectile from parameters.
	 */
	void initialize(
		Vector3 p_start, Vector3 p_ini_velocity,
		float p_gravity, float p_time)
	{
		start = p_start;
		// position equals start regardless of the starting time until the first Update samples it.
		position = p_start;
		v0 = p_ini_velocity;
		
		gravity = p_gravity;
		
		time = p_time; 
	}
	
	
	/** @brief Calculate the projectile height for a ground range.
	 * 
	 * This is the euler integration of the path, not the actual path of
	 * a projectile travelling at a given trajectory.
	 */
	public float RangeToHeight( float p_range )
	{
		// y = v0.y * t - 1/2 gravity * t^2
		// find t in range = v0.x * t
		
		float t = p_range / this.groundV0.magnitude;
		// Same height formula as Sample, with time taken from ground distance. With v0 (4,9.8,0)
		// and range 4, t is 1 and y is start.y + 4.9.
		return start.y + v0.y*t - 0.5f*gravity*t*t;
	}
	
	
	/** @brief Update the projectile trajectory over time.
	 * @param p_delta The elapsed time since the last update.
	 */
	public void Update( float p_delta )
	{
		time += p_delta;
		// position is resampled from the total time rather than stepped, so the step size does not
		// add drift. A negative delta rewinds.
		position = this.Sample(time);
	}
	
	/** @brief Calculate the projectile position for a given time.
	 * @param p_time The time to evaluate the projectile over.
	 * @return Returns a Vector3 of the projectile at the sampled time.
	 */
	public Vector3 Sample( float p_time )
	{
		Vector3 val = Vector3.zero;
		
		// formula: y = x*v0.y + 1/2 * t^2 * gravity + start.y
		val.x = start.x + ( p_time * v0.x );
		// y points up, and a positive gravity pulls it down.
		val.y = start.y + ( v0.y * p_time ) - 0.5f * gravity * p_time * p_time;
		val.z = start.z + ( p_time * v0.z );
		
		return val;
	}
	
	/** @brief Calculate the projectile velocity for a given time.
	 * @param p_time The time to evaluate the projectile over.
	 * @return Returns a Vector3 of the projectile velocity at the
	 *   sampled time.
	 */
	public Vector3 SampleVelocity( float p_time )
	{
		Vector3 v = this.groundV0;
		
		// formula: y = x*v0.y + 1/2 * t^2 * gravity + start.y
		v.y = v0.y - gravity * p_time;
		
		return v;
	}
	
	
	/** @brief A static utility function to create a projectile from
	 *   a trajectory and angle.
	 * @param p_start The starting position of the projectile.
	 * @param p_target The target vector for the projectile to hit.
	 * @param p_angle The angle of trajectory for the projectile.
	 * @param p_gravity The gravity the projectile is under.
	 * @param p_time The delta time for the solver.
	 * @return Returns a @ref Projectile ready for use for the trajectory given.
	 * @note This function may fail any # of ways. Projectile::Create is
	 *   more likely to succeed.
	 */
	static public Projectile Create(
		Vector3 p_start, Vector3 p_target,
		float p_angle, float p_gravity, float p_time )
	{
		// determine plane distance, y distance, and g, the gravity
		Vector3 side = (p_target - p_start);
		float range, range_y, range_p;
		
		// range is the straight-line distance to the target, range_y its height difference and
		// range_p its distance along the ground.
		range = side.magnitude;
		range_y = side.y;
		side.y = 0;
		range_p = side.magnitude;
		
		// ok now we have the 3 points
		// r, d, and h as on the plane rxy
		
		// we solve for the launch angle. we find the target angle on the plane,
		//  use that to find a half angle. this half angle bisects an
		//  OPP^2 = ADJ^2+range_p^2. the oppoesite distance is our target
		//  for projectile trajectory, and we can then determine our velocity
		//  and launch vector.
		
		float thetaTarget, thetaBi, gravity, time;
		
		// find our target angle
		thetaTarget = Mathf.Atan( range_y / range_p );
		
		// find our biangle
		thetaBi = p_angle + 0.5f*thetaTarget;
		
		
		// we have a triange with a right corner
		// the side against the projectile is g, resting on gravity
		// the side across from theta is our launch length/target height
		
		// so we can work out from theta being a fulcrom and g is a level
		// across from g
		
		// atan target-theta
		// sin: opp / hypt
		// we solve for hypt/opp;
		
		// given angle c, side a, looking for opposite side b
		
		
		
		gravity = p_gravity;
		// The starting time becomes the projectile's time field and has no part in solving the
		// launch.
		time = p_time;
		
		// thetaTarget is the target's elevation, and thetaBi adds half of it to p_angle, which is
		// in radians. A non-positive denom means no arc at that angle reaches the target, and this
		// rXP is then left unused.
		float denom = (float)(Mathf.Cos(thetaBi) * Math.Sin(thetaBi-thetaTarget));
		float rXP = Mathf.Sqrt(range * gravity * Mathf.Cos(thetaTarget) *
							   Mathf.Cos(thetaTarget) * 0.5f / denom);
		
		if( denom <= 0 ) {
			
			// i can't make an arc to your target... usually means too close
			
			range_y = p_target.y - p_start.y;
			// The apex is placed at the target's height. range_y must be positive for vY to be a
			// real number.
			float vY = Mathf.Sqrt( 2 *p_gravity * range_y );
			
			// i use the default launch vector!
			
			side.Normalize();
			// The horizontal speed covers range_p in the 2*vY/g it takes to come back to launch
			// height. With range_y 4.9 and g 9.8, vY is 9.8 and the time is 2 s, so a range_p of 8
			// gives a ground speed of 4.
			side *= range_p / ( 2 * vY / p_gravity );
			side.y = vY;
			
			return new Projectile(
				p_start,
				side,
				p_gravity, p_time );
		} else {
			
			side.Normalize();
			// Splits rXP into ground and vertical speed along thetaBi.
			side *= Mathf.Cos(thetaBi) * rXP;
			side.y = Mathf.Sin(thetaBi) * rXP;
			
			return new Projectile(p_start, side, p_gravity, p_time );
		}
	}
	
	
	/** @brief A static utility function to create a projectile from
	 *   a trajectory and angle.
	 * @param p_start The starting position of the projectile.
	 * @param p_height The maximum height of the projectile.
	 * @param p_ground_vector A 2D delta vector for the X Y components of the
	 *   projectile launch vector. This is the launch vector clipped to the
	 *   y plane.
	 * @param p_gravity The gravity the projectile is under.
	 * @param p_time The delta time for the solver.
	 * @return Returns a @ref Projectile ready for use for the trajectory given.
	 * @note This function may fail any # of ways. Projectile::Create is
	 *   more likely to succeed.
	 */
	static public Projectile Create(
		Vector3 p_start, float p_height, Vector2 p_ground_velocity,
		float p_gravity, float p_time )
	{
		// ground vector is the initial launch vector, clipped to the ground
		
		// there's exactly one formula we need here to get a projectile
		
		float vY2 = p_height * (2 * p_gravity);
		// A negative height clamps to 0, which gives a flat launch.
		if( vY2 < 0 )
			vY2 = 0;
		
		float vY = Mathf.Sqrt( vY2 );
		// vY = sqrt(2*g*h) puts the apex p_height above the start, so h 4.9 with g 9.8 gives 9.8.
		// The ground vector's y becomes z.
		return new Projectile( p_start,
			new Vector3( p_ground_velocity.x, vY, p_ground_velocity.y ),
			p_gravity, p_time );
	}
	
}
