/*
 * Input system that reports the PS4 platform and establishes controller 0 once any key goes down
 * or the Action button is pressed.
 */
using UnityEngine;

public class InputSystem_PS4 : GamePadInputSystem
{
  public InputSystem_PS4()
  {
  }

  public override GamePadInputSystem.GamePadInputPlatform GetInputPlatform()
  {
    return GamePadInputSystem.GamePadInputPlatform.PS4;
  }
  
  protected override void EstablishingController()
  {
    if(Input.anyKeyDown || FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
    {
      this.ControllerEstablished(0);
    }
  }
}
