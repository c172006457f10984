using UnityEngine;
using System.Collections.Generic;

public static class FoMExtensions
{
    /// <summary>
    /// Adds the tags of a gameobject (its MultiTag tags and its own tag) to the given list.
    /// </summary>
    public static void GetTags(this GameObject obj, List<string> m_cachedTagList)
    {
        // The shared static list is refilled by GetComponents, so this is not safe to call
        // re-entrantly or from several threads.
        obj.GetComponents<MultiTag>(m_multiTagList);
        if (m_multiTagList.Count > 0)
        {
            // Only the first MultiTag component's tags are used.
            m_cachedTagList.AddRange(m_multiTagList[0].Tags);
        }

        m_cachedTagList.Add(obj.tag);
    }
    private static List<MultiTag> m_multiTagList = new List<MultiTag>();

    /// <summary>
    /// Applies the layer to this transform and every descendant recursively.
    /// </summary>
    public static void SetLayer(this Transform trans, int layer)
    {
        SetLayer(trans.gameObject, layer);
        foreach (Transform sub in trans)
        {
            SetLayer(sub, layer);
        }
    }
    private static void SetLayer(GameObject target, int layer)
    {
        // Objects on the shadow layer keep their layer.
        if (target.layer != Ground.ShadowLayer)
        {
            target.layer = layer;
        }
    }
}
