/*
 * Shows the demo prompt: fades in its canvas group and, once the fade completes, registers a
 * menu-mode input handler. Action or Start opens the full-game link and leaves the menu open,
 * while Cancel pops the handler and closes the Demo menu.
 */
using UnityEngine;

public class DemoMenu : MonoBehaviour 
{
	#region Variables

	[SerializeField] private GUIWindow m_window = null;
	[SerializeField] private CanvasGroup m_group = null;
	[SerializeField] private GameObject m_platformIcons = null;

	#endregion
	#region Methods: Monobehaviour

	private void Awake()
	{
		if(!GameManager.Instance.PlatformSettings.m_demoShowPlatformIcons)
		{
			m_platformIcons.SetActive(false);
		}
	}
	
	private void Start()
	{
		// Input is registered only in the fade's completion callback, so presses during the fade
		// do nothing.
		m_group.FadeIn(0.5f, Completed);
	}

	#endregion

	#region Methods: Private

	private void Completed()
	{
		GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);
	}

	private void HandleInput()
	{
		if(FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down) ||
		   FoMInput.GetButton(InputManager.ButtonType.Start, InputManager.ButtonState.Down))
		{
			GetFullGame();
		}
		else if(FoMInput.GetButton(InputManager.ButtonType.Cancel, InputManager.ButtonState.Down))
		{
			ContinueGame();
		}
	}

	private void ContinueGame()
	{
		GameManager.InputManager.PopHandler(HandleInput);

		GameManager.GUIManager.CloseMenu(MenuID.Demo);
	}

	private void GetFullGame()
	{
		// The handler stays registered, so the menu keeps responding after the link opens.
		GameManager.SocialManager.ActivateFullGameLink();
	}

	#endregion
}
