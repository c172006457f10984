/*
 * Starts a light tween on an action light object, then ends through Update once the tween time has
 * elapsed, whether or not a light object was found. The resolved light object also serves as the
 * inherited audio parent.
 */
using UnityEngine;

[Action("Graphic/Light", ActionAttribute.ActionType.Other)]
public class ActionLight : ActionBase
{
  public ActionLightObject m_lightObject;
  public float time;
  private float actionTimer;
  public ActionLight.TweenType tweenType;
  public ActionLight.LightType lightType;
  public Color toColor;
  public float toIntensity;
  public Color fromColor;
  public float fromIntensity;
  public int lightID = -1;

  protected override void Activate()
  {
    this.actionTimer = Time.time;
    ActionLightObject actionObject = this.GetActionObject<ActionLightObject>(this.m_lightObject, this.lightID);
    if ((Object) actionObject != (Object) null)
      actionObject.ActivateLight(this.lightType, this.tweenType, this.toColor, this.toIntensity, this.fromColor, this.fromIntensity, this.time);
  }

  /// <summary>
  /// Example: activated at Time.time 4 with time 2, it keeps returning until Time.time reaches 6; a
  /// time of 0 or less ends on the first Update.
  /// </summary>
  public override void Update()
  {
    if ((double) this.actionTimer + (double) this.time > (double) Time.time)
      return;
    this.EndAction();
  }

  public override bool CanInherit()
  {
    return true;
  }

  public override GameObject GetInheritedObject()
  {
    ActionLightObject actionObject = this.GetActionObject<ActionLightObject>(this.m_lightObject, this.lightID);
    if ((Object) actionObject != (Object) null)
      return ((Component) actionObject).gameObject;
    return (GameObject) null;
  }

  public enum TweenType
  {
    From,
    To,
    FromTo,
  }

  public enum LightType
  {
    Color,
    Intesity,
    Both,
  }
}
