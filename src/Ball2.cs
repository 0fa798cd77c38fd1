/*
 * Moves a ball along a precomputed Projectile. A hit (Touch, Spike or Largada) goes through
 * SetupBallHit, which asks TouchAngle for a launch angle that clears the net, builds the
 * projectile and tunes syncAdjust. Each Update samples the projectile at time, advances time and
 * checks collisions. Net contact on the server stores a rebound velocity in v0Aux, idles the ball
 * and dispatches BALL_HIT_NET. Ground contact hands the ball to the rigidbody once. The
 * constructor registers the ball with ReplayManager, and ReplayPLAY blends recorded frames.
 */
using System;
using UnityEngine;

public class Ball2 : IReplayable
{
	public Ball2State state;
	public float radius;
	public Transform transform;
	public float gravity = 9.8f;
	public float gravity_ratio = 1.3f;
	public float bestSpikeMin = 3f;
	public float bestSpikeMax = 3.8f;
	public Transform snap;
	public Transform shadow;
	public float syncAdjust = 1;
	public Projectile projectile;
	public Vector3 target;
	public Vector3 start;
	public Vector3 netReflectGround;
	public Vector3 netReflect;
	public float power;
	public float time;
	public float timeAdjust;
	public float spin_speed;
	public Vector3 spin_axis;
	/// <summary>
	/// Where it multiplies an angle, GRADRAD converts degrees to radians.
	/// </summary>
	public float spin;
	BallReplayData rd;
	float GRADRAD = 0.01745315f;
	/// <summary>
	/// Set only by the server's net handling and the constructor in this class; it makes that
	/// handling run once.
	/// </summary>
	public bool canHitGround = true;
	/// <summary>
	/// Rebound velocity computed at the net; the ball itself is left idle.
	/// </summary>
	public Vector3 v0Aux;
	public bool hittedNet = false;
	
	public float x {
		get {
			return transform.position.x;
		}
		set {
			Vector3 position = transform.position;
			position.x = value;
			transform.position = position;
		}
	}
	
	public float y {
		get {
			return transform.position.y;
		}
		set {
			Vector3 position = transform.position;
			position.y = value;
			transform.position = position;
		}
	}
	
	public float z {
		get {
			return transform.position.z;
		}
		set {
			Vector3 position = transform.position;
			position.z = value;
			transform.position = position;
		}
	}
	
	public Vector3 position {
		get {
			return transform.position;
		}
		set {
			transform.position = value;
		}
	}

	public Vector3 velocity {
		get {
			return projectile.SampleVelocity(this.time);
		}
	}

	public float speed {
		get {
			return projectile.SampleVelocity(this.time).magnitude;
		}
	}

	/// <summary>
	/// The ball ignores the net collider in physics, so net contact is handled only by
	/// CheckCollision. The ball needs a child named "Shadow".
	/// </summary>
	public Ball2(GameObject p_game_object,Collider netCollider) {
		this.transform = p_game_object.transform;
		this.radius = 0.15f;
		this.shadow = this.transform.Find("Shadow");
		this.shadow.parent = null;
		this.state = Ball2State.IDLE;
		ReplayManager.Add(this);
		this.rd = new BallReplayData();
		syncAdjust = 1;
		canHitGround = true;
		hittedNet = false;
		Physics.IgnoreCollision(p_game_object.collider,netCollider);
	}

	/// <summary>
	/// The net band is 1.2 radii either side of x = 0, inside the court and no higher than the net
	/// top plus a radius.
	/// </summary>
	public bool IsHitNet() {
		if(!Court.Inside(this.position)) {
			return false;
		}else if(this.x < -this.radius*1.2f) {
			return false;
		}else if(this.x > this.radius*1.2f) {
			return false;
		}else if(this.y > Court.NET_HEIGHT + this.radius) {
			return false;
		}
		return true;
	}
	
	public bool IsHitGround() {
		return this.y <= this.radius;
	}
	
	public void Snap(Transform p_target) {
		this.state = Ball2State.SNAP;
		this.transform.rigidbody.isKinematic = true;
		this.snap = p_target;
		this.position = p_target.position;
	}
	
