/*
 * Exposes a public StartPosition field and has no behavior of its own.
 */
using UnityEngine;

public class UtilitiesManager : MonoBehaviour 
{
	public StartPosition startPosition;
	
}
