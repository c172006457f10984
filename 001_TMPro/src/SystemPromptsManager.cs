/*
 * Shows one confirmation prompt at a time and pauses time for as long as any prompt is open. Each
 * Display method builds a BasicConfirmPrompt from a message type, button text types and handlers,
 * then passes it to the private OpenDialog. The first prompt registers a Time-level pause with
 * PauseManager. Opening another prompt closes the old one through SystemClose and keeps the
 * existing pause. When the prompt's close event fires, or when ClosePrompt is called, the current
 * prompt is cleared and the unpause is registered, so each pause is matched by one unpause.
 */
using UnityEngine;

/// <summary>
/// Some things have to pause that are not in the scene and that are not persistant.
/// The best example is popup windows.
/// This is a manager for those popups and also will determine how to handle each type of popup.
/// </summary>
public class SystemPromptsManager : BaseGameManager
{

    /// <summary>
    /// Null means no prompt is open and this manager holds no pause.
    /// </summary>
    private BasicConfirmPrompt m_currentPrompt;


    #region Public Methods

    /// <summary>
    /// Displays the lose progress prompt.  This will handle the pause and unpause needed.
    /// </summary>
    public void DisplayLoseProgressPrompt(BasicConfirmPrompt.PromptEvent confirmHandler, BasicConfirmPrompt.PromptEvent canceledHandler)
    {
        BasicConfirmPrompt prompt = BasicConfirmPrompt.OpenDialog(
            UtilityTextManager.UtilityType.SystemMessage_LoseProgress,
            UtilityTextManager.UtilityType.Prompt_Confirm, confirmHandler,
            UtilityTextManager.UtilityType.Prompt_Cancel, canceledHandler);

        OpenDialog(prompt);
    }


    public void DisplayUserSignedOutPrompt(BasicConfirmPrompt.PromptEvent confirmHandler, BasicConfirmPrompt.PromptEvent canceledHandler)
    {
        // The signed-in user name is passed as the trailing argument, alongside the log-in and
        // exit buttons.
        BasicConfirmPrompt prompt = BasicConfirmPrompt.OpenDialog(
            UtilityTextManager.UtilityType.SystemMessage_UserSignedOut,
            UtilityTextManager.UtilityType.Prompt_LogIn, confirmHandler,
            UtilityTextManager.UtilityType.Prompt_Exit, canceledHandler, 
            GameManager.SocialManager.UserName);

        OpenDialog(prompt);
    }

    public void DisplayControllerDisconnected()
    {
        // Only a confirm button is given, with no handler; the user name is passed as the trailing
        // argument.
        BasicConfirmPrompt prompt = BasicConfirmPrompt.OpenDialog(
            UtilityTextManager.UtilityType.SystemMessage_ControllerDisconnected,
            UtilityTextManager.UtilityType.Prompt_Confirm, null, GameManager.SocialManager.UserName);

        OpenDialog(prompt);
    }

    public void DisplayLoginRequired(BasicConfirmPrompt.PromptEvent completedHandler)
    {
        BasicConfirmPrompt prompt = BasicConfirmPrompt.OpenDialog(
            UtilityTextManager.UtilityType.SystemMessage_LoginRequired,
            UtilityTextManager.UtilityType.Prompt_Confirm, completedHandler);

        OpenDialog(prompt);
    }

    public void DisplayPauseGamePrompt(BasicConfirmPrompt.PromptEvent confirmHandler)
    {
        BasicConfirmPrompt prompt = BasicConfirmPrompt.OpenDialog(
            UtilityTextManager.UtilityType.SystemMessage_GamePaused,
            UtilityTextManager.UtilityType.Prompt_Confirm, confirmHandler);

        OpenDialog(prompt);
    }

    private void OpenDialog(BasicConfirmPrompt prompt)
    {
        // Only the first prompt pauses. Replacing an open prompt leaves the earlier pause in place
        // rather than registering a second one.
        if (m_currentPrompt == null)
        {
            PauseGame();
        }
        else
        {
            m_currentPrompt.SystemClose();
        }

        m_currentPrompt = prompt;
        // DialogClosed is subscribed so that closing the prompt clears m_currentPrompt and
        // releases the pause.
        m_currentPrompt.m_onCloseEvent += DialogClosed;

        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.PopUp_Open);
    }

    private void DialogClosed()
    {
        m_currentPrompt = null;
        UnPauseGame();
    }


    #endregion


    #region Private Data

    private void PauseGame()
    {
        GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Time, this);
    }

    private void UnPauseGame()
    {
        GameManager.PauseManager.RegisterUnPause(this);
    }

    public void ClosePrompt()
    {
        if (m_currentPrompt != null)
        {
            m_currentPrompt.SystemClose();
            DialogClosed();

            GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.PopUp_Close);
        }
    }

	#endregion
}
