/*
 * A seed item whose plant is looked up by index each time it is read.
 */
using UnityEngine;

public class SpudSeedItem : BaseItem
{
    public int spudPlantIndex;
    public bool alignToPlayer;

    public SpudPlant SpudPlant {
        get { return DatabaseLoader.SpudPlants.GetAsset(spudPlantIndex); }
    }

}
