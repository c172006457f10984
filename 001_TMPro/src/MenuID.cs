/// <summary>
/// The menus GUIManager opens by ID; each ID is matched with a MenuSettings entry of GUIManager.menus.
/// Unity stores MenuSettings.ID as an integer, so new values go at the end.
/// </summary>
public enum MenuID
{
    Save,
    Warp,
    Party,
    Shop,
    Crafting,
    HarvestingTile,
    SkillTree,
    CharacterSwitch,
    WorldMap,
    BattleVictory,
    TournamentVictory,
    Death,
    AnnouncementPrompt,
    EngagePrompt,
    Demo,
    Credits
}
