/*
 * Turns a serialized action object on or off according to the control type and ends immediately;
 * with no object assigned it only ends.
 */
using UnityEngine;

[Action("Control Action Object", ActionAttribute.ActionType.Other)]
public class ActionControlActionObject : ActionBase
{
  /// <summary>
  /// Defaults to Turn_On, the enum's first value.
  /// </summary>
  [SerializeField]
  private ActionControlActionObject.ControlType m_controlType;
  [SerializeField]
  private ActionBaseObject m_actionObject;

  protected override void Activate()
  {
    if ((Object) this.m_actionObject != (Object) null)
    {
      switch (this.m_controlType)
      {
        case ActionControlActionObject.ControlType.Turn_On:
          this.m_actionObject.TurnOn();
          break;
        case ActionControlActionObject.ControlType.Turn_Off:
          this.m_actionObject.TurnOff();
          break;
      }
    }
    this.EndAction();
  }

  private enum ControlType
  {
    Turn_On,
    Turn_Off,
  }
}
