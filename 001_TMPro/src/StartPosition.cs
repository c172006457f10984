/*
 * Level manager with no lifecycle behavior that marks a spot with a green gizmo.
 */
using UnityEngine;

public class StartPosition : BaseLevelManager 
{
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.position, 0.35f);
	}

	[ContextMenu("Remove Component")]
	void RemoveComponent(){}
}
