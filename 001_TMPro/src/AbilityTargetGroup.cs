/// <summary>
/// Holds the candidate target lists for one battle side in two sets: lists aimed at a single target
/// and lists aimed at a whole group. The current grouping picks which set and which cursor the
/// selection properties read and write, so each set keeps its own cursor across SetGrouping
/// switches. Lists are created with NewList and filled by the caller. Validate then drops empty
/// lists, and the current set must hold a list before Count or GetTargets is read, since
/// CurrentList indexes it directly. NextList and PrevList cycle the cursor with wraparound, and the
/// priority and TryToTarget methods jump it to the list holding a given character.
/// </summary>
public class AbilityTargetGroup
{    
    private BattleSide m_side;
    private BaseAbility.TargetGroup m_currentGrouping;


    /// <summary>
    /// Lists used when the grouping is All; each entry is one set of targets that GetTargets
    /// returns together.
    /// </summary>
    private System.Collections.Generic.List<AbilityTargetList> m_multiLists = new System.Collections.Generic.List<AbilityTargetList>();

    /// <summary>
    /// Lists used for every grouping other than All.
    /// </summary>
    private System.Collections.Generic.List<AbilityTargetList> m_singleLists = new System.Collections.Generic.List<AbilityTargetList>();

    /// <summary>
    /// Cursor into m_singleLists, kept apart from the multi cursor so that switching grouping and
    /// back restores the earlier choice.
    /// </summary>
    private int m_selectedSingleList;

    private int m_selectedMultiList;



    public AbilityTargetGroup(BattleSide side, BaseAbility.TargetGroup defaultGrouping)
    {
        m_side = side;
        m_currentGrouping = defaultGrouping;
    }



    public BattleSide Side
    {
        get
        {
            return m_side;
        }
    }

    /// <summary>
    /// Number of targets in the selected list of the current set, not the number of lists;
    /// Selections gives that.
    /// </summary>
    public int Count
    {
        get
        {
            return CurrentList.Count;
        }
    }

    public int Selections
    {
        get
        {
            return CurrentLists.Count;
        }
    }

    /// <summary>
    /// Any grouping other than All, including values outside the enum, falls back to the
    /// single-list set.
    /// </summary>
    private System.Collections.Generic.List<AbilityTargetList> CurrentLists
    {
        get
        {
            switch (m_currentGrouping)
            {
                case BaseAbility.TargetGroup.One:
                    return m_singleLists;

                case BaseAbility.TargetGroup.All:
                    return m_multiLists;

                default:
                    return m_singleLists;
            }
        }
    }

    /// <summary>
    /// Indexes the current set with its cursor, so reading this while that set holds no lists
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private AbilityTargetList CurrentList
    {
        get
        {
            switch (m_currentGrouping)
            {
                case BaseAbility.TargetGroup.One:
                    return this.m_singleLists[this.m_selectedSingleList];

                case BaseAbility.TargetGroup.All:
                    return this.m_multiLists[this.m_selectedMultiList];
                default:
                    return this.m_singleLists[this.m_selectedSingleList];
            }
        }
    }

    /// <summary>
    /// Routes reads and writes to the cursor of the current set, so Next and Prev work on either
    /// set without branching.
    /// </summary>
    private int CurrentSelected
    {
        get
        {
            switch (m_currentGrouping)
            {
                case BaseAbility.TargetGroup.One:
                    return this.m_selectedSingleList;

                case BaseAbility.TargetGroup.All:
                    return this.m_selectedMultiList;
                default:
                    return this.m_selectedSingleList;
            }
        }
        set
        {
            switch (m_currentGrouping)
            {
                case BaseAbility.TargetGroup.One:
                    this.m_selectedSingleList = value;
                    break;

                case BaseAbility.TargetGroup.All:
                    this.m_selectedMultiList = value;
                    break;
                default:
                    this.m_selectedSingleList = value;
                    break;
            }
        }
    }

    public void SetGrouping(BaseAbility.TargetGroup grouping)
    {
        m_currentGrouping = grouping;
        // The upper bound is the last list index, so a cursor equal to the list count is pulled
        // back onto the last list.
        CurrentSelected = UnityEngine.Mathf.Clamp(CurrentSelected, 0, UnityEngine.Mathf.Max(0, CurrentLists.Count - 1));
    }

    /// <summary>
    /// Adds the new list to the set named by targetGroup, whatever the current grouping, and
    /// returns it for the caller to fill; the cursors are left unchanged.
    /// </summary>
    public AbilityTargetList NewList(BaseAbility.TargetGroup targetGroup)
    {        
        AbilityTargetList list = new AbilityTargetList();

        switch (targetGroup)
        {
            case BaseAbility.TargetGroup.One:
                this.m_singleLists.Add(list);
                break;

            case BaseAbility.TargetGroup.All:
                this.m_multiLists.Add(list);
                break;

            default:
                this.m_singleLists.Add(list);
                break;
        }

        return list;
    }

