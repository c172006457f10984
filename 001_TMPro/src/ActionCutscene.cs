/// <summary>
/// Declares an empty Activate and never calls EndAction itself.
/// </summary>
public class ActionCutscene : ActionBase
{
  protected override void Activate()
  {
  }
}
