/*
 * Moves a ball along scripted paths, switching behaviour on the state field. Touch and Largada set
 * a parabolic arc from the current position to a target, and Spike sets a curved descent. Each
 * Update advances frame along that path and writes the position. CheckCollision then either hands
 * the ball to the rigidbody on ground contact or re-touches it toward a rebound point on net
 * contact. Snap pins the ball to a transform. The detached shadow is placed under the ball every
 * Update.
 */
using System;
using UnityEngine;

public class Ball : IReplayable
{
	public BallState state;
	public float radius;
	public Transform transform;
	public float max_height;
	public float spikeCurve;
	public Transform snap;
	public float power;
	public Vector3 target;
	public Vector3 start;
	public Vector3 vector;
	public Vector3 netReflectGround;
	public Vector3 netReflect;
	public float distance;
	public float distance_xz;
	public float start_y;
	public float ratio;
	public float frame;
	public float timeAdjust;
	public Transform shadow;
	public float spin_speed;
	public Vector3 spin_axis;
	public float spin;
	public float dy;
	public static float SPIKE_LINEAR = 0.8f;
	public static float SPIKE_CURVED = 1.9f;
	/// <summary>
	/// A single instance is filled and returned by every ReplayREC call, so each record overwrites
	/// the previous one; Clone gives a separate copy.
	/// </summary>
	BallReplayData rd;
	/// <summary>
	/// Cleared after the first ground contact and set again by Touch, so the ground event in
	/// CheckCollision fires once per hit.
	/// </summary>
	bool canHitGround = true;
	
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
	
	/// <summary>
	/// Unit planar direction from start to target, with dy (set in Update) as the vertical part;
	/// start (0,_,0) and target (3,_,4) give (0.6, dy, 0.8).
	/// </summary>
	public Vector3 velocity {
		get {
			Vector3 planarStart = start;
			planarStart.y = 0.0f;
			Vector3 planarTarget = target;
			planarTarget.y = 0.0f;
			Vector3 direction = planarTarget - planarStart;
			direction.Normalize();
			return new Vector3(direction.x, this.dy, direction.z);
		}
	}
	
	/// <summary>
	/// Needs a child named "Shadow": Transform.Find returns null otherwise and the next line
	/// throws. Unparenting it keeps the shadow out of the ball's spin.
	/// </summary>
	public Ball(GameObject p_game_object) {
		this.transform = p_game_object.transform;
		this.radius = 0.15f;
		this.shadow = this.transform.Find("Shadow");
		this.shadow.parent = null;
		this.state = BallState.IDLE;
		this.rd = new BallReplayData();
	}
	
	/// <summary>
	/// Turns a height into the path point where the arc reaches it: Parabola.Inverse of the height
	/// as a fraction of max_height gives the path ratio, which is lerped between start and target.
	/// w is how far ahead of the current frame that point lies, scaled by power and floored at 0;
	/// curveRatio 0.6, frame 0.4, power 1 gives w 0.4.
	/// </summary>
	public Vector4 TouchHeightToPlanePosition(float p_height) {
		float curveRatio = Parabola.Inverse(p_height / this.max_height).y;
		Vector4 point = Vector3.Lerp(this.start, this.target, curveRatio);
		point.y = p_height;
		point.w = Mathf.Max((curveRatio - this.frame) / 0.5f * this.power, 0f);
		return point;
	}

	/// <summary>
	/// Spike counterpart: the height is taken as the fraction of the drop from start.y, and
	/// Arc.Inverse maps it through spikeCurve to a path ratio.
	/// </summary>
	public Vector4 SpikeHeightToPlanePosition(float p_height) {
		float curveRatio = Arc.Inverse((this.start.y - p_height) / this.start.y,this.spikeCurve);
		Vector4 point = Vector3.Lerp(this.start, this.target, curveRatio);
		point.y = p_height;
		point.w = Mathf.Max((curveRatio - this.frame) / 0.5f * this.power, 0);
		return point;
	}
	
