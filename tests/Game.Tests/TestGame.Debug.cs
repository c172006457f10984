using System;
using UnityEngine;

// A developer build: the build config's debug info with the named flags on (its
// serialized fields, "m_debugConsoleOn", ...), as the host ships them off again at the end.
sealed class DebugBuild : IDisposable
{
    static BuildConfig Config { get { return Resources.Load<BuildConfig>("Database/Utility/Configs/BuildConfig"); } }

    public DebugBuild(params string[] flags)
    {
        TestGame.HostAssets();
        var info = new BuildDebugInfo();
        foreach (string flag in flags) GameScene.Set(info, flag, true);
        Config.m_debugInfo = info;
    }

    public void Dispose()
    {
        Config.m_debugInfo = new BuildDebugInfo();
    }
}
