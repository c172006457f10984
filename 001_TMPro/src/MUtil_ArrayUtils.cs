using UnityEngine;
using System.Collections.Generic;

/*
 * 	Just a simple utility to deal with arrays
 */
public class MUtil_ArrayUtils<T>
{
	/*
	 * combining two arrays
	 */
	public static T[] combineArrays(T[] a, List<T> b)
	{
		// a comes first and b follows it. With a length 3 and b count 2, c has length 5 and b
		// fills slots 3 and 4.
		T[] c = new T[a.Length + b.Count];
		a.CopyTo(c, 0);
		b.CopyTo(c, a.Length);
		return c;
	}
}
