/*
 * Battle task that dissolves a weapon view. It adds a DissolveCharacter component to the weapon
 * and hands it every mesh and skinned mesh renderer beneath it, with dissolve settings combined
 * from the battle defaults and the character's own. The task completes when the dissolve calls
 * back, or at once if the weapon no longer exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleTaskWeaponDestroyEffect : BaseBattleTask
{
    WeaponView m_visual;
    BaseCharacter m_character;

    public BattleTaskWeaponDestroyEffect( WeaponView weapon, BaseCharacter character, TaskEvent taskCompleteHandler = null ) : base( taskCompleteHandler )
    {
        m_visual = weapon;
        m_character = character;
    }

    protected override void ExecuteTask()
    {
        if( m_visual )
        {
            DissolveSettings settings = DatabaseLoader.GlobalSettings.battle.m_defaultDissolveSettings.GetCombinedSettings( m_character.m_dissolveSettings );
            DissolveCharacter dissolve = m_visual.gameObject.AddComponent<DissolveCharacter>();
            List<Renderer> renderers = new List<Renderer>();
            renderers.AddRange( m_visual.GetComponentsInChildren<MeshRenderer>() );
            renderers.AddRange( m_visual.GetComponentsInChildren<SkinnedMeshRenderer>() );

            dissolve.Init( renderers, settings, TaskComplete );
        }

        else
        {
            TaskComplete();
        }
    }
}
