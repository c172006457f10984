/*
 * Gives static shortcuts that forward each input query unchanged to the input manager held by
 * GameManager, so callers need no reference to it. Each method passes its arguments straight
 * through, including the defaults: a 0.25 second click window, the Down state, and no consuming.
 */
using UnityEngine;

public static class FoMInput 
{
	public static float GetAxis(InputManager.AxisType type)
	{
		return GameManager.InputManager.GetAxis(type);
	}

	public static bool GetButtonClicked(InputManager.ButtonType type, float time = 0.25f, bool consume = false)
	{
		return GameManager.InputManager.GetButtonClicked(type, time, consume);
	}

	public static bool GetButton(InputManager.ButtonType type, InputManager.ButtonState state = InputManager.ButtonState.Down, bool consume = false)
	{
		return GameManager.InputManager.GetButton(type, state, consume);
	}

	/// <summary>
	/// Reads an axis in one direction as if it were a button; the actual test is done by the input
	/// manager.
	/// </summary>
	public static bool GetButton(InputManager.AxisType type, InputManager.Direction direction, InputManager.ButtonState state = InputManager.ButtonState.Down, bool consume = false)
	{
		return GameManager.InputManager.GetButton(type, direction, state, consume);
	}

	public static void ConsumeAll()
	{
		GameManager.InputManager.ConsumeAll();
	}
}
