using UnityEngine;

/// <summary>
/// Drives a ConnectionObject every frame and destroys its GameObject once the connection is gone.
/// </summary>
public class ConnectionHelper : MonoBehaviour
{
	public ConnectionObject con;
	
	private void Update()
	{
		if(this.con != null)
		{
			this.con.Update();
		}
		else
		{
			// With no ConnectionObject assigned, the helper GameObject destroys itself on its next
			// frame.
			GameObject.Destroy(this.gameObject);
		}
	}
}
