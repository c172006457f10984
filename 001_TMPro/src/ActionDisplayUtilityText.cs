/// <summary>
/// Opens a text window with either an info line or a monologue and ends when the window reports it
/// has finished.
/// </summary>
[Action("GUI/Display Utility Text", ActionAttribute.ActionType.Content)]
public class ActionDisplayUtilityText : ActionBase
{
  public ActionDisplayUtilityText.Type type;
  public int monolougeID;
  public UtilityLocalizationData.CharacterInfoKey infoLineType;

  protected override void Activate()
  {
    // Any value other than Monolouge, including InfoLine, shows the info line.
    switch (this.type)
    {
      case ActionDisplayUtilityText.Type.InfoLine:
      default:
        GameManager.TextWindowManager.ShowInfoLineText(this.infoLineType, new TextWindow.TextFinished(this.EndAction));
        break;
      case ActionDisplayUtilityText.Type.Monolouge:
        GameManager.TextWindowManager.ShowMonolouge(this.monolougeID, new TextWindow.TextFinished(this.EndAction));
        break;
    }
  }

  public enum Type
  {
    InfoLine,
    Monolouge,
  }
}
