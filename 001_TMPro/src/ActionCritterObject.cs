/*
 * When activated, rolls the critter's catch reward, gives the drops to the player's inventory,
 * shows them as text at the player, then removes the critter and reports completion.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * Action object that catches critters.
 */
public class ActionCritterObject : ActionBaseObject {
    private BaseCritter m_critter;

    /**
     * Get critter.
     */
    private void Awake() {
        // Cached here because ActivateChild expects a BaseCritter on this same object.
        m_critter = GetComponent<BaseCritter>();
    }

    /**
     * Catch critter and award loot.
     */
    protected override void ActivateChild() {
        List<GameItem> drops = m_critter.m_databaseSettings.m_catchCritterReward.GenerateDrops(1);

        GameManager.InventoryManager.AwardLoot(drops);
        GameManager.TextManager.SpawnItemsReceivedTextLinear(drops, GameManager.PlayerManager.GetTarget(), GameManager.PlayerManager.GetTarget().position);
        m_critter.Destroy();
        Completed();
    }
}
