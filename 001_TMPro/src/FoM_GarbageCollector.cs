/*
 * Forces an immediate blocking garbage collection of all generations.
 */
using System;

public static class FoM_GarbageCollector
{
	public static void Collect()
	{
		GC.Collect();
	}
}
