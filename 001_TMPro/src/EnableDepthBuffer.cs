/*
 * At Start, if enable is set, ORs the depth flag into the camera's depthTextureMode and keeps its
 * other flags.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class EnableDepthBuffer : MonoBehaviour {
	
	public bool enable = true;
	
	void Start () {
		Set();
	}
	
	void Set () {
		if (enable) {
			GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
		}
	}
}
