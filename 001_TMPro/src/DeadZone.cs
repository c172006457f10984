/*
 * Hands off to the player manager's dead-zone handling when the player enters this trigger.
 */
using UnityEngine;

public class DeadZone : MonoBehaviour
{
    void OnTriggerEnter( Collider c )
    {
        if( FoMUtility.IsPlayer(c.gameObject))
        {
            Die();
        }
    }

    void Die()
    {
        GameManager.PlayerManager.ActivateDeadZone();
    }
}
