/*
 * Drives a dialogue box. ShowDialog fills a GUITemplate with the speaker name, the world position,
 * the localized text and the branch options, then types the text out with TMP_AutoTyper, or shows
 * it at once. A three-state machine (Non, Typing, Idle) decides what a click does: while Typing it
 * completes the text, and while Idle it finishes the dialog with the clicked option index.
 * Finishing waits until the end of the frame, then calls the registered handler with that index,
 * or with -1 when there were no options. SetCloseTime arms a timer in Update that finishes the
 * dialog on its own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using static Conversation;

public class DialogWindow : MonoBehaviour
{

    [SerializeField]
    private TextMeshProUGUI m_uiText;

    /// <summary>
    /// Read from DialogManager each time it is used, so speed changes affect the next dialog.
    /// </summary>
    private float TextSpeed => GameManager.DialogManager.DialogSpeed;

    private GUITemplate template;

    /// <summary>
    /// The speaker name ID from the previous dialog. It decides whether the window plays its open
    /// effect. It starts at 0, so a first dialog with nameLocID 0 does not trigger that effect.
    /// </summary>
    private int previousCharacterID = 0;

    private State state = State.Non;
    private List<Conversation.Dialog.Branch> options = null;
    private int currentSelectedOption = 0;


    public GUIAudio.AudioType m_finishDialogAudioID = GUIAudio.AudioType.Dialog_Open;
    public GUIAudio.AudioType m_tickSoundID = GUIAudio.AudioType.Text_Tick;

    private void Awake()
    {
        template = GetComponent<GUITemplate>();
    }

    private DialogFinished OnDialogFinishedEvent;
    private DialogFinishedSelected OnDialogFinishedSelectedEvent;

    public delegate void DialogFinished();
    public delegate void DialogFinishedSelected(int id);

    [SerializeField]
    private Color originalCharacterNameColour;

    private enum State
    {
        Non,
        Typing,
        Idle
    }

    /// <summary>
    /// Replaces any earlier handler and clears the parameterless event, so only the most recent
    /// caller is notified.
    /// </summary>
    public void ShowDialog(int nameLocID, ConversationsLocalizationData.TextID textID, List<Conversation.Dialog.Branch> options, Vector3 characterPos, Color characterNameColour, Conversation.Dialog dialog, DialogFinishedSelected finishedSelectedHandler, bool handleInput)
    {
        OnDialogFinishedSelectedEvent = finishedSelectedHandler;
        OnDialogFinishedEvent = null;
        ShowDialogWindow(nameLocID, textID, options, dialog, characterPos, characterNameColour, handleInput);
    }

    private void ShowDialogWindow(int nameLocID, ConversationsLocalizationData.TextID textID, List<Conversation.Dialog.Branch> options, Conversation.Dialog dialog, Vector3 characterPos, Color characterNameColor, bool handleInput)
    {
        m_target.SetActive(true);

        GameManager.GUIManager.guiAudio.PlayAudio(m_finishDialogAudioID);

        currentSelectedOption = 0;
        this.options = options;

        // Pure white works as "no colour given" and is swapped for the serialized default, so a
        // speaker name can never be shown in pure white.
        if (characterNameColor == Color.white)
            characterNameColor = originalCharacterNameColour;

        // Each branch becomes a Hashtable with a single Text entry. Branches with a custom colour
        // have their text wrapped in a Color ViewData.
        List<System.Collections.Hashtable> optionsHash = new List<System.Collections.Hashtable>();

        if (options != null)
        {
            for (int i = 0; i < options.Count; i++)
            {
                System.Collections.Hashtable option = new System.Collections.Hashtable();
                if (options[i].m_customTextColor)
                    option.Add(GUIStrings.Text, new ViewData(ViewData.Action.Color, options[i].m_textColor, options[i].GetTextInfo()));
                else
                    option.Add(GUIStrings.Text, options[i].GetTextInfo());

                optionsHash.Add(option);


            }
        }

        var contentHash = new System.Collections.Hashtable
        {
            { GUIStrings.CharacterName, new ViewData(ViewData.Action.Color, characterNameColor, new LocalizationInfo(LocalizationManager.UtilityType.Characters, nameLocID, UtilityLocalizationData.BaseLocalization.Info.Name)) },
            { GUIStrings.Dialog, new ViewData(ViewData.Action.WorldPosition, characterPos) },
            { GUIStrings.DialogText, new LocalizationInfo(textID) },
            { GUIStrings.Branches, optionsHash }
        };
        


        // Must run before the option item templates are read below, because the template builds
        // the Branches list items from this data.
        template.OnUpdateGUI(contentHash);

        m_controller.SetCursorOff();
        m_controller.handleInput = handleInput;
        // The cursor starts off and is only turned on in FinishedTyping, and only when there are
        // options.
        m_controller.Init();


        // The body text and every option label are typed out together by one typer.
        List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>
        {
            m_uiText
        };

        GUITemplateList optionsList = (GUITemplateList)template.GetBindingTarget(GUIStrings.Branches);
        for (int i = 0; i < optionsList.ItemTemplates.Count; i++)
        {
            var text = (TextMeshProUGUI)optionsList.ItemTemplates[i].GetBindingTarget(GUIStrings.Text);
            texts.Add(text);
        }

        // Typing is set before the instant-text path so that FinishedTyping's guard lets the call
        // through and the state ends as Idle.
        state = State.Typing;
        if (GameManager.DialogManager.InstantText)
            FinishedTyping();
        else
        {
            state = State.Typing;
            m_autoTyping = TMP_AutoTyper.AutoTypeText(texts, TextSpeed, null, FinishedTyping, TickText);
        }


        // if the character name is different, play a window rising sound effect
        if (previousCharacterID != nameLocID)
            GetComponent<GUIWindow>().Open();
        previousCharacterID = nameLocID;
    }

    /// <summary>
    /// Clicks in state Non, such as after a finish or before any dialog, are ignored.
    /// </summary>
    public void OnButtonClicked(MenuButtonEvent menuEvent)
    {
        switch (state)
        {
            case State.Typing:
                FinishTyping();
                break;

            case State.Idle:
                FinishDialog(menuEvent.buttonNumber);
                break;
        }
    }


    /// <summary>
    /// m_autoTyping is only assigned on the non-instant path. That path is the only one in which
    /// the state stays Typing long enough for a click to reach here.
    /// </summary>
    private void FinishTyping()
    {
        m_autoTyping.Finish();
    }

    /// <summary>
    /// The guard makes a late or repeated completion callback from the typer a no-op once the
    /// dialog has moved on.
    /// </summary>
    private void FinishedTyping()
    {
        if (state != State.Typing)
            return;

        if (options != null && options.Count > 0)
            m_controller.SetCursorOn();

        state = State.Idle;
    }

    /// <summary>
    /// Runs at most once per shown dialog. Switching to Non blocks further clicks and timer expiry,
    /// and clearing m_autoClose stops the timer.
    /// </summary>
    public void FinishDialog(int optionIndex)
    {
        if (state != State.Non)
        {
            GameManager.GUIManager.guiAudio.PlayAudio(m_finishDialogAudioID);
            state = State.Non;
            m_autoClose = false;

            StartCoroutine(DelayedFinish(optionIndex));
        }
    }

    /// <summary>
    /// Calls the handler one frame later, at end of frame. The clicked index is passed only when
    /// options existed; otherwise -1 is passed.
    /// </summary>
    private IEnumerator DelayedFinish(int optionIndex)
    {
        yield return new WaitForEndOfFrame();
        if (OnDialogFinishedSelectedEvent != null)
        {
            if (options != null && options.Count > 0)
                OnDialogFinishedSelectedEvent.Invoke(optionIndex);
            else
                OnDialogFinishedSelectedEvent.Invoke(-1);
        }
    }

    private void TickText()
    {
        GameManager.GUIManager.guiAudio.PlayAudio(m_tickSoundID);
    }

    /// <summary>
    /// Puts "&gt;  " before the selected option and five spaces before the others, with no
    /// separators. For example, ["Yes", "No"] with option 0 selected gives "&gt;  Yes     No".
    /// </summary>
    private string PrintOptions()
    {
        string optionText = string.Empty;
        if (options != null)
        {
            for (int i = 0; i < options.Count; i++)
            {
                string cursor = "     ";
                if (i == currentSelectedOption)
                    cursor = ">  ";

                optionText += cursor + options[i].text;
            }
        }

        return optionText;
    }

    [SerializeField]
    private GUIMenuController m_controller;


    [SerializeField]
    private GameObject m_target;

    private bool m_autoClose = false;
    private float m_closeTimer = 0.0f;
    private float m_closeTime = 0.0f;

    private TMP_AutoTyper m_autoTyping = null;

    /// <summary>
    /// Restarts the countdown from zero. FinishDialog cancels it.
    /// </summary>
    public void SetCloseTime(float time)
    {
        m_autoClose = true;
        m_closeTimer = 0.0f;
        m_closeTime = time;
    }

    /// <summary>
    /// Adds frame time each frame. Once the total reaches m_closeTime, the dialog finishes with -1
    /// as if no option had been chosen.
    /// </summary>
    private void Update()
    {
        if (m_autoClose)
        {
            m_closeTimer += Time.deltaTime;

            if (m_closeTimer >= m_closeTime)
            {
                FinishDialog(-1);
                m_autoClose = false;
            }
        }
    }

    /// <summary>
    /// Hides the window and shuts down the menu controller. It does not invoke the finish handler.
    /// </summary>
    public void Close()
    {
        m_target.SetActive(false);
        m_controller.SetCursorOff();
        m_controller.Close();
    }
}
