/*
 * Runs the player's side of a battle turn: it reads controller input each frame, lets the player
 * pick a utility action, ability or item, then a target, and queues the result as a battle action.
 * Init pushes HandleInput onto the input stack, InitBattle binds the battle menu and subscribes to
 * turn and battle events, DoTurn starts each player turn with a callback, and EndBattle undoes the
 * handler and subscriptions. HandleInput dispatches on m_state: SelectAction reads shoulder, slot
 * and direction buttons, and SelectTarget confirms or cancels. Confirming adds an action to the
 * turn manager and calls FinishTurn, which resets selection and invokes the DoTurn callback. GUI
 * panels are refreshed by building Hashtable views and passing them to GUITemplate.OnUpdateGUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static InputManager;

public class BattleControls : MonoBehaviour, IBattlePlayer
{
	/// <summary>
	/// Utility action chosen by a shoulder button or a utility slot; Non means none is chosen. It
	/// is read when the action executes and when the turn-queue preview is built.
	/// </summary>
	AbilityManager.UtilityAction m_selectedAction;
	/// <summary>
	/// Ability being targeted. UpdateCurrentAbility sets it, and so does UpdateCurrentItem, which
	/// maps an item to its ability, so items reuse the ability targeting and execution path.
	/// </summary>
	BaseAbility currentAbility;
	[SerializeField]
	BattleControlUtilityAction m_rbAction;
	[SerializeField]
	BattleControlUtilityAction m_rbActionInSpecialMode;
	[SerializeField]
	BattleControlUtilityAction m_lbAction;
	[SerializeField]
	BattleControlUtilityAction[] m_utilities;
	[SerializeField]
	BattleControlUtilityAction[] m_specialUtilityActions;
	GUITemplate battleTemplate;
	BattleMenu battleMenu;
	public GameObject gridCursorPrefab;

	/// <summary>
	/// Starts at Non, so HandleInput ignores everything except the time-speed toggle until DoTurn
	/// runs.
	/// </summary>
	State m_state = State.Non;
	BattleCharacter m_currentCharacter;
	/// <summary>
	/// Replaced by a reference to the inventory's equipped list in UpdateItems; the initial
	/// capacity only matters before the first turn.
	/// </summary>
	List<GameItem> m_currentItems = new List<GameItem>(pageSize);
	SubMenuType m_currentSubmenu = SubMenuType.Ability;
	/// <summary>
	/// Absolute index of the chosen entry: page * pageSize + button for abilities and items, the
	/// array index for utilities, and -1 for none.
	/// </summary>
	int m_currentSelectedItem = -1;

	BattleCharacter m_currentGridPosition;

	/// <summary>
	/// Mark a selection that was started by a shoulder button; UpdateSelectTarget checks them
	/// before the slot buttons so the matching bumper confirms.
	/// </summary>
	bool m_lbActionSelected = false;
	bool m_rbActionSelected = false;

	/// <summary>
	/// Snapshot of m_targets.GetTargets(), passed to queued actions and to the target cursors.
	/// </summary>
	BattleCharacter[] m_battleTargets;
	AbilityTargets m_targets;
	
	/// <summary>
	/// Pages are tracked per list; the Special submenu shares the ability page because it shows the
	/// same equipped abilities.
	/// </summary>
	int m_currentAbilityPage = 0;
	int m_currentItemPage = 0;
	/// <summary>
	/// Equals the number of entries in m_actionButtons, so button i on page p maps to list index p
	/// * 4 + i; for example, page 2 with button 1 gives index 9.
	/// </summary>
	const int pageSize = 4;

	float lastBumperPressedTime = 0f;
	/// <summary>
	/// Set by DoTurn and invoked once by FinishTurn to hand control back to the turn manager.
	/// </summary>
	TurnManager.TurnActionChosen OnActionChosenEvent = null;
	/// <summary>
	/// The position of a button in this array is its slot number, so the order decides which button
	/// picks which entry.
	/// </summary>
	InputManager.ButtonType[] m_actionButtons;
	
	/// <summary>
	/// Cleared per battle; once the player fast-forwards, the fast-forward button is no longer
	/// offered.
	/// </summary>
	bool m_hasUsedFastForward = false;

	public void Init()
	{
		// Popped again in EndBattle, so each Init needs a matching EndBattle to keep the handler
		// from stacking.
		GameManager.InputManager.PushInputHandler (this.HandleInput, InputManager.Mode.Battle);
	}
	
	/// <summary>
	/// Must run before DoTurn: it sets battleMenu, battleTemplate and m_actionButtons, which the
	/// turn methods dereference. It also subscribes two events that EndBattle unsubscribes, so
	/// calling it twice without EndBattle would double the callbacks.
	/// </summary>
	public void InitBattle()
	{
		m_hasUsedFastForward = false;
		battleMenu = GameManager.GUIManager.battleCanvas;
		battleMenu.gameObject.SetActive (true);
		battleTemplate = battleMenu.mainTemplate;
		battleTemplate.SetEventReceiver(gameObject);

		// Slot order: the Action button is slot 0 and Menu is slot 3, which gives four slots to
		// match pageSize.
		m_actionButtons = new InputManager.ButtonType[]
		{
			InputManager.ButtonType.Action,
			InputManager.ButtonType.Cancel,
			InputManager.ButtonType.AltAction,
			InputManager.ButtonType.Menu,
		};

		// m_currentCharacter is null here, so this only writes the default shortcut data and skips
		// the shoulder-action templates.
		OnShortcutGUI ();
		DoInitPartyGUI ();
		battleMenu.InitTurnGUI ();
		OnSubmenuSelectorGUI ();

		// Kept hidden until DoTurn fades it in for the first player turn.
		battleMenu.shortcutBar.gameObject.SetActive(false);

		DelayedScaler[] objects = battleMenu.GetComponentsInChildren<DelayedScaler>();
		foreach(var scaler in objects)
		{
			scaler.Init();
		}

		GameManager.BattleManager.turnManager.OnReadyForTurnEvent += ReadyForTurn;
		GameManager.BattleManager.battleEventCallback += OnBattleEventGUIUpdate;
	}

	/// <summary>
	/// Gathers every configured localization in a fixed order: right shoulder, right shoulder in
	/// special mode, left shoulder, the normal utilities, then the special utilities. With four of
	/// each, the array holds 3 + 4 + 4 = 11 entries.
	/// </summary>
	public LocalizationSelection[] GetLocalizationSelections()
	{
		List<LocalizationSelection> selections = new List<LocalizationSelection>();
		selections.Add(m_rbAction.Localization);
		selections.Add(m_rbActionInSpecialMode.Localization);
		selections.Add(m_lbAction.Localization);
		for (int i = 0; i < m_utilities.Length; i++)
		{
			selections.Add(m_utilities[i].Localization);
		}

		for (int j = 0; j < m_specialUtilityActions.Length; j++)
		{
			selections.Add(m_specialUtilityActions[j].Localization);
		}

		return selections.ToArray();
	}
	
	public void ShowBattleGUI (TurnQueueManager.BattleInitialiseContext context) {
		battleMenu.FadeInRoot ();
		ShowBattleModifier (context);
	}
	
	void ShowBattleModifier(TurnQueueManager.BattleInitialiseContext context)
	{
		// Standard shows no prompt, and any context not listed also falls through; the status
		// sound below plays in every case.
		switch (context) {
		case TurnQueueManager.BattleInitialiseContext.Standard:
			break;
		case TurnQueueManager.BattleInitialiseContext.SneakAttack:
			GameManager.BattleManager.promptManager.ShowBattlePrompt (24);
			break;
		case TurnQueueManager.BattleInitialiseContext.Ambushed:
			GameManager.BattleManager.promptManager.ShowBattlePrompt (25);
			break;
		}
		
		GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Battle_Status);
	}
	
	/// <summary>
	/// Clears the turn state before popping the handler so that no late input acts on a stale
	/// character; the unsubscriptions mirror InitBattle.
	/// </summary>
	public void EndBattle()
	{
		m_state = State.Non;
		m_currentCharacter = null;
		ResetSelection();

		GameManager.InputManager.PopHandler (this.HandleInput);
		GameManager.BattleManager.turnManager.OnReadyForTurnEvent -= ReadyForTurn;
		GameManager.BattleManager.battleEventCallback -= OnBattleEventGUIUpdate;
	}

	/// <summary>
	/// The state is held at Non while the item list refreshes, then set to SelectAction. SetSubMenu
	/// returns early when the submenu is already Ability, which is what FinishTurn leaves, so the
	/// explicit OnShortcutGUI and OnSubmenuSelectorGUI calls below do the refresh instead.
	/// </summary>
	public void DoTurn(BattleCharacter character, TurnManager.TurnActionChosen actionChosenHandler)
	{
		OnActionChosenEvent = actionChosenHandler;
		m_currentCharacter = character;
		m_state = State.Non;
		GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Battle_TurnBegin);
		UpdateItems (); //Dirty hax to get it to just update. This is very silly
		m_state = State.SelectAction;
		SetSubMenu (SubMenuType.Ability);
		// Delta 0 only re-syncs the page pips for this character's ability count and keeps the
		// page at 0, which FinishTurn set.
		UpdateAbilitiesPage (0);
		
		ShowShortcutGUI (true);
		ShowSubMenuSelectorGUI (true);
		OnShortcutGUI();
		ResetSelection ();
		OnSubmenuSelectorGUI ();
	}

	/// <summary>
	/// Clears only the per-selection state; the submenu, pages and current character are left for
	/// FinishTurn or DoTurn.
	/// </summary>
	void ResetSelection () {
		currentAbility = null;
		m_targets = null;
		m_battleTargets = null;
		m_selectedAction = AbilityManager.UtilityAction.Non;
		m_currentSelectedItem = -1;
		
		m_lbActionSelected = false;
		m_rbActionSelected = false;
	}

	/// <summary>
	/// Ends the player's turn after an action has been queued.
	/// </summary>
	void FinishTurn()
	{
		ResetSelection ();
		
		// The card is visible during target selection, where ShowAbilityCard has already faded the
		// shortcut bar out, so only the card and the selector need fading. Otherwise the shortcut
		// bar is faded.
		if (battleMenu.abilityInfoCard.gameObject.activeSelf) 
		{
			FadeGUI (battleMenu.abilityInfoCard.gameObject, false);
			ShowSubMenuSelectorGUI(false);
		}
		else
		{
			ShowShortcutGUI(false);
		}
			
		m_state = State.Non;
		m_currentCharacter = null;
		m_currentSubmenu = SubMenuType.Ability;
		m_currentItemPage = 0;
		m_currentAbilityPage = 0;
		// The targets were cleared by ResetSelection, so this passes null and clears the target
		// cursors.
		UpdateTargetCursors ();
		// Called last, after all state is cleared, so that a DoTurn started from inside the
		// callback is not undone by the resets above.
		OnActionChosenEvent ();
	}

	public void ShowSubMenuSelectorGUI(bool toggle)
	{
		FadeGUI (battleMenu.m_submenuSelector.gameObject, toggle);
	}

	public void ShowShortcutGUI(bool toggle)
	{
		FadeGUI (battleMenu.shortcutBar.gameObject, toggle);
	}
	
	/// <summary>
	/// Swaps the shortcut bar and the info card at ten times the normal fade speed; showing one
	/// always fades the other.
	/// </summary>
	public void ShowAbilityCard(bool toggle)
	{
		FadeGUI (battleMenu.shortcutBar.gameObject, !toggle, 10f);
		FadeGUI (battleMenu.abilityInfoCard.gameObject, toggle, 10f);
	}

	/// <summary>
	/// Activates the root first so its Animation component can play, then sets the clip speed
	/// before Play. It never deactivates the object, so a faded-out root stays active. The root
	/// must have an Animation holding clips with the names of battleMenu's fade clips.
	/// </summary>
	public void FadeGUI(GameObject root, bool toggle, float speed = 1f)
	{
		root.SetActive(true);
		var animation = root.GetComponent<Animation>();
		if (toggle) 
		{
			animation[battleMenu.fadeInAnimation.name].speed = speed;
			animation.Play (battleMenu.fadeInAnimation.name);
		} 
		else 
		{
			animation[battleMenu.fadeOutAnimation.name].speed = speed;
			animation.Play (battleMenu.fadeOutAnimation.name);
		}
	}
	
	/// <summary>
	/// Entering SelectAction clears the selection first, so the cursor, shortcut and card refreshes
	/// below draw an empty selection.
	/// </summary>
	void SetState(State newState)
	{
		m_state = newState;
		
		if (m_state == State.SelectAction) 
		{
			ResetSelection ();
		}
		
		UpdateTargetCursors ();
		OnShortcutGUI ();
		OnAbilityCardGUI ();
	}
	
	void SetSubMenu(SubMenuType type)
	{
		// The early return stops the scale animation and the open sound from replaying when the
		// same direction is pressed again.
		if (m_currentSubmenu == type) {
			return;
		}
		m_currentSubmenu = type;
		OnShortcutGUI ();
		OnSubmenuSelectorGUI ();

		Transform abilityFrames = battleMenu.shortcutBar.transform.Find("AbilityFrames");
		// One argument table is shared by every tween: each Text under AbilityFrames is flattened
		// to zero height and then scaled back to one with an overshoot ease.
		Hashtable args = new Hashtable() {
			{iTween.TweenArgument.Time, GlobalSettings.Instance.gui.basicTweenTime},
			{iTween.TweenArgument.Scale, Vector3.one},
			{iTween.TweenArgument.EaseType, iTween.EaseType.easeOutBack},
		};
		foreach (var frame in abilityFrames.GetComponentsInChildren<UnityEngine.UI.Text>()) 
		{
			Transform t = frame.transform;
			t.localScale = new Vector3(1,0,1);
			iTween.ScaleTo(t.gameObject, args);
		}

		GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Menu_Opened);
	}
	
	void OnSubmenuSelectorGUI()
	{
		GUITemplate template = battleMenu.m_submenuSelector;
		// In special mode the Amri label is dimmed to 25% alpha, otherwise the Bond label is, so
		// only one of the two looks available.
		var amriColor = Color.white;
		var bondColor = Color.white;
		if (IsInSpecialMode ()) {
			amriColor.a = 0.25f;
		} else {
			bondColor.a = 0.25f;
		}
		template.OnUpdateGUI (GUIStrings.Amri, new ViewData(ViewData.Action.Color, amriColor));
		template.OnUpdateGUI (GUIStrings.Bond, new ViewData(ViewData.Action.Color, bondColor));

		// Exactly one of the four rings is shown, the one matching the current submenu.
		if (m_currentSubmenu == SubMenuType.Ability) {
			template.OnUpdateGUI(GUIStrings.AbilitiesRing, new ViewData (ViewData.Action.SetActive, true));
			template.OnUpdateGUI (GUIStrings.BondRing, new ViewData(ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.UtilitiesRing, new ViewData(ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.ItemRing, new ViewData(ViewData.Action.SetActive, false));
		} else if (m_currentSubmenu == SubMenuType.Utility) {
			template.OnUpdateGUI(GUIStrings.AbilitiesRing, new ViewData (ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.BondRing, new ViewData(ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.UtilitiesRing, new ViewData(ViewData.Action.SetActive, true));
			template.OnUpdateGUI (GUIStrings.ItemRing, new ViewData(ViewData.Action.SetActive, false));
		} else if (m_currentSubmenu == SubMenuType.Special) {
			template.OnUpdateGUI(GUIStrings.AbilitiesRing, new ViewData (ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.BondRing, new ViewData(ViewData.Action.SetActive, true));
			template.OnUpdateGUI (GUIStrings.UtilitiesRing, new ViewData(ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.ItemRing, new ViewData(ViewData.Action.SetActive, false));
		} else if (m_currentSubmenu == SubMenuType.Item) {
			template.OnUpdateGUI(GUIStrings.AbilitiesRing, new ViewData (ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.BondRing, new ViewData(ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.UtilitiesRing, new ViewData(ViewData.Action.SetActive, false));
			template.OnUpdateGUI (GUIStrings.ItemRing, new ViewData(ViewData.Action.SetActive, true));
		}
	}

	void UpdateItems()
	{
		// Takes a reference to the equipped list, not a copy, so later inventory changes show up
		// in slot lookups.
		m_currentItems = GameManager.InventoryManager.MainInventory.Equipped;
	}

	/// <summary>
	/// Switches to target selection and computes the possible targets.
	/// </summary>
	void EnterSelectTarget(SubMenuType submenu)
	{
		m_state = State.SelectTarget;
		// Utility targets come from the chosen utility action. The other submenus use
		// currentAbility, which for items is the item's ability.
		switch(submenu)
		{
			case SubMenuType.Utility:
				m_targets = AbilityManager.GetTargetsForUtilityAction (m_selectedAction, m_currentCharacter);
				break;
			case SubMenuType.Ability:
				m_targets = AbilityManager.GetPossibleTargets (currentAbility, m_currentCharacter);
				break;
			case SubMenuType.Item:
				m_targets = AbilityManager.GetPossibleTargets (currentAbility, m_currentCharacter);
				break;
			case SubMenuType.Special:
				m_targets = AbilityManager.GetPossibleTargets (currentAbility, m_currentCharacter);
				break;
		}

		// The state is already SelectTarget, so the card view built next describes the selection
		// rather than the shortcut bar.
		ShowAbilityCard (true);
		UpdateTargets ();
		OnAbilityCardGUI ();
	}
	
	public void MouseTargetCharacter(BattleCharacter m_character)
	{
		// Clicks count only during target selection, and the cursors are redrawn only when
		// TryToTarget accepts the character.
		if (m_state == State.SelectTarget) {
			if (m_targets.TryToTarget (m_character)) {
				UpdateTargets ();
			}
		}
	}
	
	/// <summary>
	/// Creates a cursor from the prefab under the battle menu. SetParent keeps world position by
	/// default, which alters local scale, so the scale is reset to one afterwards. It returns null
	/// if the prefab has no WorldToScreen component.
	/// </summary>
	WorldToScreen CreateGUICursor(GameObject prefab)
	{
		GameObject go = GameObject.Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.SetParent (this.battleMenu.transform);
		go.transform.localScale = Vector3.one;
		
		WorldToScreen cursor = go.GetComponent<WorldToScreen> ();
		return cursor;
	}
	
	/// <summary>
	/// Non means no player turn is active: input is ignored apart from the time-speed toggle.
	/// </summary>
	enum State
	{
		SelectAction,
		SelectTarget,
		Non,
	}

	/// <summary>
	/// Direction mapping in UpdateSelectAction: up is Ability, right is Utility, down is Special
	/// and left is Item.
	/// </summary>
	public enum SubMenuType
	{
		Utility,
		Ability,
		Item,
		Special,
	}

	#region Input Handling

	void HandleInput()
	{
		// Runs before the state check, so the time speed can be toggled even when it is not the
		// player's turn.
		HandleTimeSpeed ();

		if (m_state == State.Non) 
		{
			return;
		}

		if (m_state == State.SelectTarget) 
		{
			UpdateSelectTarget ();
		}
		else if (m_state == State.SelectAction) 
		{
			UpdateSelectAction ();
		}
	}

	void HandleTimeSpeed()
	{
		// Each press of the right trigger toggles the speed and records that fast-forward has been
		// used.
		if (FoMInput.GetButton (ButtonType.Trigger_Right, ButtonState.Down)) 
		{
			m_hasUsedFastForward = true;
			GameManager.BattleManager.ToggleTimeSpeed();
		}
	}

	/// <summary>
	/// Handles one frame of action selection.
	/// </summary>
	void UpdateSelectAction()
	{
		bool foundSubmenu = false;
		// A shoulder action takes priority. When one is taken, the slot buttons are skipped this
		// frame, but direction input is still read below because foundSubmenu stays false.
		if (!HandleShoulderTap ()) {
			if (m_currentSubmenu == SubMenuType.Utility) 
			{
				foundSubmenu = UpdateSelectUtility ();
			} 
			else if (m_currentSubmenu == SubMenuType.Ability) 
			{
				foundSubmenu = UpdateSelectAbility ();
			} 
			else if (m_currentSubmenu == SubMenuType.Item) 
			{
				foundSubmenu = UpdateSelectItem ();
			} 
			else if (m_currentSubmenu == SubMenuType.Special) 
			{
				foundSubmenu = UpdateSelectSpecial();
			}
		}

		// Page pips are only meaningful for the paged lists, so they are hidden in the Utility
		// submenu.
		if (m_currentSubmenu != SubMenuType.Ability &&
		    m_currentSubmenu != SubMenuType.Item &&
		    m_currentSubmenu != SubMenuType.Special) 
		{
			battleMenu.pagePips.gameObject.SetActive (false);
		}

		// Directions are ignored on a frame where a slot button was pressed.
		if (!foundSubmenu) 
		{
			if (FoMInput.GetButton (ButtonType.Up, ButtonState.Down) ||
				 FoMInput.GetButton (AxisType.Vertical, Direction.Positive, ButtonState.Down)) 
			{
				TrySetSubMenu (SubMenuType.Ability);
			} else if (FoMInput.GetButton (ButtonType.Right, ButtonState.Down) || 
			         	FoMInput.GetButton (AxisType.Horizontal, Direction.Positive, ButtonState.Down)) 
			{
				TrySetSubMenu (SubMenuType.Utility);
			} else if (FoMInput.GetButton (ButtonType.Down, ButtonState.Down) || 
			           FoMInput.GetButton (AxisType.Vertical, Direction.Negative, ButtonState.Down)) 
			{
				TrySetSubMenu (SubMenuType.Special);
			} else if (FoMInput.GetButton (ButtonType.Left, ButtonState.Down) || 
			           FoMInput.GetButton (AxisType.Horizontal, Direction.Negative, ButtonState.Down)) 
			{
				TrySetSubMenu (SubMenuType.Item);
			}
		}
    }
	
	/// <summary>
	/// Choosing the submenu already open advances it one page, wrapping, so repeated presses cycle
	/// through pages. Ability is refused in special mode and Special is refused outside it, and
	/// both refusals play the error sound. Item and Utility always open.
	/// </summary>
	public void TrySetSubMenu(SubMenuType submenu)
	{
		if (submenu == SubMenuType.Ability) 
		{
			if (CanSelectAbilities ()) 
			{
				if (m_currentSubmenu == SubMenuType.Ability) {
					UpdateAbilitiesPage (1);
				} else {
					SetSubMenu (submenu);
					UpdateAbilitiesPage (0);
				}
			} 
			else 
			{
				OnError ();
			}
		} 
		else if (submenu == SubMenuType.Special) 
		{
			if (IsInSpecialMode ()) 
			{
				if (m_currentSubmenu == SubMenuType.Special) {
					UpdateAbilitiesPage (1);
				} else {
					SetSubMenu (submenu);
					UpdateAbilitiesPage (0);
				}
			} 
			else 
			{
				OnError ();
			}
		} 
		else if (submenu == SubMenuType.Item) 
		{
			if (m_currentSubmenu == SubMenuType.Item) {
				UpdateItemsPage (1);
			} else {
				SetSubMenu (submenu);
				UpdateItemsPage (0);
			}
		} else 
		{
			SetSubMenu (submenu);
		}
	}

	/// <summary>
	/// Returns true for the first pressed button in m_actionButtons order and uses its position as
	/// the slot; for example, AltAction selects utility slot 2.
	/// </summary>
	bool UpdateSelectUtility () {
		for (int i = 0; i < m_actionButtons.Length; i++) 
		{
			if (FoMInput.GetButton (m_actionButtons [i], ButtonState.Down)) 
			{
				SelectUtilitySlot (i);
				return true;
			}
		}
		return false;
	}

	bool UpdateSelectSpecial()
	{
		// If the character is no longer in special mode, the menu falls back to Ability and no
		// slot is taken this frame.
		if (!IsInSpecialMode())
		{
			SetSubMenu(SubMenuType.Ability);
		}
		else
		{
			return UpdateSelectAbility();
		}

		return false;
	}

	bool CanSelectAbilities()
	{
		return !IsInSpecialMode();
	}

	bool CanSelectSpecialMode()
	{
		// Decides whether the left-shoulder action and its template are offered; it needs a
		// character that can use the Special utility action.
		return m_currentCharacter != null && CanUse (m_currentCharacter, AbilityManager.UtilityAction.Special);
	}

	bool IsInSpecialMode()
	{
		return m_currentCharacter != null && m_currentCharacter.gameCharacter.IsInSpecialMode;
	}

	/// <summary>
	/// Handles slot buttons in the Ability submenu, and in the Special submenu through
	/// UpdateSelectSpecial.
	/// </summary>
	bool UpdateSelectAbility () {
		// CanSelectAbilities is the negation of IsInSpecialMode, so this fires exactly when in
		// special mode and moves the menu to Special, which reads the same ability slots.
		if (!CanSelectAbilities() && IsInSpecialMode()) 
		{
			SetSubMenu(SubMenuType.Special);
		}

		for (int i = 0; i < m_actionButtons.Length; i++) 
		{
			if (FoMInput.GetButton (m_actionButtons [i], ButtonState.Down)) 
			{
				SelectAbilitySlot (i);
				return true;
			}
		}
		return false;
	}

	void UpdateItemsPage(int delta)
	{
		List<GameItem> items = GameManager.InventoryManager.MainInventory.Equipped;
		UpdatePage (items, delta, ref m_currentItemPage);
	}

	void UpdateAbilitiesPage(int delta)
	{
		List<AbilityInfoStat> ids = m_currentCharacter.gameCharacter.Stance.equippedAbilityInfos;
		UpdatePage (ids, delta, ref m_currentAbilityPage);
	}

	/// <summary>
	/// Counts pages as ceil(count / 4); 9 abilities give 3 pages. With one page or none, the pips
	/// are hidden and pageIndex is left unchanged. A nonzero delta wraps: page 2 plus 1 reaches 3,
	/// which is at least 3, so it becomes 0, and page 0 minus 1 becomes 2. The shortcut bar is
	/// redrawn only when the page changes.
	/// </summary>
	void UpdatePage(IList list, int delta, ref int pageIndex)
	{
		int pageCount = Mathf.CeilToInt (list.Count / (float)pageSize);
		if (pageCount <= 1) 
		{
			battleMenu.pagePips.gameObject.SetActive (false);
			return;
		}

		battleMenu.pagePips.gameObject.SetActive (true);
		battleMenu.pagePips.SetPageCount (pageCount);

		if (delta != 0) 
		{
			pageIndex = pageIndex + delta;
			if (pageIndex >= pageCount) {
				pageIndex = 0;
			} else if (pageIndex < 0) {
				pageIndex = pageCount - 1;
			}

			OnShortcutGUI();
		}

		battleMenu.pagePips.SetPage (pageIndex);
	}

	bool UpdateSelectItem () {
		for (int i = 0; i < m_actionButtons.Length; i++) 
		{
			if (FoMInput.GetButton (m_actionButtons [i], ButtonState.Down)) 
			{
				SelectItemSlot (i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Handles one frame of target selection. Target movement is read first, then confirmation. A
	/// shoulder-started selection is handled entirely by the matching confirm method.
	/// </summary>
	void UpdateSelectTarget () {
		SelectTargets ();
		if (m_rbActionSelected) 
		{
			ConfirmRBAction ();
			return;
		} 
		else if (m_lbActionSelected) 
		{
			ConfirmLBAction ();
			return;
		}

		// Confirmation needs the same button that made the selection. On ability page 1, AltAction
		// (i = 2) gives index 6, which must equal m_currentSelectedItem. Utilities are not paged,
		// so for them the page stays 0 and the index is the button position.
		for (int i = 0; i < m_actionButtons.Length; i++) {
			// This is ugly, but basically just figures out the page per submenu type
			int page = 0;
			if (m_currentSubmenu == SubMenuType.Ability ||
			    	m_currentSubmenu == SubMenuType.Special) 
			{
				page = m_currentAbilityPage;
			}
			if (m_currentSubmenu == SubMenuType.Item) 
			{
				page = m_currentItemPage;
			}
			int startIndexForPage = page * pageSize;
			int index = i + startIndexForPage;
			if (FoMInput.GetButton (m_actionButtons [i], ButtonState.Down)) { 
				if (index == m_currentSelectedItem) 
				{
					DoCurrentAction ();
					return;
				}
			}
		}

		// Recovers the selecting button; for example, 6 % 4 = 2 gives AltAction. Passing it means
		// that button does not count as a cancel.
		int currentButtonIndex = m_currentSelectedItem % pageSize;
		TryCancelTarget (m_actionButtons[currentButtonIndex]);
	}
	
	/// <summary>
	/// Any bumper or slot button other than the confirming one cancels: the card is hidden and
	/// SetState returns to SelectAction, which clears the selection. The default Right_Stick is
	/// none of the checked buttons, so with it every checked button cancels.
	/// </summary>
	bool TryCancelTarget(InputManager.ButtonType currentConfirmButton = InputManager.ButtonType.Right_Stick)
	{
		if ((FoMInput.GetButton (ButtonType.Bumper_Right, ButtonState.Down) &&
			currentConfirmButton != ButtonType.Bumper_Right) ||
		    (FoMInput.GetButton (ButtonType.Bumper_Left, ButtonState.Down) &&
		     currentConfirmButton != ButtonType.Bumper_Left)) 
		{
			ShowAbilityCard (false);
			SetState (State.SelectAction);
			return true;
		}

		for (int i = 0; i < m_actionButtons.Length; i++) 
		{
			if (FoMInput.GetButton (m_actionButtons [i], ButtonState.Down) && 
				currentConfirmButton != m_actionButtons[i]) 
			{
				ShowAbilityCard (false);
				SetState (State.SelectAction);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A second right-shoulder press executes. The special-mode check happens at confirm time, so
	/// the variant matches the current mode. Any other button then cancels through TryCancelTarget.
	/// </summary>
	void ConfirmRBAction()
	{
		if (FoMInput.GetButton (ButtonType.Bumper_Right, ButtonState.Down)) 
		{
			if (IsInSpecialMode())
			{
				ExecuteUtilityAction (m_rbActionInSpecialMode.Action);
			} else 
			{
				ExecuteUtilityAction (m_rbAction.Action);
			}
			m_rbActionSelected = false;
		}
		
		TryCancelTarget (ButtonType.Bumper_Right);
	}
	
	void ConfirmLBAction()
	{
		if (FoMInput.GetButton (ButtonType.Bumper_Left, ButtonState.Down))
		{
			ExecuteUtilityAction (m_lbAction.Action);
			m_lbActionSelected = false;
		}
		
		TryCancelTarget (ButtonType.Bumper_Left);
	}
	
	void DoCurrentAction () {
		
		switch (m_currentSubmenu) 
		{
			case SubMenuType.Utility:
				ExecuteUtilityAction();
				break;
			case SubMenuType.Ability:
			case SubMenuType.Special:
				ExecuteCurrentAbility();
				break;
			case SubMenuType.Item:
				ExecuteCurrentItem();
				break;
		}
	}
	
	/// <summary>
	/// Leaves the previous m_battleTargets in place when there is no target set, then redraws the
	/// cursors.
	/// </summary>
	void UpdateTargets () {

		if (m_targets != null) 
		{
			m_battleTargets = m_targets.GetTargets ();
		}
		
		UpdateTargetCursors ();
	}

	void UpdateTargetCursors () {
		battleMenu.UpdateTargetCursors(m_battleTargets);
	}
	
	void SelectTargets()
	{
		if (m_targets != null) 
		{
			// The update returns true only when the selection moved, so the redraw and move sound
			// happen once per change. currentAbility is null during utility targeting.
			if(m_targets.UpdateTargets(currentAbility))
			{
				UpdateTargets ();
				GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Selection_Move);
			}
		}
	}
	
	/// <summary>
	/// Starts a shoulder action and returns true only when target selection was entered.
	/// </summary>
	bool HandleShoulderTap()
	{
		// Left is checked first. If it is held but not allowed, the right-shoulder branch is not
		// tried on that frame.
		if (FoMInput.GetButton (ButtonType.Bumper_Left, ButtonState.Down)) 
		{
			if (m_lbAction.Action != AbilityManager.UtilityAction.Non && CanSelectSpecialMode()) 
			{
				m_selectedAction = m_lbAction.Action;
				m_lbActionSelected = true;
				EnterSelectTarget (SubMenuType.Utility);
				OnShortcutGUI();
				return true;
			}
		} 
		else if (FoMInput.GetButton (ButtonType.Bumper_Right, ButtonState.Down)) 
		{
			// In special mode the right-shoulder variant is always offered; outside it, the normal
			// action must be configured and usable.
			if (IsInSpecialMode()) 
			{
				m_selectedAction = m_rbActionInSpecialMode.Action;
				m_rbActionSelected = true;
				EnterSelectTarget (SubMenuType.Utility);
				OnShortcutGUI();
				return true;
			} 
			else if (m_rbAction.Action != AbilityManager.UtilityAction.Non && 
			         CanUse (m_currentCharacter, m_rbAction.Action)) 
			{
				m_selectedAction = m_rbAction.Action;
				m_rbActionSelected = true;
				EnterSelectTarget (SubMenuType.Utility);
				OnShortcutGUI();
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Adds the page offset to the button slot; for example, page 1 with button 3 gives index 7.
	/// The entry must be in range, non-null and usable. An unusable ability plays Selection_Error
	/// inside UpdateCurrentAbility, and OnError then also plays its sound.
	/// </summary>
	void SelectAbilitySlot(int index)
	{
		List<AbilityInfoStat> ids = m_currentCharacter.gameCharacter.Stance.equippedAbilityInfos;
		int startIndexForPage = m_currentAbilityPage * pageSize;
		index += startIndexForPage;
		if (index >= 0 && index < ids.Count && ids[index] != null && UpdateCurrentAbility (ids[index].ability)) {
			m_currentSelectedItem = index;
			GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Selection_Confirm);
			EnterSelectTarget (SubMenuType.Ability);
		} else 
		{
			OnError();
		}
	}
	
	/// <summary>
	/// The page and button are both non-negative, so only the upper bound needs checking. The
	/// item's id is looked up as a consumable by UpdateCurrentItem.
	/// </summary>
	void SelectItemSlot(int index)
	{
		int startIndexForPage = m_currentItemPage * pageSize;
		index += startIndexForPage;
		if (index < m_currentItems.Count && m_currentItems[index] != null && UpdateCurrentItem (m_currentItems[index].id)) {
			m_currentSelectedItem = index;
			GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Selection_Confirm);
			EnterSelectTarget (SubMenuType.Item);
		} else {
			OnError();
		}
	}
	
	/// <summary>
	/// An unusable utility is ignored without an error sound, unlike ability and item slots.
	/// </summary>
	void SelectUtilitySlot(int index)
	{
		BattleControlUtilityAction[] actionsForState = GetUtilityActions ();
		if (actionsForState[index].CanUse (m_currentCharacter)) {
			m_currentSelectedItem = index;
			m_selectedAction = actionsForState [index].Action;
			EnterSelectTarget(SubMenuType.Utility);
			OnShortcutGUI();
		}
	}
	
	#endregion //Input Handling

	/// <summary>
	/// Special mode swaps the whole utility set, so slot indices refer to whichever array is
	/// active.
	/// </summary>
	BattleControlUtilityAction[] GetUtilityActions()
	{
		return IsInSpecialMode () ? m_specialUtilityActions : m_utilities;
	}

	#region Nice Wrapper Methods
	
	void OnBattleEventGUIUpdate(BattleEvent battleEvent)
	{
		// Every battle event except Finished refreshes the party panel.
		if (battleEvent.mainEvent != BattleEvent.MainEvent.Finished) {
			OnPartyGUI ();
		}
	}
	
	void ExecuteUtilityAction () {
		ExecuteUtilityAction (m_selectedAction);
	}

	/// <summary>
	/// Maps the utility action to its queued battle action. The confirm sound plays after the
	/// switch, including for the unhandled default.
	/// </summary>
	void ExecuteUtilityAction(AbilityManager.UtilityAction action)
		{
		switch (action) 
		{
			case AbilityManager.UtilityAction.Flee:
				DoFleeAction();
				break;
			case AbilityManager.UtilityAction.Wait:
				DoWaitAction();
				break;
			case AbilityManager.UtilityAction.Swap:
				DoSwapAction();
				break;
			case AbilityManager.UtilityAction.Stance:
				DoStanceAction();
				break;
			case AbilityManager.UtilityAction.Special:
				ExecuteSpecialMode();
				break;
			case AbilityManager.UtilityAction.Exit_Special:
				DoExitSpecialAction();
				break;
			default:
				Debug.LogError ("Tried to execute utility action with unhandled action type: " + action);
				break;
		}
		GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Selection_Confirm);
	}

	void DoFleeAction()
	{
		// The flee type matches the one CanUse checks through CanPartyFlee.
		GameManager.BattleManager.turnManager.AddAction (new BattleActionFlee(m_currentCharacter, AbilityFlee.FleeType.Feign_Death));
		FinishTurn ();
	}
	
	void DoWaitAction()
	{
		GameManager.BattleManager.turnManager.AddAction (new BattleActionWait(m_currentCharacter));
		FinishTurn ();
	}
	
	/// <summary>
	/// Uses the first target as the swap partner. Each side that has an active special friendship
	/// gets an exit-special action queued first, so the turn manager receives the exits before the
	/// swap.
	/// </summary>
	void DoSwapAction()
	{
		if (m_currentCharacter.HasFriend() && m_currentCharacter.GetFriendship().IsSpecialActive()) 
		{
			GameManager.BattleManager.turnManager.AddAction(new BattleActionExitSpecialMode(m_currentCharacter, true));
		}

		if (m_battleTargets[0].HasFriend() && m_battleTargets[0].GetFriendship().IsSpecialActive()) {
			GameManager.BattleManager.turnManager.AddAction(new BattleActionExitSpecialMode(m_battleTargets[0], true));
		}

		GameManager.BattleManager.turnManager.AddAction (new BattleActionSwap(m_currentCharacter, m_battleTargets[0]));
		FinishTurn ();
	}
	
	void DoStanceAction()
	{
		// The turn manager builds the stance-change action; this method only queues it and ends
		// the turn.
		BattleAction baseAction = GameManager.BattleManager.turnManager.CreateChangeStanceAction(m_currentCharacter);
		GameManager.BattleManager.turnManager.AddAction (baseAction);
		FinishTurn ();
	}

	void DoExitSpecialAction()
	{
		GameManager.BattleManager.turnManager.AddAction (new BattleActionExitSpecialMode(m_currentCharacter, false));
		FinishTurn();
	}
	
	/// <summary>
	/// m_currentSelectedItem is the absolute list index that SelectItemSlot stored, so the page is
	/// already included.
	/// </summary>
	void ExecuteCurrentItem()
	{
		UseCurrentItem (m_currentItems [m_currentSelectedItem].id);
	}

	void ExecuteSpecialMode()
	{
		BattleAction baseAction = new BattleActionEnterSpecialMode(m_currentCharacter);
		GameManager.BattleManager.turnManager.AddAction (baseAction);
		FinishTurn ();
	}

	/// <summary>
	/// Without a current ability nothing is queued and the turn does not end.
	/// </summary>
	void ExecuteCurrentAbility()
	{
		if (currentAbility == null) {
			return;
		}
		
		BattleActionAbilityReady abilityAction = new BattleActionAbilityReady (m_currentCharacter, currentAbility, m_battleTargets);
		GameManager.BattleManager.turnManager.AddAction (abilityAction);
		GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Selection_Confirm);
		FinishTurn ();
	}

	/// <summary>
	/// Looks up the ability asset and keeps it only if the character can use it, redrawing the
	/// shortcuts so the selection shows.
	/// </summary>
	bool UpdateCurrentAbility(int abilityID) {
		BaseAbility ability = DatabaseLoader.Abilities.GetAsset (abilityID);
		if (m_currentCharacter.CanUse (ability)) {
			currentAbility = ability;
			OnShortcutGUI();
			return true;
		} else {
			GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Selection_Error);
			return false;
		}
	}

	/// <summary>
	/// Items that are not consumables come back null and are refused. The chosen item's ability
	/// becomes currentAbility for targeting and execution.
	/// </summary>
	bool UpdateCurrentItem(int itemID)
	{
		ConsumableItem consumableItem = DatabaseItems.GetItem(InventoryManager.ItemType.Consumable, itemID) as ConsumableItem;
		if (consumableItem != null && m_currentCharacter.CanUseItem(consumableItem)) {
			currentAbility = DatabaseLoader.Abilities.GetAsset(consumableItem.abilityID); 
			OnShortcutGUI();
			return true;
		} else {
			GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Selection_Error);
			return false;
		}
	}

	/// <summary>
	/// Consumes one unit before executing the ability. If the item cannot be used, nothing is
	/// queued and the turn continues.
	/// </summary>
	void UseCurrentItem(int itemID)
	{
		 if (GameManager.InventoryManager.CanUseItem(InventoryManager.ItemType.Consumable, itemID, 1)) 
		 {
		 	GameManager.InventoryManager.UseItem(InventoryManager.ItemType.Consumable, itemID, 1);
		 	ExecuteCurrentAbility();
		 }
	}

	#endregion
	
	#region Shortcut GUI
	
	/// <summary>
	/// Picks the shortcut data for the open submenu. Without a character, the default shortcut data
	/// is returned.
	/// </summary>
	Hashtable BattleGUIShortcutView()
	{
		if (m_currentCharacter != null) {
			switch (m_currentSubmenu) {
			case SubMenuType.Utility:
				return UtilityDataView();
			case SubMenuType.Item:
				return ItemDataView();
			case SubMenuType.Special:
			case SubMenuType.Ability:
				return AbilityDataView();
			}
		}
		
		return FoMViews.BattleGUIShortcutsData();
	}
	
	/// <summary>
	/// Builds the info card for the selected ability. The button icon comes from the first equipped
	/// entry with a matching ability id; for example, index 6 gives 6 % 4 = 2, the AltAction icon.
	/// </summary>
	Hashtable AbilityInfoCardView()
	{                                
		if (currentAbility == null) {
			return null;
		}

		int index = 0;
		List<AbilityInfoStat> ids = m_currentCharacter.gameCharacter.Stance.equippedAbilityInfos;
		for (index = 0; index < ids.Count; index++) {
			if (ids [index] != null && ids [index].ability == currentAbility.ID) {
				break;
			}
		}
		int buttonIndex = index % pageSize;
		InputManager.ButtonType buttonType = m_actionButtons[buttonIndex];

		BaseAbility ability = currentAbility;
		bool canUse = m_currentCharacter.CanUse (ability);
		bool showIcon = true;

		Hashtable abilityInfoCard = new Hashtable () {
			{GUIStrings.AbilityFrame, FoMViews.AbilityView(m_currentCharacter.gameCharacter, ability, canUse, showIcon)},
			{GUIStrings.Description, ability.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description)},
			{GUIStrings.ButtonIcon, buttonType},
		};
		
		return abilityInfoCard;
	}

	/// <summary>
	/// Builds the item card from the stored absolute index. The item shows as usable only if the
	/// character can use it and at least one unit is held.
	/// </summary>
	Hashtable ItemInfoCardView()
	{
		if (m_currentSelectedItem <= -1) {
			return null;
		}
		int index = m_currentSelectedItem;

		int buttonIndex = m_currentSelectedItem % pageSize;
		InputManager.ButtonType buttonType = m_actionButtons[buttonIndex];

		GameItem gameItem = m_currentItems [index];
		BaseItem item = gameItem.DatabaseItem;
		bool canUse = m_currentCharacter.CanUseItem(item as ConsumableItem) && gameItem.Quantity > 0;
		bool showIcon = true;

		Hashtable abilityInfoCard = new Hashtable () {
			{GUIStrings.AbilityFrame, FoMViews.ItemShortcutView(gameItem, canUse, showIcon)},
			{GUIStrings.Description, item.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description)},
			{GUIStrings.ButtonIcon, buttonType},
		};

		return abilityInfoCard;
	}
	
	/// <summary>
	/// Utility slots are not paged, so the stored index selects both the action and its button icon
	/// directly.
	/// </summary>
	Hashtable UtilityCardView()
	{
		if (m_currentSelectedItem <= -1) {
			return null;
		}

		BattleControlUtilityAction utility = GetUtilityActions() [m_currentSelectedItem];
		Hashtable utilityInfo = FoMViews.UtilityActionView (utility.LocInfo(m_currentCharacter),
		                                                         utility.Icon, true, false);
		Hashtable utilityCard = new Hashtable() {
			{GUIStrings.AbilityFrame, utilityInfo},
			{GUIStrings.Description, utility.LocInfo(m_currentCharacter, UtilityLocalizationData.BaseLocalization.Info.Text)},
			{GUIStrings.ButtonIcon, m_actionButtons[m_currentSelectedItem]},
		};
		return utilityCard;
	}

	Hashtable StanceInfoCardView(GameStance gameStance, InputManager.ButtonType buttonType)
	{
		DatabaseCharacterStance stanceInfo = gameStance.stanceInfo;
		Hashtable specialInfo = FoMViews.UtilityActionView(stanceInfo.GetLocalizationSelectionName(),
		                                                   stanceInfo.Icon, true, false);
		Hashtable utilityCard = new Hashtable() {
			{GUIStrings.AbilityFrame, specialInfo},
			{GUIStrings.Description, stanceInfo.GetLocalizationSelection(UtilityLocalizationData.BaseLocalization.Info.Description)},
			{GUIStrings.ButtonIcon, buttonType},
		};
		return utilityCard;
	}
	
	/// <summary>
	/// Slot keys are hashes of "Ability1" upward, matching the one-based slot number. Actions that
	/// CanShow rejects are not written, so the base data keeps whatever it holds for that key.
	/// </summary>
	Hashtable UtilityDataView()
	{
		Hashtable data = FoMViews.BattleGUIShortcutsData();
			
		LocalizationInfo utilitiesHeader = GameManager.TextManager.GetText (UtilityTextManager.UtilityType.BattleMenu_Utility);
		battleMenu.shortcutBar.OnUpdateGUI (GUIStrings.CurrentStanceName, utilitiesHeader);
		
		BattleControlUtilityAction[] actionsForState = GetUtilityActions ();
		for (int i = 0; i < actionsForState.Length; i++) {
			var utility = actionsForState [i];
			int abilityKey = ("Ability" + (i + 1)).GetHashCode ();
			if (CanShow(m_currentCharacter, utility.Action)) {
				data[abilityKey] = FoMViews.UtilityActionView (utility.Name(m_currentCharacter),
				                                               utility.Icon,
				                                               utility.CanUse (m_currentCharacter),
				                                               m_currentSelectedItem == i);
			}
		}
		
		return data;
	}
	
	/// <summary>
	/// Fills the four slots of the current ability page. count advances for every slot, empty ones
	/// included, so key numbers stay aligned with buttons. Page 1 covers indices 4 to 7 and writes
	/// keys Ability1 to Ability4.
	/// </summary>
	Hashtable AbilityDataView()
	{
		Hashtable data = FoMViews.BattleGUIShortcutsData();
		battleMenu.shortcutBar.OnUpdateGUI (GUIStrings.CurrentStanceName, 
		                                   m_currentCharacter.gameCharacter.Stance.stanceInfo.GetLocalizationSelectionName());
		
		List<AbilityInfoStat> ids = m_currentCharacter.gameCharacter.Stance.equippedAbilityInfos;
		int startIndexForPage = m_currentAbilityPage * pageSize;
		int endIndexForPage = startIndexForPage + pageSize;
		int count = 1;
		for (int i = startIndexForPage; i < endIndexForPage; i++) {
			if (i < ids.Count && ids[i] != null) {
				BaseAbility ability = DatabaseLoader.Abilities.GetAsset (ids[i].ability);
				bool canUse = m_currentCharacter.CanUse(ability);
				int abilityKey = ("Ability" + count).GetHashCode();
				data [abilityKey] = FoMViews.AbilityView(m_currentCharacter.gameCharacter, ability, canUse, false);
			}
			count += 1;
		}
		return data;
	}
	
	/// <summary>
	/// Same slot layout as the ability view. Entries with an empty id are skipped, and the
	/// selection highlight compares absolute indices.
	/// </summary>
	Hashtable ItemDataView()
	{
		Hashtable data = FoMViews.BattleGUIShortcutsData();
			
		LocalizationInfo itemsHeader = GameManager.TextManager.GetText (UtilityTextManager.UtilityType.BattleMenu_Items);
		battleMenu.shortcutBar.OnUpdateGUI (GUIStrings.CurrentStanceName, itemsHeader);
		
		List<GameItem> items = GameManager.InventoryManager.MainInventory.Equipped;
		int startIndexForPage = m_currentItemPage * pageSize;
		int endIndexForPage = startIndexForPage + pageSize;
		int count = 1;
		for (int i = startIndexForPage; i < endIndexForPage; i++) {
			if (i < items.Count && items[i] != null) {
				// This Id comparison is a bit ugly
				if (!FoMGUID.IsEmpty(items[i].id)) {
					ConsumableItem item = items[i].DatabaseItem as ConsumableItem;
					bool canUse = m_currentCharacter.CanUseItem (item) && items[i].Quantity > 0;
					bool showSelected = i == m_currentSelectedItem;
					int abilityKey = ("Ability" + count).GetHashCode ();
					data [abilityKey] = FoMViews.ItemShortcutView (items [i], canUse, showSelected);
				}
			}
			count += 1;
		}
		return data;
	}

	/// <summary>
	/// Entry 0 becomes the first character, entries 1 and on form the list, and the turn manager's
	/// previous character is added. The queue must hold at least one entry.
	/// </summary>
	Hashtable BattleGUITurnQueueView()
	{
		TurnQueue turnQueue = GameManager.BattleManager.turnManager.visualQueue;
		Hashtable data = new Hashtable();
		List<Hashtable> sequence = new List<Hashtable>();

		for (int displayedCharacter = 1; displayedCharacter < turnQueue.Count; displayedCharacter++)
		{
			TurnQueue.TurnQueueEntry entry = turnQueue[displayedCharacter];
			BattleCharacter character = entry.m_character;
			sequence.Add(TurnSequenceCharacterView(character));
		}

		BattleCharacter nextCharacter = turnQueue[0].m_character;
		BattleCharacter previousCharacter = GameManager.BattleManager.turnManager.previousCharacter;
		data[GUIStrings.PreviousCharacter] = TurnSequenceCharacterView (previousCharacter);
		data [GUIStrings.FirstCharacter] = TurnSequenceCharacterView(nextCharacter);
		data [GUIStrings.TurnSequenceList] = sequence;

		return data;
	}

	/// <summary>
	/// Previews how the turn order would change if the selection were confirmed. The delay is the
	/// selected utility's cost or the ability's time cost. The queue is computed with that delay
	/// and with a normal-cost entry, and the preview is used only if the two differ. The returned
	/// list drops the last preview entry. Without a selection, it returns null.
	/// </summary>
	List<Hashtable> BattleGUIPreviewTurnQueueView()
	{
		if ((m_currentSubmenu == SubMenuType.Utility && m_selectedAction != AbilityManager.UtilityAction.Non) ||
			    currentAbility) 
		{
			TurnQueueManager.TurnQueueCharacterDelay newEntry = new TurnQueueManager.TurnQueueCharacterDelay ();
			newEntry.m_character = m_currentCharacter;
			if (m_currentSubmenu == SubMenuType.Utility && m_selectedAction != AbilityManager.UtilityAction.Non) {
				newEntry.m_delay = GlobalSettings.Instance.battle.m_actionSettings.GetCostType(m_selectedAction);
			} else if (currentAbility) {
				newEntry.m_delay = currentAbility.m_timeCost;
			}

			TurnQueue previewQueue = GameManager.BattleManager.turnManager.m_turnQueueManager.ComputeTurnQueue(true, newEntry);
			TurnQueueManager.TurnQueueCharacterDelay normalEntry = new TurnQueueManager.TurnQueueCharacterDelay (m_currentCharacter, BattleAction.ActionCost.Normal);
			TurnQueue normalQueue = GameManager.BattleManager.turnManager.m_turnQueueManager.ComputeTurnQueue(true, normalEntry);
			if (previewQueue != normalQueue) {
				List<Hashtable> characters = new List<Hashtable>();
				for (int displayedCharacter = 0; displayedCharacter < (previewQueue.Count - 1); displayedCharacter++) {
					characters.Add(TurnSequenceCharacterView(previewQueue[displayedCharacter].m_character));
				}
				return characters;
			}
		}

		return null;
	}

	/// <summary>
	/// A null character yields hidden text and a null icon, which draws an empty queue slot.
	/// </summary>
	public static Hashtable TurnSequenceCharacterView(BattleCharacter character)
	{
		if(character != null)
		{
			return new Hashtable() {
				{GUIStrings.Text, new ViewData(ViewData.Action.SetActive, !string.IsNullOrEmpty (character.Namesuffix), 
				                               character.Namesuffix)},
				{GUIStrings.Icon, character.gameCharacter.TurnQueueIcon},
			};
		} else
		{
			return new Hashtable() {
				{GUIStrings.Text, new ViewData(ViewData.Action.SetActive, false)},
				{GUIStrings.Icon, null},
			};
		}
	}

	#endregion
	
	#region GUI Updating Logic

	/// <summary>
	/// Refreshes the ability frames, then the two shoulder-action templates when a character is
	/// set.
	/// </summary>
	void OnShortcutGUI () {
		GUITemplate abilityList = battleMenu.shortcutBar.GetBindingTarget(GUIStrings.AbilityFrames) as GUITemplate;
		
		abilityList.OnUpdateGUI(BattleGUIShortcutView());

		if(m_currentCharacter != null)
		{
			GUITemplate rbTemplate = battleMenu.m_rbActionTemplate;
			if (rbTemplate != null)
			{
				rbTemplate.gameObject.SetActive(true);
				// In special mode the right-shoulder template shows the previous stance's icon and
				// the special variant. Outside it, it shows the other stance, or is hidden when
				// there is none.
				if (IsInSpecialMode()) 
				{
					rbTemplate.OnUpdateGUI(GUIStrings.OtherStanceIcon, 
						m_currentCharacter.gameCharacter.stances.GetPreviousStance().stanceInfo.Icon);
					rbTemplate.OnUpdateGUI(FoMViews.UtilityActionView(
						m_rbActionInSpecialMode.Name(m_currentCharacter), 
						m_rbActionInSpecialMode.Icon,
						true,
						m_rbActionSelected));
				}
				else
				{
					GameStance otherStance = m_currentCharacter.gameCharacter.OtherStance;
					if (otherStance != null)
					{
						rbTemplate.OnUpdateGUI(GUIStrings.OtherStanceIcon, otherStance.stanceInfo.Icon);
						rbTemplate.OnUpdateGUI(FoMViews.UtilityActionView(
							m_rbAction.Name(m_currentCharacter), 
							m_rbAction.Icon,
							true,
							m_rbActionSelected));
					} 
					else 
					{
						rbTemplate.gameObject.SetActive(false);
					}
				}
			}

			GUITemplate lbTemplate = battleMenu.m_lbActionTemplate;
			// The left-shoulder template shows stance index 2. If that stance is null, the
			// template stays active with whatever it showed before.
			if (CanSelectSpecialMode ()) {
				lbTemplate.gameObject.SetActive (true);
				GameStance otherStance = m_currentCharacter.gameCharacter.stances.GetStanceByIndex(2);
				if (otherStance != null)
				{
					Hashtable hashtable = FoMViews.UtilityActionView(
						otherStance.stanceInfo.GetLocalizationSelectionName(), 
						otherStance.stanceInfo.Icon,
						true,
						m_lbActionSelected);
					lbTemplate.OnUpdateGUI(hashtable);
				} 
			}
			else 
			{
				lbTemplate.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Only redraws while the card is active. Shoulder selections take priority over the submenu. A
	/// right-shoulder card shows the current stance in special mode and the other stance otherwise.
	/// </summary>
	void OnAbilityCardGUI () {
		if (battleMenu.abilityInfoCard.gameObject.activeSelf) {
			Hashtable data = null;
			if (m_rbActionSelected) 
			{
				GameStance targetStance;
				if (IsInSpecialMode())
				{
					targetStance = m_currentCharacter.gameCharacter.Stance;
				} else 
				{
					targetStance = m_currentCharacter.gameCharacter.OtherStance;
				}
				data = StanceInfoCardView(targetStance, ButtonType.Bumper_Right);
			}
			else if (m_lbActionSelected) 
			{
				GameStance gameStance = m_currentCharacter.gameCharacter.GetStanceByIndex(2);
				data = StanceInfoCardView(gameStance, ButtonType.Bumper_Left);
			} 
			else if (m_currentSubmenu == SubMenuType.Ability || 
			         	m_currentSubmenu == SubMenuType.Special) 
			{
				data = AbilityInfoCardView();
			}
			else if (m_currentSubmenu == SubMenuType.Item) 
			{
				data = ItemInfoCardView();
			}
			else if (m_currentSubmenu == SubMenuType.Utility) 
			{
				data = UtilityCardView();
			}
			
			battleMenu.abilityInfoCard.OnUpdateGUI(data);
		}
    }

	#endregion
	
	#region Battle GUI Events
	
	void ReadyForTurn(BattleCharacter character) {
		// The turn GUI is not updated on the first turn or for inactive characters; the
		// fast-forward check runs in every case.
		if (character.IsActive && !GameManager.BattleManager.turnManager.IsFirstTurn) 
		{
			battleMenu.UpdateTurnGUI();
		}
		
		UpdateFastButton();
	}
	
	/// <summary>
	/// Offers the fast-forward button only on the exact turn number set in the settings, and only
	/// if fast-forward was not used this battle.
	/// </summary>
	void UpdateFastButton()
	{
		if (!m_hasUsedFastForward && 
		    GameManager.BattleManager.turnManager.TurnNumber == DatabaseLoader.GlobalSettings.battle.m_showFastButtonAfterTurns)
		{
			battleMenu.ShowFastForwardButton();
		}
	}

	void OnTurnGUI () {}
	
	#endregion
	
	#region Party GUI Events
	
	public void InitPartyGUI()
	{
		GameManager.GUIManager.m_guiCallManager.DoInitPartyGUI();
	}
	
	void OnPartyGUI()
	{
		GameManager.GUIManager.m_guiCallManager.DoUpdatePartyGUI();
	}
	
	/// <summary>
	/// Refreshes the party panel, creates status GUIs for all enemies, and creates them for players
	/// only in the four back slots. Each group is then ordered by camera distance.
	/// </summary>
	public void DoInitPartyGUI()
	{
		//Setup other characters
		DoUpdatePartyGUI ();
		List<BattleCharacter> enemies = GameManager.BattleManager.characterManager.enemies;
		for (int i = 0; i < enemies.Count; i++) {
			enemies[i].InitStatusGUI();
		}
		SortByDistance (enemies);
		

		//Init status of hidden characters, so that the transform is created so that they can animate onto screen
		List<BattleCharacter> players = GameManager.BattleManager.characterManager.players;
		for (int i = 0; i < players.Count; i++) {
			switch (players[i].currentSlot.slot) {
			case SlotManager.Slots.Back_Far_Left:
			case SlotManager.Slots.Back_Left:
			case SlotManager.Slots.Back_Far_Right:
			case SlotManager.Slots.Back_Right:
				players[i].InitStatusGUI();
				break;
			}
		}
		SortByDistance (players);
	}

	/// <summary>
	/// Sorts a copy so the manager's list keeps its order, then gives each character its sorted
	/// position as a sibling index, with the farthest getting 0.
	/// </summary>
	void SortByDistance(List<BattleCharacter> list)
	{
		List<BattleCharacter> sorted = new List<BattleCharacter> ();
		for (int i = 0; i < list.Count; i++) 
		{
			sorted.Add (list [i]);
		}
		
		sorted.Sort (CompareDistance);

		for (int i = 0; i < sorted.Count; i++) 
		{
			sorted [i].SetStatusGUISiblingIndex (i);
		}
	}

	/// <summary>
	/// The comparison is reversed to sort by descending distance: x at 10 and y at 4 give
	/// 4.CompareTo(10) = -1, so x comes first. The camera is read on every comparison.
	/// </summary>
	int CompareDistance(BattleCharacter x, BattleCharacter y)
	{
		Camera currentCamera = GameManager.CameraManager.CurrentCamera.Camera;
		Vector3 cameraPosition = currentCamera.transform.position;
		float firstDistance = Vector3.Distance (x.GetSlotPosition (), cameraPosition);
		float secondDistance = Vector3.Distance (y.GetSlotPosition (), cameraPosition);

		return secondDistance.CompareTo (firstDistance);
	}
	
	public GUITemplate SpawnStatusGUI()
	{
		return battleMenu.GetHealthBar ();
	}
	
	public void DoUpdatePartyGUI () {
		//Init Current player
		battleTemplate.OnUpdateGUI(GUIStrings.PlayerPartyTemplate,  FoMViews.BattleGUIPartyView(GameManager.PartyManager.GetOrderedMainParty(), 
		                                                      m_currentCharacter));
		
		List<BattleCharacter> others = GameManager.BattleManager.characterManager.enemies;
		for (int i = 0; i < others.Count; i++) {
			others[i].UpdateStatusGUI();
		}
	}
	
	#endregion
	
	#region Error Audio
	void OnError()
	{
		// Refusals reuse the menu-closed sound.
		GameManager.GUIManager.guiAudio.PlayAudio (GUIAudio.AudioType.Menu_Closed);
	}
	
	#endregion
	
	/// <summary>
	/// Applies 9999 normal health damage to every current target.
	/// </summary>
	public void DebugKillCurrentTargets()
	{
		for (int i = 0; i < m_battleTargets.Length; i++) {
			BattleCharacter target = m_battleTargets[i];
			AbilityResult reaction = new AbilityResult();
			reaction.value = -9999;
			reaction.type = AbilityResult.HitType.Normal;
			reaction.mode = AbilityResult.Mode.Damage;
			reaction.statTarget = Stats.Main.Health;
			reaction.hitCharacter = target.gameCharacter;
			target.ApplyResult (reaction);
		}
	}

	/// <summary>
	/// Damage is ceil(PercentHealth * (1 - flicker setting) * max health) + 1. With PercentHealth
	/// 0.8, a flicker setting of 0.25 and max health 100, that is ceil(60) + 1 = 61.
	/// </summary>
	public void DebugWeakenCurrentTargets()
	{
		for (int i = 0; i < m_battleTargets.Length; i++) 
		{
			BattleCharacter target = m_battleTargets[i];
			float hpPercentToHit = 1f - GlobalSettings.Instance.battle.m_hpFlickerPercent;
			int damageAmount = Mathf.CeilToInt(target.PercentHealth * hpPercentToHit * target.GetMaxHealth()) + 1;
			AbilityResult reaction = new AbilityResult();
			reaction.value = -damageAmount;
			reaction.type = AbilityResult.HitType.Normal;
			reaction.mode = AbilityResult.Mode.Damage;
			reaction.statTarget = Stats.Main.Health;
			reaction.hitCharacter = target.gameCharacter;
			target.ApplyResult (reaction);
		}
	}

	/// <summary>
	/// Decides whether a utility slot is drawn at all, while CanUse decides whether it is enabled.
	/// Swap and Stance use separate show checks. Non and unlisted actions return false.
	/// </summary>
	public static bool CanShow(BattleCharacter source, AbilityManager.UtilityAction utilityAction)
	{
		if (utilityAction == AbilityManager.UtilityAction.Non) 
		{
			return false;
		}

		switch(utilityAction)
		{
			case AbilityManager.UtilityAction.Flee:
				return true;
			case AbilityManager.UtilityAction.Wait:
				return true;
			case AbilityManager.UtilityAction.Swap:
				return GameManager.BattleManager.characterManager.CanShowSwap ();
			case AbilityManager.UtilityAction.Stance:
				return source.gameCharacter.CanShowChangeStance;
			case AbilityManager.UtilityAction.Special:
				return source.CanEnterSpecialStance();
			case AbilityManager.UtilityAction.Exit_Special:
				return source.CanExitSpecialStance();
		}

		return false;
	}

	/// <summary>
	/// A null source returns false for every action. Unlike CanShow, Swap and Stance check real
	/// availability here.
	/// </summary>
	public static bool CanUse(BattleCharacter source, AbilityManager.UtilityAction utilityAction)
	{
		if (source != null) 
		{
			switch(utilityAction)
			{
				case AbilityManager.UtilityAction.Flee:
					return GameManager.BattleManager.characterManager.CanPartyFlee(AbilityFlee.FleeType.Feign_Death);
				case AbilityManager.UtilityAction.Wait:
					return true;
				case AbilityManager.UtilityAction.Swap:
					return GameManager.BattleManager.characterManager.CanSwap(source);
				case AbilityManager.UtilityAction.Stance:
					return source.gameCharacter.CanChangeStance;
				case AbilityManager.UtilityAction.Special:
					return source.CanEnterSpecialStance();
				case AbilityManager.UtilityAction.Exit_Special:
					return source.CanExitSpecialStance();
			}
		}

		return false;
	}

	/// <summary>
	/// Inspector-configured entry for one utility or shoulder slot: its icon, action and
	/// localization.
	/// </summary>
	[System.Serializable]
	class BattleControlUtilityAction
	{
		public LocalizationSelection Localization { get { return m_localization; } }
		[SerializeField]
		Sprite m_icon;
		[SerializeField]
		AbilityManager.UtilityAction m_action;
		[SerializeField]
		LocalizationSelection m_localization = new LocalizationSelection();

		/// <summary>
		/// Stance names the other stance when it can be shown. Otherwise, and for unlisted actions,
		/// the result is an empty LocalizationInfo. The Stance case reads source, so it needs a
		/// character.
		/// </summary>
		public LocalizationInfo Name(BattleCharacter source = null)
		{
			switch(m_action)
			{
				case AbilityManager.UtilityAction.Flee:
					return new LocalizationInfo(UtilityTextManager.UtilityType.BattleAction_Flee_Party);
				case AbilityManager.UtilityAction.Wait:
					return new LocalizationInfo(UtilityTextManager.UtilityType.BattleAction_Wait);
				case AbilityManager.UtilityAction.Stance:
					int otherStanceIndex = BattleCharacter.GetOtherStance (source.gameCharacter.BattleStance);
					if (source.gameCharacter.stances.CanShowStance (otherStanceIndex))
					{
						GameStance otherStance = source.gameCharacter.stances.GetStanceByIndex (otherStanceIndex);
						return new LocalizationInfo(UtilityTextManager.UtilityType.BattleAction_Switch_Stance,
						                            new object[] { otherStance.stanceInfo });
					}
					break;
				case AbilityManager.UtilityAction.Swap:
					return new LocalizationInfo(UtilityTextManager.UtilityType.BattleAction_Swap_Character);
				case AbilityManager.UtilityAction.Exit_Special:
					return new LocalizationInfo(UtilityTextManager.UtilityType.BattleAction_Exit_Special);
				case AbilityManager.UtilityAction.Special:
					return new LocalizationInfo(UtilityTextManager.UtilityType.BattleAction_Enter_Special);
			}
			
			return new LocalizationInfo();
		}

		/// <summary>
		/// Whenever a source is given and its other stance can be shown, that stance is added as a
		/// format argument, whatever the action is.
		/// </summary>
		public LocalizationInfo LocInfo(BattleCharacter source = null, 
			UtilityLocalizationData.BaseLocalization.Info info = UtilityLocalizationData.BaseLocalization.Info.Name)
		{
			if (source != null) {
				int otherStanceIndex = BattleCharacter.GetOtherStance (source.gameCharacter.BattleStance);
				if (source.gameCharacter.stances.CanShowStance (otherStanceIndex)) {
					GameStance otherStance = source.gameCharacter.stances.GetStanceByIndex (otherStanceIndex);
					return new LocalizationInfo(m_localization.UtilityType, m_localization.ID, info, 
						new object[] { otherStance.stanceInfo });
				}
			}
			return new LocalizationInfo(m_localization.UtilityType, m_localization.ID, info);
		}

		public bool CanUse(BattleCharacter source)
		{
			return BattleControls.CanUse (source, m_action);			
		}

		public Sprite Icon { get { return m_icon; } }

		public AbilityManager.UtilityAction Action { get { return m_action; } }
	}
}
