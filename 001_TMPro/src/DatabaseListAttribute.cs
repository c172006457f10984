/*
 * Property attribute storing an asset list ID plus two flags, clean and selectionRequired; both
 * flags are false unless passed, and all three values are fixed at construction.
 */
using UnityEngine;

public class DatabaseListAttribute : PropertyAttribute
{
    public readonly string m_assetListID;
    public readonly bool m_clean;
    public readonly bool m_selectionRequired;

    public DatabaseListAttribute(string assetListID, bool clean = false, bool selectionRequired = false)
    {
        this.m_assetListID = assetListID;
        m_clean = clean;
        m_selectionRequired = selectionRequired;
    }
}
