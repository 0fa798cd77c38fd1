/*
 * Keeps an ordered list of up to a fixed capacity, with items packed at the front of the array and
 * count marking how many slots are in use. The backing array has one slot more than the capacity,
 * and Length hides that slot. Add inserts by shifting later items right, RemoveAt closes the gap
 * by shifting left, and IndexOf ignores slots past count.
 */
using UnityEngine;

public class FixedList : FixedArray
{
	private int	count;
	
	// -----------------------------------
	
	public FixedList(int p_count) : base(p_count + 1)
	{
		count = 0;
	}
	
	// -----------------------------------

	public new int	Length	{	get		{	return list.Length - 1;	}
								set		{	System.Array.Resize<object>(ref list, value + 1);	}	}
	public int		Count	{	get		{	return count;			}	}
	
	// -----------------------------------
	
	public void	Clear()
	{
		// Only the count is reset; old references stay in the array, and the count check in
		// IndexOf keeps them from being found.
		count = 0;
	}
	
	public void	Add(int p_index, object p_data)
	{
		// An index past the end is clamped to an append; for example, with count 3, Add(10, x)
		// inserts at 3.
		if (p_index > count)
			p_index = count;
		
		// When already full, the new item is dropped with count unchanged.
		if (count >= Length)
			return;
		
		int i = 0;
		
		// Shifts from the end down toward p_index; with count 3 and insert at 1, list[3]=list[2]
		// and list[2]=list[1], then list[1] takes the item.
		for (i = count; i > p_index; i--)
			list[i] = list[i - 1];
		
		if (i < list.Length)
		{
			list[i] = p_data;
			count++;
		}
	}
	
	// ---
	
	public void	Add(object p_data)
	{
		this.Add(Count, p_data);
	}
	
	// ---
	
	public object RemoveAt(int p_index)
	{
		// An index at or past the count holds no item: nothing is removed.
		if (p_index >= count)
			return null;
		
		object removed = list[p_index];
		
		// Shifts the later items left by one; the slot at the old count - 1 keeps a stale
		// reference that the count makes invisible.
		for (int j = p_index + 1; j < count; j++)
			list[j - 1] = list[j];
		
		count--;
		
		return removed;
	}
	
	// ---
	
	public object Remove(object p_item)
	{
		int i = IndexOf(p_item);
		
		if (i >= 0)
			return RemoveAt(i);
		
		return null;
	}
	
	// -------------------------------
	
	public override int	IndexOf(object p_item)
	{
		// A match found at or past count lies in a stale slot and is reported as -1.
		int index = base.IndexOf(p_item);
		
		if (index >= count)
			return -1;
		
		return index;
	}

	public override int	IndexOf(object p_item, int p_start)
	{
		int index = base.IndexOf(p_item, p_start);
		
		if (index >= count)
			return -1;
		
		return index;
	}
	
	public override string ToString()
	{
		string s = "[";
		int total = Count;
		
		for (int i = 0; i < total; i++)
			s += list[i] + (i < total - 1 ? "," : "");
		
		return s + "]";
	}
}
