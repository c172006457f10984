/// <summary>
/// A menu input as InputManager.GetMenuAction reports it; None when nothing was pressed this frame.
/// NotSet marks a call made by code rather than by input. Up is Previous under the name the grid
/// menus (RuneMenu, OverworldNode) pair with Next.
/// </summary>
public enum MenuAction
{
    None,
    Next,
    Previous,
    Left,
    Right,
    Submit,
    Cancel,
    AltAction,
    Exit,
    TriggerLeft,
    TriggerRight,
    TriggerRelease,
    NotSet,
    Up = Previous
}
