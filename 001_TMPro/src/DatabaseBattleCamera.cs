/*
 * Asset type deriving from BaseAsset that holds a single AnimationClip.
 */
using UnityEngine;

public class DatabaseBattleCamera : BaseAsset
{
    public AnimationClip clip;
}
