/*
 * Asset that, after the base class's child load or unload step, also loads or unloads its single
 * effect prefab.
 */
using UnityEngine;

public class ConstantEffect : BaseAsset
{
    public EffectPrefab resourcePrefab = new EffectPrefab();

    protected override void LoadChild()
    {
        base.LoadChild();
        resourcePrefab.Load();
    }

    protected override void UnLoadChild()
    {
        base.UnLoadChild();
        resourcePrefab.UnLoad();
    }
}
