using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The button prompts of what the player can do right now ("Action: Talk", "Cancel: Engage", the
/// harvesting actions), one line per button with its glyph, an optional text and an optional icon,
/// and the plant info of the harvesting tile in front of the player. Several systems share the
/// window (ActionObjectManager, HarvestManager, EngageManager): each line belongs to the owner that
/// set it, and Disable and Reset remove only that owner's lines. The line list is shown while it has
/// a line.
/// </summary>
public class TriggerPromptWindow : MonoBehaviour
{
    private class ButtonPrompt
    {
        public InputManager.ButtonType m_button;
        public LocalizationInfo m_text;
        public Sprite m_icon;
        public object m_owner;
        public bool m_active;
    }

    /// <summary>
    /// One item per line; each item binds ButtonIcon (a SetButtonIcon), Text, Icon and Active.
    /// </summary>
    [SerializeField]
    private GUITemplateList m_buttonList;

    /// <summary>
    /// Receives the plant view of HarvestManager (PlantName, PlantLevel).
    /// </summary>
    [SerializeField]
    private GUITemplate m_plantInfo;

    private List<ButtonPrompt> m_prompts = new List<ButtonPrompt>();

    /// <summary>
    /// Shows a line for button, owned by owner, replacing the line that owner already had for that
    /// button. text and icon may be null to show the glyph alone; active marks the action as the one
    /// in progress (the water button while watering).
    /// </summary>
    public void SetButton(InputManager.ButtonType button, LocalizationInfo text, Sprite icon, object owner, bool active = false)
    {
        ButtonPrompt prompt = m_prompts.Find(x => x.m_button == button && x.m_owner == owner);
        if (prompt == null)
        {
            prompt = new ButtonPrompt();
            prompt.m_button = button;
            prompt.m_owner = owner;
            m_prompts.Add(prompt);
        }

        prompt.m_text = text;
        prompt.m_icon = icon;
        prompt.m_active = active;

        UpdateButtons();
    }

    /// <summary>
    /// Removes the line owner has for button, if any.
    /// </summary>
    public void Disable(InputManager.ButtonType button, object owner)
    {
        m_prompts.RemoveAll(x => x.m_button == button && x.m_owner == owner);

        UpdateButtons();
    }

    /// <summary>
    /// Removes every line of owner; the lines of other owners stay.
    /// </summary>
    public void Reset(object owner)
    {
        m_prompts.RemoveAll(x => x.m_owner == owner);

        UpdateButtons();
    }

    /// <summary>
    /// Removes every line, whoever set it, and hides the plant info.
    /// </summary>
    public void ResetAll()
    {
        m_prompts.Clear();

        UpdateButtons();

        if (m_plantInfo != null)
        {
            m_plantInfo.OnUpdateGUI(GUIStrings.PlantName, new ViewData(ViewData.Action.SetActive, false));
        }
    }

    public void SetPlantInfo(Hashtable plantInfo)
    {
        if (m_plantInfo != null)
        {
            m_plantInfo.OnUpdateGUI(plantInfo);
        }
    }

    private void UpdateButtons()
    {
        if (m_buttonList == null)
        {
            return;
        }

        List<Hashtable> lines = new List<Hashtable>();
        for (int i = 0; i < m_prompts.Count; i++)
        {
            ButtonPrompt prompt = m_prompts[i];

            Hashtable line = new Hashtable();
            line[GUIStrings.ButtonIcon] = prompt.m_button;
            if (prompt.m_text != null)
            {
                line[GUIStrings.Text] = new ViewData(ViewData.Action.SetActive, true, prompt.m_text);
            }
            else
            {
                line[GUIStrings.Text] = new ViewData(ViewData.Action.SetActive, false);
            }
            if (prompt.m_icon != null)
            {
                line[GUIStrings.Icon] = new ViewData(ViewData.Action.SetActive, true, prompt.m_icon);
            }
            else
            {
                line[GUIStrings.Icon] = new ViewData(ViewData.Action.SetActive, false);
            }
            line[GUIStrings.Active] = new ViewData(ViewData.Action.SetActive, prompt.m_active);
            lines.Add(line);
        }

        m_buttonList.OnUpdateGUI(lines);
        m_buttonList.gameObject.SetActive(lines.Count > 0);
    }
}
