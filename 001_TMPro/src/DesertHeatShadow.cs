/*
 * Shade volume: when the player enters its trigger, the desert heat cools and this shadow becomes
 * the respawn source; leaving the trigger restarts heating.
 */
using UnityEngine;

public class DesertHeatShadow : MonoBehaviour {
	public Transform spawnPoint;

	void OnTriggerEnter(Collider c) {
		if (FoMUtility.IsPlayer(c.gameObject)) {
			GameManager.ActiveMechanicsManager.desertHeat.InShadow(this);
		}
	}

	void OnTriggerExit(Collider c) {
		if (FoMUtility.IsPlayer(c.gameObject)) {
			GameManager.ActiveMechanicsManager.desertHeat.OutShadow();
		}
	}
}
