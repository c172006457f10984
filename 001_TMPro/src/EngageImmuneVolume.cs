/*
 * Turns the engage manager off while the player is inside this trigger and back on after they
 * leave, by polling stay reports instead of using exit callbacks.
 */
using UnityEngine;

public class EngageImmuneVolume : MonoBehaviour
{
    private bool m_inVolume;
    private bool m_triggerStayed;

    private void OnTriggerStay(Collider c)
    {
        if (FoMUtility.IsPlayer(c.gameObject))
        {
            m_triggerStayed = true;
        }
    }

    private void FixedUpdate()
    {
        if (m_triggerStayed && !m_inVolume)
        {
            EnteredVolume();
        }
        if (m_inVolume && !m_triggerStayed)
        {
            ExitedVolume();
        }

        // Cleared every step, so a step with no stay report counts as leaving.
        m_triggerStayed = false;
    }

    private void ExitedVolume()
    {
        m_inVolume = false;

        GameManager.EngageManager.ReEnable();
    }

    private void EnteredVolume()
    {
        m_inVolume = true;

        GameManager.EngageManager.TempDisable();
    }
}
