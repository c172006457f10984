/*
 * Activates or ends an active mechanic of the chosen type, then ends immediately.
 */
using UnityEngine;

[Action("Mechanic", ActionAttribute.ActionType.Content)]
public class ActionMechanic : ActionBase
{
  public ActionMechanic.ActivateType startType;
  public Light desertHeatLight;
  /// <summary>
  /// Only used when activating.
  /// </summary>
  public ActiveMechanicsManager.EndType endType = ActiveMechanicsManager.EndType.Trigger;
  public ActiveMechanicsManager.ActiveMechanicType mechanicType = (ActiveMechanicsManager.ActiveMechanicType) (-1);

  protected override void Activate()
  {
    // Activation passes desertHeatLight as the single extra argument; deactivation needs only the
    // mechanic type.
    if (this.startType == ActionMechanic.ActivateType.Activate)
      GameManager.ActiveMechanicsManager.ActivateMechanic(this.mechanicType, this.endType, new object[1]
      {
        this.desertHeatLight
      });
    else
      GameManager.ActiveMechanicsManager.EndMechanic(this.mechanicType);
    this.EndAction();
  }

  public enum ActivateType
  {
    Activate,
    Deactivate,
  }
}
