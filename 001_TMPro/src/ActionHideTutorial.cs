/// <summary>
/// Removes the tutorial with the chosen database id from the renderer and ends immediately.
/// </summary>
[Action("Tutorial/Hide Tutorial", ActionAttribute.ActionType.Other)]
public class ActionHideTutorial : ActionBase
{
  [DatabaseList("Utility/Tutorial/", false, true)]
  public int m_tutorialID;

  protected override void Activate()
  {
    GameManager.TutorialRenderer.Remove(this.m_tutorialID);
    this.EndAction();
  }
}
