/*
 * Holds an ability's candidate targets as a list of groups, tracks which group is selected, and
 * keeps a One-or-All grouping mode that every group shares. AbilityManager fills it through
 * NewGroup, then Validate drops groups that fail and SelectPriority picks the starting group.
 * UpdateTargets maps directional input: vertical moves between lists and horizontal cycles groups
 * with wraparound. The count, selection and target reads all index m_groups[m_selectedGroup].
 */
using System.Collections.Generic;

public class AbilityTargets
{
    private BattleSide m_targetPriority;
    List<AbilityTargetGroup> m_groups = new List<AbilityTargetGroup>();
    private int m_selectedGroup;
    /// <summary>
    /// Copied into each group created by NewGroup, and pushed to every group by ToggleGrouping.
    /// </summary>
    private BaseAbility.TargetGroup m_currentGrouping;

    public AbilityTargets(BattleSide priority, BaseAbility.TargetGroup defaultGrouping)
    {
        m_targetPriority = priority;
        m_currentGrouping = defaultGrouping;
    }

    public int CurrentCount
    {
        get { return m_groups[m_selectedGroup].Count; }
    }

    public int Selections
    {
        get { return m_groups[m_selectedGroup].Selections; }
    }

    public int Groups
    {
        get { return m_groups.Count; }
    }

    public AbilityTargetGroup NewGroup(BattleSide side)
    {
        AbilityTargetGroup newGroup = new AbilityTargetGroup(side, m_currentGrouping);
        m_groups.Add(newGroup);
        return newGroup;
    }

    public void ToggleGrouping()
    {
        if (m_currentGrouping == BaseAbility.TargetGroup.One)
        {
            m_currentGrouping = BaseAbility.TargetGroup.All;
        }
        else if (m_currentGrouping == BaseAbility.TargetGroup.All)
        {
            m_currentGrouping = BaseAbility.TargetGroup.One;
        }
        for (int i = 0; i < m_groups.Count; i++)
        {
            m_groups[i].SetGrouping(m_currentGrouping);
        }
    }

    /// <summary>
    /// First pass: a group on the priority side that is not the source's side and can reselect the
    /// last player-targeted group. Second pass: the first group on the priority side, which then
    /// picks its own default. Otherwise group 0 is used.
    /// </summary>
    public void SelectPriority(BattleCharacter source)
    {
        for (int i = 0; i < m_groups.Count; i++)
        {
            if (m_targetPriority == m_groups[i].Side && (m_targetPriority != source.Side && m_groups[i].SelectLastPriority(GameManager.BattleManager.abilityManager.LastPlayerTargetedGroup)))
            {
                m_selectedGroup = i;
                return;
            }
        }
        for (int i = 0; i < m_groups.Count; i++)
        {
            if (m_targetPriority == m_groups[i].Side)
            {
                m_selectedGroup = i;
                m_groups[i].SelectPriority(source);
                return;
            }
        }
        m_selectedGroup = 0;
        m_groups[0].SelectPriority(source);
    }

    public BattleCharacter[] GetTargets()
    {
        return m_groups[m_selectedGroup].GetTargets();
    }

    /// <summary>
    /// Example: with 3 groups, moving on from index 2 wraps to 0.
    /// </summary>
    public void NextGroup()
    {
        m_selectedGroup++;
        if (m_selectedGroup == m_groups.Count)
        {
            m_selectedGroup = 0;
        }
    }

    public void PrevGroup()
    {
        m_selectedGroup--;
        if (m_selectedGroup == -1)
        {
            m_selectedGroup = m_groups.Count - 1;
        }
    }

    public void NextList()
    {
        m_groups[m_selectedGroup].PrevList();
    }

    public void PrevList()
    {
        m_groups[m_selectedGroup].NextList();
    }

    /// <summary>
    /// The i-- keeps the loop from skipping the group that shifts into the removed slot. Returns
    /// whether any group remains.
    /// </summary>
    public bool Validate()
    {
        for (int i = 0; i < m_groups.Count; i++)
        {
            if (!m_groups[i].Validate())
            {
                m_groups.RemoveAt(i);
                i--;
            }
        }
        return m_groups.Count > 0;
    }

    /// <summary>
    /// Handles at most one direction per call, checked in the order up, right, down, left. Returns
    /// true only when input was consumed.
    /// </summary>
    public bool UpdateTargets(BaseAbility currentAbility)
    {
        if (FoMInput.GetButton(InputManager.ButtonType.Up, InputManager.ButtonState.Down) || FoMInput.GetButton(InputManager.AxisType.Vertical, InputManager.Direction.Positive, InputManager.ButtonState.Down))
        {
            PrevList();
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Right, InputManager.ButtonState.Down) || FoMInput.GetButton(InputManager.AxisType.Horizontal, InputManager.Direction.Positive, InputManager.ButtonState.Down))
        {
            NextGroup();
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Down, InputManager.ButtonState.Down) || FoMInput.GetButton(InputManager.AxisType.Vertical, InputManager.Direction.Negative, InputManager.ButtonState.Down))
        {
            NextList();
        }
        else if (FoMInput.GetButton(InputManager.ButtonType.Left, InputManager.ButtonState.Down) || FoMInput.GetButton(InputManager.AxisType.Horizontal, InputManager.Direction.Negative, InputManager.ButtonState.Down))
        {
            PrevGroup();
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The first group that accepts the character becomes the selected group.
    /// </summary>
    public bool TryToTarget(BattleCharacter character)
    {
        for (int i = 0; i < m_groups.Count; i++)
        {
            if (m_groups[i].TryToTarget(character))
            {
                m_selectedGroup = i;
                return true;
            }
        }
        return false;
    }
}
