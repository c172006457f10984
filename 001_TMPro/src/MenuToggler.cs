/*
 * Keeps exactly one toggle on in a list that combines inspector toggles with those found on a
 * template list's items. The selection moves one step for each of two mapped menu actions. Start
 * must append the template toggles before it activates the starting index.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuToggler : MonoBehaviour 
{
	public List<Toggle> menuToggles;
	public GUITemplateList m_menuToggleList;

	public int currentMenuIndex;
	public MenuAction previousMapping = MenuAction.Left;
	public MenuAction nextMapping = MenuAction.Right;

	void Start()
	{
		ProcessTemplateList(m_menuToggleList);
		ActivateMenu(currentMenuIndex);
		// ActivateMenu returns early when the index is unchanged, so the starting toggle is
		// switched on here.
		menuToggles[currentMenuIndex].isOn = true;
	}

	public void ProcessTemplateList(GUITemplateList templateList)
	{
		if (templateList != null)
		{
			List<GUITemplate> templates = templateList.ItemTemplates;
			for (int i=0; i<templates.Count; ++i)
			{
				Toggle toggle = templates[i].GetComponent<Toggle>();
				if (toggle != null)
					menuToggles.Add(toggle);
			}
		}
	}

	public bool ActivateMenu(int newMenuIndex)
	{
		// Clamping makes stepping past either end do nothing: at index 0, Left asks for -1, which
		// clamps back to 0 and returns false.
		newMenuIndex = Mathf.Clamp(newMenuIndex, 0, menuToggles.Count - 1);
		if (newMenuIndex == currentMenuIndex)
			return false;

		menuToggles[currentMenuIndex].isOn = false;
		menuToggles[newMenuIndex].isOn = true;
		currentMenuIndex = newMenuIndex;
		return true;
	}

	public bool HandleAction(MenuAction menuAction)
	{
		bool changed = false;
		if (menuAction == previousMapping)
			changed = ActivateMenu(currentMenuIndex - 1);
		else if (menuAction == nextMapping) 
			changed = ActivateMenu(currentMenuIndex + 1);

		return changed;
	}
}
