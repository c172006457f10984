/*
 * Kills the player on entering its trigger outside of battle. Once the death effect finishes, the
 * player is resurrected according to m_ressurectType.
 */
using UnityEngine;

public class DeathVolume : MonoBehaviour
{
    public enum RessurectType
    {
        Respawn,
        Load_Checkpoint,
        Manual
    }

    [SerializeField]
    RessurectType m_ressurectType;
    [SerializeField]
    Transform m_respawnPoint;

    /// <summary>
    /// Guards against a second death while one is running. Only the Respawn path clears it, through
    /// RessurectDone.
    /// </summary>
    bool m_dying = false;

    void OnTriggerEnter( Collider c )
    {
        if ( FoMUtility.IsPlayer( c.gameObject ) )
        {
            Die();
        }
    }

    /// <summary>
    /// Toggles the trigger by enabling its collider, if one is attached.
    /// </summary>
    public void Activate()
    {
        Collider c = GetComponent<Collider>();
        if(c)
        {
            c.enabled = true;
        }
    }

    public void Deactivate()
    {
        Collider c = GetComponent<Collider>();
        if ( c )
        {
            c.enabled = false;
        }
    }

    void Die()
    {
        if ( BattleManager.Instance.IsBattleActive() == false )
        {
            if ( m_dying == false )
            {
                m_dying = true;
                // DieDone is the callback for the 3-second death effect.
                GameManager.PlayerManager.Die( 3.0f, new CameraEffectsManager.EffectFinished( DieDone ) );
            }
        }
    }

    void DieDone()
    {
        switch( m_ressurectType )
        {
            case RessurectType.Respawn:
                GameManager.PlayerManager.Ressurect( 1.5f, m_respawnPoint, new CameraEffectsManager.EffectFinished( RessurectDone ) );
                break;
            case RessurectType.Load_Checkpoint:
                // Load_Checkpoint reloads with a null argument; Manual does nothing here.
                GameManager.SaveGame.LoadCheckPoint( null );
                break;
        }
    }

    void RessurectDone()
    {
        m_dying = false;
    }
}
