/*
 * A scene marker for one battle position, identified by side and slot, that remembers the
 * character placed on it; in the editor it draws a sphere gizmo, red for the player side and green
 * otherwise.
 */
using UnityEngine;

public class ArenaSlot : MonoBehaviour 
{
    public BattleSide side;
	public SlotManager.Slots slot;
    private BattleCharacter characterOnSlot;
    
    public void SetCharacter(BattleCharacter character)
    {
        characterOnSlot = character;
    }

    public BattleCharacter GetCharacterOnSlot()
    {
        return characterOnSlot;
    }

    void OnDrawGizmos()
    {
        if(side == BattleSide.Player)
        {
            Gizmos.color = Color.red;
        }
        else
        {
            Gizmos.color = Color.green;
        }
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}
