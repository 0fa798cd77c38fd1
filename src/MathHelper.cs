/*
 * Static helpers that flatten vectors onto the horizontal XZ plane by zeroing y, plus a
 * per-component absolute value.
 */
using UnityEngine;

public class MathHelper {
#region Public Methods
    /// <summary>
    /// Heights are ignored, so (0,5,0) and (3,0,4) are 5 apart.
    /// </summary>
    public static float GetPlanarDistance(Vector3 v1, Vector3 v2)
    {
        Vector3 u1 = new Vector3(v1.x, 0, v1.z);
        Vector3 u2 = new Vector3(v2.x, 0, v2.z);

        return (Vector3.Distance(u1, u2));
    }

    public static Vector3 Get2DPosition(Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    public static Vector3 VectorAbs(Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
    }
    #endregion
}
