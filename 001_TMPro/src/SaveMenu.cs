/*
 * Runs the save-point menu: it shows or hides the warp, slots and continue buttons, switches
 * between the root panel and the save-slot panel, and turns slot choices into new saves or
 * confirmed overwrites. Init must run before anything else, because every save and warp goes
 * through the stored m_savePoint. Slot overwrites are two-step: the chosen slot is kept in
 * m_currentSaveSlot until the confirm prompt's Yes handler writes it. Exit closes the Warp menu ID
 * when a warp submenu is assigned and the Save menu ID otherwise, so the same component serves
 * both menus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class SaveMenu : MonoBehaviour
{
    public ActionSavepointObject m_savePoint = null;

    public Button   m_warpButton;
    public Button   m_slotsButton;
    public Button   m_continueButton;

    public TextLocalizer m_continueButtonLocalizer;

    public RectTransform m_menuRoot;
    public RectTransform m_slotsMenu;

    public WarpMenu     m_warpSubMenu;

    /// <summary>
    /// True only while the slot panel opened by SaveMenu_Open is showing; OnButtonClicked ignores
    /// clicks unless it is set.
    /// </summary>
    bool m_saveMenuOpen = false;

    /// <summary>
    /// Slot waiting for overwrite confirmation; -1 means none is pending.
    /// </summary>
    int m_currentSaveSlot = -1;
 
	
	public void Init(ActionSavepointObject savePoint)
    {
        m_savePoint = savePoint;
        
        // The warp button is shown only when the current save point can warp.
        m_warpButton.gameObject.SetActive(m_savePoint.CanWarp());

        m_slotsButton.gameObject.SetActive(true);

        // The continue button is labelled with the current save file's name, and it is hidden when
        // there is no current save file.
        if (GameManager.SaveGame.HasCurrentSaveFile)
        {
            LocalizationInfo continueInfo = new LocalizationInfo(GameManager.SaveGame.CurrentSaveFile.m_name);

            m_continueButtonLocalizer.SetLocalization(continueInfo);
            m_continueButton.gameObject.SetActive(true);
        }
        else
        {
            m_continueButton.gameObject.SetActive(false);
        }
    }

    public void SaveMenu_Open()
    {
        m_saveMenuOpen = true;

        // Hides the root panel while the slots panel is up; SaveMenu_Close reverses both changes.
        m_menuRoot.gameObject.SetActive(false);
        m_slotsMenu.gameObject.SetActive(true);
        
        GUITemplate gui = m_slotsMenu.GetComponent<GUITemplate>();
        gui.OnUpdateGUI(FoMViews.GetSaveData(true));
    }

    /// <summary>
    /// Stores the slot and opens the confirm prompt; only the Yes handler, DoOverwriteSave, writes
    /// to that slot.
    /// </summary>
    void Button_SaveSlot(int slot)
    {
        DoSave();

        m_currentSaveSlot = slot;
   
        DisplayOverwritePrompt(DoOverwriteSave);
    }

    
    public void OnButtonClicked(MenuButtonEvent menuEvent)
    {
        if (m_saveMenuOpen)
        {
            DoSave();

            // The button-to-slot mapping depends on whether the save list is full. When full,
            // button N overwrites slot N. Otherwise button 0 creates a new save and button N
            // overwrites slot N-1, so button 3 overwrites slot 2.
            if (GameManager.SaveGame.IsFull())
            {
                // Overwrite sequence
                Button_SaveSlot(menuEvent.buttonNumber);
            }
            else
            {
                // New Save
                
                // Slot 0 should be a new save file
                if (menuEvent.buttonNumber == 0)
                {
                    // Do New save.
                    GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Save_Game);

                    GameManager.SaveGame.NewSave();

                    Exit();

                    //Close Save Menu.
                }
                else
                {
                    Button_SaveSlot(menuEvent.buttonNumber - 1);
                }
            }
        }
    }

    public void DisplayOverwritePrompt(BasicConfirmPrompt.PromptEvent confirmHandler)
    {
        BasicConfirmPrompt.OpenDialog(
        UtilityTextManager.UtilityType.Save_Overwrite,
        UtilityTextManager.UtilityType.Prompt_Yes, confirmHandler,
        UtilityTextManager.UtilityType.Prompt_Cancel, CancelOverwriteSave);
    }

    void DoOverwriteSave()
    {
        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Save_Game);

        GameManager.SaveGame.SaveSlot(m_currentSaveSlot);
        
        // Reset so that no stale slot stays pending after the write.
        m_currentSaveSlot = -1;

        Exit();
    }

    /// <summary>
    /// Cancelling does nothing, so the slot panel stays open and m_currentSaveSlot keeps its value
    /// until another slot is chosen.
    /// </summary>
    void CancelOverwriteSave()
    {
    }

    public void SaveMenu_Close()
    {
        m_menuRoot.gameObject.SetActive(true);
        m_slotsMenu.gameObject.SetActive(false);

        m_saveMenuOpen = false;
    }

    public void SaveAndContinue()
    {
        DoSave();

        DisplayOverwritePrompt(DoSaveAndContinue);
        
    }

    void DoSaveAndContinue()
    {
        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Save_Game);

        // On Yes, overwrites the current save file rather than a chosen slot.
        GameManager.SaveGame.OverwriteCurrent();
        
        Exit();
    }

    public void SaveAndQuit()
    {
        DoSave();

        Exit();

        // The menu is closed first, then the game is reset.
        GameManager.Instance.ResetGame(true, false);
    }

    public void Warp()
    {
        // With a submenu assigned, the root panel is hidden and the warp choice is left to the
        // submenu. Without one, the menu closes and the save point warps directly.
        if (m_warpSubMenu != null)
        {
            m_menuRoot.gameObject.SetActive(false);

            m_warpSubMenu.Init(m_savePoint);
        }
        else
        {
            Exit();

            m_savePoint.DoWarp();
        }
        
    }

    public void Cancel()
    {
        // Cancel on the root panel leaves the menu. Cancel on the slots panel steps back to the
        // root panel.
        if (m_menuRoot.gameObject.activeSelf)
        {
            Exit();
        }
        else if (m_slotsMenu.gameObject.activeSelf)
        {
            StartCoroutine(DoCancel());
        }
    }

    IEnumerator DoCancel()
    {
        // The slots panel is closed at the end of the current frame rather than at once.
        yield return new WaitForEndOfFrame();
        SaveMenu_Close();
    }

    public void Exit()
    {
        if (m_warpSubMenu != null)
        {
            GameManager.GUIManager.CloseMenu(MenuID.Warp);
        }
        else
        {
            GameManager.GUIManager.CloseMenu(MenuID.Save);
        }
    }

    public void OnCancelClicked(MenuButtonEvent buttonEvent)
    {
        Cancel();
    }

    public void OnExitClicked(MenuButtonEvent buttonEvent)
    {
        Exit();
    }

    void DoSave()
    {
        m_savePoint.DoSave();
    }
}
