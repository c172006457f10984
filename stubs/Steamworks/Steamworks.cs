// Plain stand-in for Steamworks.NET (the Steam platform and billing service), as a running Steam
// client: SteamManager is initialised, and SteamUserStats keeps the achievements and stats set for
// its getters (GetAchievement, GetStat). No DLC is installed: only a test's own call to the
// stand-in's own method
//   SteamApps.MarkDlcInstalled(appId)
// (Steamworks has none) marks a DLC installed; it then dispatches DlcInstalled_t to the
// registered Callback<DlcInstalled_t> handlers, as Steam does when a DLC is installed.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public struct AppId_t : IEquatable<AppId_t>
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
        public override bool Equals(object other) { return other is AppId_t && Equals((AppId_t)other); }
        public override int GetHashCode() { return m_AppId.GetHashCode(); }
        public override string ToString() { return m_AppId.ToString(); }
    }

    public struct DlcInstalled_t
    {
        public AppId_t m_nAppID;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        internal static readonly List<Callback<T>> s_registered = new List<Callback<T>>();
        readonly DispatchDelegate m_func;

        Callback(DispatchDelegate func) { m_func = func; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            s_registered.Add(callback);
            return callback;
        }

        internal static void Dispatch(T param)
        {
            foreach (Callback<T> callback in s_registered.ToArray()) callback.m_func(param);
        }
    }

    public static class SteamApps
    {
        static readonly HashSet<AppId_t> s_installedDlc = new HashSet<AppId_t>();

        public static bool BIsDlcInstalled(AppId_t appID)
        {
            return s_installedDlc.Contains(appID);
        }

        // The stand-in's own, for tests only: marks a DLC installed, as if it were bought and
        // downloaded.
        public static void MarkDlcInstalled(AppId_t appID)
        {
            if (s_installedDlc.Add(appID)) Callback<DlcInstalled_t>.Dispatch(new DlcInstalled_t { m_nAppID = appID });
        }
    }

    public static class SteamUserStats
    {
        static readonly HashSet<string> s_achievements = new HashSet<string>();
        static readonly Dictionary<string, object> s_stats = new Dictionary<string, object>();

        public static bool SetAchievement(string pchName) { s_achievements.Add(pchName); return true; }
        public static bool SetStat(string pchName, int nData) { s_stats[pchName] = nData; return true; }
        public static bool SetStat(string pchName, float fData) { s_stats[pchName] = fData; return true; }
        public static bool StoreStats() { return true; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = s_achievements.Contains(pchName);
            return true;
        }

        // False for a stat never set of that type (Steam: a name it does not know).
        public static bool GetStat(string pchName, out int pData) { return GetStat<int>(pchName, out pData); }
        public static bool GetStat(string pchName, out float pData) { return GetStat<float>(pchName, out pData); }

        static bool GetStat<T>(string name, out T data)
        {
            object value;
            bool known = s_stats.TryGetValue(name, out value) && value is T;
            data = known ? (T)value : default(T);
            return known;
        }
    }
}
