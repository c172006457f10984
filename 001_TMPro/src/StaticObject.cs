/*
 * Runs in edit mode; OnDestroy tests for editor, non-play destruction.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StaticObject : MonoBehaviour 
{
	void OnDestroy()
	{
		if (Application.isEditor && !Application.isPlaying)
		{
		}
	}
}
