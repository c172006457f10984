/*
 * Wraps a game friendship for one battle and counts the actions the pair take together. The count
 * is compared with both characters' total actions, and the pair can be taken out of special mode.
 */
using UnityEngine;

public class BattleFriendship
{
    public BattleFriendship(GameFriendship friendship)
    {
        m_friendship = friendship;
    }

    public int m_actions { get; private set; }
    public GameFriendship m_friendship { get; private set; }

    public void CountAction()
    {
        m_actions++;
    }

    /// <summary>
    /// Shared actions divided by the sum of both friends' totals, e.g. 3 / (4 + 6) = 0.3. Float
    /// division means zero totals give NaN or infinity, not an exception.
    /// </summary>
    public float GetActionsFactor()
    {
        BattleCharacter character1 = m_friendship.GetFirstFriend().battleCharacter;
        BattleCharacter character2 = m_friendship.GetSecondFriend().battleCharacter;

        return (float)m_actions / (character1.m_totalActions + character2.m_totalActions);
    }

    /// <summary>
    /// Each friend leaves special stance only if that friend is in it. The friendship's own mode is
    /// cleared afterwards.
    /// </summary>
    public void ExitSpecial()
    {
        if (m_friendship.IsInSpecialMode())
        {
            if (m_friendship.GetFirstFriend().IsInSpecialMode)
            {
                m_friendship.GetFirstFriend().stances.ExitSpecialMode();
            }
            if (m_friendship.GetSecondFriend().IsInSpecialMode)
            {
                m_friendship.GetSecondFriend().stances.ExitSpecialMode();
            }

            m_friendship.ExitSpecialMode();
        }

    }
}
