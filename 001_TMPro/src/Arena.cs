/*
 * Level that caches a SlotManager from its hierarchy for other code to read.
 */
using UnityEngine;

public class Arena : BaseLevel
{
    #region VARIABLES

    SlotManager m_slotManager;

    #endregion

    #region GETTERS

    public SlotManager SlotManager { get { return m_slotManager; } }

    #endregion

    #region UNITY CALLS
    protected override void Awake()
    {
        base.Awake();

        // Searches this object and its children; null if none.
        m_slotManager = GetComponentInChildren<SlotManager>();
    }
    #endregion
}
