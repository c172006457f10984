/*
 * Shows the death screen: after three seconds it registers a menu-mode input handler and fades in
 * the game-over text plus one of two instruction groups, chosen by whether a current save file
 * exists. With a save, Action continues and Cancel returns to the menu; without one, Action
 * returns. Both paths pop the handler and open a loading canvas, whose callback closes the Death
 * menu and resets the game.
 */
using UnityEngine;
using System.Collections;

public class DeathMenu : MonoBehaviour 
{
	#region Variables

	[SerializeField] private GUIWindow m_mainWindow = null;
	[SerializeField] private CanvasGroup m_instructions = null;
	[SerializeField] private CanvasGroup m_instructionsExit = null;
	[SerializeField] private CanvasGroup m_gameOverText = null;

	private bool m_canContinue = false;

	#endregion

	#region Methods: Monobehaviour

	private void Start()
	{
		StartCoroutine(FadeInInstructions());
	}

	#endregion

	#region Methods: Private

	private IEnumerator FadeInInstructions()
	{
		// No handler is registered during this delay, so button presses made before it ends are
		// ignored.
		yield return new WaitForSeconds(3f);

		GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);

		if(GameManager.SaveGame.HasCurrentSaveFile)
		{
			// Set only here, so HandleInput offers Continue only when a save file exists.
			m_canContinue = true;
			m_instructions.FadeIn(0.5f);
		}
		else
		{
			m_instructionsExit.FadeIn(0.5f);
		}

		m_gameOverText.FadeIn(0.5f);
	}

	private void HandleInput()
	{
		if(m_canContinue)
		{
			if(FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
			{
				Continue();
			}
			else if(FoMInput.GetButton(InputManager.ButtonType.Cancel, InputManager.ButtonState.Down))
			{
				ReturnToMenu();
			}
		}
		else
		{
			if(FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
			{
				ReturnToMenu();
			}
		}
	}

	private void Continue()
	{
		RemoveInput();

		// Only the continue path clears the master canvas before loading; ReturnToMenu skips this
		// step.
		GameManager.GUIManager.ClearMasterCanvas();
		GameManager.GUIManager.OpenLoadingCanvas(0.25f, DoContinue, false);
	}

	private void DoContinue()
	{
		Close();
		
		// The second argument is true here and false in DoReturn, the only difference between the
		// two resets.
		GameManager.Instance.ResetGame(false, true);
	}

	private void ReturnToMenu()
	{		
		RemoveInput();

		GameManager.GUIManager.OpenLoadingCanvas(0.25f, DoReturn, false);
	}

	private void DoReturn()
	{
		Close();
		
		GameManager.Instance.ResetGame(false, false);
	}

	private void Close()
	{		
		GameManager.GUIManager.CloseMenu(MenuID.Death);
	}

	private void RemoveInput()
	{
		GameManager.InputManager.PopHandler(HandleInput);
	}

	#endregion
}
