using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[Serializable] [RuntimeSerializable(true, false)]
public class TutorialSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int[] m_completedTutorialIDs;

    public TutorialSave() { }
    /// <summary>
    /// Stores only the IDs of completed tutorials, in the order of the renderer's list.
    /// </summary>
    public TutorialSave(TutorialRenderer tutorialManager) : base(saveAttempted: true) {
        m_completedTutorialIDs = new int[tutorialManager.m_completedTutorials.Count];
        for (int i = 0; i < tutorialManager.m_completedTutorials.Count; ++i) {
            m_completedTutorialIDs[i] = tutorialManager.m_completedTutorials[i].ID;
        }
    }

    public int[] CompletedTutorialIDs { get { return m_completedTutorialIDs; } }
}
