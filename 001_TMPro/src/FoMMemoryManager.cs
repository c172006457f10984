/*
 * Keeps a list of assets used during a level, when the platform setting asks for it, and calls
 * UnLoad on each one at level unload or reset. With the setting off the list is never created and
 * every method skips its work.
 */
using System.Collections.Generic;

public class FoMMemoryManager : BaseGameManager
{
    private List<BaseAsset> m_assets;

    private bool m_activeManagement;

    public override void InitStart()
    {
        base.InitStart();
        this.m_activeManagement = GameManager.Instance.PlatformSettings.m_unloadAssetsAtSceneLoad;
        if (this.m_activeManagement)
        {
            this.m_assets = new List<BaseAsset>(100);
        }
    }

    public void RecordObject(BaseAsset asset)
    {
        if (this.m_activeManagement)
        {
            // A linear reference check keeps each asset recorded only once.
            for (int i = 0; i < this.m_assets.Count; i++)
            {
                if (this.m_assets[i] == asset)
                {
                    return;
                }
            }
            this.m_assets.Add(asset);
        }
    }

    public override void LevelUnloading()
    {
        base.LevelUnloading();
        this.UnloadObjects();
    }

    public override void LevelLoading()
    {
        base.LevelLoading();
    }

    public override void Reset()
    {
        base.Reset();
        this.UnloadObjects();
    }

    private void UnloadObjects()
    {
        if (this.m_activeManagement)
        {
            for (int i = 0; i < this.m_assets.Count; i++)
            {
                this.m_assets[i].UnLoad();
            }
            // Cleared after unloading so the next level starts empty.
            this.m_assets.Clear();
        }
    }
}
