/*
 * Holds the main quest line as an ordered array of quest IDs. The indexer turns a position into
 * its quest through DatabaseLoader.Quests, and Count and Length both give the array length.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Quest Settings", menuName = "FoM/Settings/Quest Settings")]
public class QuestSettings : BaseAsset
{
    [SerializeField, DatabaseList("States/Quests/", false, false)]
    private int[] m_mainQuestLine;

    /* --- FUNCTIONS --- */
    public int[] MainQuestLine { get { return m_mainQuestLine; } }
    public int Count { get { return MainQuestLine.Length; } }
    public DatabaseQuest this[int index] { get { return DatabaseLoader.Quests.GetAsset(MainQuestLine[index]); } }
    public int Length { get { return m_mainQuestLine.Length; } }
}
