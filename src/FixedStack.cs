/*
 * Stores items as a last-in, first-out stack over the array, where next is both the item count and
 * the next slot to write. Push ignores items when the stack is full, and Pop returns null when it
 * is empty.
 */
using UnityEngine;

public class FixedStack : FixedArray
{
	private int next;
	
	// -----------------------------------
	
	public FixedStack(int p_count) : base(p_count)
	{
		next = 0;
	}
	
	// -----------------------------------
	
	public int	Count		{	get	{	return next;				}	}
	public object Top		{	get	{	return next <= 0 ? null : list[next - 1];	}	}
	
	public int	TopIndex	{	get	{	return next - 1;	}	}

	// -----------------------------------
	
	public void	Clear()
	{
		next = 0;
	}
	
	// ---

	public void Push(object p_data)
	{
		if (next >= Length)
			return;
		
		list[next++] = p_data;
	}
	
	// ---
	
	public object Pop()
	{
		if (next <= 0)
			return null;
		
		// Decrements first, so the slot read is the top item; the slot keeps its reference until
		// overwritten.
		return list[--next];
	}
	
	// ---
	
	public override string ToString()
	{
		string s = "[";
		int total = Count;
		
		// Prints from the top down, so the most recently pushed item comes first.
		for (int i = total - 1; i >= 0; i--)
			s += list[i] + (i > 0 ? "," : "");
		
		return s + "]";
	}
}
