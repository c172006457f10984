/*
 * Tests where one state chain currently stands. At checks for an exact state. The other types use
 * the states' index order in the chain's database asset: at or after a from-state, at or before a
 * to-state, or between both inclusive. m_not inverts whichever result is chosen.
 */
using System;

[Serializable]
public class GameStateRequirement : BaseRequirement
{
    public enum Type
    {
        At,
        From_To,
        From,
        To
    }

    public Type m_type;
    public int m_statesID;
    public int m_atID;
    public int m_fromID;
    public int m_toID;
    public bool m_not;

    public GameStateRequirement()
    {

    }

    public override bool IsActive()
    {
        // Stays false for any Type value outside the four cases, which m_not then turns into true.
        bool active = false;

        switch (m_type)
        {
            case Type.At:
                active = IsAtActive();
                break;

            case Type.From_To:
                active = IsFromToActive();
                break;

            case Type.From:
                active = IsFromActive();
                break;

            case Type.To:
                active = IsToActive();
                break;
        }

        if (m_not)
        {
            active = !active;
        }

        return active;
    }

    private bool IsAtActive()
    {
        int gameState = GameManager.StateManager.GetState(m_statesID);

        // At compares IDs through FoMGUID.IsID rather than by position, so it does not read the
        // chain asset.
        return FoMGUID.IsID(gameState, m_atID);
    }

    private bool IsFromToActive()
    {
        int gameState = GameManager.StateManager.GetState(m_statesID);
        int currentMission = DatabaseLoader.GameStates.GetAsset(m_statesID).GetStateIndex(gameState);
        int fromMission = DatabaseLoader.GameStates.GetAsset(m_statesID).GetStateIndex(m_fromID);
        int toMission = DatabaseLoader.GameStates.GetAsset(m_statesID).GetStateIndex(m_toID);

        // Both bounds are inclusive. Example: with from at index 2 and to at index 5, current
        // indices 2 through 5 pass while 1 and 6 fail.
        return currentMission >= fromMission && currentMission <= toMission;
    }

    private bool IsFromActive()
    {
        int gameState = GameManager.StateManager.GetState(m_statesID);
        int currentMission = DatabaseLoader.GameStates.GetAsset(m_statesID).GetStateIndex(gameState);
        int fromMission = DatabaseLoader.GameStates.GetAsset(m_statesID).GetStateIndex(m_fromID);

        return currentMission >= fromMission;
    }

    private bool IsToActive()
    {
        int gameState = GameManager.StateManager.GetState(m_statesID);
        int currentMission = DatabaseLoader.GameStates.GetAsset(m_statesID).GetStateIndex(gameState);
        int toMission = DatabaseLoader.GameStates.GetAsset(m_statesID).GetStateIndex(m_toID);

        return currentMission <= toMission;
    }
}
