/*
 * Launches a ball from one marker to the other along a Projectile arc and raises the launch angle
 * until the arc clears the net. Each Update rests the net on the ground and builds a straight arc
 * at baseAngle plus a corrected arc from TouchAngle. It draws both arcs, puts helper at the
 * corrected arc's groundHit and moves the ball along that arc by accumulated time.
 */
using UnityEngine;

public class PathGizmo : MonoBehaviour 
{	
	public GameObject ini;
	public GameObject end;
	public GameObject ball;
	public GameObject net;
	public GameObject helper;
	public Projectile pj;
	public float time;
	public float angleOffset = 0.0f;
	public float gravity	 = 9.8f;
	public float adjustStep  = 0.1f;	//Graus
	public float baseAngle	 = 45.0f;	//Graus
	public Font  font_mat;
	/// <summary>
	/// Degrees-to-radians factor: adjustStep, baseAngle and angleOffset are in degrees and are
	/// multiplied by it before use.
	/// </summary>
	private float GRADRAD	 = 0.017453112f;
	
	private float ball_radius;
	private float net_height;
	private bool  inverted   = false;
	
	// Use this for initialization
	void Start () 
	{

	}
	
	/// <summary>
	/// Draws the arc as up to 401 segments with parameter 30·l/400, from 0 to 30 in 0.075 steps,
	/// and stops at the first segment whose end reaches y ≤ 0.
	/// </summary>
	public static void ProjGizmo(Projectile p_proj, Color p_color)
	{
		Vector3 a, b;
        float h = 400.0f;
        for( float l = 0; l <= h; l++ )
        {
            float pt = l / (h);
            float nt = (l+1) / (h);
            a = p_proj.Sample(30.0f * pt);
            b = p_proj.Sample(30.0f * nt);
			if(b.y <= 0)  //Detect Bounce
				break;
            Debug.DrawLine( a, b, p_color );
        }
	}
	
	
	
	
	float TouchAngle( Vector3 p_start,
	                  Vector3 p_target,
	                  float   p_base_angle,
	                  float   p_gravity,
	                  float   p_net_height,
	                  float   p_ball_radius,
	                  float   p_adjust_step )
	{
		Vector3 start  = p_start;
		Vector3 target = p_target;
		float b_angle  = p_base_angle;
		float b_radius = p_ball_radius;
		float n_height = p_net_height;
		float step     = p_adjust_step;
		
		
		float angle = b_angle;
		Projectile curr_proj = Projectile.Create (
              	start,      					// INI
              	target, 						// END
              	b_angle,						// BALL LAUNCH ANGLE
			  	p_gravity,						// GRAVITY
		  	  	0.0f);		
		
		angle = b_angle;
		Projectile test_proj;
		
		
		/* CORRECAO */
		bool test_home = (start.x*target.x) < 0;
		float ran_start, ran_end;
		
		// Where the ground line from start to target meets x = 0. For example, start (-4, y, 0)
		// and target (4, y, 2) give slope 0.25 and zero.z = 0 - 0.25·(-4) = 1. ran_start and
		// ran_end are the horizontal distances from this point to each end.
		Vector3 zero = new Vector3(0, 0, start.z - ((target.z - start.z) / (target.x - start.x)) * start.x);
		Vector3 flat_start  = start;  flat_start.y  = 0;
		Vector3 flat_target = target; flat_target.y = 0;
		ran_start = Vector3.Distance(zero, flat_start);
		ran_end = Vector3.Distance(zero, flat_target);
		
		float alt = curr_proj.RangeToHeight (ran_start);
		
		bool valid = ran_start >= 2 && ran_end >= 2;
		
		// Clearance is the net height plus one ball radius when both ends are at least 2 units
		// from the crossing, otherwise plus two radii.
		float limit = n_height + (valid ? b_radius : b_radius*2);
		
		bool is_hit_net =  alt <= limit && test_home;
		if(is_hit_net)
		{
			float ang = (b_angle + step);
			test_proj = Projectile.Create (
              	start,      		// INI
              	target, 			// END
              	ang,			   	// BALL LAUNCH ANGLE
			  	p_gravity,         // GRAVITY
		  	  	0.0f);		
			// Tests from base + 2·step, adding step until the height at the crossing exceeds the
			// limit or the offset passes 80 degrees. With a 45° base and a 0.1° step it tries
			// 45.2°, 45.3° and so on. If none clears, the last angle tried is returned.
			float ang_step = (step * 2.0f);
			while(ang_step <= 80.0f * GRADRAD)
			{
				ang = (b_angle + ang_step);
				test_proj = Projectile.Create (
              	start,      		// INI
              	target, 			// END
              	ang,			   	// BALL LAUNCH ANGLE
			  	p_gravity,         // GRAVITY
		  	  	0.0f);	
				alt = test_proj.RangeToHeight (ran_start);
				
				limit = n_height + (valid ? b_radius : b_radius*2);
				
				is_hit_net =  alt <= limit;
				if(!is_hit_net)		// Recalcule caso altura maior que a reta tangente
					break;
				ang_step += step;
			}
			angle = ang;
		}
		return angle;
	}
	
	
	bool IsHitNet(Projectile p_proj, float p_net_range, float p_limit)
	{		
		float alt = p_proj.RangeToHeight (p_net_range);
		return alt <= p_limit;
	}
	
	
	
	// Update is called once per frame
	void Update 	() 
	{
		// Centers the net at half its y scale, which puts the base of a mesh centered on its pivot
		// at y = 0.
		net_height = net.transform.localScale.y;
		Vector3 net_position = net.transform.position;
		net_position.y = net_height * 0.5f;
		net.transform.position = net_position;
		
		Vector3 start  = !inverted ? end.transform.position : ini.transform.position;
		Vector3 target = !inverted ? ini.transform.position : end.transform.position;
		ball_radius = ball.transform.localScale.x;
		
		
		
		
		/* PROJETIL ATUAL */
		pj = Projectile.Create (
              	start,      // INI
              	target, 							// END
              	baseAngle*GRADRAD,           		// BALL LAUNCH ANGLE
			  	gravity,         // GRAVITY
		  	  	0.0f);
		
		/* GOLPE RETO */
		Projectile straight_proj = Projectile.Create (
              		start,      // INI
              		target, 							// END
              		baseAngle*GRADRAD, 					// BALL LAUNCH ANGLE
			  		gravity,         // GRAVITY
		  	  		0.0f);
		
		/* GOLPE ANGULADO p/ evitar rede */
		//Calculo do angulo
		float touch_angle = TouchAngle(start, target, baseAngle*GRADRAD, gravity, net_height, ball_radius, adjustStep*GRADRAD);
		
		Projectile touch_proj = Projectile.Create (
              		start,      // INI
              		target, 							// END
              		touch_angle + angleOffset*GRADRAD,	// BALL LAUNCH ANGLE
					gravity,         // GRAVITY
		  	  		0.0f);
		
		ProjGizmo(straight_proj, Color.yellow);
        ProjGizmo(touch_proj, Color.cyan);

		helper.transform.position = touch_proj.groundHit;
		
		// The ball replays the corrected arc: time grows by the frame time and resets to 0 once
		// the sample drops to y ≤ -1, restarting the flight.
		Vector3 est = touch_proj.Sample(time);
		ball.transform.position = est;
		time += Time.deltaTime;
	
		if (est.y <= -1) {
			time = 0;
		}
		
	}
}
