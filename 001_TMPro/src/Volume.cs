/*
 * Base for trigger volumes. Entered and Exited run when a collider carrying FoMPlayerController
 * enters or leaves, and subclasses supply both.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class Volume : MonoBehaviour 
{
	void OnTriggerEnter(Collider c)
	{
		if (c.GetComponent<FoMPlayerController>())
		{
			Entered();
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		if (c.GetComponent<FoMPlayerController>())
		{
			Exited();
		}
	}

	protected abstract void Entered();
	protected abstract void Exited();

	[ContextMenu("Remove Component")]
	void Remove()
	{
	}

	[ContextMenu("Reset")]
	void Reset()
	{
	}
}
