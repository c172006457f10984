/*
 * Works out which battle characters an ability or utility action may target. HasValidTargets
 * answers yes or no, GetAITargets returns a flat list for the AI, and GetPossibleTargets builds an
 * AbilityTargets tree: groups, one per side, each holding an "All" list that covers the side and
 * "One" lists that each hold a single character. Player and Enemy are read from the caster's point
 * of view through GetTargetSide, so an enemy caster's "Enemy" is the player side.
 * LastPlayerTargetedGroup is shared with AbilityTargets.SelectPriority, and Reset clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityManager : MonoBehaviour
{
	/// <summary>
	/// GetTargetsForUtilityAction builds targets for every member except Non, which falls through
	/// to a null result.
	/// </summary>
	public enum UtilityAction{
		Non,
		Flee,
		Wait,
        Stance,
        Swap,
        Special,
        Exit_Special,
	}

	public BattleManager manager;

	/// <summary>
	/// Read by AbilityTargets.SelectPriority through GameManager.BattleManager.abilityManager so
	/// the previously chosen group can be selected again. Reset empties it.
	/// </summary>
	List<BattleCharacter> m_lastPlayerTargetedGroup = new List<BattleCharacter>();

    public List<BattleCharacter> LastPlayerTargetedGroup {
        get { return m_lastPlayerTargetedGroup; }
        set { m_lastPlayerTargetedGroup = value; }
    }

	public void Init(){

	}

    /// <summary>
    /// Returns true as soon as any candidate character reports valid targets for this source and
    /// ability. Self, Friendship and Pair return from their own branches. All and Party check both
    /// sides whatever the TargetPriority is.
    /// </summary>
    public static bool HasValidTargets(BaseAbility ability, BattleCharacter source)
    {
		if(ability.side == BaseAbility.TargetSide.Self)
        {
			return source.HasValidTargets(source, ability);
		}
        else if(ability.side == BaseAbility.TargetSide.Friendship)
        {
            BattleCharacter friend = source.GetFriend();
            // With no friend, control falls past the later side checks, because Friendship matches
            // none of them, so the result is false.
            if (friend != null)
            {
                return source.HasValidTargets(source, ability) || friend.HasValidTargets(source, ability);
            }
		}
        else if(ability.side == BaseAbility.TargetSide.Pair)
        {
            BattleCharacter neighbour = source.GetNeighbour();
            if (neighbour != null)
            {
                return source.HasValidTargets(source, ability) || neighbour.HasValidTargets(source, ability);
            }
            else
            {
                return source.HasValidTargets(source, ability);
            }
        }

        // The ally side is source.AllySide itself. The enemy side below is mapped through
        // GetTargetSide.
        if(ability.side == BaseAbility.TargetSide.Ally || ability.side == BaseAbility.TargetSide.All || ability.side == BaseAbility.TargetSide.Party)
        {
			List<BattleCharacter> targetCharacters = GameManager.BattleManager.characterManager.GetTargetCharacters(source.AllySide);
			for(int i = 0; i < targetCharacters.Count; i++){
				if(targetCharacters[i].HasValidTargets(source, ability))
                {
					return true;
				}
			}
		}

        if(ability.side == BaseAbility.TargetSide.Enemy || ability.side == BaseAbility.TargetSide.All || ability.side == BaseAbility.TargetSide.Party)
        {
            // Example: if source.AllySide is Enemy, GetTargetSide returns Player, so an enemy
            // caster searches the player party.
            BattleSide targetSide = GetTargetSide(source.AllySide, BattleSide.Enemy);
            List<BattleCharacter> targetCharacters = GameManager.BattleManager.characterManager.GetTargetCharacters(targetSide);
            for (int i = 0; i < targetCharacters.Count; i++){
				if(targetCharacters[i].HasValidTargets(source, ability))
                {
					return true;
				}
			}
		}
		return false;
	}

    /// <summary>
    /// Returns a flat list built by concatenating GetCanBeHitTargets from each candidate.
    /// Friendship adds only the friend's targets, while Pair adds the source's and the neighbour's.
    /// </summary>
    public static List<BattleCharacter> GetAITargets(BaseAbility ability, BattleCharacter source)
    {
		List<BattleCharacter> targets = new List<BattleCharacter>();

		if(ability.side == BaseAbility.TargetSide.Self)
        {
			targets.AddRange(source.GetCanBeHitTargets(source, ability));
			return targets;
		}
        else if(ability.side == BaseAbility.TargetSide.Friendship)
        {
            BattleCharacter friend = source.GetFriend();
            if (friend != null)
            {
                targets.AddRange(friend.GetCanBeHitTargets(source, ability));
            }
			return targets;
		}
        else if(ability.side == BaseAbility.TargetSide.Pair)
        {
            BattleCharacter neighbour = source.GetNeighbour();
            targets.AddRange(source.GetCanBeHitTargets(source, ability));
            if (neighbour != null)
            {
                targets.AddRange(neighbour.GetCanBeHitTargets(source, ability));
            }
			return targets;
        }

        // Party reaches this side only when TargetPriority is Player; the next block handles
        // Enemy. All takes both sides.
        if (ability.side == BaseAbility.TargetSide.Ally || ability.side == BaseAbility.TargetSide.All || (ability.side == BaseAbility.TargetSide.Party && ability.TargetPriority == BattleSide.Player)){
			List<BattleCharacter> targetCharacters = GameManager.BattleManager.characterManager.GetTargetCharacters(source.AllySide);
			for(int i = 0; i < targetCharacters.Count; i++){
				targets.AddRange(targetCharacters[i].GetCanBeHitTargets(source, ability));
			}
		}

        if (ability.side == BaseAbility.TargetSide.Enemy || ability.side == BaseAbility.TargetSide.All || (ability.side == BaseAbility.TargetSide.Party && ability.TargetPriority == BattleSide.Enemy))
        {
            BattleSide targetSide = GetTargetSide(source.AllySide, BattleSide.Enemy);
            List<BattleCharacter> targetCharacters = GameManager.BattleManager.characterManager.GetTargetCharacters(targetSide);
            for (int i = 0; i < targetCharacters.Count; i++){
				targets.AddRange(targetCharacters[i].GetCanBeHitTargets(source, ability));
			}
		}
		return targets;
	}

    /// <summary>
    /// Logs an error and returns null for a null ability. Otherwise every group it creates inherits
    /// ability.DefaultGrouping, and groups that fail validation are dropped before a starting
    /// selection is made.
    /// </summary>
    public static AbilityTargets GetPossibleTargets(BaseAbility ability, BattleCharacter source)
    {
        if (ability == null)
        {
            Debug.LogError("AbilityManager: GetPossibleTargets() called with a null ability!");
            return null;
        }
        AbilityTargets targets = new AbilityTargets(ability.TargetPriority, ability.DefaultGrouping);
        if (ability.side == BaseAbility.TargetSide.Self)
        {
            // Self builds one Player group with an All list and then one One list per hittable
            // target.
            AbilityTargetGroup group = targets.NewGroup(BattleSide.Player);
            AddListToGroup(group, source.GetCanBeHitTargets(source, ability), ability, source);
        }
        else if(ability.side == BaseAbility.TargetSide.Friendship)
        {
            BattleCharacter friend = source.GetFriend();
            if (friend != null)
            {
                AbilityTargetGroup group = targets.NewGroup(BattleSide.Player);
                // The All list holds both characters' hittable targets. The One lists then call
                // GetCanBeHitTargets again for each character so that every target gets its own
                // single list.
                AbilityTargetList all = group.NewList(BaseAbility.TargetGroup.All);
                all.Add(source.GetCanBeHitTargets(source, ability));
                all.Add(friend.GetCanBeHitTargets(source, ability));
                AddListToGroup(group, source.GetCanBeHitTargets(source, ability), ability, source, BaseAbility.TargetGroup.One);
                AddListToGroup(group, friend.GetCanBeHitTargets(source, ability), ability, source, BaseAbility.TargetGroup.One);
            }
        }
        else if(ability.side == BaseAbility.TargetSide.Pair)
        {
            BattleCharacter neighbour = source.GetNeighbour();
            if (neighbour != null)
            {
                AbilityTargetGroup group = targets.NewGroup(BattleSide.Player);
                AbilityTargetList all = group.NewList(BaseAbility.TargetGroup.All);
                all.Add(source.GetCanBeHitTargets(source, ability));
                all.Add(neighbour.GetCanBeHitTargets(source, ability));
                AddListToGroup(group, source.GetCanBeHitTargets(source, ability), ability, source, BaseAbility.TargetGroup.One);
                AddListToGroup(group, neighbour.GetCanBeHitTargets(source, ability), ability, source, BaseAbility.TargetGroup.One);
            }
        }
        else if (ability.side == BaseAbility.TargetSide.All)
        {
            // All builds one group containing only an All list, with the enemy-side targets first
            // and the player side after them. No One lists are made.
            AbilityTargetGroup group = targets.NewGroup(BattleSide.All);
            AbilityTargetList all = group.NewList(BaseAbility.TargetGroup.All);
            all.Add(GetAllValidTargets(source, ability, BattleSide.Enemy));
            all.Add(GetAllValidTargets(source, ability, BattleSide.Player));
        }
        else if (ability.side == BaseAbility.TargetSide.Ally)
        {
            AddGroupToTargets(targets, BattleSide.Player, ability, source);
        }
        else if (ability.side == BaseAbility.TargetSide.Enemy)
        {
            AddGroupToTargets(targets, BattleSide.Enemy, ability, source);
        }
        else if(ability.side == BaseAbility.TargetSide.Party)
        {
            // Party makes two groups, Player first and then Enemy, so NextGroup and PrevGroup
            // switch between the sides.
            AddGroupToTargets(targets, BattleSide.Player, ability, source);
            AddGroupToTargets(targets, BattleSide.Enemy, ability, source);
        }
        // Validate runs first so that SelectPriority picks an index among the groups that remain.
        targets.Validate();
        targets.SelectPriority(source);

        return targets;
    }

    /// <summary>
    /// Flee targets every player-side character in one All list. Swap makes one One list per swap
    /// target, and the group has no lists when there are none. Wait, Stance, Special and
    /// Exit_Special target only the source.
    /// </summary>
    public static AbilityTargets GetTargetsForUtilityAction(UtilityAction action, BattleCharacter source)
	{
		switch(action){
		case UtilityAction.Flee:
			AbilityTargets targets = new AbilityTargets(BattleSide.Player, BaseAbility.TargetGroup.All);
			AbilityTargetGroup fleeGroup = targets.NewGroup(BattleSide.Player);
			AbilityTargetList fleeList = fleeGroup.NewList(BaseAbility.TargetGroup.All);
			// Uses BattleSide.Player directly rather than mapping it through GetTargetSide.
			fleeList.Add(GameManager.BattleManager.characterManager.GetTargetCharacters(BattleSide.Player));
			return targets;
		case UtilityAction.Wait:
			AbilityTargets targetsWait = new AbilityTargets(BattleSide.Player, BaseAbility.TargetGroup.One);
			AbilityTargetGroup groupWait = targetsWait.NewGroup(BattleSide.Player);
			AbilityTargetList listWait = groupWait.NewList(BaseAbility.TargetGroup.One);
			listWait.Add(source);
			return targetsWait;
		case UtilityAction.Swap:
			AbilityTargets targetsSwap = new AbilityTargets(BattleSide.Player, BaseAbility.TargetGroup.One);
			AbilityTargetGroup groupSwap = targetsSwap.NewGroup(BattleSide.Player);
			List<BattleCharacter> swapTargets = GameManager.BattleManager.characterManager.GetSwapTargets(source);
			for(int i = 0; i < swapTargets.Count; i++){
				AbilityTargetList listSwap = groupSwap.NewList(BaseAbility.TargetGroup.One);
				listSwap.Add(swapTargets[i]);
			}
			return targetsSwap;
        case UtilityAction.Stance:
            AbilityTargets targetsStance = new AbilityTargets(BattleSide.Player, BaseAbility.TargetGroup.One);
            AbilityTargetGroup groupStance = targetsStance.NewGroup(BattleSide.Player);
            AbilityTargetList listStance = groupStance.NewList(BaseAbility.TargetGroup.One);
            listStance.Add(source);
            return targetsStance;
        case UtilityAction.Exit_Special:
            AbilityTargets targetsExitSpecial = new AbilityTargets(BattleSide.Player, BaseAbility.TargetGroup.One);
            AbilityTargetGroup groupExitSpecial = targetsExitSpecial.NewGroup(BattleSide.Player);
            AbilityTargetList listExitSpecial = groupExitSpecial.NewList(BaseAbility.TargetGroup.One);
            listExitSpecial.Add(source);
            return targetsExitSpecial;
        case UtilityAction.Special:
            AbilityTargets targetsSpecial = new AbilityTargets(BattleSide.Player, BaseAbility.TargetGroup.One);
            AbilityTargetGroup groupSpecial = targetsSpecial.NewGroup(BattleSide.Player);
            AbilityTargetList listSpecial = groupSpecial.NewList(BaseAbility.TargetGroup.One);
            listSpecial.Add(source);
            return targetsSpecial;
		}
		return null;
	}

    static void AddGroupToTargets(AbilityTargets targets, BattleSide side, BaseAbility ability, BattleCharacter source)
    {
        AbilityTargetGroup group = targets.NewGroup(side);
        // The group's side and the side its characters come from are the same value.
        AddListToGroup(group, side, ability, source);
    }

    /// <summary>
    /// Resolves the side relative to the caster, then builds both list kinds from those characters.
    /// </summary>
    static void AddListToGroup(AbilityTargetGroup group, BattleSide side, BaseAbility ability, BattleCharacter source)
    {
        List<BattleCharacter> targets = GetMainTargets(source, ability, side);
        AddListToGroup(group, targets, ability, source);
    }

    static void AddListToGroup(AbilityTargetGroup group, List<BattleCharacter> targets, BaseAbility ability, BattleCharacter source)
    {
        // The All list is added before the One lists, so it comes first in the group's list order.
        AddListToGroup(group, targets, ability, source, BaseAbility.TargetGroup.All);
        AddListToGroup(group, targets, ability, source, BaseAbility.TargetGroup.One);
    }

    /// <summary>
    /// Example: two characters that each yield two hittable targets produce either one All list of
    /// four, or four One lists of one target each.
    /// </summary>
    static void AddListToGroup(AbilityTargetGroup group, List<BattleCharacter> targets, BaseAbility ability, BattleCharacter source, BaseAbility.TargetGroup type)
    {
        if(type == BaseAbility.TargetGroup.All)
        {
            AbilityTargetList all = group.NewList(BaseAbility.TargetGroup.All);
            for(int i = 0; i < targets.Count; i++)
            {
                all.Add(targets[i].GetCanBeHitTargets(source, ability));
            }
        }
        else if(type == BaseAbility.TargetGroup.One)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                List<BattleCharacter> one = targets[i].GetCanBeHitTargets(source, ability);
                for(int j = 0; j < one.Count; j++)
                {
                    AbilityTargetList list = group.NewList(BaseAbility.TargetGroup.One);
                    list.Add(one[j]);
                }
            }
        }
    }

    /// <summary>
    /// Unlike GetMainTargets, this expands each character into its hittable targets.
    /// </summary>
    static List<BattleCharacter> GetAllValidTargets(BattleCharacter source, BaseAbility ability, BattleSide side)
    {
        BattleSide targetSide = GetTargetSide(source.AllySide, side);
        List<BattleCharacter> characters = GameManager.BattleManager.characterManager.GetTargetCharacters(targetSide);
        List<BattleCharacter> targetCharacters = new List<BattleCharacter>();
        for(int i = 0; i < characters.Count; i++)
        {
            targetCharacters.AddRange(characters[i].GetCanBeHitTargets(source, ability));
        }
        return targetCharacters;
    }

    /// <summary>
    /// Returns the side's characters themselves. Callers expand them through GetCanBeHitTargets.
    /// </summary>
    static List<BattleCharacter> GetMainTargets(BattleCharacter source, BaseAbility ability, BattleSide side)
    {
        BattleSide targetSide = GetTargetSide(source.AllySide, side);
        return GameManager.BattleManager.characterManager.GetTargetCharacters(targetSide);
    }

    /// <summary>
    /// A Player source keeps targetSide unchanged. For any other source, Player becomes Enemy and
    /// every other value becomes Player. Example: an Enemy source asking for Enemy gets Player.
    /// </summary>
    static BattleSide GetTargetSide(BattleSide sourceSide, BattleSide targetSide)
    {
        if (sourceSide == BattleSide.Player)
        {
            return targetSide;
        }
        else
        {
            if (targetSide == BattleSide.Player)
            {
                return BattleSide.Enemy;
            }
            else
            {
                return BattleSide.Player;
            }
        }
    }

    public void Reset()
    {
        m_lastPlayerTargetedGroup.Clear();
    }
}
