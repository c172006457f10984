using UnityEngine;

/// <summary>
/// Class for button callbacks for GUIMenuController menus
/// </summary>
[System.Serializable]
public class MenuButtonEvent
{
	/// <summary>
	/// menu must not be null, since its name is read here; menuName keeps that name and does not
	/// follow later renames.
	/// </summary>
	public Transform menu;				// Parent menu containing the button that invoked the callback
	public string menuName;				// Name of the menu owning the callback
	public GUIMenuOption option;		// Option enum for submenu navigation
										
	public Transform button;			// The button that called the callback
	public int buttonNumber = -1;		// The index of the button in GUIMenuController.buttons

	public MenuButtonEvent(Transform menu, int buttonNumber, Transform button)
	{
		this.menu = menu;
		this.menuName = menu.name;
		this.buttonNumber = buttonNumber;
		this.button = button;
	}

	public override string ToString()
	{
		return string.Format("[MenuButtonEvent] Menu: '{0}', Button: {1}", menuName, buttonNumber);
	}
}