	/// <summary>
	/// The net is treated as the plane x = 0. The ball counts as touching it only inside the court,
	/// within one radius of x = 0, and no higher than the net top plus a radius; with radius 0.15,
	/// x = 0.1 counts.
	/// </summary>
	public bool IsHitNet() {
		if(!Court.Inside(this.position)) {
			return false;
		}else if(this.x < -this.radius) {
			return false;
		}else if(this.x > this.radius) {
			return false;
		}else if(this.y > Court.NET_HEIGHT + this.radius) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// True once the ball's bottom reaches y = 0.
	/// </summary>
	public bool IsHitGround() {
		return this.y <= this.radius;
	}
	
	/// <summary>
	/// Kinematic so the rigidbody stops moving it; Update then copies the snap transform's position
	/// and rotation every frame.
	/// </summary>
	public void Snap(Transform p_target) {
		this.state = BallState.SNAP;
		this.transform.rigidbody.isKinematic = true;
		this.snap = p_target;
		this.position = p_target.position;
	}
	
	/// <summary>
	/// Needs start and target already set. It caches the hit vector and its full and planar
	/// lengths, and restarts progress from zero.
	/// </summary>
	void SetupHit() {
		this.vector = this.target - this.start;
		this.distance = Vector3.Distance(this.start, this.target);
		Vector3 planarVector = this.vector;
		planarVector.y = 0.0f;
		this.distance_xz = planarVector.magnitude;
		this.frame = 0.0f;
		this.ratio = 0.0f;
		this.SetupBallSpin(this.target, 50f);
	}
	
	/// <summary>
	/// Spin speed grows with the full 3D distance: a distance equal to Court.WIDTH with speed 50
	/// gives 25. The axis is the flat direction turned 90° about y, (x,z) to (-z,x), so the ball
	/// rolls toward the target.
	/// </summary>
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
	/// start must be captured from the current position before SetupHit, which builds vector and
	/// distances from it.
	/// </summary>
	public void Touch(Vector3 p_target, float p_power, float p_height, float p_time_adjust) {
		this.transform.rigidbody.isKinematic = true;
		this.state = BallState.TOUCH;
		this.power = p_power;
		this.target = p_target;
		this.start = this.position;
		this.max_height = p_height;
		this.timeAdjust = p_time_adjust;
		this.SetupHit();
		this.start_y = this.start.y;
		this.canHitGround = true;
	}
	
	/// <summary>
	/// The passed power and height are overwritten from how far the target sits from x = 0 relative
	/// to half the court width (Mathf.Lerp clamps the ratio to 0..1): ratio 0 gives 1.8/1.8, ratio
	/// 0.5 gives 1.55/1.5, ratio 1 gives 1.3/1.2.
	/// </summary>
	public void Largada(Vector3 p_target, float p_power, float p_height, float p_time_adjust) {
		float ratio = Mathf.Abs(p_target.x) / (Court.WIDTH * 0.5f);
		p_power = Mathf.Lerp(1.8f, 1.3f, ratio);
		p_height = Mathf.Lerp(1.8f, 1.2f, ratio);
		this.Touch(p_target, p_power, p_height, p_time_adjust);
	}
	
	/// <summary>
	/// Picks the arc height from EstimateBestHeight, with 0.5 as the net clearance offset.
	/// </summary>
	public void Touch(Vector3 p_target, float p_power, float p_time_adjust) {
		this.Touch(p_target, p_power, this.EstimateBestHeight(p_target, 0.5f), p_time_adjust);
	}
	
	public void Spike(Vector3 p_target, float p_power, float p_spike_curve) {
		this.Spike(p_target, p_power, p_spike_curve, 0.0f);
	}
	
	/// <summary>
	/// Unlike Touch, this leaves max_height and start_y unchanged from the previous touch.
	/// </summary>
	public void Spike(Vector3 p_target,float p_power,float p_spike_curve,float p_time_adjust) {
		this.transform.rigidbody.isKinematic = true;
		this.state = BallState.SPIKE;
		this.power = p_power;
		this.target = p_target;
		this.start = this.position;
		this.spikeCurve = p_spike_curve;
		this.timeAdjust = p_time_adjust;
		this.SetupHit();
		// Rescales vector to length power × Lerp(6, 12, distance/WIDTH), so frame here advances in
		// seconds; power 1 at half the width gives 9 units per second.
		float ratio_distance = Mathf.Abs((p_target - start).magnitude / Court.WIDTH);
		vector.Normalize();
		vector *= power * Mathf.Lerp(6.0f,12.0f,ratio_distance);
	}
	
	/// <summary>
	/// Hands the ball to the rigidbody. The impulse is half the given vector, and with
	/// ForceMode.Impulse the resulting velocity change also divides by mass.
	/// </summary>
	public void StartPhysic(Vector3 p_velocity) {
		this.state = BallState.PHYSIC;
		this.transform.rigidbody.isKinematic = false;
		p_velocity *= 0.5f;
		this.transform.rigidbody.AddForce(p_velocity, ForceMode.Impulse);
	}
	
	public void StartPhysic() {
		this.StartPhysic(this.velocity);
	}
	
	/// <summary>
	/// During replay the ball is forced idle and kinematic every frame, so recorded data rather
	/// than simulation places it.
	/// </summary>
	public void Update() {
		if(Game.state == GameStates.REPLAY) {
			this.state = BallState.IDLE;
			this.transform.rigidbody.isKinematic = true;
		}
		switch(this.state) {
		case BallState.IDLE:
			break;
		case BallState.TOUCH:{
			Vector3 displacement = this.vector * frame;
			this.position = start + displacement;
				// Planar progress: the planar distance from start to the current position over the
				// planar distance from start to target.
				float t = Vector3.Distance(new Vector3(start.x, 0f, start.z), new Vector3(position.x, 0, position.z)) / Vector3.Distance(new Vector3(start.x, 0, start.z), new Vector3(target.x, 0, target.z));
				this.ratio = t;
				float heightRatio = Parabola.Sample(t);
				this.dy = Parabola.Derive(t);
				this.dy *= Mathf.Abs(target.y - start.y);
				// The height blends start to target heights by t² and adds the parabola bump
				// scaled by max_height; start.y 1, target.y 0 and t 0.5 give 0.75 plus
				// Parabola.Sample(0.5) × max_height.
				this.y = start.y + (target.y - start.y) * t * t + heightRatio * max_height;
				// timeAdjust is added for one tick only and then cleared. With power 1, frame
				// reaches 1 after about 1/0.7 ≈ 1.43 s.
				this.frame += (Time.deltaTime + timeAdjust) * power * 0.7f;
				this.transform.RotateAround(this.spin_axis, this.spin_speed * Time.deltaTime);
				this.timeAdjust = 0f;
			this.CheckCollision();
			break;
		}
		case BallState.SPIKE:{
			Vector3 displacement = this.vector * frame;
			this.position = start + displacement;
			// Progress is the length travelled along the hit direction divided by the straight
			// start-to-target distance.
			ratio = Vector3.Project(this.position - this.start,displacement.normalized).magnitude / this.distance;
			float heightRatio = Arc.Sample(ratio,this.spikeCurve);
				dy = Arc.Derive(ratio, spikeCurve);
				dy *=-Mathf.Abs(target.y - start.y);
			this.y = start.y + (target.y - start.y) * heightRatio;
			// Plain elapsed time, because Spike already scaled vector to a per-second speed.
			this.frame += Time.deltaTime + timeAdjust;
			this.timeAdjust = 0f;
				this.transform.RotateAround(this.spin_axis, this.spin_speed * Time.deltaTime);
			this.CheckCollision();
			break;
		}
		case BallState.SNAP:
			this.position = this.snap.position;
			this.transform.transform.rotation = this.snap.rotation;
			break;
		case BallState.PHYSIC:
			// Only clears the flag; this state dispatches no event.
			if (this.IsHitGround() && canHitGround) {
				this.canHitGround = false;
			}
			break;
		}
		// Kept just above the ground, directly under the ball.
		this.shadow.position = new Vector3(this.transform.position.x,0.1f,this.transform.position.z);
	}
	
	/// <summary>
	/// Ground is tested before the net, so a ball low at the net counts as a ground hit.
	/// </summary>
	void CheckCollision() {
		if(this.IsHitGround()){
			this.y = this.radius;
			// Rebound velocity is 8% of the start-to-target vector, plus 20% of max_height upward.
			Vector3 velocity = (this.target - this.start) * 0.08f;
			velocity.y = this.max_height * 0.2f;
			this.StartPhysic(velocity);
			EventManager.Dispatch(this,"BALL_NETWORK_HIT_GROUND","GAME");
			this.canHitGround = false;
		}else if(this.IsHitNet()) {
			Vector3 reflected = this.vector;
			// Below the net tape the ball bounces back the way it came; above it the ball drops
			// over the top.
			if(this.y < Court.NET_HEIGHT - Court.NET_TOP_OFFSET){
				reflected.x =-reflected.x;
			}else{
				reflected.y =-Mathf.Abs(reflected.y);
				this.y = Court.NET_HEIGHT + this.radius + 0.05f;
			}
			
			// Pushes the ball 0.05 past the net band on its own side, so the next tick's IsHitNet
			// is false.
			this.x = this.x < 0 ? -(this.radius + 0.05f) : this.radius + 0.05f;
			this.netReflect = reflected;
			reflected.y = 0f;
			this.netReflectGround = reflected;
			// The rebound lands 40% of the reflected hit vector away on the ground, and a fresh
			// Touch (power 1, height 1.8) restarts the path from here.
			Vector3 reboundTarget = this.position + this.netReflect * 0.4f;
			reboundTarget.y = 0;
			this.Touch(reboundTarget, 1,1.8f, 0f);
		}
	}
	
	/// <summary>
	/// A same-side target only needs to clear the net height plus a radius. Otherwise the
	/// ball-to-target line in xz is intersected with x = 0, and the needed clearance is divided by
	/// the parabola's value at that crossing so the arc passes over the net.
	/// </summary>
	private float EstimateBestHeight(Vector3 p_target, float p_offset) {
		if(Court.GetSide(p_target) == Court.GetSide(this.position)) {
			return Court.NET_HEIGHT + this.radius;
		}
		Vector3 planarTarget = p_target;
		planarTarget.y = 0.0f;
		Vector3 planarBall = this.position;
		planarBall.y = 0.0f;
		Vector3 d = planarTarget - planarBall;
		// Line z = z0 + slope·(x − x0); setting x = 0 gives netZ = z0 − slope·x0.
		float slope = d.z / d.x;
		float netZ = planarBall.z - slope * planarBall.x;
		Vector3 netCrossing = new Vector3(0f, 0f, netZ);
		float distanceToNet = Vector3.Distance(planarBall, netCrossing);
		float distanceToTarget = Vector3.Distance(planarBall, planarTarget);
		// Fraction of the planar path at the net; ball x = −4 and target x = 4 on a line of
		// constant z give 0.5.
		float crossingRatio = distanceToNet / distanceToTarget;
		float heightRatioAtNet = Parabola.Sample(crossingRatio);
		return (Court.NET_HEIGHT + p_offset + this.radius*2f) / heightRatioAtNet;
	}

	/// <summary>
	/// Records into the shared rd instance rather than a new object.
	/// </summary>
	public IClonable ReplayREC() {
		this.rd.position = this.position;
		this.rd.rotation = this.transform.rotation;
		return this.rd;
	}

	public void ReplayPLAY(object p_data, object p_data_next, float p_blend) {
	}
}
/// <summary>
/// Clone copies position and rotation into a new object, so stored replay frames stay independent
/// of the reused record.
/// </summary>
public class BallReplayData : IClonable {

	public Vector3 position;
	public Quaternion rotation;
	
	public object Clone() {
		BallReplayData c = new BallReplayData();
		c.position = this.position;
		c.rotation = this.rotation;
		return c;
	}
}
