/*
 * Has empty Start and Update methods and holds no state.
 */
using UnityEngine;

public class CameraEffectZoom : MonoBehaviour
{
	void Start ()
    {
       
	}
	
	void Update ()
    {
     
    }
}
