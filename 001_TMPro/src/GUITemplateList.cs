using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list view: one item GUITemplate per entry of a List&lt;Hashtable&gt;, in order. The items are
/// the GUITemplates directly under this object; when a list is longer, more are cloned from
/// m_itemTemplate, or from the first item when that is unset, and added at the end. Items past the
/// end of the current list are hidden, never destroyed, so a GUIMenuController over this list
/// counts only the shown ones as buttons. An item with a GUIItemPrefab (a GUIItemPanel) is given
/// that menu and its index, so pointing at it or clicking it selects or submits it.
/// </summary>
public class GUITemplateList : MonoBehaviour
{
    /// <summary>
    /// An update of one item only: data goes to ItemTemplates[index].
    /// </summary>
    public class IndexUpdate
    {
        private Hashtable m_data;
        private int m_index;

        public IndexUpdate(Hashtable data, int index)
        {
            m_data = data;
            m_index = index;
        }

        public Hashtable Data
        {
            get { return m_data; }
        }

        public int Index
        {
            get { return m_index; }
        }
    }

    /// <summary>
    /// The item to clone; it is not an item itself, even when it lies under this object. Left unset,
    /// the first item is cloned.
    /// </summary>
    [SerializeField]
    private GUITemplate m_itemTemplate;

    private List<GUITemplate> m_itemTemplates;
    private int m_count;

    /// <summary>
    /// Every item made so far, hidden ones included, in list order.
    /// </summary>
    public List<GUITemplate> ItemTemplates
    {
        get
        {
            InitItems();
            return m_itemTemplates;
        }
    }

    /// <summary>
    /// The number of entries of the last list shown.
    /// </summary>
    public int Count
    {
        get { return m_count; }
    }

    /// <summary>
    /// Makes sure at least count items exist, cloning new ones as needed; new items start as the
    /// template they are cloned from.
    /// </summary>
    public void InitInstances(int count)
    {
        InitItems();

        GUITemplate template = m_itemTemplate;
        if (template == null && m_itemTemplates.Count > 0)
        {
            template = m_itemTemplates[0];
        }
        if (template == null)
        {
            return;
        }

        while (m_itemTemplates.Count < count)
        {
            GUITemplate item = Instantiate(template);
            item.transform.SetParent(transform, false);
            item.name = template.name;
            InitItem(item, m_itemTemplates.Count);
            m_itemTemplates.Add(item);
        }
    }

    /// <summary>
    /// Shows one item per entry, each updated with its entry, and hides the rest. A null entry
    /// leaves its item as it was.
    /// </summary>
    public void OnUpdateGUI(List<Hashtable> list)
    {
        int count = (list != null) ? list.Count : 0;
        InitInstances(count);

        for (int i = 0; i < m_itemTemplates.Count; i++)
        {
            bool shown = i < count;
            m_itemTemplates[i].gameObject.SetActive(shown);
            if (shown)
            {
                m_itemTemplates[i].OnUpdateGUI(list[i]);
            }
        }

        m_count = Mathf.Min(count, m_itemTemplates.Count);
    }

    /// <summary>
    /// Updates the one item the update names; an index with no item is ignored.
    /// </summary>
    public void OnUpdateGUI(IndexUpdate update)
    {
        InitItems();

        if (update.Index >= 0 && update.Index < m_itemTemplates.Count)
        {
            m_itemTemplates[update.Index].OnUpdateGUI(update.Data);
        }
    }

    private void InitItems()
    {
        if (m_itemTemplates != null)
        {
            return;
        }

        m_itemTemplates = new List<GUITemplate>();
        for (int i = 0; i < transform.childCount; i++)
        {
            GUITemplate item = transform.GetChild(i).GetComponent<GUITemplate>();
            if (item != null && item != m_itemTemplate)
            {
                InitItem(item, m_itemTemplates.Count);
                m_itemTemplates.Add(item);
            }
        }
    }

    private void InitItem(GUITemplate item, int index)
    {
        GUIItemPrefab itemPrefab = item.GetComponent<GUIItemPrefab>();
        if (itemPrefab != null)
        {
            GUIMenuController[] menus = GetComponentsInParent<GUIMenuController>(true);
            itemPrefab.Init((menus.Length > 0) ? menus[0] : null, index);
        }
    }
}
