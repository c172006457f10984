/*
 * Holds the authored data for one quest: its objectives, reward bundle, hidden flag and completion
 * notification text. Each QuestObjective builds its localized text on demand. It can fill in the
 * player's current count of a required item from the main inventory, and its completion
 * notification wraps that objective's completed text. GetObjective maps a stored objective ID back
 * to its settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DatabaseQuest : BaseAsset
{
    [Serializable]
    public class QuestObjective : IDIndieObject
    {
        public bool m_activatesWithPreviousObjective;
        public bool m_autoCompletes = false;
        public LocalizationSelection m_locName;
        public ActionRequirement m_requirements;
        public float m_questProgress;
        public bool m_timed;
        public float m_time;
        public ObjectiveTextInfo m_textInfo;
        public Color m_timerColor;
        public Sprite m_icon;
        public bool m_notificationOnComplete;
        public LocalizationSelection m_notificationText;

        /// <summary>
        /// Both constructors create every nested settings object, so the text properties can read
        /// m_textInfo and m_locName without null checks. The timer colour defaults to white.
        /// </summary>
        public QuestObjective(string name) : base(name)
        {
            m_locName = new LocalizationSelection();
            m_requirements = new ActionRequirement();
            m_textInfo = new ObjectiveTextInfo();
            m_timerColor = Color.white;
            m_notificationText = new LocalizationSelection();
        }

        public QuestObjective(string name, int id) : base(name, id)
        {
            m_locName = new LocalizationSelection();
            m_requirements = new ActionRequirement();
            m_textInfo = new ObjectiveTextInfo();
            m_timerColor = Color.white;
            m_notificationText = new LocalizationSelection();
        }

        public LocalizationInfo Text
        {
            get
            {
                // With item text, the format arguments are the owned count capped at the required
                // count, then the required count, then the item itself. For example, owning 7 of a
                // required 5 gives 5, 5, so progress never shows more than the target.
                if (m_textInfo.m_useItemText)
                {
                    int playerItemQuantity = GameManager.InventoryManager.GetItemQuantity(m_textInfo.m_item.type, m_textInfo.m_item.id, false, InventoryManager.InventoryType.Main);
                    return new LocalizationInfo(m_locName, new object[]
                    {
                        Mathf.Min(playerItemQuantity, m_textInfo.m_item.Quantity),
                        m_textInfo.m_item.Quantity,
                        m_textInfo.m_item.DatabaseItem
                    });
                }
                return new LocalizationInfo(m_locName, new object[0]);
            }
        }

        public LocalizationInfo CompletedText
        {
            get
            {
                // Completed text puts the required quantity in both count slots, so it always
                // reads as fully collected (for example 5 of 5), whatever the inventory holds.
                if (m_textInfo.m_useItemText)
                {
                    int playerItemQuantity = GameManager.InventoryManager.GetItemQuantity(m_textInfo.m_item.type, m_textInfo.m_item.id, false, InventoryManager.InventoryType.Main);
                    return new LocalizationInfo(m_locName, new object[]
                    {
                        m_textInfo.m_item.Quantity,
                        m_textInfo.m_item.Quantity,
                        m_textInfo.m_item.DatabaseItem
                    });
                }
                return new LocalizationInfo(m_locName, new object[0]);
            }
        }

        /// <summary>
        /// Nests this objective's completed text as the single argument of the notification string.
        /// </summary>
        public LocalizationInfo GetCompletedNotificationText()
        {
            return new LocalizationInfo(m_notificationText, new object[]
            {
                CompletedText
            });
        }
    }

    [Serializable]
    public class QuestRewards
    {
        public int m_daler;
        public int m_xp;
        public List<GameItem> m_items = new List<GameItem>();

        /// <summary>
        /// True when any reward exists: positive daler, positive XP, or at least one item. Zero or
        /// negative amounts count as no reward.
        /// </summary>
        public bool HasContent()
        {
            return m_daler > 0 || m_xp > 0 || m_items.Count > 0;
        }
    }

    [Serializable]
    public class ObjectiveTextInfo
    {
        public bool m_useItemText;
        public GameItem m_item = new GameItem();
    }

    public float m_gameProgress;
    public List<QuestObjective> m_objectives = new List<QuestObjective>();
    public QuestRewards m_rewards = new QuestRewards();

    public bool m_hidden;
    public bool m_notificationOnComplete;
    public LocalizationSelection m_notificationText = new LocalizationSelection();

    /// <summary>
    /// Linear search using FoMGUID.IsID; returns the first match in list order, or null when no
    /// objective matches.
    /// </summary>
    public QuestObjective GetObjective(int id)
    {
        for (int i = 0; i < m_objectives.Count; ++i)
        {
            if (FoMGUID.IsID(m_objectives[i].ID, id))
            {
                return m_objectives[i];
            }
        }
        return null;
    }

    public LocalizationInfo GetCompletedText()
    {
        return new LocalizationInfo(m_notificationText, false, this);
    }
}
