/*
 * Forwards one step to the referenced TournamentManager and then ends at once: begin the next
 * round, spawn critters, pre-spawn critters, or spawn chests. m_tournament is a direct reference
 * with no ID lookup, so it must be assigned or every case fails.
 */
using UnityEngine;

[ActionAttribute(Action="Tournament", Type = ActionAttribute.ActionType.Object)] 
public class ActionTournament : ActionBase
{
    public enum TournamentAction
    {
        BeginRound,
        SpawnCritters,
        SpawnChests,
        PreSpawnCritters
    }
    public TournamentAction m_tournamentAction = TournamentAction.BeginRound;
    public TournamentManager m_tournament;


	protected override void Activate()
	{
        switch (m_tournamentAction)
        {
            case TournamentAction.BeginRound:
                m_tournament.BeginNextRound();
                break;

            case TournamentAction.SpawnCritters:
                m_tournament.SpawnCritters();
                break;

            case TournamentAction.PreSpawnCritters:
                m_tournament.PreSpawnCritters();
                break;

            case TournamentAction.SpawnChests:
                m_tournament.SpawnChests();
                break;
        }

		EndAction();
	}
}
