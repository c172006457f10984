/*
 * Runs another action object, found by reference or by id, through the action manager and ends
 * when that object completes; if none is found it ends at once.
 */
using UnityEngine;

[Action("Individual", ActionAttribute.ActionType.Other)]
public class ActionIndividual : ActionBase
{
  public ActionBaseObject m_indieObject;
  public int indieID = -1;

  protected override void Activate()
  {
    ActionBaseObject actionObject = this.GetActionObject<ActionBaseObject>(this.m_indieObject, this.indieID);
    if ((Object) actionObject != (Object) null)
      GameManager.ActionManager.ActivateAction(actionObject, new ActionManager.ActionCompleted(this.EndAction));
    else
      this.EndAction();
  }

  public override bool CanInherit()
  {
    return true;
  }

  /// <summary>
  /// Lets inheritObject audio attach to the resolved object's GameObject.
  /// </summary>
  public override GameObject GetInheritedObject()
  {
    ActionBaseObject actionObject = this.GetActionObject<ActionBaseObject>(this.m_indieObject, this.indieID);
    if ((Object) actionObject != (Object) null)
      return ((Component) actionObject).gameObject;
    return (GameObject) null;
  }
}
