/*
 * Builds and runs a modal confirm dialog. The static OpenDialog overloads all funnel into one that
 * clones the GUIManager's prompt prefab and calls Init. Init stores the label IDs, handlers and
 * format args, and picks a PromptType from which handlers are non-null. It then spawns the
 * matching GUIPrompt child, fills in its text, and pushes a menu input handler. A button press
 * closes the dialog before calling the chosen handler. SystemClose tears the dialog down without
 * raising any event.
 */
using UnityEngine;

public class BasicConfirmPrompt : MonoBehaviour 
{
    /// <summary>
    /// Chosen only in Init, from which handlers are non-null; it picks the child prefab, the button
    /// labels sent to SetText, and which buttons InputHandler acts on.
    /// </summary>
    public enum PromptType {
        OK,
        Yes_Cancel,
        Yes_No_Cancel
    }

    public delegate void PromptEvent();

    /// <summary>
    /// Label IDs are cast to int when looked up in the Utility localization table in UpdateText.
    /// </summary>
    UtilityTextManager.UtilityType m_textLocID;
    UtilityTextManager.UtilityType m_confirmLocID;
    /// <summary>
    /// Init assigns the handler with "=", so it replaces rather than adds to any earlier
    /// subscriber.
    /// </summary>
    public event PromptEvent m_onConfirmEvent;

    UtilityTextManager.UtilityType m_noLocID;
    public event PromptEvent m_onNoEvent;

    UtilityTextManager.UtilityType m_cancelLocID;
    public event PromptEvent m_onCancelEvent;
    /// <summary>
    /// Init never sets this, so subscribers must add it after OpenDialog returns; it fires after
    /// any of Confirm, Cancel or No, but not after SystemClose.
    /// </summary>
    public event PromptEvent m_onCloseEvent;

    PromptType m_promptType;
    /// <summary>
    /// Format arguments for the main text only; button labels are built without them.
    /// </summary>
    object[] m_args;

    [SerializeField]
    GUIPrompt m_confirmPromptPrefab;
    [SerializeField]
    GUIPrompt m_yesCancelPromptPrefab;
    [SerializeField]
    GUIPrompt m_yesNoCancelPromptPrefab;

    /// <summary>
    /// The spawned prompt, parented under this object so it is destroyed along with it.
    /// </summary>
    GUIPrompt m_currentPrompt;

    [SerializeField]
    bool m_debug;

    /// <summary>
    /// True for both two- and three-button prompts; it gates the Cancel button and the cancel
    /// label.
    /// </summary>
    bool CancelType
    {
        get { return m_promptType == PromptType.Yes_Cancel || m_promptType == PromptType.Yes_No_Cancel; }
    }

    bool NoType
    {
        get { return m_promptType == PromptType.Yes_No_Cancel; }
    }

    /// <summary>
    /// With no cancel or no handler, Init resolves this to an OK prompt.
    /// </summary>
    public static BasicConfirmPrompt OpenDialog(UtilityTextManager.UtilityType textLocID,
        UtilityTextManager.UtilityType confirmLocID, PromptEvent confirmHandler, params object[] args)
    {
        return OpenDialog(textLocID, confirmLocID, confirmHandler, UtilityTextManager.UtilityType.Non, null, args);
    }

    /// <summary>
    /// The no handler is null, so Init picks Yes_Cancel when cancelHandler is set and OK otherwise.
    /// </summary>
    public static BasicConfirmPrompt OpenDialog(UtilityTextManager.UtilityType textLocID, 
        UtilityTextManager.UtilityType confirmLocID, PromptEvent confirmHandler,
        UtilityTextManager.UtilityType cancelLocID, PromptEvent cancelHandler, params object[] args)
    {
        return OpenDialog(textLocID, confirmLocID, confirmHandler, UtilityTextManager.UtilityType.Non, null, 
            cancelLocID, cancelHandler, args);
    }

    /// <summary>
    /// Chains through the next two overloads, which pass Non for every button label ID.
    /// </summary>
    public static BasicConfirmPrompt OpenDialog(UtilityTextManager.UtilityType textLocID, PromptEvent confirmHandler, 
        params object[] args)
    {
        return OpenDialog(textLocID, confirmHandler, null, args);
    }

    public static BasicConfirmPrompt OpenDialog(UtilityTextManager.UtilityType textLocID, PromptEvent confirmHandler,
        PromptEvent cancelHandler, params object[] args)
    {
        return OpenDialog(textLocID, confirmHandler, null, cancelHandler, args);
    }

    public static BasicConfirmPrompt OpenDialog(UtilityTextManager.UtilityType textLocID, PromptEvent confirmHandler,
        PromptEvent noHandler, PromptEvent cancelHandler, params object[] args)
    {
        return OpenDialog(textLocID, UtilityTextManager.UtilityType.Non, confirmHandler, UtilityTextManager.UtilityType.Non,
            noHandler, UtilityTextManager.UtilityType.Non, cancelHandler, args);
    }

    /// <summary>
    /// The overload every other one ends in; it returns the live prompt so callers can subscribe
    /// m_onCloseEvent.
    /// </summary>
    public static BasicConfirmPrompt OpenDialog(UtilityTextManager.UtilityType textLocID,
        UtilityTextManager.UtilityType confirmLocID, PromptEvent confirmHandler,
        UtilityTextManager.UtilityType noLocID, PromptEvent noHandler, 
        UtilityTextManager.UtilityType cancelLocID, PromptEvent cancelHandler, params object[] args)
    {
        BasicConfirmPrompt prompt = GetNewPrompt();
        prompt.Init(textLocID, confirmLocID, confirmHandler, noLocID, noHandler, cancelLocID, cancelHandler, args);

        return prompt;
    }

