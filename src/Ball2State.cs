/// <summary>
/// Ball states; adds pass, drop and service to the BallState set.
/// </summary>
public enum Ball2State
{
  IDLE,
  PHYSIC,
  PASS,
  DROP,
  SERVICE,
  SPIKE,
  SNAP,
  TOUCH
}
