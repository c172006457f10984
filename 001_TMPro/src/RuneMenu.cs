/*
 * Runs the rune-grid screen, where a party member's grid is browsed, nodes are activated with
 * skill points and runes from the inventory are slotted in. Init must run first: it sets the
 * cursor, hooks the visual manager's mouse callbacks and picks the character. Keyboard and mouse
 * input then move m_currentPosition, which with m_currentRuneGrid and m_currentCharacter is the
 * state every method reads. In Selecting_Rune a list of fitting runes is open, and the character's
 * stats temporarily lose the node's current rune and gain the highlighted one, so the stat panel
 * previews the swap. Closing the list puts those stats back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RuneMenu : MonoBehaviour
{
	/// <summary>
	/// Selecting_Node moves the grid cursor with directional input. Selecting_Rune has the rune
	/// list open, and the Select* methods leave the cursor where it is.
	/// </summary>
	public enum State
	{
		Selecting_Node,
		Selecting_Rune
	}
	public GUIConfirmPrompt m_confirmPrompt;
	[Header("Rune Settings")]
	public GUIMenuController m_runeMenu;
	public GUITemplate m_characterInfo;
	public GUITemplate m_runeInfo;
	public GUITemplateList m_runeList;
	public GUIConfirmPrompt m_runeConfirmPrompt;
	[Header("Instructions")]
	public RectTransform m_instructionsActivate;
	public RectTransform m_instructionsNoRune;
	public RectTransform m_instructionsRune;
	public RectTransform m_instructionsQuit;
	public RectTransform m_instructionsReturnToGame;
	public RectTransform m_instructionsActivateNoCharacter;
	public RectTransform m_instructionsSwapNoCharacter;
	[Header("Standalone settings")]
	public CharacterStripMenu m_characterStrip;
	public GUITemplate m_template;
	private GameObject m_confirmInstance;
	private RuneMenu.State m_state;
	[SerializeField]
	private RuneVisualManager m_runeVisualManager;
	private List<GameCharacter> m_currentParty;
	private GameCharacter m_currentCharacter;
	private int m_currentSelectedCharacter;
	private GameRuneGrid m_currentRuneGrid;
	private RuneGridPosition m_currentPosition;
	private List<GameItem> m_currentRuneList;
	/// <summary>
	/// List index whose rune stats are currently added to the character as a preview. Removal has
	/// to use this same index before it changes.
	/// </summary>
	private int m_selectedRuneIndex;
	/// <summary>
	/// Snapshot taken as the rune list opens and passed to the detailed character view. It is null
	/// while selecting nodes.
	/// </summary>
	private Stats.SavedStats m_savedStats;
	/// <summary>
	/// Set when the node's own rune stats were taken off for the preview, so TempAddCurrentRuneNode
	/// puts them back once and only once.
	/// </summary>
	private bool m_hasTempRemovedRune;
	public RuneMenu.State CurrentState
	{
		get
		{
			return this.m_state;
		}
	}
	/// <summary>
	/// Used after the character changes, to point the visuals at the new grid and cursor.
	/// </summary>
	private void UpdateGrid()
	{
		this.m_runeVisualManager.Select(this.m_currentPosition);
		this.m_runeVisualManager.UpdateGrid(this.m_currentRuneGrid);
		this.UpdateInstructions();
	}
	/// <summary>
	/// Teardown shared by Cancel, which returns the party menu to Party mode, and Exit, which
	/// closes the party menu.
	/// </summary>
	private void EndRuneing()
	{
		GameManager.GhostManager.UpdateGhostSpawning(true);
		this.m_runeVisualManager.End();
		GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Menu_Back);
	}
	private void Cancel()
	{
		this.EndRuneing();
		GameManager.GUIManager.GetPartyMenu().SetMode(MenuMode.Party);
	}
	private void Exit()
	{
		// Leaving straight from the rune list has to undo the preview first. Otherwise the
		// character would keep the highlighted rune's stats and lose the node rune's stats. The
		// removal and re-add run in the reverse order of BeginRuneSelection.
		if (this.m_state == RuneMenu.State.Selecting_Rune)
		{
			this.TempRemoveCurrentSelectedListRune(this.m_selectedRuneIndex);
			this.TempAddCurrentRuneNode();
			this.m_runeVisualManager.CloseRuneList();
			this.m_runeMenu.Close();
			this.m_runeMenu.gameObject.SetActive(false);
		}
		this.EndRuneing();
		GameManager.GUIManager.GetPartyMenu().Close();
	}
	public void OnReturnToPartyMenu(MenuSettings menuSettings)
	{
		PartyMenu component = menuSettings.instance.GetComponent<PartyMenu>();
		component.SetTopMenuButton(component.m_runeMenuButton);
	}
	public void Init()
	{
		// Starts at row 0, column half of the grid maximum by integer division. For example, a
		// maximum X of 7 gives column 3.
		this.m_currentPosition = new RuneGridPosition(RuneManager.m_gridPositionMax.X / 2, 0);
		this.m_runeVisualManager = GameManager.RuneManager.m_runeVisualManager;
		this.m_runeVisualManager.m_onMouseDown = new RuneNodeObject.OnMouseAction(this.OnMouseDownNode);
		this.m_runeVisualManager.m_onMouseEnter = new RuneNodeObject.OnMouseAction(this.OnMouseEnterNode);
		// Without an assigned strip, any CharacterStripMenu under the same root is used.
		if (this.m_characterStrip == null)
		{
			this.m_characterStrip = base.transform.root.GetComponentInChildren<CharacterStripMenu>();
		}
		// This has to run before the grid is read. If no party member uses a rune grid,
		// m_currentCharacter keeps whatever value it had.
		this.ValidateCurrentCharacter();
		this.m_currentRuneGrid = this.m_currentCharacter.RuneGrid;
		this.m_runeVisualManager.Begin(this.m_currentRuneGrid);
		this.m_runeVisualManager.Select(this.m_currentPosition);
		this.UpdateInstructions();
		this.UpdateRuneInfo();
		this.m_runeMenu.gameObject.SetActive(false);
		this.m_state = RuneMenu.State.Selecting_Node;
	}
	private void OnEnable()
	{
		// The refresh waits until the end of the current frame before it runs.
		base.StartCoroutine(this.InitRuneInfo());
	}
	private IEnumerator InitRuneInfo()
	{
		yield return new WaitForEndOfFrame();
		this.UpdateRuneInfo();
		yield break;
	}
	/// <summary>
	/// Takes the first non-null member of the ordered main party whose character uses a rune grid.
	/// It writes that member and its index into the character strip, so the strip and this menu
	/// agree.
	/// </summary>
	private void ValidateCurrentCharacter()
	{
		List<GameCharacter> orderedMainParty = GameManager.PartyManager.GetOrderedMainParty();
		for (int i = 0; i < orderedMainParty.Count; i++)
		{
			if (orderedMainParty[i] != null && orderedMainParty[i].character.m_useRuneGrid)
			{
				this.m_currentCharacter = orderedMainParty[i];
				this.m_characterStrip.currentCharacterIndex = i;
				this.m_characterStrip.currentCharacter = this.m_currentCharacter;
				return;
			}
		}
	}
	public DatabaseRuneNode GetCurrentRuneNode()
	{
		return this.m_currentRuneGrid.DatabaseGrid.GetNode(this.m_currentPosition);
	}
	public void UpdateRuneInfo()
	{
		// The character strip is the source of the current character. The panels are drawn for the
		// strip's character before the grid switch below.
		GameCharacter currentCharacter = this.m_characterStrip.currentCharacter;
		this.m_runeInfo.OnUpdateGUI(FoMViews.RuneView(currentCharacter.RuneGrid, this.m_currentPosition));
		this.m_characterInfo.OnUpdateGUI(GUIStrings.Points, currentCharacter.GetStat(Stats.Utility.SkillPoints, Stats.Range.Current).ToString());
		this.UpdateCharacterStats(currentCharacter);
		this.UpdateInstructions();
		// When the strip has moved to another character, the grid and visuals follow. This check
		// runs after the panels have refreshed.
		if (currentCharacter != this.m_currentCharacter)
		{
			this.m_currentCharacter = currentCharacter;
			this.m_currentRuneGrid = this.m_currentCharacter.RuneGrid;
			this.UpdateGrid();
		}
	}
	public void UpdateRuneMenu()
	{
		// The list is rebuilt for the current node on every call, even while selecting nodes.
		this.m_currentRuneList = this.GetValidRunes();
		this.m_runeList.OnUpdateGUI(FoMViews.ItemInfoListView(this.m_currentRuneList, false));
		// While the list is open, the preview swaps from the old index to the menu's current one.
		// For example, moving from entry 0 to entry 1 removes rune 0's stats and adds rune 1's.
		if (this.m_state == RuneMenu.State.Selecting_Rune)
		{
			this.TempRemoveCurrentSelectedListRune(this.m_selectedRuneIndex);
			this.m_selectedRuneIndex = this.m_runeMenu.CurrentIndex;
			this.TempAddCurrentSelectedListRune(this.m_selectedRuneIndex);
			this.UpdateCharacterStats(this.m_currentCharacter);
		}
	}
	private void UpdateCharacterStats(GameCharacter character)
	{
		this.m_characterInfo.OnUpdateGUI(GUIStrings.CharacterPanel, FoMViews.CharacterDetailedView(character, this.m_savedStats));
	}
	private void OnButtonClicked(MenuButtonEvent buttonEvent)
	{
		// Clicking a list entry places the rune only while the list is open. During a tutorial it
		// also needs the tutorial to allow input, and it refreshes the panels when the interactive
		// tutorial advances.
		if (this.m_state == RuneMenu.State.Selecting_Rune)
		{
			if (GameManager.TutorialRenderer.IsActive())
			{
				if (GameManager.TutorialRenderer.AllowInput())
				{
					this.PlaceCurrentRune();
					FoMInput.ConsumeAll();
					if (GameManager.TutorialRenderer.UpdateInteractiveTutorial())
					{
						this.UpdateRuneInfo();
					}
				}
			}
			else
			{
				this.PlaceCurrentRune();
				FoMInput.ConsumeAll();
			}
		}
	}
	private void OnPointerEnter(int index)
	{
		// Hovering a list entry moves the stat preview and the info panel to that rune.
		if (this.m_state == RuneMenu.State.Selecting_Rune)
		{
			this.UpdateRuneMenu();
			this.UpdateSelectingRuneInfo();
		}
	}
	private bool CanPlaceRunes()
	{
		return true;
	}
	private void SelectCurrentNode()
	{
		// Opens the rune list only when the node can take a rune. Otherwise it plays the error
		// sound and shows the first failing reason.
		if (this.CanPlaceRune())
		{
			this.BeginRuneSelection();
		}
		else
		{
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
			this.OnError();
		}
	}
	private void PlaceCurrentRune()
	{
		// Re-checks the node, then bounds-checks the menu index against a freshly built valid
		// list. An out-of-range index or a null item does nothing.
		if (this.CanPlaceRune())
		{
			List<GameItem> validRunes = this.GetValidRunes();
			if (this.m_runeMenu.CurrentIndex >= 0 && this.m_runeMenu.CurrentIndex < validRunes.Count)
			{
				GameItem gameItem = validRunes[this.m_runeMenu.CurrentIndex];
				if (gameItem != null)
				{
					RuneItem runeItem = gameItem.DatabaseItem as RuneItem;
					// A perk rune that is already on the grid is refused with the non-stackable
					// message.
					if (this.CanPlaceRune(runeItem))
					{
						GameRuneNode node = this.m_currentRuneGrid.GetNode(this.m_currentPosition);
						// Skill points are paid only when the node is not active yet. Nodes
						// unlocked by the spread below are free.
						if (!this.IsActivated())
						{
							this.ActivateNode(node, true);
						}
						this.PlaceRuneAtCurrentNode(runeItem);
						// Placing can open a chain of neighbouring tiles. See
						// UnlockExistingTalentsOnBoard.
						this.UnlockExistingTalentsOnBoard(node.Position);
						GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Battle_LevelUp);
						this.UpdateRuneInfo();
						// PlaceRuneAtCurrentNode has already restored the node's stats and cleared
						// m_hasTempRemovedRune. So EndRuneSelection only removes the list preview
						// and does not re-add the old rune.
						this.EndRuneSelection();
					}
					else
					{
						GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
						this.m_runeVisualManager.OnError(new LocalizationInfo(UtilityTextManager.UtilityType.Rune_Error_NonStackable, new object[0]));
					}
				}
			}
		}
		else
		{
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
			this.OnError();
		}
	}
	private void OnError()
	{
		// The first failing check picks the message, in this order: not next to an activated node,
		// cannot afford, then IsBroken returning false. If all checks pass, an empty
		// LocalizationInfo is shown.
		LocalizationInfo error = new LocalizationInfo();
		if (!this.m_currentRuneGrid.IsNextToActivatedNode(this.m_currentPosition))
		{
			error = new LocalizationInfo(UtilityTextManager.UtilityType.Rune_Error_IsNextToActivatedNode, new object[0]);
		}
		else if (!this.m_currentRuneGrid.CanAfford(this.m_currentPosition))
		{
			error = new LocalizationInfo(UtilityTextManager.UtilityType.Rune_Error_CanAfford, new object[0]);
		}
		else if (!this.m_currentRuneGrid.IsBroken(this.m_currentPosition))
		{
			error = new LocalizationInfo(UtilityTextManager.UtilityType.Rune_Error_IsBroken, new object[0]);
		}
		else if (!this.m_currentRuneGrid.IsBroken(this.m_currentPosition))
		{
			error = new LocalizationInfo(UtilityTextManager.UtilityType.Rune_Error_IsBroken, new object[0]);
		}
		this.m_runeVisualManager.OnError(error);
	}
	/// <summary>
	/// Recursive flood through the four neighbours. Each tile that passes CanActivateExistingTile
	/// is activated without payment, and then its own neighbours are tried. For example, placing at
	/// (3,2) with a qualifying tile at (3,3) activates (3,3), then checks the tiles around (3,3).
	/// Recursion depth grows with the length of the chain.
	/// </summary>
	private void UnlockExistingTalentsOnBoard(RuneGridPosition position)
	{
		RuneGridPosition upPosition = position.MoveUp();
		if (this.m_currentRuneGrid.CanActivateExistingTile(upPosition))
		{
			this.ActivateNode(this.m_currentRuneGrid.GetNode(upPosition), false);
			this.UnlockExistingTalentsOnBoard(upPosition);
		}
		RuneGridPosition downPosition = position.MoveDown();
		if (this.m_currentRuneGrid.CanActivateExistingTile(downPosition))
		{
			this.ActivateNode(this.m_currentRuneGrid.GetNode(downPosition), false);
			this.UnlockExistingTalentsOnBoard(downPosition);
		}
		RuneGridPosition leftPosition = position.MoveLeft();
		if (this.m_currentRuneGrid.CanActivateExistingTile(leftPosition))
		{
			this.ActivateNode(this.m_currentRuneGrid.GetNode(leftPosition), false);
			this.UnlockExistingTalentsOnBoard(leftPosition);
		}
		RuneGridPosition rightPosition = position.MoveRight();
		if (this.m_currentRuneGrid.CanActivateExistingTile(rightPosition))
		{
			this.ActivateNode(this.m_currentRuneGrid.GetNode(rightPosition), false);
			this.UnlockExistingTalentsOnBoard(rightPosition);
		}
	}
	private void OnExitClicked(MenuButtonEvent buttonEvent)
	{
		// During a tutorial the prompts stay open.
		if (!GameManager.TutorialRenderer.IsActive())
		{
			this.m_confirmPrompt.Close();
			this.m_runeConfirmPrompt.Close();
		}
	}
	private void OnAltClicked(MenuButtonEvent buttonEvent)
	{
	}
	public void HandleAction(MenuAction action)
	{
		// In a tutorial only Submit does anything. With input allowed, it acts on the node and
		// refreshes if the tutorial advances. Without input allowed, it only advances the
		// tutorial.
		if (GameManager.TutorialRenderer.IsActive())
		{
			if (GameManager.TutorialRenderer.AllowInput())
			{
				if (action == MenuAction.Submit)
				{
					this.SelectAction();
					if (GameManager.TutorialRenderer.UpdateInteractiveTutorial())
					{
						this.UpdateRuneInfo();
					}
				}
			}
			else if (action == MenuAction.Submit && GameManager.TutorialRenderer.UpdateInteractiveTutorial())
			{
				this.UpdateRuneInfo();
			}
		}
		else
		{
			// Directional moves are ignored while the confirm prompt is up. Next moves the cursor
			// down.
			if (!this.m_confirmPrompt.isActive)
			{
				if (action == MenuAction.Left)
				{
					this.SelectLeft();
				}
				else if (action == MenuAction.Right)
				{
					this.SelectRight();
				}
				else if (action == MenuAction.Up)
				{
					this.SelectUp();
				}
				else if (action == MenuAction.Next)
				{
					this.SelectDown();
				}
			}
			if (action == MenuAction.Submit)
			{
				this.SelectAction();
			}
			else if (action == MenuAction.Cancel)
			{
				this.SelectCancel();
			}
			else if (action == MenuAction.Exit)
			{
				this.Exit();
			}
			else if (action == MenuAction.AltAction)
			{
				this.SelectAltAction();
			}
		}
		// Every action except None refreshes either the highlighted rune's info or the node's
		// info, depending on the state.
		if (action != MenuAction.None)
		{
			if (this.m_state == RuneMenu.State.Selecting_Rune)
			{
				this.UpdateSelectingRuneInfo();
			}
			else
			{
				this.UpdateRuneInfo();
			}
		}
	}
	private void UpdateSelectingRuneInfo()
	{
		// Shows the highlighted rune, flagged when it is a perk already on the grid. With an empty
		// list, an index out of range, or an item that has no database entry, the info panel is
		// cleared with a null view.
		if (this.m_currentRuneList != null && this.m_currentRuneList.Count > 0 && this.m_runeMenu.CurrentIndex >= 0 && this.m_runeMenu.CurrentIndex < this.m_currentRuneList.Count)
		{
			GameItem gameItem = this.m_currentRuneList[this.m_runeMenu.CurrentIndex];
			if (gameItem != null && gameItem.DatabaseItem != null)
			{
				RuneItem item = gameItem.DatabaseItem as RuneItem;
				bool equippedMessage = !this.CanPlaceRune(item);
				this.m_runeInfo.OnUpdateGUI(FoMViews.RuneItemView(item, equippedMessage));
				this.m_runeVisualManager.SetCurrentVisualRuneItem(item);
				return;
			}
		}
		this.m_runeInfo.OnUpdateGUI((Hashtable)null);
	}
	private void OnMouseDownNode(RuneNodeObject node)
	{
		// A click first moves the cursor as a hover would, so SelectAction acts on the clicked
		// tile.
		this.OnMouseEnterNode(node);
		this.SelectAction();
		this.UpdateSelectingRuneInfo();
	}
	private void OnMouseEnterNode(RuneNodeObject node)
	{
		// Reacts only when the tile under the pointer differs from the cursor, so resting the
		// pointer on a tile does not repeat the refresh and sound.
		if (this.m_runeVisualManager.GetCurrentTile().Position != this.m_currentPosition)
		{
			this.m_currentPosition = this.m_runeVisualManager.GetCurrentTile().Position;
			this.UpdateRuneInfo();
			this.UpdateInstructions();
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
		}
	}
	private void SelectCancel()
	{
		switch (this.m_state)
		{
		case RuneMenu.State.Selecting_Node:
			this.Cancel();
			break;
		case RuneMenu.State.Selecting_Rune:
			this.EndRuneSelection();
			break;
		}
	}
	/// <summary>
	/// Order matters here. Stats are snapshotted before any preview change. The strip is disabled
	/// so the character cannot change mid-preview. UpdateRuneMenu runs while the state is still
	/// Selecting_Node, so it only builds the list. The first highlighted rune's stats are added at
	/// the end.
	/// </summary>
	private void BeginRuneSelection()
	{
		this.m_savedStats = new Stats.SavedStats(this.m_currentCharacter);
		this.m_characterStrip.enabled = false;
		this.TempRemoveCurrentRuneNode();
		this.m_runeMenu.gameObject.SetActive(true);
		this.m_runeMenu.Init();
		this.UpdateRuneMenu();
		this.m_state = RuneMenu.State.Selecting_Rune;
		this.m_runeMenu.OnFocus();
		this.m_runeMenu.UpdateMenu(true);
		this.m_runeVisualManager.OpenRuneList();
		this.UpdateInstructionsFromRuneSelectionMenu();
		GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Menu_Opened);
		this.m_selectedRuneIndex = this.m_runeMenu.CurrentIndex;
		this.TempAddCurrentSelectedListRune(this.m_selectedRuneIndex);
		this.UpdateCharacterStats(this.m_currentCharacter);
	}
	/// <summary>
	/// Undoes BeginRuneSelection: it drops the snapshot, removes the list preview, restores the
	/// node rune's stats and re-enables the strip.
	/// </summary>
	private void EndRuneSelection()
	{
		this.m_savedStats = null;
		this.TempRemoveCurrentSelectedListRune(this.m_selectedRuneIndex);
		this.TempAddCurrentRuneNode();
		this.m_characterStrip.enabled = true;
		this.m_runeMenu.OnFocusEnd();
		this.m_runeMenu.Close();
		this.m_runeMenu.gameObject.SetActive(false);
		this.m_state = RuneMenu.State.Selecting_Node;
		this.m_runeVisualManager.CloseRuneList();
		GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Menu_Back);
		this.UpdateCharacterStats(this.m_currentCharacter);
	}
	private void TempRemoveCurrentRuneNode()
	{
		// Sets the flag whenever the node exists, even if it has no rune attached.
		GameRuneNode node = this.m_currentRuneGrid.GetNode(this.m_currentPosition);
		if (node != null)
		{
			this.m_currentCharacter.RuneStatRemoved(node.AttachedRune, node.Settings);
			this.m_hasTempRemovedRune = true;
		}
	}
	private void TempAddCurrentRuneNode()
	{
		if (this.m_hasTempRemovedRune)
		{
			GameRuneNode node = this.m_currentRuneGrid.GetNode(this.m_currentPosition);
			if (node != null)
			{
				this.m_currentCharacter.RuneStatAdded(node.AttachedRune, node.Settings);
			}
			this.m_hasTempRemovedRune = false;
		}
	}
	/// <summary>
	/// Paired with TempRemoveCurrentSelectedListRune. Both must see the same node, list and index
	/// for the stat changes to cancel out. A missing node or an index outside the list does
	/// nothing.
	/// </summary>
	private void TempAddCurrentSelectedListRune(int index)
	{
		GameRuneNode node = this.m_currentRuneGrid.GetNode(this.m_currentPosition);
		if (node != null && index >= 0 && index < this.m_currentRuneList.Count)
		{
			GameItem gameItem = this.m_currentRuneList[index];
			if (gameItem != null)
			{
				RuneItem item = gameItem.DatabaseItem as RuneItem;
				this.m_currentCharacter.RuneStatAdded(item, node.Settings);
			}
		}
	}
	private void TempRemoveCurrentSelectedListRune(int index)
	{
		GameRuneNode node = this.m_currentRuneGrid.GetNode(this.m_currentPosition);
		if (node != null && index >= 0 && index < this.m_currentRuneList.Count)
		{
			GameItem gameItem = this.m_currentRuneList[index];
			if (gameItem != null)
			{
				RuneItem item = gameItem.DatabaseItem as RuneItem;
				this.m_currentCharacter.RuneStatRemoved(item, node.Settings);
			}
		}
	}
	private void SelectAction()
	{
		// Submit acts only on nodes. In the list, placement comes through OnButtonClicked.
		switch (this.m_state)
		{
		case RuneMenu.State.Selecting_Node:
			this.SelectCurrentNode();
			break;
		case RuneMenu.State.Selecting_Rune:
			break;
		}
	}
	private void SelectAltAction()
	{
		switch (this.m_state)
		{
		case RuneMenu.State.Selecting_Node:
			this.SelectAltActionNode();
			break;
		case RuneMenu.State.Selecting_Rune:
			break;
		}
	}
	/// <summary>
	/// Hides the node hints and shows the swap hint or the activate hint, depending on whether the
	/// node already holds a rune. It reads the node without a null check.
	/// </summary>
	private void UpdateInstructionsFromRuneSelectionMenu()
	{
		this.m_instructionsActivate.gameObject.SetActive(false);
		this.m_instructionsNoRune.gameObject.SetActive(false);
		this.m_instructionsRune.gameObject.SetActive(false);
		this.m_instructionsQuit.gameObject.SetActive(false);
		GameRuneNode node = this.m_currentRuneGrid.GetNode(this.m_currentPosition);
		if (node.AttachedRune != null)
		{
			this.m_instructionsSwapNoCharacter.gameObject.SetActive(true);
		}
		else
		{
			this.m_instructionsActivateNoCharacter.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Shows one main hint. A missing or broken node, or one that cannot be activated, shows the
	/// quit hint. An activated node shows the rune hint or the no-rune hint. An activatable node
	/// shows the activate hint.
	/// </summary>
	private void UpdateInstructions()
	{
		if (this.m_currentRuneGrid == null)
		{
			Debug.LogError("RuneMenu: No rune grid found!");
			return;
		}
		if (this.m_instructionsActivate == null || this.m_instructionsNoRune == null || this.m_instructionsRune == null || this.m_instructionsReturnToGame == null)
		{
			Debug.LogError("RuneMenu: Instructions aren't set up!");
			return;
		}
		GameRuneNode node = this.m_currentRuneGrid.GetNode(this.m_currentPosition);
		this.m_instructionsActivateNoCharacter.gameObject.SetActive(false);
		this.m_instructionsSwapNoCharacter.gameObject.SetActive(false);
		if (node == null || node.IsBroken)
		{
			this.m_instructionsActivate.gameObject.SetActive(false);
			this.m_instructionsNoRune.gameObject.SetActive(false);
			this.m_instructionsRune.gameObject.SetActive(false);
			this.m_instructionsQuit.gameObject.SetActive(true);
		}
		else if (node.Activated)
		{
			if (node.AttachedRune != null)
			{
				this.m_instructionsActivate.gameObject.SetActive(false);
				this.m_instructionsNoRune.gameObject.SetActive(false);
				this.m_instructionsRune.gameObject.SetActive(true);
				this.m_instructionsQuit.gameObject.SetActive(false);
			}
			else
			{
				this.m_instructionsActivate.gameObject.SetActive(false);
				this.m_instructionsNoRune.gameObject.SetActive(true);
				this.m_instructionsRune.gameObject.SetActive(false);
				this.m_instructionsQuit.gameObject.SetActive(false);
			}
		}
		else if (!this.m_currentRuneGrid.CanActivate(this.m_currentPosition))
		{
			this.m_instructionsActivate.gameObject.SetActive(false);
			this.m_instructionsNoRune.gameObject.SetActive(false);
			this.m_instructionsRune.gameObject.SetActive(false);
			this.m_instructionsQuit.gameObject.SetActive(true);
		}
		else
		{
			this.m_instructionsActivate.gameObject.SetActive(true);
			this.m_instructionsNoRune.gameObject.SetActive(false);
			this.m_instructionsRune.gameObject.SetActive(false);
			this.m_instructionsQuit.gameObject.SetActive(false);
		}
		this.m_instructionsReturnToGame.gameObject.SetActive(true);
		// A running tutorial hides the return, rune, no-rune and quit hints. It hides the activate
		// hint only when input is blocked.
		if (GameManager.TutorialRenderer.IsActive())
		{
			if (!GameManager.TutorialRenderer.AllowInput())
			{
				this.m_instructionsActivate.gameObject.SetActive(false);
			}
			this.m_instructionsReturnToGame.gameObject.SetActive(false);
			this.m_instructionsNoRune.gameObject.SetActive(false);
			this.m_instructionsRune.gameObject.SetActive(false);
			this.m_instructionsQuit.gameObject.SetActive(false);
		}
	}
	public void ActivateNode(GameRuneNode node, bool purchase = true)
	{
		// Buying subtracts the node's m_activateCost from the current SkillPoints. For example, a
		// cost of 2 with 5 points leaves 3.
		if (purchase)
		{
			int activateCost = node.Settings.m_activateCost;
			this.m_currentCharacter.ModifyStat(Stats.Utility.SkillPoints, -activateCost, Stats.Range.Current);
		}
		this.m_currentRuneGrid.ActivateNode(node.Position);
		this.m_runeVisualManager.ActivateNode(node.Position);
		// Nodes set to create on activation get their attached rune drawn as soon as they open.
		if (node.Settings.CreateOnActivate)
		{
			this.m_runeVisualManager.InsertRune(node.Position, node.AttachedRune);
		}
	}
	public void PlaceRuneAtCurrentNode(RuneItem runeItem)
	{
		// Restores the stats removed for the preview before the old rune goes back to the
		// inventory. Then one count of the new rune is taken from the inventory and attached.
		this.TempAddCurrentRuneNode();
		this.RemoveCurrentRune();
		GameManager.InventoryManager.RemoveItem(InventoryManager.ItemType.Rune, runeItem.ID, 1);
		this.AddRune(runeItem);
		GameManager.AchievementsManager.UpdateAchievement_20();
	}
	private void SelectAltActionNode()
	{
		this.RemoveCurrentRune();
	}
	private void RemoveCurrentRune()
	{
		// Only an activated node whose rune is not locked gives up its rune. The rune returns one
		// count to the current inventory.
		if (this.HasActivatedRune() && this.CanRemoveRune())
		{
			RuneItem runeItem = this.m_currentRuneGrid.RemoveRune(this.m_currentPosition);
			if (runeItem)
			{
				GameManager.InventoryManager.AddItem(InventoryManager.ItemType.Rune, runeItem.ID, 1, true, InventoryManager.InventoryType.Current);
				this.m_runeVisualManager.RemoveRune(this.m_currentPosition);
			}
		}
	}
	private bool CanPlaceRune(RuneItem rune)
	{
		// Perk runes are unique per grid: a perk whose ID is already on this grid is refused.
		// Other rune types always pass.
		if (BitmaskHelper.IsSet(rune.GetRuneType(), GameRuneNode.RuneType.Perk) && this.m_currentRuneGrid.HasRune(rune.ID))
		{
			return false;
		}
		return true;
	}
	private bool CanPlaceRune()
	{
		// An inactive node must be activatable. An active node fails only when it holds a locked
		// rune, and an empty active node passes.
		if (!this.IsActivated())
		{
			if (!this.CanActivate())
			{
				return false;
			}
		}
		else if (this.HasRune() && !this.CanRemoveRune())
		{
			return false;
		}
		return true;
	}
	private bool CanActivate()
	{
		return this.m_currentRuneGrid.CanActivate(this.m_currentPosition);
	}
	private bool CanRemoveRune()
	{
		return !this.m_currentRuneGrid.IsRuneLocked(this.m_currentPosition);
	}
	private bool HasActivatedRune()
	{
		return this.HasRune() && this.IsActivated();
	}
	private bool HasRune()
	{
		return this.m_currentRuneGrid.HasAttachedRune(this.m_currentPosition);
	}
	private bool IsActivated()
	{
		return this.m_currentRuneGrid.IsActivated(this.m_currentPosition);
	}
	private void AddRune(RuneItem item)
	{
		this.m_currentRuneGrid.ActivateRune(this.m_currentPosition, item);
		this.m_runeVisualManager.InsertRune(this.m_currentPosition, item);
	}
	public void TutorialSetPosition(int x, int y)
	{
		// Moves the cursor directly, without the bounds checks of the Select*Node methods. It then
		// refreshes the list and the info panels.
		this.m_currentPosition = new RuneGridPosition(x, y);
		this.m_runeVisualManager.Select(this.m_currentPosition);
		this.UpdateRuneMenu();
		this.UpdateRuneInfo();
	}
	private void SelectDown()
	{
		switch (this.m_state)
		{
		case RuneMenu.State.Selecting_Node:
			this.SelectDownNode();
			break;
		case RuneMenu.State.Selecting_Rune:
			break;
		}
		this.UpdateRuneMenu();
	}
	private void SelectDownNode()
	{
		// The maximum bound is exclusive and the minimum is inclusive. For example, a maximum Y of
		// 5 makes row 4 the last row the cursor can reach.
		if (this.m_currentPosition.Y < RuneManager.m_gridPositionMax.Y - 1)
		{
			this.m_currentPosition = this.m_currentPosition.MoveDown();
			this.m_runeVisualManager.Select(this.m_currentPosition);
			this.UpdateInstructions();
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
		}
	}
	private void SelectUp()
	{
		switch (this.m_state)
		{
		case RuneMenu.State.Selecting_Node:
			this.SelectUpNode();
			break;
		case RuneMenu.State.Selecting_Rune:
			break;
		}
		this.UpdateRuneMenu();
	}
	private void SelectUpNode()
	{
		if (this.m_currentPosition.Y > RuneManager.m_gridPositionMin.Y)
		{
			this.m_currentPosition = this.m_currentPosition.MoveUp();
			this.m_runeVisualManager.Select(this.m_currentPosition);
			this.UpdateInstructions();
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
		}
	}
	private void SelectRight()
	{
		switch (this.m_state)
		{
		case RuneMenu.State.Selecting_Node:
			this.SelectRightNode();
			break;
		case RuneMenu.State.Selecting_Rune:
			break;
		}
		this.UpdateRuneMenu();
	}
	private void SelectRightNode()
	{
		if (this.m_currentPosition.X < RuneManager.m_gridPositionMax.X - 1)
		{
			this.m_currentPosition = this.m_currentPosition.MoveRight();
			this.m_runeVisualManager.Select(this.m_currentPosition);
			this.UpdateInstructions();
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
		}
	}
	private void SelectLeft()
	{
		switch (this.m_state)
		{
		case RuneMenu.State.Selecting_Node:
			this.SelectLeftNode();
			break;
		case RuneMenu.State.Selecting_Rune:
			break;
		}
	}
	private void SelectLeftNode()
	{
		if (this.m_currentPosition.X > RuneManager.m_gridPositionMin.X)
		{
			this.m_currentPosition = this.m_currentPosition.MoveLeft();
			this.m_runeVisualManager.Select(this.m_currentPosition);
			this.UpdateInstructions();
			GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
		}
	}
	private List<GameItem> GetValidRunes()
	{
		// Keeps the inventory rune stacks that the current node accepts and that the current
		// character can use, in inventory order. If the node is missing, the list is empty.
		InventoryManager.ItemList itemList = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Rune);
		List<GameItem> list = new List<GameItem>();
		for (int i = 0; i < itemList.items.Count; i++)
		{
			RuneItem runeItem = itemList.items[i].DatabaseItem as RuneItem;
			if (runeItem)
			{
				DatabaseRuneNode node = this.m_currentRuneGrid.DatabaseGrid.GetNode(this.m_currentPosition);
				if (node != null && node.IsValidRune(runeItem) && runeItem.IsValidCharacter(this.m_currentCharacter))
				{
					list.Add(itemList.items[i]);
				}
			}
		}
		return list;
	}
}
