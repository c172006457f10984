/*
 * Adds extension methods: a recursive name search through a Transform hierarchy, and thin
 * forwarders that let enum flags and int IDs reach the BitmaskHelper and FoMGUID helpers with
 * member syntax.
 */
using UnityEngine;

public static class Extensions
{
    public static Transform Search(this Transform target, string name)
    {
        if (target.name == name)
        {
            return target;
        }

        // The search is depth-first and pre-order. The target is checked before its children, and
        // children go in index order, so the first match in that order wins. Null means no node in
        // the subtree has the name.
        for (int i = 0; i < target.childCount; ++i)
        {
            Transform found = Search(target.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    /// <summary>
    /// Flag tests on int-backed enums, as in BitmaskHelper.
    /// </summary>
    public static bool IsSet<T>(this T flags, T flag) where T : struct, System.Enum
    {
        return BitmaskHelper.IsSet(flags, flag);
    }

    public static bool IsAnySet<T>(this T flags, T checkFlags) where T : struct, System.Enum
    {
        return BitmaskHelper.IsAnySet(flags, checkFlags);
    }

    public static bool IsAllSet<T>(this T flags, T checkFlags) where T : struct, System.Enum
    {
        return BitmaskHelper.IsAllSet(flags, checkFlags);
    }

    public static T Set<T>(this T flags, T flag) where T : struct, System.Enum
    {
        return BitmaskHelper.Set(flags, flag);
    }

    public static bool IsID(this int sourceID, int targetID)
    {
        return FoMGUID.IsID(sourceID, targetID);
    }
}
