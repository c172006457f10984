/*
 * Pushes HandleInput onto the input manager at Start; Close pops that same handler, then asks the
 * GUI manager to close this menu ID.
 */
using UnityEngine;

public class Menu : MonoBehaviour 
{
	public MenuID m_menuID;

	[SerializeField]
	protected InputManager.Mode m_mode;


	void Start()
	{
		GameManager.InputManager.PushInputHandler(HandleInput, m_mode);
	}

	public void Close()
	{
		GameManager.InputManager.PopHandler(HandleInput);
		GameManager.GUIManager.CloseMenu(m_menuID);

	}

	protected virtual void HandleInput()
	{}
}
