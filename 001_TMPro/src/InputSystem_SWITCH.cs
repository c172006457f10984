/*
 * Input system that reports the SWITCH platform and establishes controller 0 as soon as any key
 * goes down or the Action button is pressed.
 */
using UnityEngine;

public class InputSystem_SWITCH : GamePadInputSystem
{
  public InputSystem_SWITCH()
  {
  }
  public override GamePadInputSystem.GamePadInputPlatform GetInputPlatform()
  {
    return GamePadInputSystem.GamePadInputPlatform.SWITCH;
  }
  protected override void EstablishingController()
  {
    if(Input.anyKeyDown || FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
    {
      this.ControllerEstablished(0);
    }
  }
}
