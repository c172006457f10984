using System;
using UnityEngine;

/*
 * 
 * 	just a little datastructure that references a triangle in the mesh
 * 	it's quite useful!
 */
public class MUtil_Tri
{
	public int submesh = 0;
	public int subTriIdx = 0;
	public int idx = 0;

	/// <summary>
	/// A match needs both submesh and idx, so the same idx in two submeshes names two different
	/// triangles.
	/// </summary>
	public override bool Equals(System.Object obj)
	{
		// If parameter is null return false.
		// If parameter cannot be cast to MUtil_Tri return false.
		if (obj is MUtil_Tri)
		{
			MUtil_Tri otherTri = (MUtil_Tri)obj;
			// Return true if the fields match:
			if(submesh == otherTri.submesh && idx == otherTri.idx)
				return true;
		}
		return false;
	}
	
	public override int GetHashCode()
	{
		return submesh.GetHashCode () ^ idx.GetHashCode();
	}
}
