/*
 * Serializable holder that loads an IDList and copies its contents into an asset array Unity can
 * serialize.
 */
using UnityEngine;
using System;

[Serializable]
public class DatabaseAssetsLoader
{
    [SerializeField]
    BaseAsset[] m_assets;
    public BaseAsset[] Assets { get { return m_assets; } }

    public void Fill(IDList idList)
    {
        // The list is loaded before ToArray, so the copied array holds the loaded contents.
        idList.LoadList();
        m_assets = idList.ToArray();
    }
}
