/// <summary>
/// Five ball states; Ball2State repeats them and adds three more.
/// </summary>
public enum BallState
{
  IDLE,
  PHYSIC,
  TOUCH,
  SPIKE,
  SNAP
}
