[System.Serializable]
public class SimpleRotate : UnityEngine.MonoBehaviour {
    public UnityEngine.Vector3 speed;
    public SimpleRotate() => speed = new UnityEngine.Vector3(20f, 15f, 5f);
    /// <summary>
    /// Euler angles are set from total elapsed time rather than added each frame, so with the
    /// default speed the object is at (200, 150, 50) degrees after 10 seconds.
    /// </summary>
    public void Update() => ((UnityEngine.Component)this).transform.localEulerAngles = speed * UnityEngine.Time.time;
}
