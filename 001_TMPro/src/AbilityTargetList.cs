/// <summary>
/// Stores an ordered list of battle characters for one targeting choice, along with the index of
/// the chosen one; membership, selection and lookup all compare by reference, so a separate but
/// equal object does not match.
/// </summary>
public class AbilityTargetList
{
    /// <summary>
    /// Index of the chosen target; GetTargets does not use it and returns every target.
    /// </summary>
    private int m_selectedTarget;

    private System.Collections.Generic.List<BattleCharacter> m_targets = new System.Collections.Generic.List<BattleCharacter>();    



    public int Count
    {
        get
        {
            return m_targets.Count;
        }
    }



    public void Add(BattleCharacter source)
    {
        m_targets.Add(source);
    }

    public void Add(System.Collections.Generic.List<BattleCharacter> targets)
    {
        for (int i = 0; i < targets.Count; i++)
        {
            Add(targets[i]);
        }
    }

    public bool Contains(BattleCharacter source)
    {
        int i;

        for (i = 0; i < m_targets.Count; i++)
        {
            if (object.ReferenceEquals(m_targets[i], source))
            {
                return true;
            }
        }

        return false;
    }

    public void SelectPriority(BattleCharacter source)
    {
        int i;

        for (i = 0; i < m_targets.Count; i++)
        {
            if (object.ReferenceEquals(m_targets[i], source))
            {
                m_selectedTarget = i;
                return;
            }
        }

        // A source that is not in the list resets the choice to the first target.
        m_selectedTarget = 0;
    }

    public BattleCharacter[] GetTargets()
    {
        return m_targets.ToArray();
    }

    /// <summary>
    /// A list is valid only while it holds at least one target; AbilityTargetGroup removes lists
    /// that fail this.
    /// </summary>
    public bool Validate()
    {
        return m_targets.Count > 0;
    }

    /// <summary>
    /// Unlike SelectPriority, a miss leaves the current choice unchanged and returns false.
    /// </summary>
    public bool TryToTarget(BattleCharacter character)
    {
        int i;

        for (i = 0; i < m_targets.Count; i++)
        {
            if (object.ReferenceEquals(m_targets[i], character))
            {
                m_selectedTarget = i;
                return true;
            }
        }

        return false;
    }
}
