/*
 * Forwards the player entering or leaving this trigger to the engage manager for the critter given
 * to Init.
 */
using UnityEngine;

public class CritterCloseTrigger : MonoBehaviour
{
    BaseCritter critter;

    /// <summary>
    /// Must be called before any trigger event, or the engage manager receives a null critter.
    /// </summary>
    public void Init(BaseCritter critter)
    {
        this.critter = critter;
    }

    void OnTriggerEnter( Collider c )
    {
        if( FoMUtility.IsPlayer( c.gameObject ) )
        {
            GameManager.EngageManager.PlayerCloseToCritter( critter );
        }
    }

    void OnTriggerExit(Collider c)
    {
        if( FoMUtility.IsPlayer( c.gameObject ) )
        {
            GameManager.EngageManager.PlayerOutOfRange( critter );
        }
    }
}
