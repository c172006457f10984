/*
 * Groups the parts of a multi-part battle character and sends each battle command to every part's
 * own BattleCharacter. BattlePartInfo links a part's character, its optional parent character and
 * its CharacterPart settings. The index lists in CharacterPart are positions in a SubParts
 * collection of this type, and IsAnyPartActive checks them against it. Most visual commands skip
 * dead parts, and parts flagged for independent stances, individual animations or individual
 * actions are left out of the matching group command. Flee, spawn, destroy, corpse removal, effect
 * deactivation and disabling reach every part, dead or alive.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePartInfo {

    /// <summary>
    /// May be null for a top-level part, which is why IsProtected checks it before reading the
    /// parent's SubParts.
    /// </summary>
    BattleCharacter m_parent;
    BattleCharacter m_character;
    CharacterPart m_partInfo;

    public BattlePartInfo(BattleCharacter character, BattleCharacter parent, CharacterPart partInfo) {
        m_character = character;
        m_partInfo = partInfo;
        m_parent = parent;
    }

    public BattleCharacter Parent { get { return m_parent; } }
    public BattleCharacter Character { get { return m_character; } }
    public CharacterPart PartInfo { get { return m_partInfo; } }

    /// <summary>
    /// A part is protected while any part it lists is still alive: first on the parent via
    /// m_protectedByParentParts, then among this character's own sub-parts via
    /// m_protectedBySubParts. For example, with m_protectedBySubParts {0, 2}, the part stays
    /// protected until both sub-part 0 and sub-part 2 are dead. Index values that are out of range
    /// are ignored by IsAnyPartActive.
    /// </summary>
    public bool IsProtected() {
        
        if(Parent != null && Parent.SubParts.IsAnyPartActive(m_partInfo.m_protectedByParentParts)) {
            return true;
        }

        if(Character.SubParts.IsAnyPartActive(m_partInfo.m_protectedBySubParts)) {
            return true;
        }

        return false;
    }
}

public class BattleCharacterParts : List<BattlePartInfo> {

    public BattleCharacterParts() { }

    public void CountEnemyAction() {

        for(int i = 0; i < this.Count; ++i) {
            this[i].Character.CountEnemyAction();
        }
    }

    /// <summary>
    /// Fills the caller's list in place and returns that same list. Protected parts are skipped, so
    /// they add nothing until their protectors die.
    /// </summary>
    public List<BattleCharacter> GetTargets(List<BattleCharacter> characters, bool includeDestroyed = false) {

        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].IsProtected()) {
                this[i].Character.GetTargets(characters, includeDestroyed);
            }
        }

        return characters;
    }

    /// <summary>
    /// Negative or out-of-range indices are skipped rather than throwing, and an empty list gives
    /// false. For example, indices {5, 1} on a three-part list ignore 5 and return true only if
    /// part 1 is not dead.
    /// </summary>
    public bool IsAnyPartActive(List<int> parts) {

        for(int i = 0; i < parts.Count; ++i) {    

            if(parts[i] >= 0 && parts[i] < this.Count && !this[parts[i]].Character.IsDead) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Parts with m_independentStances keep their current stance, and dead parts are never
    /// switched.
    /// </summary>
    public void ChangeStance(int newStanceIndex) {

        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].PartInfo.m_independentStances && !this[i].Character.IsDead) {
                this[i].Character.ChangeStance(newStanceIndex);
            }
        }
    }

    public void PlayActionAnimation(AnimationManager.ActionAnimation action) {

        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].PartInfo.m_individualAnimations && !this[i].Character.IsDead) {
                this[i].Character.PlayActionAnimation(action);
            }
        }
    }

    /// <summary>
    /// Dead parts are normally skipped, but they still receive a Death_Fall hit of Negative type so
    /// their death fall can play. Parts with individual animations never get the group reaction.
    /// </summary>
    public void PlayHitReactionAnimation(AnimationManager.GetHitAnimation hitReaction, AnimationManager.GetHitType hitReactionType) {

        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].PartInfo.m_individualAnimations) {
                if(!this[i].Character.IsDead || (hitReaction == AnimationManager.GetHitAnimation.Death_Fall && hitReactionType == AnimationManager.GetHitType.Negative)) {
                    this[i].Character.PlayHitReactionAnimation(hitReaction, hitReactionType);
                }
            }
        }
    }

    public void PlayVictoryAnimation() {

        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].Character.IsDead) {
                this[i].Character.PlayVictoryAnimation();
            }
        }
    }

    /// <summary>
    /// Unlike the other animation calls, flee and spawn go to dead parts as well.
    /// </summary>
    public void PlayFleeAnimation() {

        for(int i = 0; i < this.Count; ++i) {
            this[i].Character.PlayFleeAnimation();
        }
    }

    public void PlaySpawnAnimation() {

        for(int i = 0; i < this.Count; ++i) {
            this[i].Character.PlaySpawnAnimation();
        }
    }

    public void DeactivateCharacterEffects() {

        for(int i = 0; i < this.Count; ++i) {
            this[i].Character.DeactivateCharacterEffects();
        }
    }

    /// <summary>
    /// Only active parts without individual actions contribute. Their abilities are concatenated in
    /// part order, and duplicates are kept.
    /// </summary>
    public List<AbilityInfoStat> GetStanceAbilities(int stanceIndex) {
        List<AbilityInfoStat> abilities = new List<AbilityInfoStat>();

        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].PartInfo.m_individualActions && this[i].Character.IsActive) {
                abilities.AddRange(this[i].Character.GetStanceAbilities(stanceIndex));
            }
        }

        return abilities;
    }

    public void DoMovement(float delay, Vector3 targetPosition, float time, iTween.EaseType easeType) {
        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].Character.IsDead) {
                this[i].Character.Move(delay, targetPosition, time, easeType);
            }
        }
    }

    public void LookTo(Vector3 target, float time) {

        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].Character.IsDead) {
                this[i].Character.LookTo(target, time);
            }
        }
    }

    public void RotateTo(Vector3 target, float time) {

        for(int i = 0; i < this.Count; ++i) {
            if(!this[i].Character.IsDead) {
                this[i].Character.RotateTo(target, time);
            }
        }
    }


    /// <summary>
    /// Collects the visual parts returned by each part's DestroyParts into a single new list. The
    /// list is empty when there are no parts.
    /// </summary>
    public List<VisualCharacterPart> Destroy() {

        List<VisualCharacterPart> swarm = new List<VisualCharacterPart>();

        for(int i = 0; i < this.Count; ++i) {
            swarm.AddRange(this[i].Character.DestroyParts());
        }

        return swarm;
    }

    public void DestroyCorpse() {

        for(int i = 0; i < this.Count; ++i) {
            this[i].Character.DestroyCorpse();
        }
    }

    public void Disable() {
        for(int i = 0; i < this.Count; ++i) {
            this[i].Character.Disable();
        }
    }
}
