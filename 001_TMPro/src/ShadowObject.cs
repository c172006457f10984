/*
 * Declares a MonoBehaviour with no fields or methods; its regions are empty.
 */
using UnityEngine;

public class ShadowObject : MonoBehaviour
{
	#region Vars

	#endregion

	#region Getter/Setters

	#endregion

	#region Unity Functions

	#endregion
}
