/*
 * Each frame, draws the court's quadrant grid in grey and outlines in red, green, blue and yellow
 * the quadrant Court.BestPosition picks for each of the first four Game.players.
 */
using UnityEngine;

public class QuadrantGizmo : MonoBehaviour 
{	
	private Vector3 p0, p1, p2, p3;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	
	/// <summary>
	/// Corners sit at y = 0 with p as the lowest x and z corner, so the rectangle extends w along
	/// +x and h along +z.
	/// </summary>
	void DrawRect(Vector3 p, float w, float h, Color c)
	{
		float sx = 1.0f; float sy = 1.0f;
		Vector3 p0 = new Vector3(p.x, 0, p.z);
		Vector3 p1 = new Vector3(p.x + w*sx, 0, p.z);
		Vector3 p2 = new Vector3(p.x + w*sx, 0, p.z + h*sy);
		Vector3 p3 = new Vector3(p.x, 0, p.z + h*sy);
		
		Debug.DrawLine(p0, p1, c);
		Debug.DrawLine(p1, p2, c);
		Debug.DrawLine(p2, p3, c);
		Debug.DrawLine(p3, p0, c);
	}
	
	void DrawRect(Rect r, Color c)
	{
		// Rect.y is used as the z coordinate on the ground plane.
		Vector3 p = new Vector3(r.x, 0, r.y);
		DrawRect(p, r.width, r.height, c);
	}
	
	// Update is called once per frame
	void Update () 
	{
					
		// Indices are centered on zero, so ROWS = 4 gives rows -2 to 1, and columns work the same
		// way.
		for(int row = -(int)(Court.ROWS*0.5f); row < (int)(Court.ROWS*0.5f); row++)
		{
			for(int col = -(int)(Court.COLUMNS*0.5f); col < (int)(Court.COLUMNS*0.5f); col++)
			{
				Rect q = Court.QuadrantRect( Court.QuadrantById(col, row) );
				Color c = new Color(0.6f, 0.6f, 0.6f);
				DrawRect(q, c);
			}
		}
		
		
		p0 = Game.players[0].transform.position;
		p1 = Game.players[1].transform.position;
		p2 = Game.players[2].transform.position;
		p3 = Game.players[3].transform.position;
		
		DrawRect(Court.QuadrantRect(Court.BestPosition(p0)), Color.red);
		DrawRect(Court.QuadrantRect(Court.BestPosition(p1)), Color.green);
		DrawRect(Court.QuadrantRect(Court.BestPosition(p2)), Color.blue);
		DrawRect(Court.QuadrantRect(Court.BestPosition(p3)), Color.yellow);
	}
}
