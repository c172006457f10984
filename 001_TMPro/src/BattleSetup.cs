/*
 * Picks one party setup at random, each with equal chance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleSetup : ScriptableObject
{
    public List<PartySetup> parties;

    public PartySetup ChooseBattle()
    {
        return parties[UnityEngine.Random.Range(0, parties.Count)];
    }
}
