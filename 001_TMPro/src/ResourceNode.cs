/*
 * Serves as the shared save-state base for flower and scrap resource spots.
 */
using UnityEngine;

public abstract class ResourceNode : SaveStateObject
{
	protected ResourceNode()
	{
	}
}
