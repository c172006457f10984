/*
 * Requirement list whose entries each test an inventory item count.
 */
using System;
using UnityEngine;

[Serializable]
public class GameItemRequirements : BaseGameRequirements<GameItemRequirement>
{
    public GameItemRequirements()
    {

    }
}
