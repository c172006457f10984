/*
 * Keyboard input system whose constructor ignores its input type argument.
 */
using Rewired;

public class KeyboardInputSystem : BaseInputSystem
{
  public KeyboardInputSystem( InputManager.InputType type ) : base()
  {
  }
}
