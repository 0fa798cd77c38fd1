/*
 * Each frame, marks the points Court.BestAttack and Court.BestPosition return for the P0 and P1
 * objects, in red and blue, and eases P1 toward the blue mark.
 */
using UnityEngine;

public class CourtGizmo : MonoBehaviour 
{
	public GameObject P0;
	public GameObject P1;
	public GameObject P2;
	public GameObject P3;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Draws a rectangle centered on p_position in the XZ plane, p_width along x and p_height along
	/// z, plus both diagonals, so it shows as a crossed box at p_position.y.
	/// </summary>
	public static void DrawMark(Vector3 p_position, float p_width, float p_height, Color p_color)
	{
		float w = p_width  * 0.5f;
		float h = p_height * 0.5f;
		
		Vector3 p0 = p_position; p0.x -= w; p0.z -= h;
		Vector3 p1 = p_position; p1.x += w; p1.z -= h;
		Vector3 p2 = p_position; p2.x += w; p2.z += h;
		Vector3 p3 = p_position; p3.x -= w; p3.z += h;
		
		Debug.DrawLine(p0, p1, p_color);
		Debug.DrawLine(p1, p2, p_color);
		Debug.DrawLine(p2, p3, p_color);
		Debug.DrawLine(p3, p0, p_color);
		
		Debug.DrawLine(p0, p2, p_color);
		Debug.DrawLine(p3, p1, p_color);		
	}
	
	// Update is called once per frame
	void Update () 
	{
		float width  = Court.CELL_WIDTH;
		float height = Court.CELL_HEIGHT;
		
		
		Vector3 attack = Court.BestAttack(P0.transform.position, P1.transform.position, 1);
		Vector3 lay    = Court.BestPosition(P0.transform.position);

		DrawMark( attack, width, height, Color.red );
		DrawMark( lay, width, height, Color.blue );
		
		Vector3 pos = P1.transform.position;
		// Moves P1 a tenth of the remaining gap each frame: from 10 units away it moves 1, then
		// 0.9, so it slows as it nears, with height pinned to 0.5.
		pos += (lay - pos) * 0.1f;
		pos.y = 0.5f;
		P1.transform.position = pos;
	}
}
