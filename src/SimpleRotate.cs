/*
 * Sets the local rotation to speed times elapsed time, in degrees per axis.
 */
using UnityEngine;

[System.Serializable]
public class SimpleRotate : MonoBehaviour {
    public Vector3 speed = new Vector3(20f, 15f, 5f);
    public void Update() => transform.localEulerAngles = speed * Time.time;
}
