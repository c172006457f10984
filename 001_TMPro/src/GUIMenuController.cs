using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// 
/// -this component is used as a manager / controller for a GUI menu, connecting a list of arbitrary buttons and menu items
/// to be controlled with a predefined input mode. The component has features to turn any list of button transform references
/// into a structured menu that can be activated and controlled with just this component.
/// -the component also supports submenus and switching back and forth from main menu to submenus during gameplay.
/// 
/// Note : This component is used by any menus where the player's main intent is to navigate a menu to perform an action.
/// </summary>
public class GUIMenuController : MonoBehaviour
{
    public bool handleInput;
    public MenuAction nextAction = MenuAction.Next;
    public MenuAction previousAction = MenuAction.Previous;
    public bool ignoreButtonPresses;
    public float basicTweenTime;

    //Each menu has a list of buttons
    public List<RectTransform> buttons;

    protected List<GUIMenuOption> currentOptionList;

    //Receives the menu's selection and button messages
    [Header("Optional Settings")]
    public Transform eventReceiver;

    //an optional submenu associated with this menu.
    public GUIMenuController subMenu;
    //Every menu has a parent menu
    [HideInInspector]
    public GUIMenuController parentMenu;

    //Optional menu cursor, i.e. the little arrow that appears by the current selected button.
    public RectTransform menuCursor;
    public RectTransform instructions;

    public bool gridMenu;
    public Vector2 gridSize;

    public bool useInactiveButtons;

    /// <summary>
    /// Currently selected button index.
    /// </summary>
    protected int currentMenuIndex = 0;
    protected int m_previousMenuIndex = -1;
    protected ToggleGroup toggleGroup;
    protected GUIMenuScroller scroller;

    protected List<RectTransform> currentButtonList = new List<RectTransform>();
    protected RectTransform currentCursorFocus;

    [SerializeField]
    private bool m_initOnStartup = true;
    private bool m_hasInit = false;

    private Transform m_parentCanvas;
    protected bool isFocused;
    public bool IsFocused { get { return isFocused; } }

    [SerializeField]
    private bool m_cursorManuallyActivated;
    private bool m_cursorTurnedOn;
    /// <summary>
    /// The cursor may be shown when it was never switched off by hand, or when it was switched back
    /// on after that.
    /// </summary>
    private bool CanTurnCursorOn { get { return (!m_cursorManuallyActivated || m_cursorTurnedOn); } }

    public void SetCursorOn()
    {
        menuCursor.gameObject.SetActive(true);
        m_cursorTurnedOn = true;
    }

    /// <summary>
    /// Once called, the cursor stays managed by hand: focus and selection changes only show it
    /// again after SetCursorOn.
    /// </summary>
    public void SetCursorOff()
    {
        menuCursor.gameObject.SetActive(false);
        m_cursorTurnedOn = false;
        m_cursorManuallyActivated = true;
    }

    protected bool renderButtons = true;

    /// <summary>
    /// The current active menu button
    /// </summary>
    public RectTransform CurrentButton
    {
        get
        {
            // A negative index, which UpdateMenu leaves after the list empties (Count - 1 = -1),
            // yields null here.
            if (currentButtonList.Count > 0 && currentMenuIndex >= 0)
            {
                return currentButtonList[currentMenuIndex];
            }

            return null;
        }
    }

    public List<RectTransform> CurrentButtonList { get { return currentButtonList; } set { currentButtonList = value; } }

    public int CurrentIndex
    {
        get { return currentMenuIndex; }
        set { ChooseCurrentMenuIndex(value); }
    }

    public int PreviousIndex
    {
        get { return m_previousMenuIndex; }
    }

    /// <summary>
    /// Unity awake callback.
    /// </summary>
    private void Awake()
    {
        var canvas = this.GetComponentInParent<Canvas>();
        if (canvas)
        {
            m_parentCanvas = canvas.transform;
        }

        toggleGroup = this.GetComponent<ToggleGroup>();
        scroller = this.GetComponent<GUIMenuScroller>();
    }

    /// <summary>
    /// Unity start callback.
    /// </summary>
    private void Start()
    {
        // Skipped when Init already ran, so an Init called before Start does not push a second
        // input handler.
        if (m_initOnStartup && !m_hasInit)
        {
            Init();
        }
    }

