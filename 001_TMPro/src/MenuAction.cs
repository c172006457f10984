/// <summary>
/// A menu input as InputManager.GetMenuAction reports it; None when nothing was pressed this frame.
/// NotSet marks a call made by code rather than by input.
/// </summary>
public enum MenuAction
{
    None,
    Next,
    Previous,
    Left,
    Right,
    Up,
    Submit,
    Cancel,
    AltAction,
    Exit,
    TriggerLeft,
    TriggerRight,
    TriggerRelease,
    NotSet
}
