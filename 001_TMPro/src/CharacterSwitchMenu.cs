/*
 * Shows a six-slot character wheel and switches the controlled character to the chosen one. On
 * Awake it fills the slots, putting preferred characters in their set spots and the rest of the
 * party in order after them. It then highlights the currently controlled character and draws the
 * icons. Each input frame, a gamepad stick angle or keyboard steps move the highlight, and
 * confirming calls SwitchCharacter and closes the menu. m_currentCharacterIndex holds the shared
 * selection as an index into m_currentCharacters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CharacterSwitchMenu : Menu
{
    public GUITemplate m_template;
    public GameObject m_switchEffect;

    /// <summary>
    /// Stays 0 when InitDefaultCharacter finds no slot with the current visual character.
    /// </summary>
    private int m_currentCharacterIndex;

    /// <summary>
    /// One character ID per wheel slot. InitGUI reads the first six entries, so at least six are
    /// needed.
    /// </summary>
    [SerializeField][DatabaseList("Player/Characters/")]
    private int[] m_preferredCharacterSpots;
    
    private GameCharacter[] m_currentCharacters;

    /// <summary>
    /// Keyboard and mouse use the Menu input mode and other input systems use the Overworld mode.
    /// The choice is made once, on Awake.
    /// </summary>
    private void Awake()
    {
        if(GameManager.InputManager.ActiveInputSystem == InputManager.InputSystem.KeyboardMouse)
        {
            m_mode = InputManager.Mode.Menu;
        }
        else
        {
            m_mode = InputManager.Mode.Overworld;
        }
        InitGUI();
    }

    void InitDefaultCharacter()
    {
        // Index into m_currentCharacters, which InitGUI fills before calling this, so the index
        // matches the highlighted spot.
        int defaultVisualID = GameManager.PlayerManager.m_currentVisualCharacter.ID;

        List<GameCharacter> list = GameManager.PartyManager.GetEntireParty();
        for (int i = 0; i < m_currentCharacters.Length; ++i)
        {
            GameCharacter character = m_currentCharacters[i];
            if (character != null && character.GetVisualActorID() == defaultVisualID)
            {
                m_currentCharacterIndex = i;
                break;
            }
        }
    }

    void InitGUI()
    {
        // Six slots. Characters beyond the sixth are left out, and with fewer than six characters
        // some slots stay null.
        m_currentCharacters = new GameCharacter[6];

        List<GameCharacter> list = GameManager.PartyManager.GetEntireParty();

        // Clone list
        List<GameCharacter> characters = new List<GameCharacter>();
        for (int i = 0; i < list.Count; ++i)
        {
            characters.Add(list[i]);
        }

        // Get intial character from list
        for (int i = 0; i < m_currentCharacters.Length; ++i)
        {
            for (int j = 0; j < characters.Count; ++j)
            {
                // A matched character is removed from the working copy, so it cannot fill a second
                // slot.
                if (FoMGUID.IsID(characters[j].character.ID, m_preferredCharacterSpots[i]))
                {
                    m_currentCharacters[i] = characters[j];
                    characters.RemoveAt(j);

                    break;
                }
            }
        }

        // Fill the holes with extra characters
        for (int i = 0; i < m_currentCharacters.Length; ++i)
        {
            if (m_currentCharacters[i] == null)
            {
                for (int j = 0; j < characters.Count; ++j)
                {
                    // Each empty slot takes the front of the leftover list, so leftovers fill the
                    // holes in party order.
                    m_currentCharacters[i] = characters[j];
                    characters.RemoveAt(j);

                    break;
                }
            }
        }

        // Icons are drawn only in this first UpdateGUI. Later calls only move the highlight.
        InitDefaultCharacter();
        UpdateGUI(true);
    }

    protected override void HandleInput()
    {
        if (GameManager.InputManager.ActiveInputSystem == InputManager.InputSystem.Gamepad)
        {
            HandleJoystickInput();
        }
        else
        {
            HandleKeyboardInput();
        }
    }

    void HandleJoystickInput()
    {
        float horizontal = FoMInput.GetAxis(InputManager.AxisType.Horizontal);
        float vertical = FoMInput.GetAxis(InputManager.AxisType.Vertical);

        Vector2 inputVector2 = new Vector2(horizontal, vertical);

        // The stick must be pushed past half its range before its direction picks a slot, so a
        // resting stick keeps the selection.
        if (inputVector2.magnitude > 0.5f)
        {
            float angle = FoMUtility.AngleBetween(Vector2.up, inputVector2);
            UpdateCurrentCharacter(angle);
        }

        // The switch happens when the right bumper is released, and the menu closes whether or not
        // the switch succeeds.
        if (FoMInput.GetButton(InputManager.ButtonType.Bumper_Right, InputManager.ButtonState.Up))
        {
            SwitchCharacter(m_currentCharacterIndex);
            GameManager.GUIManager.CloseMenu(m_menuID);
        }
    }

    void HandleKeyboardInput()
    {
        // Left steps the index up and Right steps it down, wrapping between 0 and 5. Action
        // switches and closes, and the right bumper closes without switching.
        if (FoMInput.GetButton(InputManager.ButtonType.Left, InputManager.ButtonState.Down))
        {
            ++m_currentCharacterIndex;

            if (m_currentCharacterIndex > 5)
            {
                m_currentCharacterIndex = 0;
            }

            UpdateGUI();
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Right, InputManager.ButtonState.Down))
        {
            --m_currentCharacterIndex;

            if (m_currentCharacterIndex < 0)
            {
                m_currentCharacterIndex = 5;
            }

            UpdateGUI();
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
        {
            SwitchCharacter(m_currentCharacterIndex);
            GameManager.GUIManager.CloseMenu(m_menuID);
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Bumper_Right, InputManager.ButtonState.Down))
        {
            GameManager.GUIManager.CloseMenu(m_menuID);
        }
    }

    void UpdateCurrentCharacter(float angle)
    {
        // Shifts the angle by 30 degrees so that each 60-degree slot is centred on a multiple of
        // 60. Example: 0 becomes 30, slot 0; 45 becomes 75, slot 1; -45 becomes -15, then 345,
        // slot 5.
        angle += 30;

        if (angle < 0)
        {
            angle += 360;
        }

        int index = (int)(angle / 360 * 6);

        if (index != m_currentCharacterIndex)
        {
            m_currentCharacterIndex = index;
            UpdateGUI();
        }
    }

    void UpdateGUI(bool updateIcons = false)
    {
        for (int i = 0; i < m_currentCharacters.Length; ++i)
        {
            // Each slot gets a pooled hashtable holding its button and effects sub-tables. It is
            // sent under the hash code of "Character1" to "Character6".
            Hashtable templateData = HashtablePool.Get();

            if (m_currentCharacters[i] != null)
            {
                GameCharacter character = m_currentCharacters[i];

                Hashtable button = new Hashtable();
                if (updateIcons)
                {
                    button[GUIStrings.Icon] = character.TurnQueueIcon;
                }
                // Active is false on the highlighted slot and true on all the others.
                button[GUIStrings.Active] = new ViewData(ViewData.Action.SetActive, !(i == m_currentCharacterIndex));

                Hashtable effects = new Hashtable();

                if (updateIcons)
                {
                    effects[GUIStrings.Icon] = character.UtilitySwitchIcon;
                }
                effects[GUIStrings.Active] = new ViewData(ViewData.Action.SetActive, !(i == m_currentCharacterIndex));
            
                templateData[GUIStrings.CharacterPanel] = button;
                templateData[GUIStrings.StatusPanel] = effects;
            }
            else
            {
                // Empty slots get the same highlight handling, with null icons on the first draw.
                Hashtable button = new Hashtable();
                if (updateIcons)
                {
                    button[GUIStrings.Icon] = null;
                }
                button[GUIStrings.Active] = new ViewData(ViewData.Action.SetActive, !(i == m_currentCharacterIndex));

                Hashtable effects = new Hashtable();

                if (updateIcons)
                {
                    effects[GUIStrings.Icon] = null;
                }
                effects[GUIStrings.Active] = new ViewData(ViewData.Action.SetActive, !(i == m_currentCharacterIndex));

                templateData[GUIStrings.CharacterPanel] = button;
                templateData[GUIStrings.StatusPanel] = effects;
            }

            m_template.OnUpdateGUI(("Character" + (i + 1)).GetHashCode(), templateData);            
        }
    }

    void SwitchCharacter(int i)
    {
        // Here the menu is closed only when the slot is occupied and the switch is accepted.
        // Otherwise an error sound plays.
        if (m_currentCharacters[i] != null && GameManager.PlayerManager.SwitchToCharacterWithID(m_currentCharacters[i].character.ID))
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Character_Switched);
            if( m_switchEffect != null )
            {
                // The effect is spawned at the position and rotation of the player's MoveTarget.
                Transform t = GameManager.PlayerManager.fomPlayer.MoveTarget;
                Instantiate( m_switchEffect, t.position, t.rotation );
            }
            GameManager.GUIManager.CloseMenu(m_menuID);
        }
        else
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Error);
        }
    }
}
