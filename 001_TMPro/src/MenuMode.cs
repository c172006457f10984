/// <summary>
/// The pages of the party menu. PartyMenu.modeTemplates is indexed by this value and the top menu
/// buttons come in the same order (button 0 is Party); Max counts the pages and means "no page".
/// </summary>
public enum MenuMode
{
    Party,
    Items,
    Equipment,
    Abilities,
    Runes,
    Friendships,
    Pairs,
    QuestLog,
    GnartsJournal,
    Bestiary,
    Map,
    Tutorials,
    Settings,
    Controls,
    Audio,
    Graphics,
    Language,
    Utility,
    Max
}
