/// <summary>
/// Maps each presence state to a fixed string ID, which GameEventsManager.SetPresence passes on to
/// its events messenger. The protected constants hold the same strings that the switch returns, but
/// the switch uses its own literals rather than reading the constants, so a changed ID must be
/// edited in both places.
/// </summary>
public class EarthlockPresence
{
    public enum PresenceType
    {
        Fighting_Boss,

        Fighting_Enemy,

        Adventuring,

        Menu_Title,

        Menu_Game,

        On_Plumpet
    }

    protected const string m_fightingBoss_Presence = "FightingBoss";

    protected const string m_fightingEnemy_Presence = "FightingEnemy";

    protected const string m_levelActivated_Presence = "NormalPlay";

    protected const string m_titleMenu_Presence = "TitleMenu";

    protected const string m_inMenu_Presence = "Menu";

    protected const string m_onPlumpet_Presence = "OnPlumpet";

    public static string GetPresenceID(EarthlockPresence.PresenceType type)
    {
        switch (type)
        {
            case EarthlockPresence.PresenceType.Fighting_Boss:
                return "FightingBoss";
            case EarthlockPresence.PresenceType.Fighting_Enemy:
                return "FightingEnemy";
            case EarthlockPresence.PresenceType.Adventuring:
                return "NormalPlay";
            case EarthlockPresence.PresenceType.Menu_Title:
                return "TitleMenu";
            case EarthlockPresence.PresenceType.Menu_Game:
                return "Menu";
            case EarthlockPresence.PresenceType.On_Plumpet:
                return "OnPlumpet";
            // Reached only for an int cast outside the six defined values; the null makes
            // SetPresence skip the update.
            default:
                return null;
        }
    }
}
