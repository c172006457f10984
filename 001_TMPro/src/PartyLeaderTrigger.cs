/*
 * Trigger that fires only while the player's current visual character matches partyLeaderID. It
 * sends TriggerActions to its own object and can destroy itself, and Update hides the prompt
 * whenever the character does not match.
 */
using UnityEngine;

public class PartyLeaderTrigger : SimpleActivateTrigger
{
    [DatabaseList("VisualCharacters/")]
    public int partyLeaderID;
    public bool destroyOnActivate;

    public bool CanUse
    {
        get 
        {
            return GameManager.PlayerManager.m_currentVisualCharacter.ID == partyLeaderID; 
        }
    }

    public override void Trigger()
    {
        if (CanUse)
        {
            gameObject.SendMessage("TriggerActions");

            if (destroyOnActivate)
            {
                Destroy(gameObject);
            }
        }
    }

    void Update()
    {
        if(CanUse)
        {
            hidePrompt = false;
        }
        else
        {
            hidePrompt = true;
        }
    }
}
