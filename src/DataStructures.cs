/*
 * Maps keys to values through two parallel FixedLists, index for keys and data for values, kept
 * aligned by position, so lookups are linear searches. Assigning null removes an entry. Iterate
 * reads entries by position through one reused DictionaryItem.
 */
using UnityEngine;

public class DictionaryItem
{
	public object	key;
	public object	data;
	
	public override string ToString()
	{
		return "[" + key + ":" + data + "]";
	}
}

public class Dictionary
{
	private	FixedList			index;
	private	FixedList			data;
	private int					count;
	private DictionaryItem		it; // iterator
	
	// ---

	public				Dictionary(int p_max_item)
	{
		// Both lists share the same capacity, so positions in index and data always correspond.
		index	= new FixedList(p_max_item);
		data	= new FixedList(p_max_item);
		count	= 0;
		it		= new DictionaryItem();
	}
	
	// ---

	public				Dictionary()
	{
		// With no argument, the capacity is 200 entries.
		index	= new FixedList(200);
		data	= new FixedList(200);
		count	= 0;
		it		= new DictionaryItem();
	}
	
	// ---

	public int Count { get { return count; } }

	public	object		this[object key]
	{
		get
		{
			int i = index.IndexOf(key);
			
			// A missing key returns null; stored values are never null, because assigning null
			// deletes.
			if (i < 0)
				return null;
			
			return data[i];
		}
		
		set
		{
			int i = index.IndexOf(key);
			
			if (value == null)
			{
				if (i < 0)
					return;
				
				// Removes the key by value and the value at the same position, keeping both lists
				// aligned.
				index.Remove(key);
				data.RemoveAt(i);
				count--;
			}
			else
			{
				if (i < 0)
				{
					// Once the lists are full, FixedList.Add silently drops the item and count
					// stays with what is stored.
					index.Add(key);
					data.Add(value);
					count = index.Count;
				}
				else
					data[i] = value;
			}
		}
	}
	
	// ---
	
	public void Clear()
	{
		index.Clear();
		data.Clear();
		count = 0;
	}
	
	/// <summary>
	/// Every call fills and returns the same DictionaryItem, so a held result is overwritten by the
	/// next call.
	/// </summary>
	public DictionaryItem	Iterate(int p_index)
	{
		if (p_index >= count)
			return null;
		
		it.key	= index[p_index];
		it.data	= data[p_index];
		
		return it;
	}
	
	public override string ToString()
	{
		string s = "";
		
		for (int i = 0; i < count; i++)
			s += Iterate(i).ToString() + (i < count - 1 ? "," : "");
		
		return s;
	}
}
