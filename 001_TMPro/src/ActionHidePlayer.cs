/// <summary>
/// Hides or shows the player character according to the selected type, then ends in the same call.
/// </summary>
[Action("Player/Hide", ActionAttribute.ActionType.Content)]
public class ActionHidePlayer : ActionBase
{
  /// <summary>
  /// Defaults to Hide.
  /// </summary>
  public ActionHidePlayer.HideType type;

  protected override void Activate()
  {
    switch (this.type)
    {
      case ActionHidePlayer.HideType.Hide:
        GameManager.PlayerManager.HidePlayer();
        break;
      case ActionHidePlayer.HideType.Show:
        GameManager.PlayerManager.ShowPlayer();
        break;
    }
    this.EndAction();
  }

  public enum HideType
  {
    Hide,
    Show,
  }
}
