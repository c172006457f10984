/*
 * Records which tutorials are complete by saving only their IDs, taken from the renderer's
 * completed list.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[Serializable] [RuntimeSerializable(true, false)]
public class TutorialSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private int[] m_completedTutorialIDs;

    public TutorialSave() { }
    public TutorialSave(TutorialRenderer tutorialManager) : base(saveAttempted: true) {
        // The list capacity matches the source count, but null entries are skipped, so the saved
        // array can be shorter than the source list.
        var ids = new System.Collections.Generic.List<int>(tutorialManager.m_completedTutorials.Count);
        for (int i = 0; i < tutorialManager.m_completedTutorials.Count; ++i) {
            if (tutorialManager.m_completedTutorials[i] != null) {
                ids.Add(tutorialManager.m_completedTutorials[i].ID);
            }
        }
        m_completedTutorialIDs = ids.ToArray();
    }

    public int[] CompletedTutorialIDs { get { return m_completedTutorialIDs; } }
}
