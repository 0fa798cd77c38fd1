/*
 * Orders Transforms by name and sorts null ones last, and with Unity's == override destroyed
 * objects also count as null.
 */
using UnityEngine;
using System.Collections;

public class OrderingTransform : System.Collections.IComparer
{
		int System.Collections.IComparer.Compare( object o1, object o2 )
		{	
				Transform t1 	= (Transform) o1;
				Transform t2 	= (Transform) o2;
		
				if( t1 == null && t2 == null)
						return 0;
				if( t1 == null )
						return 1;
				if( t2 == null )
						return -1;
		
				return t1.name.CompareTo( t2.name );
		}
}
