/*
 * Wraps a fixed-size object array that FixedList, FixedQueue and FixedStack build on, each keeping
 * its own count of used slots. Setting Length goes through Array.Resize, which allocates a new
 * array and copies over the elements that still fit.
 */
using UnityEngine;
using System.Collections;

public class FixedArray
{
	protected object[]	list;
	
	// -----------------------------------

	public FixedArray(int p_count)
	{
		list = new object[p_count];
	}
	
	// -----------------------------------
	
	public object[]	Data { get { return list; } }
	public	int		Length { get	{ return list.Length;	}
							 set	{ System.Array.Resize<object>(ref list, value);	} }
	
	public	object	this[int pos]
	{
		get { return list[pos]; }
		set { list[pos] = value; }
	}
	
	// -----------------------------------
	
	public virtual int	IndexOf(object p_item)					{	return System.Array.IndexOf(list, p_item);				}
	public virtual int	IndexOf(object p_item, int p_start)		{	return System.Array.IndexOf(list, p_item, p_start);		}
	/// <summary>
	/// Sorts all slots, including any unused ones.
	/// </summary>
	public void			Sort(IComparer p_object)				{	System.Array.Sort(list, p_object);						}
	/// <summary>
	/// Shrinks the storage to zero slots; it does not merely mark the items as removed.
	/// </summary>
	public void			Empty()									{	Length = 0; }
	
	public override string ToString()
	{
		string s = "[";
		int total = Length;
		
		// Lists every slot, so unused slots appear as empty entries.
		for (int i = 0; i < total; i++)
			s += list[i] + (i < total - 1 ? "," : "");
		
		return s + "]";
	}
}