	/// <summary>
	/// Builds the flight from the current position. The angle search starts at 10° in 0.1° steps.
	/// The user offset (degrees) is added, and the sum is capped at p_adjust_limit degrees.
	/// </summary>
	void SetupBallHit(Ball2State p_state, Vector3 p_target, float p_power, float p_angle_offset, float p_time_adjust, float p_adjust_limit) {
		this.state = p_state;
		this.start = this.position;
		this.time = 0f;
		this.power = p_power;
		this.target = p_target;
		this.timeAdjust = p_time_adjust;
		float baseAngle =(10*GRADRAD);
		float touchAngle = Ball2.TouchAngle(this.start, this.target, baseAngle, this.gravity_ratio * this.gravity * this.power, Court.NET_HEIGHT, this.radius,0.1f * GRADRAD);
		float adjust = p_angle_offset * GRADRAD;
		float launchAngle = touchAngle + adjust;
		launchAngle = Mathf.Min(launchAngle,p_adjust_limit * 3.141567f/180);
		projectile = Projectile.Create(start,target,launchAngle,gravity_ratio * gravity * power,0f);
		
		//CORREÇÂO
		for(float t = 0f; t < projectile.flightTime; t += Time.fixedDeltaTime) {
			Vector3 temp = projectile.Sample(t);
			if(!Court.Inside(temp) || temp.x <= -radius*1.2f || temp.x >= radius*1.2f || temp.y >= Court.NET_HEIGHT - Court.NET_TOP_OFFSET){
				continue;
			}
			// projectile.velocity is read at sample time t by setting projectile.time temporarily
			// and restoring it after.
			float safe_time = projectile.time;
			projectile.time = t;
			Vector3 velocity = projectile.velocity;
			// The rebound keeps only 10% of any upward speed and reverses x at 60%.
			if(velocity.y>0) velocity.y *= 0.1f;
			velocity.x *= -0.6f;
			// Solves y + vy·t − g·t²/2 = 0 for the fall time; vy 0, g 10, y 0.8 give delta 16 and
			// roots 0.4 and −0.4. A negative delta leaves both at −1 and the target unchanged.
			float delta = (velocity.y * velocity.y) + 2f * projectile.gravity * (temp.y);
			float flightTime1 = -1f;
			float flightTime2 = -1f;
			if(delta == 0f) {
					float sqrt = (velocity.y + Mathf.Sqrt(delta));
					float gravity = projectile.gravity;
					float flightTime = sqrt/ gravity;
					flightTime2 = flightTime;
					flightTime1 = flightTime;
			}else if(delta > 0f) {
				float deltaSq = Mathf.Sqrt(delta);
				float g = projectile.gravity;
				flightTime1 = (velocity.y + deltaSq) / g;
				flightTime2 = (velocity.y - deltaSq) / g;
			}
			// The larger root is used when it is positive; with the example, target.x = temp.x +
			// vx·0.4.
			if(flightTime1 > flightTime2) {
				if(flightTime1 > 0f) {
					target.x = temp.x + (velocity.x * flightTime1);
				}
			}else if(flightTime2 > 0f) {
					target.x = temp.x + (velocity.x * flightTime2);
			}
			projectile.time = safe_time;
			// Ends the scan after the first point in the band.
			t = projectile.flightTime;
		}
		// Scales how fast Update advances time; flightTime 2 with an adjust of 0.5 gives 0.75.
		syncAdjust = (projectile.flightTime - p_time_adjust)/(projectile.flightTime);
	}
	
	void SetupBallSpin(Vector3 p_target, float p_speed) {
		this.spin_axis = p_target - this.position;
		this.spin_speed = this.spin_axis.magnitude / Court.WIDTH * 0.5f * p_speed;
		this.spin_axis.y = 0.0f;
		this.spin_axis.Normalize();
		float x = this.spin_axis.x;
		this.spin_axis.x = -this.spin_axis.z;
		this.spin_axis.z = x;
	}
	
	/// <summary>
	/// Sends the ball up from where it stands with a small sideways speed, building the projectile
	/// from a height and a planar velocity instead of a target.
	/// </summary>
	public void Rise(float p_height,float p_vel_x) {
		this.state = Ball2State.TOUCH;
		this.start = this.position;
		this.target = this.start;
		this.power = 1;
		this.timeAdjust = 0f;
		this.time = 0f;
		this.projectile = Projectile.Create(this.start,p_height,new Vector2(p_vel_x,0),this.gravity * this.gravity_ratio,0f);
		this.canHitGround = true;
	}
	public void Touch(Vector3 p_target, float p_power, float p_angle_offset, float p_time_adjust) {
		this.Touch(p_target, p_power, p_angle_offset, p_time_adjust,80);
	}
	/// <summary>
	/// Targets within 1 unit on the ground plane are not aimed at. The ball rises to half a unit
	/// above the net height, with sideways speed 0.5 whose sign is opposite to the ball's x, and
	/// without setting spin.
	/// </summary>
	public void Touch(Vector3 p_target, float p_power, float p_angle_offset, float p_time_adjust,float p_adjust_limit) {
		this.transform.rigidbody.isKinematic = true;
		float l = MathHelper.GetPlanarDistance(this.position,p_target);
		if(l <= 1){
			this.Rise(Court.NET_HEIGHT + 0.5f,this.position.x < 0 ? 0.5f:-0.5f);
		}else{
			this.SetupBallSpin(p_target,50);
			this.SetupBallHit(Ball2State.TOUCH, p_target, p_power, p_angle_offset, p_time_adjust,p_adjust_limit);
		}
			
		this.canHitGround = true;
	}
	/// <summary>
	/// Unlike Touch, this skips spin setup and the close-target rise and uses the 80° cap.
	/// </summary>
	public void Largada(Vector3 p_target, float p_power, float p_angle_offset, float p_time_adjust) {
		this.transform.rigidbody.isKinematic = true;
		this.SetupBallHit(Ball2State.TOUCH, p_target, p_power, p_angle_offset, p_time_adjust,80);
		this.canHitGround = true;
	}
	
