/*
 * Battle task that dissolves one visual part of a character. It completes when the dissolve calls
 * back, or at once if the part no longer exists.
 */
using UnityEngine;

public class BattleTaskCharacterDestroyEffect : BaseBattleTask
{
    VisualCharacterPart m_visual;
    BaseCharacter m_character;

    public BattleTaskCharacterDestroyEffect( VisualCharacterPart visual, BaseCharacter character, TaskEvent taskCompleteHandler = null  ) : base( taskCompleteHandler )
    {
        m_visual = visual;
        m_character = character;
    }

    protected override void ExecuteTask()
    {
        DoDestroyCorpse();
    }

    void DoDestroyCorpse()
    {
        if( m_visual )
        {            
            // The character's own dissolve settings are combined with the global battle defaults
            // before the part is destroyed.
            DissolveSettings settings = DatabaseLoader.GlobalSettings.battle.m_defaultDissolveSettings.GetCombinedSettings( m_character.m_dissolveSettings );
            m_visual.Destroy( settings, TaskComplete );
        }

        else
        {
            TaskComplete();
        }
    }
}
