/*
 * Finds arena slots by side and position and can scale the enemy slots as a group. Awake gathers
 * the slot components under each side's root, and GetSlot searches the matching array. The first
 * SetSlotsScale call places every enemy slot under a new pivot object, and each call then sets
 * that pivot's scale.
 */
using UnityEngine;

/// <summary>
/// Defines the location of a party member during battle
/// </summary>
public class SlotManager : BaseLevelManager 
{
    public enum SlotsScale
    {
        Small,
        Large
    }
    
    public enum SlotType
    {
        Enemy,
        Player,
    }
    
    public enum Slots
    {
        Non,
        Front_Far_Left,
        Front_Left,
        Front_Far_Right,
        Front_Right,
        Back_Far_Left,
        Back_Left,
        Back_Far_Right,
        Back_Right,
    }
    
    public Transform enemySlotsRoot;
    public Transform playerSlotsRoot;
    
    public ArenaSlot[] enemySlots;
    public ArenaSlot[] playerSlots;

    private bool m_switchToScalerSystem = false;
    private Transform m_edgeScaler;
    void Awake()
    {
        enemySlots   = enemySlotsRoot.GetComponentsInChildren<ArenaSlot>();
        playerSlots  = playerSlotsRoot.GetComponentsInChildren<ArenaSlot>();
    }

    /// <summary>
    /// Resolved through the level manager's arena on every access.
    /// </summary>
    public static SlotManager Instance
    {
        get
        {
            return GameManager.LevelManager.GetArena().SlotManager;
        }
    }
    
    public ArenaSlot GetSlot(Slots slot, BattleSide side)
    {
        if(side == BattleSide.Player)
            return GetSlotFromList(slot, playerSlots);
        else
            return GetSlotFromList(slot, enemySlots);
    }
    
    ArenaSlot GetSlotFromList(Slots slot, ArenaSlot[] list)
    {
        // A linear search: the first slot with a matching value wins, and null means none matches.
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].slot == slot)
            {
                return list[i];
            }
        }

        return null;
    }

    public void SetSlotsScale(SlotsScale scale)
    {
        if(m_switchToScalerSystem == false)
        {
            // The pivot sits on the enemy Front_Far_Left slot, so scaling spreads the other enemy
            // slots away from it. Example: a slot 2 units away ends up 3.2 units away at Large.
            ArenaSlot enemyRoot = GetSlot(Slots.Front_Far_Left, BattleSide.Enemy);
            m_edgeScaler = new GameObject("Scaler").transform;
            m_edgeScaler.SetParent(this.transform);
            m_edgeScaler.position = enemyRoot.transform.position;
            m_edgeScaler.localScale = Vector3.one;
            for(int i = 0; i < enemySlots.Length; i++ )
            {
                // SetParent keeps world positions by default, so the reparenting does not move the
                // slots until the scale changes.
                enemySlots[i].transform.SetParent(m_edgeScaler);
            }
            m_switchToScalerSystem = true;
        }


        float scaleValue = GetScaleValue(scale);
        // Later calls skip the setup above and only rescale, so Small puts the slots back at their
        // original spacing.
        m_edgeScaler.localScale = Vector3.one * scaleValue;
    }

    float GetScaleValue(SlotsScale scale)
    {
        switch(scale)
        {
            case SlotsScale.Small:
                return 1.0f;
            case SlotsScale.Large:
                return 1.6f;
        }

        // Any value not listed above scales like Small.
        return 1.0f;
    }
}
