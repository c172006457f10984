/*
 * Marker component with no behaviour, used as the element type of RollingEnvironmentManager's
 * rolling list.
 */
using UnityEngine;

public class RollingObject : MonoBehaviour 
{
}
