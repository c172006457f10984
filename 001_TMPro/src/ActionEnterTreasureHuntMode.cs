/*
 * Hands control to the serialized treasure zone and ends when the zone reports its action
 * complete.
 */
using UnityEngine;

[Action("Player/Enter Treasure Mode", ActionAttribute.ActionType.Other)]
public class ActionEnterTreasureHuntMode : ActionBase
{
  [SerializeField]
  private TreasureZone m_TreasureZone;

  protected override void Activate()
  {
    this.m_TreasureZone.ActivateAction(new ActionManager.ActionCompleted(this.EndAction));
  }
}
