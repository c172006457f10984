/*
 * Drives the battle HUD. It keeps growable pools of target cursors and health bars that are reused
 * rather than destroyed. It also fades the root canvas, forwards turn-queue updates, and toggles
 * the fast-forward icon and button. SetOff returns every assigned health bar to the free pool,
 * hides both fast-forward objects, and deactivates the menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleMenu : MonoBehaviour
{
    public MenuToggler menuToggler;

    [Header("Templates")]
    public GUITemplate mainTemplate;
    public GUITemplateList actionButtonList;
    public GUITemplateList abilityButtonList;
    public GUITemplateList itemButtonList;
    public GUITemplate turnSequence;
    public GUITemplate shortcutBar;
    public GUITemplate abilityInfoCard;
    public GUITemplate m_submenuSelector;
    public GUITemplate m_rbActionTemplate;
    public GUITemplate m_lbActionTemplate;
    public TextWindow battlePrompt;
    public WorldToScreen cursor;
    public Sprite abilityIcon;
    public Sprite itemIcon;
    public Sprite stanceIcon;
    public PagePips pagePips;
    public AnimationClip fadeInAnimation;
    public AnimationClip fadeOutAnimation;
    public bool useShortcutBar;

    [SerializeField]
    TurnSequenceFader m_turnSequenceController;
    [SerializeField]
    GameObject m_fastForwardIcon;
    [SerializeField]
    GameObject m_fastForwardButton;

    /// <summary>
    /// One cursor per current target, by index; entries past the target count stay pooled but
    /// inactive.
    /// </summary>
    List<WorldToScreen> m_targetCursors = new List<WorldToScreen>();
    /// <summary>
    /// Free health bars, ready for reuse by GetHealthBar.
    /// </summary>
    List<GUITemplate> m_healthBars = new List<GUITemplate>();
    /// <summary>
    /// Health bars handed out since the last SetOff.
    /// </summary>
    List<GUITemplate> m_assignedHealthBars = new List<GUITemplate>();

    /// <summary>
    /// Returns the live pool list, including inactive cursors.
    /// </summary>
    public List<WorldToScreen> TargetCursors
    {
        get { return m_targetCursors; }
    }

    /// <summary>
    /// Example: with 3 pooled cursors and 2 targets, cursors 0 and 1 are retargeted and cursor 2 is
    /// hidden. With 5 targets, 2 more are created. A null array hides them all.
    /// </summary>
    public void UpdateTargetCursors(BattleCharacter[] battleTargets)
    {
        if (battleTargets != null)
        {
            for (int i = 0; i < battleTargets.Length; i++)
            {
                WorldToScreen targetCursor = null;

                if (i >= m_targetCursors.Count)
                {
                    targetCursor = CreateGUICursor(cursor.gameObject);
                    m_targetCursors.Add(targetCursor);
                }
                else
                {
                    targetCursor = m_targetCursors[i];
                }

                targetCursor.gameObject.SetActive(true);

                SetGridCursorTarget(targetCursor, battleTargets[i]);
            }

            for (int i = battleTargets.Length; i < m_targetCursors.Count; i++)
            {
                m_targetCursors[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < m_targetCursors.Count; i++)
            {
                m_targetCursors[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the name label through the cursor's GUITemplate, then anchors the cursor to the
    /// target's head socket plus its cursor offset.
    /// </summary>
    void SetGridCursorTarget(WorldToScreen worldToScreen, BattleCharacter target)
    {
        Hashtable templateData;

        //The name of the unit being targeted
        templateData = new Hashtable()
            {
                {GUIStrings.Name, target.DisplayName}
            };

        // Takes the first GUITemplate found on the cursor or its children.
        worldToScreen.GetComponentInChildren<GUITemplate>().OnUpdateGUI(templateData);

        worldToScreen.worldParent = target.view.VisualCharacter.Sockets.GetSocket(CharacterSocketInfo.Socket.Head);
        worldToScreen.worldOffset = target.view.VisualCharacter.CursorOffset;
        // Applies the new parent and offset right away instead of waiting for the next update.
        worldToScreen.UpdatePosition();
    }

    /// <summary>
    /// Spawns at the origin under this menu and resets localScale to one, since SetParent keeps
    /// world scale by default; returns null if the prefab has no WorldToScreen.
    /// </summary>
    WorldToScreen CreateGUICursor(GameObject prefab)
    {
        GameObject cursorObject = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

        cursorObject.transform.SetParent(transform);
        cursorObject.transform.localScale = Vector3.one;
        return cursorObject.GetComponent<WorldToScreen>();
    }

    public void DoTurnAnimation()
    {
        turnSequence.GetComponent<Animation>().Play();
    }

    public void FadeInRoot()
    {
        CanvasGroup rootCanvaseGroup = GetComponent<CanvasGroup>();

        if (rootCanvaseGroup != null)
        {
            // Alpha is forced to 0 first, so the 0.25 fade always starts from invisible. There is
            // no effect without a CanvasGroup.
            rootCanvaseGroup.alpha = 0.0f;
            rootCanvaseGroup.FadeIn(0.25f);
        }
    }

    public void SetOff()
    {
        CanvasGroup rootCanvaseGroup = GetComponent<CanvasGroup>();

        if (rootCanvaseGroup != null)
        {
            rootCanvaseGroup.alpha = 0.0f;
        }

        // Returns every assigned bar to the free pool before the menu deactivates.
        for (int i = 0; i < m_assignedHealthBars.Count; i++)
        {
            m_assignedHealthBars[i].gameObject.SetActive(false);
            m_healthBars.Add(m_assignedHealthBars[i]);
        }

        m_assignedHealthBars.Clear();

        HideFastForwardButton();
        HideFastForward();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reuses the oldest free bar, or spawns a new one, and tracks it as assigned; bars only return
    /// to the pool through SetOff.
    /// </summary>
    public GUITemplate GetHealthBar()
    {
        GUITemplate healthBar = null;

        if (m_healthBars.Count > 0)
        {
            healthBar = m_healthBars[0];
            m_healthBars.RemoveAt(0);
        }
        else
        {
            healthBar = SpawnHealthBar();
        }

        m_assignedHealthBars.Add(healthBar);
        healthBar.gameObject.SetActive(true);

        return healthBar;
    }

    GUITemplate SpawnHealthBar()
    {
        // New bars go under the main template's enemy party binding target, at zero local position
        // and unit scale.
        Component parent = mainTemplate.GetBindingTarget(GUIStrings.EnemyPartyTemplate);
        GUITemplate healthBar = Instantiate(GameManager.GUIManager.m_guiHealthBarPrefab);
        Transform hRoot = healthBar.transform;

        hRoot.SetParent(parent.transform);
        hRoot.localPosition = Vector3.zero;
        hRoot.localScale = Vector3.one;

        return healthBar;
    }

    /// <summary>
    /// Both turn GUI calls simply delegate to the turn sequence controller.
    /// </summary>
    public void InitTurnGUI()
    {
        m_turnSequenceController.InitQueue();
    }

    public void UpdateTurnGUI()
    {
        m_turnSequenceController.DoUpdateQueue();
    }

    /// <summary>
    /// The icon and the button are separate objects with their own show and hide methods.
    /// </summary>
    public void HideFastForward()
    {
        m_fastForwardIcon.SetActive(false);
    }

    public void ShowFastForward()
    {
        m_fastForwardIcon.SetActive(true);
    }

    public void HideFastForwardButton()
    {
        m_fastForwardButton.SetActive(false);
    }

    public void ShowFastForwardButton()
    {
        m_fastForwardButton.SetActive(true);
    }
}
