/*
 * Holds serializable settings for one part of a multi-part character: behaviour flags, the socket
 * it uses, and lists of part indices that protect it or belong to it. The two lookups are linear
 * searches over the protection lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class CharacterPart {

    public bool m_separateVisuals;
    public bool m_individualActions;
    public bool m_independentStances;
    public bool m_individualAnimations;
    public CharacterSocketInfo.Socket m_socket;
    public bool m_activeOnlyWhenTargetable;
    public bool m_attachedToParent = true;

    /// <summary>
    /// These are indices into the parent's SubParts, and the sub-part list below is indexed into
    /// this character's own SubParts. While any listed part is alive, BattlePartInfo.IsProtected
    /// returns true.
    /// </summary>
    public List<int> m_protectedByParentParts = new List<int>();
    public List<int> m_protectedBySubParts = new List<int>();
    public List<int> m_subParts = new List<int>();
	
	/// <summary>
	/// Returns true if the index appears anywhere in the list. Duplicate entries make no difference
	/// to the result.
	/// </summary>
	public bool ProtectedByParentPart(int index) {

        for(int i = 0; i < m_protectedByParentParts.Count; ++i) {
            if(m_protectedByParentParts[i] == index) {
                return true;
            }
        }

        return false;
    }

    public bool ProtectedBySubPart(int index) {

        for(int i = 0; i < m_protectedBySubParts.Count; ++i) {
            if(m_protectedBySubParts[i] == index) {
                return true;
            }
        }

        return false;
    }
}