    /// <summary>
    /// Moves each cursor to the list holding source; there is no break, so if several lists hold it
    /// the last one wins. Every list is also told to select source, which resets lists not holding
    /// it to their first target. If no list holds source, the cursor keeps its old value.
    /// </summary>
    public void SelectPriority(BattleCharacter source)
    {
        int i = 0;

        for (i = 0; i < m_multiLists.Count; i++)
        {
            if (m_multiLists[i].Contains(source))
            {
                m_selectedMultiList = i;
            }

            m_multiLists[i].SelectPriority(source);
        }

        for (i = 0; i < m_singleLists.Count; i++)
        {
            if (m_singleLists[i].Contains(source))
            {
                m_selectedSingleList = i;
            }

            m_singleLists[i].SelectPriority(source);
        }
    }

    /// <summary>
    /// Returns the whole selected list as a new array, so changing it does not change the list.
    /// </summary>
    public BattleCharacter[] GetTargets()
    {
        return CurrentList.GetTargets();
    }

    /// <summary>
    /// Direction depends on the side: on the Enemy side NextList moves the cursor forward, on the
    /// Player side or any other it moves backward, and PrevList mirrors this.
    /// </summary>
    public void NextList()
    {
        switch (Side)
        {
            case BattleSide.Enemy:
                Next();
                break;

            case BattleSide.Player:
            default:
                Prev();
                break;
        }
    }

    /// <summary>
    /// Steps forward and wraps: with 3 lists, cursor 2 becomes 3, equals the count and is reset to
    /// 0.
    /// </summary>
    private void Next()
    {
        CurrentSelected += 1;

        if (CurrentSelected == CurrentLists.Count)
        {
            CurrentSelected = 0;
        }
    }

    /// <summary>
    /// Steps backward and wraps: with 3 lists, cursor 0 becomes -1 and is set to 2, the last index.
    /// </summary>
    private void Prev()
    {
        CurrentSelected -= 1;

        if (CurrentSelected == -1)
        {
            CurrentSelected = CurrentLists.Count - 1;
        }
    }

    public void PrevList()
    {
        switch (Side)
        {
            case BattleSide.Enemy:
                Prev();
                break;

            case BattleSide.Player:
            default:
                Next();
                break;
        }
    }

    /// <summary>
    /// Drops every empty list from both sets and fails only when both sets end up empty. Cursors
    /// are moved back when a removal shifts or ends their set.
    /// </summary>
    public bool Validate()
    {
        int i = 0;
        //Validate multi-list
        for(i = 0; i < m_multiLists.Count; i++)
        {
            if (!m_multiLists[i].Validate())
            {
                m_multiLists.RemoveAt(i);
                // If the removed list lay before the cursor, the cursor steps back to stay on the
                // same list; if the cursor now runs past the end, it steps back onto the new last
                // list. Example: lists A, B, C with cursor 2 on C; removing A gives cursor 1,
                // still on C, while removing C gives cursor 1, now on B.
                if (i < m_selectedMultiList || m_selectedMultiList >= m_multiLists.Count)
                    m_selectedMultiList = UnityEngine.Mathf.Max(0, m_selectedMultiList - 1);
                // Re-checks this index, which now holds the list that followed the removed one.
                i--;
            }
        }

        //Validate single-list
        for (i = 0; i < m_singleLists.Count; i++)
        {
            if (!m_singleLists[i].Validate())
            {
                m_singleLists.RemoveAt(i);
                // Same cursor rule as for the multi lists.
                if (i < m_selectedSingleList || m_selectedSingleList >= m_singleLists.Count)
                    m_selectedSingleList = UnityEngine.Mathf.Max(0, m_selectedSingleList - 1);
                i--;
            }
        }

        //Did it fail?
        if (m_multiLists.Count == 0 && m_singleLists.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// For each character in order, moves each set's cursor to the first list holding it and
    /// selects that character inside the list. Later characters overwrite earlier matches, so the
    /// last character that is found anywhere decides each cursor. Returns true if any character was
    /// found; an empty characters list returns false and changes nothing.
    /// </summary>
    public bool SelectLastPriority(System.Collections.Generic.List<BattleCharacter> characters)
    {
        int i = 0, j;
        bool result = false;

        for(i = 0; i < characters.Count; i++)
        {
            //Try to find target in a multi list
            for (j = 0; j < m_multiLists.Count; j++)
            {
                if (m_multiLists[j].Contains(characters[i]))
                {
                    m_selectedMultiList = j;
                    m_multiLists[j].SelectPriority(characters[i]);
                    result = true;
                    break;
                }
            }

            //Try to find target in a single list
            for (j = 0; j < m_singleLists.Count; j++)
            {
                if (m_singleLists[j].Contains(characters[i]))
                {
                    m_selectedSingleList = j;
                    m_singleLists[j].SelectPriority(characters[i]);
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Moves the single cursor to the first single list holding character, then the multi cursor to
    /// the first multi list holding it, so both cursors may move in one call. Unlike
    /// SelectPriority, lists that do not hold character keep their own selection.
    /// </summary>
    public bool TryToTarget(BattleCharacter character)
    {
        int i;
        bool result = false;

        //Try to find target in a single list
        for (i = 0; i < m_singleLists.Count; i++)
        {
            if (m_singleLists[i].TryToTarget(character))
            {
                m_selectedSingleList = i;
                result = true;
                break;
            }
        }

        //Try to find target in a multi list
        for (i = 0; i < m_multiLists.Count; i++)
        {
            if (m_multiLists[i].TryToTarget(character))
            {
                m_selectedMultiList = i;
                result = true;
                break;
            }
        }

        return result;
    }
}
