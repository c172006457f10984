/*
 * Recomputes each frame, in edit mode too, a box around the object and all of its child renderers,
 * and draws it as a gizmo while the object is selected.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawBounds : MonoBehaviour 
{
    Bounds bounds;
     void Start()
    {
        
    }

     void Update()
    {
        // Starting from a 1-unit cube at the object's position keeps the box non-empty when there
        // are no renderers.
        bounds = new Bounds(transform.position, Vector3.one);

        Renderer[] rends = GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in rends)
        {
            bounds.Encapsulate(rend.bounds);
        }
    }

     void OnDrawGizmosSelected()
    {
        Gizmos.DrawCube(bounds.center, bounds.size);
    }
}
