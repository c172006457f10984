/*
 * Drives one dialog box, which shows a message and an optional speaker name through a GUITemplate.
 * ShowDialogWindow sets the close mode and handlers, plays a sound, and opens the box. Input_Close
 * pauses the game and pushes HandleInput until the action or cancel button is pressed. Auto_Close
 * closes after a fixed time checked in Update. Trigger_Close waits for an outside call to Finish.
 * Every close path releases any pause and input it took, marks the window closed, calls the
 * matching handler, and reports to GameManager.TextWindowManager.
 */
using TMPro;
using UnityEngine;

public class TextWindow : MonoBehaviour
{
    public delegate void TextFinished();

    public enum Type
    {
        Auto_Close,
        Input_Close,
        Trigger_Close
    }

    private enum State
    {
        Non,
        Typing,
        Idle
    }

    public RectTransform buttonPrompt;

    /// <summary>
    /// Update and the close methods read this close mode; it is replaced on every ShowDialogWindow
    /// call.
    /// </summary>
    private Type      type = Type.Input_Close;
    /// <summary>
    /// Non means closed. Update ignores a closed window, and OnDestroy uses this state to decide
    /// whether to release pause and input.
    /// </summary>
    private State     state;
    private GUITemplate template;
    private TextFinished       OnTextFinishedEvent;
    private TextFinished       OnCancelEvent;
    private float     time;
    private float     timer;
    private Transform windowChild;

    private CanvasGroup m_canvasGroup;

    private void Awake()
    {
        template    = GetComponent<GUITemplate>();
        // The auto-close duration is read once from global settings when the window wakes.
        time        = GlobalSettings.Instance.gui.defaultTextWindowTime;
        windowChild = transform.GetChild(0);

        m_canvasGroup = GetComponent<CanvasGroup>();
    }

    public void ShowDialogWindow(TextFinished finishedHandler, LocalizationInfo text, Type type, bool playSound = true)
    {
        ShowDialogWindow(finishedHandler, text, null, null, type, playSound);
    }

    public void ShowDialogWindow(TextFinished finishedHandler, LocalizationInfo text, LocalizationInfo name, Type type, bool playSound = true)
    {
        ShowDialogWindow(finishedHandler, text, name, null, type, playSound);
    }

    public void ShowDialogWindow(TextFinished finishedHandler, LocalizationInfo text, LocalizationInfo name, TextFinished cancelHandler, Type type, bool playSound = true, bool doFade = false)
    {
        this.type = type;

        if (text == null)
        {
            // A missing text or name becomes an Empty LocalizationInfo, so the template always
            // gets an object and that field renders as an empty string.
            text = new LocalizationInfo();
        }
         
        if (name == null)
        {
            name = new LocalizationInfo();
        }

        OnTextFinishedEvent = finishedHandler;
        OnCancelEvent       = cancelHandler;
        // State is set before the handlers can fire, so Update can pick up an Auto_Close window on
        // the next frame.
        state               = State.Idle;

        if (playSound)
        {
            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.PopUp_Info);
        }

        if (type == Type.Input_Close)
        {
            // The pause and input handler registered here are released in FinishDialog,
            // CancelDialog or OnDestroy, whichever runs first.
            GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Normal, this);
            GameManager.InputManager.PushInputHandler(HandleInput, InputManager.Mode.Menu);

            if (buttonPrompt != null)
            {
                buttonPrompt.gameObject.SetActive(true);
            }
        }
        else if (type == Type.Auto_Close)
        {
            // The start time is recorded for Update. For example, with a time of 3 and a show at
            // 10 s, the window closes on the first frame at or after 13 s.
            timer = Time.time;
            
            if (buttonPrompt != null)
            {
                buttonPrompt.gameObject.SetActive(false);
            }
        }

        windowChild.localScale = Vector3.one;

        template.OnUpdateGUI(GUIStrings.DialogText, text);
        template.OnUpdateGUI(GUIStrings.CharacterName, name);

        // With a CanvasGroup and doFade set, the window fades in at full scale. Otherwise it grows
        // from a flat horizontal line (scale 1,0,0) to full size over 0.5 s.
        if (m_canvasGroup && doFade != false)
        {
            m_canvasGroup.FadeIn(0.5f);
        }
        else
        {
            windowChild.localScale = Vector3.right;
            iTween.ScaleTo(windowChild.gameObject, Vector3.one, 0.5f);
        }
    }

    private void Update()
    {
        if (state != State.Non)
        {
            if (type == Type.Auto_Close)
            {
                if ((timer + time) <= Time.time)
                {
                    FinishDialog();
                }
            }
        }
    }

    private void HandleInput()
    {
        if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
        {
            FinishDialog();
        }
        if (FoMInput.GetButton(InputManager.ButtonType.Cancel, InputManager.ButtonState.Down))
        {
            // Cancel is ignored unless a cancel handler was supplied; the window then stays open.
            if (OnCancelEvent != null)
            {
                CancelDialog();
            }
        }
    }

    private void FinishDialog()
    {
        if (type == Type.Input_Close)
        {
            GameManager.PauseManager.RegisterUnPause(this);
            GameManager.InputManager.PopHandler(HandleInput);
        }

        // Marking the window closed before calling the handler stops Update from finishing it
        // again. It also lets OnDestroy know that nothing is left to release.
        state = State.Non;

        if (OnTextFinishedEvent != null)
        {
            OnTextFinishedEvent();
        }

        // The manager is told last, after the handler has run.
        GameManager.TextWindowManager.TextFinished(this);
    }

    private void CancelDialog()
    {
        if (type == Type.Input_Close)
        {
            GameManager.PauseManager.RegisterUnPause(this);
            GameManager.InputManager.PopHandler(HandleInput);
        }

        state = State.Non;

        if (OnCancelEvent != null)
        {
            OnCancelEvent();
        }

        GameManager.TextWindowManager.TextFinished(this);
    }

    /// <summary>
    /// This is the only way to close a Trigger_Close window. It can also close the other modes
    /// early.
    /// </summary>
    public void Finish()
    {
        FinishDialog();
    }

    private void OnDestroy()
    {
        // A window destroyed while still open (CloseAllWindows, Reset) releases what it took.
        if (state != State.Non && type == Type.Input_Close)
        {
            GameManager.PauseManager.RegisterUnPause(this);
            GameManager.InputManager.PopHandler(HandleInput);
        }
    }

    public void ScaleDown()
    {
        windowChild.transform.localScale = Vector3.one;
        // The window snaps to full size and then collapses to a flat horizontal line over 0.5 s,
        // mirroring the opening animation.
        iTween.ScaleTo(windowChild.gameObject, Vector3.right, 0.5f);
    }

    public void FadeOut()
    {
        // The fade-out runs only when a CanvasGroup is present; otherwise nothing happens.
        if (m_canvasGroup)
        {
            m_canvasGroup.FadeOut(0.5f);
        }
    }
}