    public void Init()
    {
        m_hasInit = true;
        UpdateMenu();
        if (handleInput)
        {
            GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);
            OnFocus();
        }
    }

    public void Close()
    {
        // Clearing the flag lets a later Start or Init run again; menus that init by hand keep it
        // set.
        if (m_initOnStartup)
        {
            m_hasInit = false;
        }

        if (handleInput)
        {
            GameManager.InputManager.PopHandler(HandleInput);
        }
    }

    /// <summary>
    /// Pops the input handler so the input manager does not keep calling into a destroyed menu.
    /// </summary>
    private void OnDestroy()
    {
        Close();
    }

    public virtual void OnFocus()
    {
        // Reset so the next UpdateMenu always reselects the current index, even if it did not
        // change.
        m_previousMenuIndex = -1;
        isFocused = true;
        UpdateToggle(true);

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if (menuCursor != null && CanTurnCursorOn)
        {
            menuCursor.gameObject.SetActive(true);
        }

        if (instructions != null)
        {
            instructions.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called when no longer focused on.
    /// </summary>
    public virtual void OnFocusEnd()
    {
        isFocused = false;
        UpdateToggle(false);
        if (menuCursor != null)
        {
            menuCursor.gameObject.SetActive(false);
        }
        if (instructions != null)
        {
            instructions.gameObject.SetActive(false);
        }
    }

    public virtual void OnSubMenuActivated()
    {
        if (instructions != null)
        {
            instructions.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles input for this menu.
    /// </summary>
    private void HandleInput()
    {
        //Go back if no input manager data
        if ((!this.enabled) || (!gameObject.activeSelf) || (!IsFocused) || (!gameObject.activeInHierarchy))
        {
            return;
        }

        //Get the current axis state and translate it to a menu action
        var menuAction = GUIManager.GetMenuAction();
        HandleMenuAction(menuAction);

        if(CurrentButton != null)
        {
        }
        else if (menuCursor != null)
        {
            menuCursor.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Updates the GUI menu state, updating the lightstate, clearing the menu and refreshing it.
    /// </summary>
    public void UpdateMenu(bool resetIndex = true)
    {
        if (resetIndex)
        {
            currentMenuIndex = 0;
        }
        if (subMenu != null)
            subMenu.parentMenu = this;

        // Drops a stale parent link when that parent now points at a different submenu.
        if (parentMenu != null && parentMenu.subMenu != this)
        {
            parentMenu = null;
        }

        //Gather button list
        if(renderButtons)
        {
            RefreshButtonList();
        }

        // Clamps after a refresh that shrank the list; an empty list leaves the index at -1.
        if (currentMenuIndex >= currentButtonList.Count)
        {
            currentMenuIndex = currentButtonList.Count - 1;
        }

        if (scroller != null)
        {
            if (currentButtonList.Count <= scroller.maxVisibleItems)
            {
                scroller.scroll.verticalScrollbar.gameObject.SetActive(false);
            }
            else
            {
                scroller.scroll.verticalScrollbar.gameObject.SetActive(true);
            }
        }

        if (CurrentButton != null)
        {
        }
        else if (menuCursor != null)
        {
            menuCursor.gameObject.SetActive(false);
        }

        UpdateToggle(isFocused);

        // resetIndex forces a selection so OnElementSelected and the cursor move run even at index
        // 0.
        if (currentMenuIndex != m_previousMenuIndex || resetIndex)
        {
            ChooseCurrentMenuIndex(CurrentIndex);
        }
    }

    /// <summary>
    /// Compares the current button list with valid list of buttons to see if there's a change.
    /// </summary>
    /// <returns></returns>
    public bool ShouldRefreshButtons()
    {
        // Only the count is compared, so swapping one valid button for another is not detected.
        var validButtons = GetValidButtons();
        return (validButtons.Count != currentButtonList.Count);
    }

    /// <summary>
    /// Clears the button list and fills it again with the valid buttons, connecting their toggles
    /// </summary>
    private void RefreshButtonList()
    {
        currentButtonList.Clear();
        var validButtons = GetValidButtons();

        for (int i = 0; i < validButtons.Count; i++)
        {
            ConnectToggle(validButtons[i]);
            currentButtonList.Add(validButtons[i]);
        }
    }

    /// <summary>
    /// Returns the buttons that are valid within the menu to be turned on
    /// </summary>
    /// <returns></returns>
    private List<RectTransform> GetValidButtons()
    {
        var newList = new List<RectTransform>();
        for (int i = 0; i < buttons.Count; i++)
        {
            var currentButton = buttons[i];
            if (currentButton == null)
            {
                continue;
            }
            var templateList = currentButton.GetComponent<GUITemplateList>();
            if (templateList != null)
            {
                // The template list itself is switched on so its items can count as active in the
                // hierarchy.
                templateList.gameObject.SetActive(true);
                var templates = templateList.ItemTemplates;
                for (int j = 0; j < templates.Count; j++)
                {
                    var template = templates[j];
                    if ((template.gameObject.activeInHierarchy && template.gameObject.activeSelf) || useInactiveButtons)
                    {
                        newList.Add(template.GetComponent<RectTransform>());
                    }
                }
            }
            else if ((currentButton.gameObject.activeInHierarchy && currentButton.gameObject.activeSelf) || useInactiveButtons)
            {
                newList.Add(currentButton);
            }
        }

        return newList;
    }

    /// <summary>
    /// Handles selecting the next button
    /// </summary>
    public virtual void Next()
    {
        int next = currentMenuIndex;

        // In a grid, the last column does not wrap; with gridSize.x = 3, index 5 (5 % 3 == 2)
        // stays put.
        if (gridMenu && next % gridSize.x == gridSize.x - 1)
            return;

        int origNext = next;
        next++;
        if (next >= currentButtonList.Count)
        {
            next = 0;
        }

        // The check reads CurrentButton, not the candidate at next, so the loop tests the button
        // still selected.
        while (next < currentButtonList.Count && (!CurrentButton.gameObject.activeSelf && !useInactiveButtons))
        {
            next++;
            if (next >= currentButtonList.Count)
            {
                next = origNext;
                break;
            }
        }

        ChooseCurrentMenuIndex(next);
    }

    public virtual void Previous()
    {
        int next = currentMenuIndex;

        // True when the index sits in the first column, e.g. 6 with width 3, since 6 / 3 == 2 and
        // 6f / 3 == 2.
        if (gridMenu && (next / (int)gridSize.x) == (float)next / gridSize.x)
            return;

        int origNext = next;
        next--;
        if (next < 0)
        {
            next = currentButtonList.Count - 1;
        }

        while (next > 0 && (!IsCurrentButtonActive() && !useInactiveButtons))
        {
            next--;
            if (next < 0)
            {
                next = origNext;
                break;
            }
        }

        ChooseCurrentMenuIndex(next);
    }

    private bool IsCurrentButtonActive()
    {
        return (CurrentButton && CurrentButton.gameObject.activeSelf);
    }

    /// <summary>
    /// Moves a whole row; ChooseCurrentMenuIndex clamps steps past the first or last button.
    /// </summary>
    public virtual void Up() { if (gridMenu) ChooseCurrentMenuIndex(currentMenuIndex - (int)gridSize.x); }

    public virtual void Down() { if (gridMenu) ChooseCurrentMenuIndex(currentMenuIndex + (int)gridSize.x); }

    /// <summary>
    /// Selects the button at the given index, clamped to the button list, and notifies the event receiver
    /// </summary>
    /// <param name="index"></param>
    protected void ChooseCurrentMenuIndex(int index)
    {
        SetCurrentMenuIndex(index);
        // The selection message is only sent when an event receiver is set.
        if (eventReceiver != null)
            eventReceiver.SendMessage("OnElementSelected", currentMenuIndex, SendMessageOptions.DontRequireReceiver);

        MoveCursorToCurrent();
        UpdateToggle(true);
    }

    private bool SetCurrentMenuIndex(int index)
    {
        // Clamping keeps the index inside the list; m_previousMenuIndex only changes when the
        // index really moves.
        int newIndex = Mathf.Clamp(index, 0, currentButtonList.Count - 1);
        if (newIndex != currentMenuIndex)
        {
            m_previousMenuIndex = currentMenuIndex;
            currentMenuIndex = newIndex;
            return true;
        }
        return false;
    }

    public void HandleMenuAction(MenuAction menuAction)
    {
        //Sliders on the current button take left and right input
        if (CurrentButton != null)
        {
            var slider = CurrentButton.GetComponentInChildren<Slider>();
            if (!gridMenu && slider != null)
            {
                // Whole-number sliders step by 1, others by 0.1; left and right are used up here
                // and go no further.
                var incVal = (slider.wholeNumbers) ? 1f : 0.1f;
                if (menuAction == MenuAction.Right)
                {
                    slider.value += incVal;
                    return;
                }
                else if (menuAction == MenuAction.Left)
                {
                    slider.value -= incVal;
                    return;
                }
            }
        }

        //Move the menu cursor to the new valid option
        if (menuAction == previousAction)
        {
            Previous();
        }
        else if (menuAction == nextAction)
        {
            Next();
        }

        //Handle new events
        if (!ignoreButtonPresses)
        {
            if (menuAction == MenuAction.Submit)
            {
                // The receiver gets the event before the button's own submit handler runs.
                MenuButtonEvent menuEvent = new MenuButtonEvent(transform, currentMenuIndex, CurrentButton);
                if (eventReceiver != null)
                    eventReceiver.SendMessage("OnButtonClicked", menuEvent, SendMessageOptions.DontRequireReceiver);
                //send the clicked event to trigger any button functions
                if (CurrentButton != null)
                {
                    ExecuteEvents.Execute(CurrentButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                }
            }
            else if (menuAction == MenuAction.AltAction)
            {
                MenuButtonEvent menuEvent = new MenuButtonEvent(transform, currentMenuIndex, CurrentButton);
                if (eventReceiver != null)
                    eventReceiver.SendMessage("OnAltClicked", menuEvent, SendMessageOptions.DontRequireReceiver);
            }
            else if (menuAction == MenuAction.Cancel)
            {
                MenuButtonEvent menuEvent = new MenuButtonEvent(transform, currentMenuIndex, CurrentButton);
                if (eventReceiver != null)
                    eventReceiver.SendMessage("OnCancelClicked", menuEvent, SendMessageOptions.DontRequireReceiver);
                if (CurrentButton != null)
                {
                    ExecuteEvents.Execute(CurrentButton.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
                }
            }
            else if (menuAction == MenuAction.Exit)
            {
                MenuButtonEvent menuEvent = new MenuButtonEvent(transform, currentMenuIndex, CurrentButton);
                if (eventReceiver != null)
                    eventReceiver.SendMessage("OnExitClicked", menuEvent, SendMessageOptions.DontRequireReceiver);
            }
        }

        //Grid menus also move between rows
        if (gridMenu)
        {
            if (menuAction == MenuAction.Previous)
            {
                Up();
            }
            else if (menuAction == MenuAction.Next)
            {
                Down();
            }
        }
    }

    /// <summary>
    /// Keeps the current index in step with a clicked button
    /// </summary>
    /// <param name="menuEvent"></param>
    private void OnButtonClicked(MenuButtonEvent menuEvent)
    {
        // Receives the OnButtonClicked message when the receiver is this object, and sets the
        // index without clamping or a cursor move.
        currentMenuIndex = menuEvent.buttonNumber;
    }

    /// <summary>
    /// Turns the toggle of the current button on or off
    /// </summary>
    /// <param name="enable"></param>
    private void UpdateToggle(bool enable)
    {
        
        if (CurrentButton != null)
        {
            var toggle = CurrentButton.GetComponentInChildren<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = enable;
            }
        }
    }

    private void ConnectToggle(RectTransform toggleRoot)
    {
        // Without a ToggleGroup on this object the buttons' toggles are left as they are.
        if (toggleGroup == null)
        {
            return;
        }

        var myToggle = toggleRoot.GetComponentInChildren<Toggle>();
        if (myToggle != null)
        {
            myToggle.group = toggleGroup;
            // Every toggle starts off; UpdateToggle later turns on the current one.
            myToggle.isOn = false;
        }
    }

    /// <summary>
    /// Moves the cursor to the current button in the menu list.
    /// </summary>
    public void MoveCursorToCurrent(bool doTween = true, bool doSound = true)
    {
        if (scroller != null)
        {
            // Scrolling comes before the cursor is placed so the target button is in view.
            scroller.CenterToItem(CurrentIndex);
        }

        if (CurrentButton == null)
        {
            if (menuCursor != null)
            {
                menuCursor.gameObject.SetActive(false);
            }
            return;
        }

        if (CurrentButton != currentCursorFocus)
        {
            if(doSound)
                GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Move);
        }

        if (menuCursor != null)
        {
            if (CanTurnCursorOn)
            {
                menuCursor.gameObject.SetActive(true);
            }

            var localPosition = GetMenuCursorWorldPosition(CurrentButton);
            if (localPosition != menuCursor.position)
            {
                // The tween is skipped when basicTweenTime is 0 or less, and the cursor jumps
                // straight there.
                if (doTween && basicTweenTime > 0f)
                {
                    iTween.MoveTo(menuCursor.gameObject, localPosition, basicTweenTime);
                }
                else
                {
                    menuCursor.position = localPosition;
                }
            }
        }

        currentCursorFocus = CurrentButton;
    }

    public Vector3 GetMenuCursorWorldPosition(RectTransform menuItem)
    {
        return GetMenuCursorWorldPosition(menuItem, m_parentCanvas);
    }

    /// <summary>
    /// Get the world postion of the local menu element.
    /// </summary>
    /// <returns></returns>
    public static Vector3 GetMenuCursorWorldPosition(RectTransform menuItem, Transform canvas)
    {
        if (menuItem == null)
        {
            return Vector3.zero;
        }

        Vector3 pos = menuItem.position;
        // Shifts to the button's left edge and vertical centre, scaled by the canvas; with width
        // 200, pivot 0.5 and scale 1, x moves by -100.
        pos.x += menuItem.sizeDelta.x * canvas.localScale.x * -menuItem.pivot.x;
        pos.y += menuItem.sizeDelta.y * canvas.localScale.y * (0.5f - menuItem.pivot.y);
        return pos;
    }

    /// <summary>
    /// Unity update call to keep the cursor at the current button.
    /// </summary>
    private void Update()
    {
        // Snaps the cursor to the button every frame, which overrides the tween from
        // MoveCursorToCurrent.
        if (menuCursor != null)
        {
            if (CanTurnCursorOn && isFocused && CurrentButton != null)
            {
                menuCursor.gameObject.SetActive(true);
            }

            var localPosition = GetMenuCursorWorldPosition(CurrentButton);
            if (localPosition != menuCursor.position)
            {
                menuCursor.position = localPosition;
            }
        }
    }

    public void ResetPrevious()
    {
        m_previousMenuIndex = -1;
    }

    public void OnPointerEnter(int index)
    {
        if (index >= 0 &&
            index < buttons.Count)
        {
            RectTransform button = buttons[index];
            // Maps an index in the serialized buttons to one in the current list; -1 if absent,
            // clamped to 0 below.
            int elementIndex = CurrentButtonList.IndexOf(button);
            OnPointerEnterElement(elementIndex);
        }
    }

    public void OnPointerEnterElement(int index)
    {
        // The upper bound is Count, not Count - 1; ChooseCurrentMenuIndex clamps it again.
        index = Mathf.Clamp(index, 0, CurrentButtonList.Count);
        ChooseCurrentMenuIndex(index);

        if (eventReceiver != null)
        {
            eventReceiver.SendMessage("OnPointerEnter", index, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnMouseClick(int index)
    {
        HandleMenuAction(MenuAction.Submit);
    }
}

/// <summary>
/// Self contained class representing a gui option item. It has a button, a message and a submenu
/// </summary>
[Serializable]
public class GUIMenuOption
{
    //Button transform of this option
    public RectTransform button;
    //Menu option title for gui presentation
    public string message;
    //Next sub menu to transfer to when this menu item is activated
    public GUIMenuController subMenu;

    public GUIMenuOption(GUIMenuOption copy)
    {
        button = copy.button;
        message = copy.message;
        subMenu = copy.subMenu;
    }
}
