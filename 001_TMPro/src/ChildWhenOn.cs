/*
 * Tells the player manager when the player stands in this object's trigger, and when the player
 * leaves while parented to this transform.
 */
using UnityEngine;

public class ChildWhenOn : MonoBehaviour 
{
    private bool on;

    private void OnTriggerStay(Collider c)
    {
        if (FoMUtility.IsPlayer(c.gameObject))
        {
            // Repeats every physics step while the player is inside, until the player's parent
            // becomes this transform.
            if (c.gameObject.transform.parent != this.transform)
            {
                on = true;

                GameManager.PlayerManager.SetOnObject(this.transform);
            }
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (FoMUtility.IsPlayer(c.gameObject))
        {
            if (c.gameObject.transform.parent == this.transform)
            {
                on = false;

                GameManager.PlayerManager.SetOffObject();
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (on)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, 1f);
        }
    }
}
