/*
 * Component type declaring no members of its own.
 */
using UnityEngine;

public class KeepRotationToMainLight : MonoBehaviour 
{
}
