/*
 * Opens the loading canvas with DoReturn as its callback to reset the game, and ends the action
 * without waiting for it.
 */
using System;

[Action("Game/Exit to Title", ActionAttribute.ActionType.Content)]
public class ActionExitToTitleMenu : ActionBase
{
  protected override void Activate()
  {
    GameManager.GUIManager.OpenLoadingCanvas(0.25f, new Action(this.DoReturn), false);
    this.EndAction();
  }

  private void DoReturn()
  {
    GameManager.Instance.ResetGame(false, false);
  }
}