	/// <summary>
	/// A spike is a touch with a random ±3° angle offset and a lower 40° cap on the launch angle.
	/// </summary>
	public void Spike(Vector3 p_target, float p_power, float p_time_adjust) {
		this.Touch(p_target, p_power, UnityEngine.Random.Range(-1f, 1f) * 3f, p_time_adjust,40f);
	}
	
	/// <summary>
	/// Sets the rigidbody velocity directly, with no impulse or halving.
	/// </summary>
	public void StartPhysic(Vector3 p_velocity) {
		this.state = Ball2State.PHYSIC;
		this.transform.rigidbody.isKinematic = false;
		this.transform.rigidbody.velocity = p_velocity;
	}
	
	/// <summary>
	/// Debug lines over sample times 0 to 30 in 400 steps, stopping at the first segment whose end
	/// reaches the ground.
	/// </summary>
	public static void ProjGizmo(Projectile p_proj, Color p_color) {
		int precision = 400;
		for(float i = 0; i <= precision;i++) {
			float ratio1 = i/precision;
			float ratio2 = (i+1)/precision;
			Vector3 a = p_proj.Sample(30f * ratio1);
			Vector3 b = p_proj.Sample(30f * ratio2);
			if(b.y <= 0) {
				break;
			}
			Debug.DrawLine(a,b,p_color);
		}
	}
	
	public void Update() {
		switch(this.state) {
		case Ball2State.IDLE:
			break;
		case Ball2State.TOUCH:{
			Vector3 point3D = this.projectile.Sample(this.time);
			this.position = point3D;
			// With syncAdjust 0.75, each tick advances projectile time by 0.75 × 0.95 ×
			// fixedDeltaTime.
			this.time = this.time + (Time.fixedDeltaTime * 0.95f + 0f) * syncAdjust;
			this.timeAdjust = 0f;
			this.transform.RotateAround(this.spin_axis, this.spin_speed * Time.fixedDeltaTime);
			this.CheckCollision();
			break;
		}
		case Ball2State.SNAP:
			this.position = this.snap.position;
			this.transform.transform.rotation = this.snap.rotation;
			break;
		case Ball2State.PHYSIC:
			if (this.IsHitGround() && canHitGround) {
				EventManager.Dispatch(this,"BALL_NETWORK_HIT_GROUND","GAME");
				this.canHitGround = false;
			}
				break;
		}
		this.shadow.position = new Vector3(this.x, 0.1f, this.z);
	}
	
	void CheckCollision() {
		// Net is tested before ground here. Only the server reacts, and the ball is parked idle
		// until a listener of BALL_HIT_NET acts on it.
		if(this.IsHitNet()) {
			if(Network.isServer && !hittedNet){
				float y = this.y - this.radius;
				Vector3 velocity = this.projectile.velocity;
				// Below the tape the rebound reverses x at 30% and cuts upward speed to 10%. Above
				// it the ball keeps its direction at 30% and bounces upward, lifted just above the
				// net top.
				if(y <= Court.NET_HEIGHT - Court.NET_TOP_OFFSET) {
					this.v0Aux.x = -velocity.x * 0.3f;
					this.v0Aux.z = velocity.z * 0.3f;
					this.v0Aux.y =(velocity.y > 0) ? velocity.y * 0.1f : velocity.y;
				} else {
					velocity.y = Mathf.Abs(velocity.y);
					this.v0Aux.x = velocity.x * 0.3f;
					this.v0Aux.z = velocity.z * 0.3f;
					this.v0Aux.y = velocity.y * 0.3f;
					this.y = Court.NET_HEIGHT + this.radius * 1.05f;
				}
				// Moves the ball out of the 1.2-radius band on its own side.
				this.x = (this.x < 0f) ? -(this.radius * 1.25f) : this.radius * 1.25f;
				this.hittedNet = true;
				state = Ball2State.IDLE;
					EventManager.Dispatch(this,"BALL_HIT_NET","GAME",this);
			}
		} else if(this.IsHitGround()) {
			// The bounce keeps 70% of the speed on each axis, with y forced upward.
			Vector3 velocity = this.projectile.velocity;
			velocity.y = Mathf.Abs(velocity.y * 0.7f);
			velocity.x = velocity.x * 0.7f;
			velocity.z = velocity.z * 0.7f;
			this.y = this.radius;
			if(this.canHitGround){
				this.canHitGround = false;
				this.StartPhysic(velocity);
				EventManager.Dispatch(this,"BALL_NETWORK_HIT_GROUND","GAME",0);
			}
		}
	}
	
