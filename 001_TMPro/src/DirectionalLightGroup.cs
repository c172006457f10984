/*
 * Component with no state and only an empty context-menu entry.
 */
using UnityEngine;

public class DirectionalLightGroup : MonoBehaviour 
{
	[ContextMenu("Remove Component")]
	void RemoveComponent(){}
}
