/*
 * Holds one recorded player pose: root position and rotation, plus per-bone positions and
 * rotations. Clone returns a copy with fresh bone arrays, so changing one snapshot's arrays leaves
 * the other unchanged.
 */
using UnityEngine;

public class VolleyPlayerReplayData : IClonable{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3[] bonePos;
    public Quaternion[] boneRot;
	
	public VolleyPlayerReplayData() {

    }

    public object Clone() {
        VolleyPlayerReplayData other = new VolleyPlayerReplayData();
        other.position = this.position;
        other.rotation = this.rotation;
        
        other.bonePos = new Vector3[this.bonePos.Length];
        other.boneRot = new Quaternion[this.boneRot.Length];
        for (int i = 0; i < this.boneRot.Length; ++i) {
            other.bonePos[i] = this.bonePos[i];
            other.boneRot[i] = this.boneRot[i];
        }
        
        return other;
    }
}