	/// <summary>
	/// Starts at p_base_angle. If the path crosses x = 0 and is too low where it meets the net
	/// line, the angle is raised in p_adjust_step increments. The search stops at the first angle
	/// that clears net height plus two ball radii (three when either end is within 2 units of the
	/// net), or when the offset passes 1.1344547. At the cap it returns the last angle tried, which
	/// may still not clear.
	/// </summary>
	public static float TouchAngle(Vector3 p_start, Vector3 p_target, float p_base_angle, float p_gravity, float p_net_height, float p_ball_radius, float p_adjust_step) {
		float angle;
		Projectile proj =Projectile.Create(p_start,p_target,p_base_angle,p_gravity, 0);
		angle = p_base_angle;
		bool crossesNet = p_start.x * p_target.x < 0;
		// z where the line from start to target meets x = 0.
		Vector3 pointNet = new Vector3(0,0,p_start.z - (p_target.z - p_start.z) / (p_target.x - p_start.x) * p_start.x);
		Vector3 p1 = p_start;p1.y = 0;
		Vector3 p2 = p_target;p2.y=0;
		float n1 = Vector3.Distance(pointNet,p1);
		float n2 = Vector3.Distance(pointNet,p2);
		float yNetRange = proj.RangeToHeight(n1);
		bool nearNet = (n1 < 2f || n2 < 2f);
		float tAngleMinY= p_net_height + (!nearNet?p_ball_radius * 2f:p_ball_radius * 3f);
		bool needsHigherAngle = (yNetRange <= tAngleMinY && crossesNet);
		if(needsHigherAngle) {
			Projectile safe_proj;
			float triedAngle = p_base_angle + p_adjust_step;
			safe_proj = Projectile.Create(p_start,p_target,triedAngle,p_gravity,0);
			float angleOffset = p_adjust_step * 2f;
			while(angleOffset <= 1.1344547f) {
				triedAngle=p_base_angle + angleOffset; 
				safe_proj = Projectile.Create(p_start,p_target,triedAngle,p_gravity,0);
				yNetRange = safe_proj.RangeToHeight(n1);
				tAngleMinY= p_net_height + (!nearNet?p_ball_radius * 2f:p_ball_radius * 3f);
				if(yNetRange > tAngleMinY){
					break;
				}
				angleOffset += p_adjust_step;
			}
			angle = triedAngle;
		}
		return angle;
	}
		
	/// <summary>
	/// True only for heights strictly between bestSpikeMin and bestSpikeMax.
	/// </summary>
	public bool InsideBestSpikeArea() {
		return (this.y < this.bestSpikeMax && this.y > this.bestSpikeMin);
	}
	/// <summary>
	/// Returns the same rd each call; a caller keeping frames needs a copy, which
	/// BallReplayData.Clone provides.
	/// </summary>
	public IClonable ReplayREC() {
		this.rd.position = this.position;
		this.rd.rotation = this.transform.rotation;
		return this.rd;
	}

	/// <summary>
	/// Both arguments must be BallReplayData or the casts throw. Position is lerped and rotation
	/// slerped by p_blend between the two recorded frames.
	/// </summary>
	public void ReplayPLAY(object p_data, object p_data_next, float p_blend) {
		BallReplayData replayData = (BallReplayData)p_data;
		BallReplayData replayDataNext = (BallReplayData)p_data_next;
		this.position = Vector3.Lerp(replayData.position,replayDataNext.position,p_blend);
		transform.rotation = Quaternion.Slerp(replayData.rotation,replayDataNext.rotation,p_blend);
	}
}
