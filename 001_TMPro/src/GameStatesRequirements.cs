/*
 * Requirement list whose entries each test a state chain's position.
 */
using System;
using UnityEngine;

[Serializable]
public class GameStatesRequirements : BaseGameRequirements<GameStateRequirement>
{
    public GameStatesRequirements()
    {

    }

}
