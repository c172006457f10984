/*
 * Battle task that plays a weapon's activation audio and effect at its projectile socket. The task
 * stays open until the effect calls back.
 */
using UnityEngine;

public class BattleTaskFireWeapon : BaseBattleTask
{
    BattleCharacter character;
    int m_weaponIndex;
	
    public BattleTaskFireWeapon( BattleCharacter character, int weaponIndex = 0  ) : base()
    {
        this.character = character;
        m_weaponIndex = weaponIndex;
    }

    protected override void ExecuteTask()
    {
        GameSocketWeapon w = character.view.GetWeapon(m_weaponIndex);
        if( w != null )
        {
            if( w.Info.m_useEffects )
            {
                Transform t = character.view.GetWeaponProjectileSocket( m_weaponIndex );
                GameManager.AudioManager.PlayAudio( w.Info.m_activateAudioID, t.gameObject );
                // Both the effect's climax and its end are wired to TaskComplete, so whichever
                // arrives first ends the task.
                VisualEffect effect = VisualEffect.PlayActionEffect( w.Info.m_activateEffectID, t, TaskComplete, TaskComplete, null );
                if( effect )
                {
                    return;
                }
            }
        } 
       
        // Reached when there is no weapon, when effects are off, or when no effect spawned;
        // completing here keeps the task from waiting on a callback that never comes.
        TaskComplete();
    }     
}
