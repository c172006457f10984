using UnityEngine;

// volume connector. If the player enter trigger volume, 
// will auto connect to connection point
public class VolumeLevelConnector : BaseLevelConnector 
{
	/// <summary>
	/// Loads when any collider the utility calls the player enters the volume.
	/// </summary>
	void OnTriggerEnter(Collider c)
	{
		if (FoMUtility.IsPlayer(c.gameObject))
		{
			TriggerLoad();
		}
	}
}
