/// <summary>
/// Switches to the camera with cameraID and ends within the same call.
/// </summary>
[Action("Camera/Change Camera", ActionAttribute.ActionType.Content)]
public class ActionChangeCamera : ActionBase
{
  public int cameraID = -1;

  protected override void Activate()
  {
    GameManager.CameraManager.ActivateCamera(this.cameraID, false);
    this.EndAction();
  }

  public override void Update()
  {
  }
}
