/*
 * Input system that reports the XBO platform and establishes controller 0 once any key goes down
 * or the Action button is pressed.
 */
using UnityEngine;

public class InputSystem_PC : GamePadInputSystem
{
  public InputSystem_PC()
  {
  }

  protected override void EstablishingController()
  {
    if(Input.anyKeyDown || FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
    {
      this.ControllerEstablished(0);
    }
  }

  public override GamePadInputSystem.GamePadInputPlatform GetInputPlatform()
  {
    return GamePadInputSystem.GamePadInputPlatform.XBO;
  }
}
