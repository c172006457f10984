/*
 * Handles OnPostRender, guarded by play mode and a live GameManager; the guarded block is empty.
 */
using UnityEngine;

public class RenderCameraController : MonoBehaviour 
{
	public RenderCameraController() 
    {

	}

    void OnPostRender()
    {
        if (Application.isPlaying && GameManager.Instance)
        {
        }
    }
}
