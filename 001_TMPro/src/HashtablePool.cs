/*
 * Get always allocates a new Hashtable, and Return keeps nothing.
 */
using System.Collections;

public class HashtablePool
{
	public static Hashtable Get()
	{
		return new Hashtable();
	}

	public static void Return(Hashtable table)
	{
	}
}
