/*
 * Stores items as a circular first-in, first-out queue over the array. back is the slot of the
 * oldest item and count is the number stored, so the next item goes to (back + count) % Length.
 * Add drops items when the queue is full, and Remove returns the oldest item and advances back
 * with wraparound.
 */
using UnityEngine;

public class FixedQueue : FixedArray
{
	private int back;
	private int	count;
	
	// -----------------------------------

	public FixedQueue(int p_count) : base(p_count)
	{
		count	= 0;
		back	= 0;
	}

	// -----------------------------------
	
	public new	object	this[int pos]
	{
		get
		{
			if (pos >= Count) return null;
			
			int index = (back + pos) % Length;
			
			return list[index];
		}
		
		set
		{
			if (pos >= Count) return;
			
			int index = (back + pos) % Length;
			
			list[index] = value; 
		}
	}
	
	public int		Count		{	get	{	return count;	}	}
	/// <summary>
	/// Front is the oldest item, the one Remove returns next.
	/// </summary>
	public object	Front		{	get	{	return count <= 0 ? null : list[back];	}	}
	
	/// <summary>
	/// The newest item sits at (back + count - 1) mod Length; for example, with Length 5, back 3
	/// and count 2, 5 % 5 - 1 = -1 wraps to slot 4.
	/// </summary>
	public object	Back		{	get	{	if (count <= 0) return null;	int index;	index = (back + count) % Length - 1;	index = (index >= 0) ? index : Length - 1;	return list[index];	}	}
	
	/// <summary>
	/// FrontIndex is the slot the next Add will write to.
	/// </summary>
	public int		FrontIndex	{	get	{	return (back + count) % Length;	}	}
	public int		BackIndex	{	get	{	return back;	}	}
	
	// -----------------------------------
	
	public void	Clear()
	{
		count	= 0;
		back	= 0;
	}
	
	// ---

	public void	Add(object p_data)
	{
		if (count >= Length)
			return;
		
		list[(back + count) % Length] = p_data;
		count++;
	}
	
	// ---
	
	public object Remove()
	{
		if (count <= 0)
			return null;
		
		count--;
		
		int index = back;
		
		back++;
		back %= Length;
		
		// The vacated slot is not cleared, only left outside the live range.
		return list[index];
	}
	
	// ---
	
	public override string ToString()
	{
		string s = "[";
		int total = count;
		
		int index = 0;
		for (int i = 0; i < total; i++)
		{
			index = (back + i) % Length;
			
			s += list[index] + (i < total - 1 ? "," : "");
		}
		
		return s + "]";
	}
}
