/*
 * Maps world positions to an 18 by 12 grid of 1 by 0.75 unit cells on a court centred at the
 * origin, and picks target spots from that grid. Quadrant snaps a point to its cell's lower
 * corner, and the other cell helpers build on it. The sign of x splits the two sides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Court {

	public static float NET_HEIGHT   = 2.9f;
	public static float NET_TOP_OFFSET   = 0.2f;
	public static float COLUMNS = 18.0f;
	public static float ROWS    = 12.0f;
	public static float WIDTH   = 18.0f;
	public static float HEIGHT  = 9.0f;
	/// <summary>
	/// Computed once when the class initializes, so later changes to WIDTH, HEIGHT, COLUMNS or ROWS
	/// do not update them.
	/// </summary>
	public static float CELL_WIDTH  = Court.WIDTH  / Court.COLUMNS;
	public static float CELL_HEIGHT = Court.HEIGHT / Court.ROWS;
	
	/// <summary>
	/// Sorts boxed Vector3 values farthest from the target first; any other element type makes the
	/// cast throw.
	/// </summary>
	private class PointDistanceComparerDesc : System.Collections.IComparer {
		
		private Vector3 target;
		
		public PointDistanceComparerDesc(Vector3 p_target) {
			this.target = p_target;
		}
		
		int System.Collections.IComparer.Compare(System.Object a, System.Object b) {
			float distA = Vector3.Distance((Vector3)a, this.target);
			float distB = Vector3.Distance((Vector3)b, this.target);
			
			if(distA > distB)
				return -1;
			else if(distA < distB)
				return 1;
			else
				return 0;
		}
		
	}

	public static Vector3 CellPosition(Vector3 p_point)
	{
		Vector3 position = p_point;
		position.x = position.x/CELL_WIDTH;
		position.z = position.z/CELL_HEIGHT;
		return position;
	}
	
	/// <summary>
	/// Gives the integer cell index: (-1.5, y, 2.0) snaps to (-2, y, 1.5) and scales to (-2, y, 2);
	/// y passes through unchanged.
	/// </summary>
	public static Vector3 CellId(Vector3 p_point)
	{
		Vector3 id = Quadrant(p_point);
		Vector3 scaleFactor = new Vector3(1.0f/CELL_WIDTH,1.0f, 1.0f/CELL_HEIGHT);
		id.Scale(scaleFactor);
		return id;
	}

	
	/// <summary>
	/// Flooring the absolute value of positive coordinates and ceiling it for negative ones snaps
	/// both towards negative infinity: x = -1.5 gives -2, x = 1.5 gives 1.
	/// </summary>
	public static Vector3 Quadrant(Vector3 p_point)
	{
		Vector3 pos = CellPosition(p_point);

		float xSign = pos.x < 0 ? -1f : 1f;
		float ySign = pos.z < 0 ? -1f : 1f;
		
		pos.x = Mathf.Abs(pos.x);
		pos.z = Mathf.Abs(pos.z);
		
		pos.x = (xSign < 0 ? Mathf.Ceil(pos.x) : Mathf.Floor(pos.x))*CELL_WIDTH*xSign;
		pos.z = (ySign < 0 ? Mathf.Ceil(pos.z) : Mathf.Floor(pos.z))*CELL_HEIGHT*ySign;
		
		return pos;
	}
	
	/// <summary>
	/// Adds half a cell in +x and +z to the snapped corner, so (-1.5, y, 2.0) gives (-1.5, y,
	/// 1.875).
	/// </summary>
	public static Vector3 QuadrantCenter(Vector3 p_point)
	{
		Vector3 pos = Quadrant(p_point);
		
		pos.x = pos.x + CELL_WIDTH*0.5f;
		pos.z = pos.z + CELL_HEIGHT*0.5f;

		return pos;
	}
	
	public static Vector3 QuadrantById(int p_x, int p_z)
	{
		Vector3 pos = Vector3.zero;
		pos.x = p_x*CELL_WIDTH;
		pos.z = p_z*CELL_HEIGHT;
		return Quadrant(pos);
	}
	
	public static Rect QuadrantRect(Vector3 p_point)
	{
		Rect rect = new Rect();
		
		Vector3 pos = Quadrant(p_point);
		
		rect.x = pos.x;
		rect.y = pos.z;
		rect.width = Court.CELL_WIDTH;
		rect.height = Court.CELL_HEIGHT;
		
		return rect;
	}
	
	//the best free place beside p_occupied: the middle of the other half (in z) of its side
	public static Vector3 BestPosition(Vector3 p_occupied)
	{
		Vector3 best = new Vector3(Court.WIDTH*0.25f, 0f, Court.HEIGHT*0.25f);
		// Example: an occupied point (3, 0, -2) lies on the positive side with z not above zero,
		// so this returns (4.5, 0, 2.25).
		if(GetSide(p_occupied) == CourtSides.NEGATIVE)
			best.x = -best.x;
		if(p_occupied.z > 0f)
			best.z = -best.z;
		return best;
	}
	
	/// <summary>
	/// Ignores both reference points and returns the same spot as the one-argument form.
	/// </summary>
	public static Vector3 BestPosition(Vector3 p_occupied, Vector3 p_ref0, Vector3 p_ref1)
	{		
		return BestPosition(p_occupied);
	}
	
	//the best place to attack against players at p_p0 and p_p1: the cell of their side farthest
	//from the point between them (the deeper one of a tie), p_factor of the way from the middle of that side
	public static Vector3 BestAttack(Vector3 p_p0, Vector3 p_p1, float p_factor)
	{
		float sign = GetSide(p_p0) == CourtSides.POSITIVE ? 1f : -1f;
		Vector3 between = (p_p0 + p_p1)*0.5f;
		Vector3 best = Vector3.zero;
		float bestDistance = -1f;
		// On the positive side col 8 down to 0 becomes cell x 8..0, and on the negative side
		// -9..-1; with rows -6 to 5 this covers all 108 cells of the half.
		for(int col = (int)(Court.COLUMNS*0.5f) - 1; col >= 0; col--)
			for(int row = -(int)(Court.ROWS*0.5f); row < (int)(Court.ROWS*0.5f); row++)
			{
				Vector3 cell = QuadrantCenter(QuadrantById(sign > 0f ? col : -col - 1, row));
				float distance = Vector3.Distance(cell, between);
				if(distance > bestDistance)
				{
					best = cell;
					bestDistance = distance;
				}
			}
		return Vector3.Lerp(new Vector3(sign*Court.WIDTH*0.25f, 0f, 0f), best, p_factor);
	}
	
	public static Vector3 BestAttack(Vector3 p_p0, Vector3 p_p1)
	{
	
		return BestAttack(p_p0, p_p1, 1f);
	}
	
	/// <summary>
	/// Edges count as inside: |x| = 9 or |z| = 4.5 passes.
	/// </summary>
	public static bool Inside(Vector3 p_point)
	{
	   if(Mathf.Abs(p_point.x) > Court.WIDTH*0.5f)
			return false;
		
		if(Mathf.Abs(p_point.z) > Court.HEIGHT*0.5f)
			return false;
		
		return true;
	}
	
		
	/// <summary>
	/// x = 0 counts as the negative side.
	/// </summary>
	public static CourtSides GetSide(Vector3 p_point)
	{
		if(p_point.x > 0.0f)
			return CourtSides.POSITIVE;
		return CourtSides.NEGATIVE;
	}
	
}
