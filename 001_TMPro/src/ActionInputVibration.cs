/// <summary>
/// Starts the configured vibration and ends immediately without waiting for it.
/// </summary>
[Action("Input/Vibration", ActionAttribute.ActionType.Content)]
public class ActionInputVibration : ActionBase
{
  public VibrationSettings m_vibrationSettings = new VibrationSettings();

  protected override void Activate()
  {
    this.m_vibrationSettings.Activate();
    this.EndAction();
  }
}
