/*
 * Passes when the current player is the character m_playerID, or when it is not if m_not is set.
 */
using System;

[Serializable]
public class PlayerRequirement : BaseRequirement
{
    [DatabaseList("VisualCharacters/")]
    public int m_playerID;
    public bool m_not;

    public PlayerRequirement()
    {

    }

    public override bool IsActive()
    {
        if (m_not)
        {
            return !GameManager.PlayerManager.IsPlayer(m_playerID);
        }

        return GameManager.PlayerManager.IsPlayer(m_playerID);
    }
}