    /// <summary>
    /// Each call clones the BasicConfirmPrompt prefab held by GameManager.GUIManager, so each
    /// dialog is a new object.
    /// </summary>
    static BasicConfirmPrompt GetNewPrompt()
    {
        return Instantiate(GameManager.GUIManager.m_confirmPromptPrefab);
    }

    public void Init(UtilityTextManager.UtilityType textLocID, 
        UtilityTextManager.UtilityType confirmLocID, PromptEvent confirmHandler,
        UtilityTextManager.UtilityType noLocID, PromptEvent noHandler, 
        UtilityTextManager.UtilityType cancelLocID, PromptEvent cancelHandler, params object[] args)
    {
        m_textLocID = textLocID;
        m_confirmLocID = confirmLocID;
        m_noLocID = noLocID;
        m_cancelLocID = cancelLocID;
        m_onConfirmEvent = confirmHandler;
        m_onNoEvent = noHandler;
        m_onCancelEvent = cancelHandler;
        m_args = args;

        // The type depends only on the handlers, not the label IDs. For example, noHandler set
        // with cancelHandler null gives OK, so the stored No handler can never be reached.
        if (m_onCancelEvent != null && m_onNoEvent != null)
        {
            m_promptType = PromptType.Yes_No_Cancel;
        }
        else if (m_onCancelEvent != null)
        {
            m_promptType = PromptType.Yes_Cancel;
        }
        else
        {
            m_promptType = PromptType.OK;
        }

        // OpenGUIPrompt must run first, because UpdateText writes into m_currentPrompt.
        OpenGUIPrompt();

        UpdateText();

        // Registered at priority 55 in Menu mode, and removed again by PopHandler in SystemClose.
        GameManager.InputManager.PushInputHandler(InputHandler, 55, InputManager.Mode.Menu);
    }

    void OpenGUIPrompt()
    {
        GUIPrompt prompt = null;

        switch (m_promptType) {
            case PromptType.OK:
                prompt = m_confirmPromptPrefab;
                break;
            case PromptType.Yes_Cancel:
                prompt = m_yesCancelPromptPrefab;
                break;
            case PromptType.Yes_No_Cancel:
                prompt = m_yesNoCancelPromptPrefab;
                break;
        }

        if(prompt)
        {
            m_currentPrompt = Instantiate(prompt);
        }

        // Passing false for worldPositionStays keeps the prefab's local layout under this object.
        m_currentPrompt.transform.SetParent(transform, false);
        m_currentPrompt.Open();
    }

    /// <summary>
    /// Handles at most one button per call, checked in the order Action, Cancel, AltAction.
    /// </summary>
    void InputHandler()
    {
        if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
        {
            // Action always tries Confirm. If the confirm handler is null, nothing happens and the
            // dialog stays open.
            Confirm();
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Cancel, InputManager.ButtonState.Down))
        {
            if (CancelType)
            {
                Cancel();
            }
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.AltAction, InputManager.ButtonState.Down))
        {
            if (NoType)
            {
                No();
            }
        }

        // Runs on every call, even when nothing was pressed or a press was ignored.
        FoMInput.ConsumeAll();
    }

    /// <summary>
    /// Builds the main text with m_args and the button labels without them, and passes null for
    /// buttons this prompt type lacks.
    /// </summary>
    void UpdateText()
	{
        LocalizationInfo textInfo = new LocalizationInfo(LocalizationManager.UtilityType.Utility, (int)m_textLocID,
            UtilityLocalizationData.BaseLocalization.Info.Text, m_args);
        LocalizationInfo confirmInfo = new LocalizationInfo(LocalizationManager.UtilityType.Utility, (int)m_confirmLocID,
            UtilityLocalizationData.BaseLocalization.Info.Text);

        if (CancelType)
        {
            LocalizationInfo cancelInfo = new LocalizationInfo(LocalizationManager.UtilityType.Utility, (int)m_cancelLocID, 
                UtilityLocalizationData.BaseLocalization.Info.Text);

            if (NoType)
            {
                LocalizationInfo noInfo = new LocalizationInfo(LocalizationManager.UtilityType.Utility, (int)m_noLocID,
                    UtilityLocalizationData.BaseLocalization.Info.Text);

                m_currentPrompt.SetText(textInfo, confirmInfo, cancelInfo, noInfo);
            }
            else
            {
                m_currentPrompt.SetText(textInfo, confirmInfo, cancelInfo, null);
            }
        }
        else
        {
            m_currentPrompt.SetText(textInfo, confirmInfo, null, null);
        }
	}

    void Confirm()
    {
        if (m_onConfirmEvent != null)
        {
            // Closing first pops this input handler, so a handler that opens another prompt pushes
            // its own handler after this one is gone.
            Close();
            m_onConfirmEvent();
        }
    }

    void Cancel()
    {
        if (m_onCancelEvent != null)
        {
            Close();
            m_onCancelEvent();
        }
    }

    void No()
    {
        if (m_onNoEvent != null)
        {
            Close();
            m_onNoEvent();
        }
    }

    /// <summary>
    /// The close event fires after SystemClose. Unity defers Destroy to the end of the frame, so
    /// the object still exists while subscribers run.
    /// </summary>
    void Close()
    {
        SystemClose();

        if (m_onCloseEvent != null)
        {
            m_onCloseEvent();
        }
    }

    /// <summary>
    /// Public teardown that raises neither the close event nor any button handler.
    /// </summary>
    public void SystemClose()
    {
        if (m_currentPrompt)
        {
            m_currentPrompt.Close();
        }

        GameManager.InputManager.PopHandler(InputHandler);
        Destroy(gameObject);
    }
}
