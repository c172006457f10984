/*
 * While a player stays in the trigger, reports the attached critter to the engage manager whenever
 * it can engage.
 */
using UnityEngine;

public class BattleTrigger : MonoBehaviour {
	private void OnTriggerStay(Collider c)
	{
		if(FoMUtility.IsPlayer(c.gameObject))
			EnterBattle(c.gameObject);
	}

	private void EnterBattle(GameObject playerCombatant)
	{
		BaseCritter critter = GetComponent<BaseCritter>();
		if(critter != null && critter.CanEngage())
		{
			GameManager.EngageManager.CritterAttacked(critter);
		}
	}
}
