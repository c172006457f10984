/*
 * Holds a selection's utility type, ID and info value so a localization selection can be stored
 * and read back through three read-only properties; the constructor takes all three straight from
 * the given selection.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

#region Structures
[System.Serializable]
[RuntimeSerializable]
public class LocalizationSelectionSave : BaseSaveObject {
    private LocalizationManager.UtilityType m_utilityType;
    private int m_id;
    private UtilityLocalizationData.BaseLocalization.Info m_info;

    public LocalizationSelectionSave() { }
    public LocalizationSelectionSave(LocalizationSelection selection) {
        m_utilityType = selection.UtilityType;
        m_id = selection.ID;
        m_info = selection.m_info;
    }

    #region Properties
    public LocalizationManager.UtilityType UtilityType { get { return m_utilityType; } }
    public int ID { get { return m_id; } }
    public UtilityLocalizationData.BaseLocalization.Info Info { get { return m_info; } }
    #endregion
}
#endregion
