using UnityEngine;


/// <summary>
/// General use class for confirming intent. Spawn a GUITemplate that will prompt the player to agree to something and wait for their response.
/// </summary>
[System.Serializable]
public class GUIConfirmPrompt
{
    // Prefab reference, leave blank for default
    public GUITemplate m_confirmPrefab;

    //localization id to be displayed in the confirm prompt
    public int m_localizationID;

    // Only show "OK" option
    public bool m_onlyOK;
    /// <summary>
    /// Confirm returns true only after Select is pressed, and Select is read only when this is set.
    /// </summary>
    public bool m_handleInput;

    // Stops the confirm dialogue from updating the FSM too early
    private bool m_confirmed;

    // Instance of the confirm prompt
    private GUITemplate m_confirmInstance;

    public bool isActive
    {
        get
        {
            return m_confirmInstance != null;
        }
    }

    // Returns true when an open prompt gets closed, otherwise spawns the prompt
    public bool GetConfirmation(params string[] formatParams)
    {
        // A call while the prompt is open closes it and returns true. A call with no prompt open
        // only spawns it.
        if (m_confirmInstance != null)
        {
            Close();
            return true;
        }
        else
        {
            Spawn(formatParams);
            return false;
        }
    }

    /// <summary>
    /// Confirm by itself, default flag behaviour for old code
    /// </summary>
    public bool Confirm(params string[] formatParams)
    {
        // Meant to be polled: spawns once, then returns true on the first poll after Select was
        // pressed.
        if(!isActive)
        {
            Spawn(formatParams);
        }
        
        if (m_confirmed)
        {
            // Reset before closing so the next prompt starts unconfirmed.
            m_confirmed = false;
            Close();
            return true;
        }

        return false;
    }

    public void Spawn(params string[] formatParams)
    {
        LocalizationInfo localizationInfo = new LocalizationInfo(LocalizationManager.UtilityType.GUI, m_localizationID, UtilityLocalizationData.BaseLocalization.Info.Text, formatParams);

        m_confirmInstance = GameObject.Instantiate<GUITemplate>(m_confirmPrefab);
        m_confirmInstance.OnUpdateGUI(GUIStrings.DialogText, localizationInfo);

        // A Menu-mode handler stays pushed for the prompt's lifetime. Close pops it.
        GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);
    }

    public void Close()
    {
        if (m_confirmInstance != null)
        {
            GameObject.Destroy(m_confirmInstance.gameObject);
            GameManager.InputManager.PopHandler(HandleInput);
        }
    }

    private void HandleInput()
    {
        // Cancel closes without confirming. It is ignored for OK-only prompts.
        if(!m_onlyOK && FoMInput.GetButton(InputManager.ButtonType.Cancel, InputManager.ButtonState.Down))
        {
            Close();
        }

        if(m_handleInput && FoMInput.GetButton(InputManager.ButtonType.Select, InputManager.ButtonState.Down))
        {
            m_confirmed = true;
        }
    }
}
