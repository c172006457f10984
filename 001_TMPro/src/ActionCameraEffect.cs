/// <summary>
/// Runs a serialized camera effect and ends the action when the camera effects manager reports the
/// effect finished.
/// </summary>
[Action("Camera/Camera Effect", ActionAttribute.ActionType.Content)]
public class ActionCameraEffect : ActionBase
{
  public CameraEffectsManager.CameraEffectAction effect = new CameraEffectsManager.CameraEffectAction();

  protected override void Activate()
  {
    GameManager.CameraEffectsManager.Activate(this.effect, (CameraEffectsManager.EffectClimax) null, new CameraEffectsManager.EffectFinished(this.EffectComplete));
  }

  private void EffectComplete()
  {
    this.EndAction();
  }
}
