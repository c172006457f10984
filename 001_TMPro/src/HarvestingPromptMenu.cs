using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prompt for picking a seed to plant on a tile, with two tabs split by whether the seed's plant is
/// harvestable.
/// </summary>
public class HarvestingPromptMenu : MonoBehaviour
{
	public SpudTile currentTile;
	public GUIMenuController controller;
	public GUITemplate currentPlantTemplate;
	public GUITemplate currentSeedTemplate;
	public GUITemplateList submenuButtonList;
	public WorldToScreen promptRoot;

	private bool m_closing;

	// Type of seed to plant
	private int m_typeIndex;

	// List for looking up
	private List<GameItem> m_currentSeedList;

	private delegate bool HarvestAction();
	private List<HarvestAction> m_currentHarvestActions = new List<HarvestAction>();

	private void Start()
	{
		// Menu input goes to HandleInput until Close pops this handler.
		GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);

		if (promptRoot != null)
		{
			// This is set here as the tile could be unset before this script awakes.
			promptRoot.worldParent = currentTile.transform;
		}

		// The controller gets focus first, then the tab header and seed list are built for the
		// starting tab.
		controller.OnFocus();
		OnUpdateSeedTypeGUI();
		OnUpdateGUI();
	}

	private void Close()
	{
		GameManager.InputManager.PopHandler(HandleInput);
	}

	//------------------------------------------------------------------------
	#region MenuInput
	private void HandleInput()
	{
		MenuAction action = GUIManager.GetMenuAction();

		// Allow for seed type switching with MenuNavPrevious/Next
		bool switchedStrip = PartyMenu.HandleTabHeader(action, ref m_typeIndex, 2);
		// m_typeIndex is passed by ref and can be changed there; a switch rebuilds the header and
		// the seed list.
		if (switchedStrip)
		{
			OnSeedTypeChanged();
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
		}

		// Exit closes the prompt; every other action goes to the menu controller.
		if (action == MenuAction.Exit)
		{
			Exit();
		}
		else
		{
			controller.HandleMenuAction(action);
		}
	}

	private void OnUpdateSeedTypeGUI()
	{
		currentSeedTemplate.OnUpdateGUI(GUIStrings.ItemList, ToggleStripView(m_typeIndex, 2));
	}

	private void OnSeedTypeChanged()
	{
		OnUpdateSeedTypeGUI();
		NewMenu();
	}

	/// <summary>
	/// Builds one view table per tab, keyed by its index as a string. For currentIndex 1 and
	/// stripLength 2, "0" is inactive with a gray icon and "1" is active with a white icon.
	/// </summary>
	public static Hashtable ToggleStripView(int currentIndex, int stripLength)
	{
		var allViews = new Hashtable();
		for (int i = 0; i < stripLength; ++i)
		{
			var showViews = new Hashtable();

			// Only the current index is active.
			showViews.Add(GUIStrings.Active, new ViewData(ViewData.Action.SetActive, i == currentIndex));

			if (i == currentIndex)
			{
				showViews.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, Color.white));
			}
			else
			{
				showViews.Add(GUIStrings.Icon, new ViewData(ViewData.Action.Color, Color.gray));
			}

			allViews.Add(i.ToString(), showViews);
		}

		return allViews;
	}
	#endregion

	#region MenuCallbacks
	/// <summary>
	/// The seed shown comes from controller.CurrentIndex, not from index.
	/// </summary>
	private void OnPointerEnter(int index)
	{
		OnUpdateCurrentItem();
	}
	#endregion

	#region MenuGUIUpdate
	/// <summary>
	/// Update the name and description of the currently selected seed
	/// </summary>
	private void OnUpdateCurrentItem()
	{
		var nameSelection = new LocalizationInfo();
		var descriptionSelection = new LocalizationInfo();

		// An index outside the filtered list, such as -1, leaves the name and description empty.
		if (controller.CurrentIndex >= 0 && controller.CurrentIndex < m_currentSeedList.Count)
		{
			// Get the DatabaseItem
			var databaseItem = m_currentSeedList[controller.CurrentIndex].DatabaseItem;
			if (databaseItem != null)
			{
				nameSelection = databaseItem.GetLocalizationSelectionName();
				descriptionSelection = databaseItem.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description);
			}
		}

		currentSeedTemplate.OnUpdateGUI(GUIStrings.Name, nameSelection);
		currentSeedTemplate.OnUpdateGUI(GUIStrings.Description, descriptionSelection);
	}

	private void OnUpdateGUI()
	{
		if (currentTile != null)
		{
			var currentSeeds = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.SpudSeed).items;
			m_currentSeedList = new List<GameItem>();

			// Filter through looking for seeds of type m_typeIndex
			for (int i = 0; i < currentSeeds.Count; i++)
			{
				// Every item in the SpudSeed list must carry a SpudSeedItem, or the cast throws.
				var spudSeed = (SpudSeedItem)currentSeeds[i].DatabaseItem;

				// Seeds without a plant appear in neither tab.
				if (spudSeed.SpudPlant)
				{
					if (m_typeIndex == 0 && spudSeed.SpudPlant.Data.Harvestable) // Active (Plants)
					{
						m_currentSeedList.Add(currentSeeds[i]);
					}
					else if (m_typeIndex == 1 && !spudSeed.SpudPlant.Data.Harvestable) // Decorative (Traps and Crystals)
					{
						m_currentSeedList.Add(currentSeeds[i]);
					}
				}
			}

			// Buttons are built in m_currentSeedList order, so button numbers index that list.
			submenuButtonList.OnUpdateGUI(FoMViews.ItemInfoListView(m_currentSeedList));

			// Reintialize the menu with the newly updated seed list
			controller.UpdateMenu();
		}
	}
	#endregion

	#region MenuCallbacks
	private void OnButtonClicked(MenuButtonEvent buttonEvent)
	{
		if (currentTile != null)
		{
			ActionOnTile(currentTile, buttonEvent.buttonNumber);
		}
	}

	/// <summary>
	/// Rebuild the seed list and the menu
	/// </summary>
	private void NewMenu()
	{
		OnUpdateGUI();
		controller.UpdateMenu();
	}

	/// <summary>
	/// Function that takes a selection, and performs the desired action on the tile.
	/// </summary>
	private void ActionOnTile(SpudTile currentTile, int buttonNumber)
	{
		// Select the seed based on the button ID.
		if (PlantSeed(buttonNumber))
		{
			Exit();
		}
		else
		{
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
		}
	}

	/// <summary>
	/// Plant the selected seed if any are available
	/// </summary>
	private bool PlantSeed(int seedIndex)
	{
		// If the index is out of range or the quantity is zero, this returns false; the error
		// sound plays and the prompt stays open.
		if (seedIndex >= 0 && seedIndex < m_currentSeedList.Count)
		{
			GameItem item = m_currentSeedList[seedIndex];
			
			if (item.Quantity > 0)
			{
				// Only the item's database ID is passed on; the quantity is not changed here.
				GameManager.HarvestManager.Plant(item.DatabaseItem.ID);
				return true;
			}
		}
		return false;
	}

	private void OnCancelClicked(MenuButtonEvent buttonEvent)
	{
		Exit();
	}
	#endregion
	
	/// <summary>
	/// Runs both after a successful plant and on cancel or exit, so PlantingFinished always follows
	/// closing the menu.
	/// </summary>
	private void Exit()
	{
		m_closing = true;
		GameManager.GUIManager.CloseMenu(MenuID.HarvestingTile);

		GameManager.HarvestManager.PlantingFinished();
	}
}
