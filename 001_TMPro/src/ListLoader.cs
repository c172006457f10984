/*
 * Asset holding an array of BaseAsset references; Fill replaces the whole array.
 */
using UnityEngine;

public class ListLoader : ScriptableObject
{
    [SerializeField]
    private BaseAsset[] m_assets;

    public BaseAsset[] Assets { get { return m_assets; } }

    public void Fill(BaseAsset[] assets)
    {
        m_assets = assets;
    }
}
