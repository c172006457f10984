/*
 * Draws a wire sphere of the set radius and colour at the object's position in the editor, either
 * always or only while selected.
 */
using UnityEngine;

public class ColoredCircleGizmo : MonoBehaviour {

	public bool drawOnSelected;
	public float radius 		= 0.5f;
	public Color color			= Color.white;

	void OnDrawGizmos () 
	{
		if(!drawOnSelected)
		{
			DrawGizmo();
		}
	}
	
	void OnDrawGizmosSelected()
	{
		if(drawOnSelected)
		{
			DrawGizmo();
		}
	}
	
	void DrawGizmo()
	{
		Gizmos.color 		= color;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
