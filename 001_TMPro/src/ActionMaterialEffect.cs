/// <summary>
/// Applies a material effect by id to a material effect object found by reference or id, then ends
/// when that object reports its action complete.
/// </summary>
[Action("Graphic/Material", ActionAttribute.ActionType.Other)]
public class ActionMaterialEffect : ActionBase
{
  public int m_effectID;
  public ActionMaterialEffectObject m_materialEffectObject;
  public int m_materialObjectID;

  protected override void Activate()
  {
    ActionMaterialEffectObject actionObject = this.GetActionObject<ActionMaterialEffectObject>(this.m_materialEffectObject, this.m_materialObjectID);
    actionObject.SetEffect(this.m_effectID);
    actionObject.ActivateAction(new ActionManager.ActionCompleted(this.EndAction));
  }
}
