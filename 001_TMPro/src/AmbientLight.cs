/*
 * Stores an ambient color, defaulting to gray and hidden from the Inspector.
 */
using UnityEngine;

public class AmbientLight : MonoBehaviour 
{
	[HideInInspector]
	public Color ambientColor = Color.gray;

	[ContextMenu("Remove Component")]
	void Remove(){}
}
