using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The warp page of the save menu: lists the warp points WarpManager has activated and warps the
/// player through the save point to the one chosen. Cancel goes back to the save menu's root page.
/// Its GUIMenuController sends its button messages here.
/// </summary>
public class WarpMenu : MonoBehaviour
{
    /// <summary>
    /// Binds ItemList, the GUITemplateList of the warp names.
    /// </summary>
    [SerializeField]
    private GUITemplate m_template;

    /// <summary>
    /// The menu over the warp list.
    /// </summary>
    [SerializeField]
    private GUIMenuController m_menu;

    private ActionSavepointObject m_savePoint;

    /// <summary>
    /// The warps as listed, so a button number picks the warp shown on that button.
    /// </summary>
    private List<WarpPoint> m_warps = new List<WarpPoint>();

    public void Init(ActionSavepointObject savePoint)
    {
        m_savePoint = savePoint;
        m_warps = new List<WarpPoint>(GameManager.WarpManager.ActivatedWarps);

        gameObject.SetActive(true);

        m_template.OnUpdateGUI(GUIStrings.ItemList, FoMViews.WarpListView(m_warps));
        m_menu.UpdateMenu();
        m_menu.OnFocus();
    }

    /// <summary>
    /// The warp menu is closed before the warp starts, as SaveMenu does for its own warp home.
    /// </summary>
    public void OnButtonClicked(MenuButtonEvent menuEvent)
    {
        if (menuEvent.buttonNumber >= 0 && menuEvent.buttonNumber < m_warps.Count)
        {
            WarpPoint warp = m_warps[menuEvent.buttonNumber];

            GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Selection_Confirm);
            GameManager.GUIManager.CloseMenu(MenuID.Warp);

            m_savePoint.DoWarp(warp);
        }
    }

    public void OnCancelClicked(MenuButtonEvent menuEvent)
    {
        StartCoroutine(DoCancel());
    }

    /// <summary>
    /// Waits until the end of the frame, as SaveMenu does, so the same Cancel press is not also
    /// handled by the root page that reappears.
    /// </summary>
    IEnumerator DoCancel()
    {
        yield return new WaitForEndOfFrame();

        SaveMenu saveMenu = GetComponentInParent<SaveMenu>();
        gameObject.SetActive(false);
        if (saveMenu != null)
        {
            saveMenu.SaveMenu_Close();
        }
    }

    public void OnExitClicked(MenuButtonEvent menuEvent)
    {
        GameManager.GUIManager.CloseMenu(MenuID.Warp);
    }
}
