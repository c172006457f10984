/*
 * Queues an elemental chain effect when a target carries a required set of statuses.
 * UpdateElementalChaining scans the chain database in order, and CheckChain tests each chain's
 * status IDs against the target. At the first chain that fully matches, DoChaining adds a
 * BattleActionDot from source to target to the turn manager.
 */
using System.Collections.Generic;

public class ElementalChainManager {
	/// <summary>
	/// Only the first matching chain fires, and a target with no statuses is skipped.
	/// </summary>
	public void UpdateElementalChaining(GameCharacter source, GameCharacter target)
	{
        List<ActiveStatus> statuses = target.statuses.GetStatuses();

        if(statuses.Count > 0)
        {
            GenericIDList<ElementalChain> chainList = DatabaseLoader.ElementalChains;

            for(int i = 0; i < chainList.Count; i++)
            {
                if(CheckChain(chainList[i].m_chainList, statuses))
                {
                    DoChaining(chainList[i], source, target);
                    break;
                }
            }
        }
    }

    private void DoChaining(ElementalChain elementalChain, GameCharacter source, GameCharacter target)
    {
        GameManager.BattleManager.turnManager.AddAction(new BattleActionDot(target.battleCharacter, source.battleCharacter, elementalChain.m_chainComponent, null, null));
    }

    /// <summary>
    /// An empty chain never matches; otherwise each listed ID must match some status ID under
    /// FoMGUID.IsID.
    /// </summary>
    private bool CheckChain(List<int> chain, List<ActiveStatus> statuses)
    {
        if(chain.Count > 0)
        {
            for(int i = 0; i < chain.Count; i++)
            {
                bool hasElementalInfusion = false;
                for(int j = 0; j < statuses.Count; j++)
                {
                    if(FoMGUID.IsID(chain[i], statuses[j].ID))
                    {
                        hasElementalInfusion = true;
                        break;
                    }
                }

                if(!hasElementalInfusion)
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }
}
