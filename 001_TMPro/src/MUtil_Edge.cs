using UnityEngine;
using System;

/*
 * 
 * 	MUtil_Edge is a triangle edge in the object space
 */
public class MUtil_Edge
{
	public int v1;
	/// <summary>
	/// Sorting the pair gives (5,2) and (2,5) the same edge, with v1 = 2 and v2 = 5.
	/// </summary>
	public int v2;					// always clamps the lower vert to v1, two verts with he same indexes will ALWAYS make the same Edge

	public int triangleIdx;
	public Vector3 centerInWorld;	// the center of the edge

	/*
	 * Overloaded constructor, needs to clamp out any vertexes that are the same 
	 */
	public MUtil_Edge(int vv1,int vv2, int triIdx)
	{
		// A degenerate edge with both ends on one vertex is rejected outright, not stored.
		if(vv1 == vv2) throw new Exception("edge cannot have v1 = v2");
		v1 = vv1 >= vv2 ? vv2 : vv1;	// always assign lower to v1
		v2 = vv1 >= vv2 ? vv1 : vv2;	// the higher of both must be v2
		triangleIdx = triIdx;
		centerInWorld = Vector3.zero;
	}

	public override int GetHashCode()
	{
		// XOR does not care about order, and it includes triangleIdx just as Equals does.
		return v1 ^ v2 ^ triangleIdx;
	}

	public override bool Equals(System.Object obj)
	{
		// If parameter is null return false.
		// If parameter cannot be cast to MUtil_Edge return false.
		if (obj is MUtil_Edge)
		{
			MUtil_Edge otherEdge = (MUtil_Edge)obj;
			// Return true if the fields match:
			if(triangleIdx != otherEdge.triangleIdx)
				return false;
			if(v1 == otherEdge.v1 && v2 == otherEdge.v2)
				return true;
		}
		return false;
	}

}
