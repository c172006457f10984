/*
 * Reports the share of child SpudTile components that hold a plant; the tiles are collected once
 * in Awake.
 */
using UnityEngine;
public class SpudHarvestField : MonoBehaviour
{
    private SpudTile[] spudTiles;

    void Awake()
    {
        spudTiles = GetComponentsInChildren<SpudTile>();
    }

    public float GetFieldFillRate()
    {
        int plantCount = 0;
        for (int i = 0; i < spudTiles.Length; i++)
        {
            if (spudTiles[i].HasPlant())
                plantCount++;
        }
        // Three planted out of 12 tiles gives 0.25; with no tiles, the float division 0/0 gives
        // NaN.
        float fillRate = (float)plantCount / spudTiles.Length;
        return (fillRate);
    }
}
