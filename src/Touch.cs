using UnityEngine;

namespace jogo
{
	/// <summary>
	/// A player's touch on the ball, the payload of PLAYER_HIT_BALL.
	/// </summary>
	public class Touch
	{
		public Vector3 target;//where the ball goes
		public float height;//height of the ball's flight
		public VolleyPlayer player;//who touches it
		public VolleyActions action;//how it is touched
		public Transform snapReference;//where the ball is put when touched
	}
}
