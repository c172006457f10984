/*
 * Serializable data: a schedule entry of turn frequency and ability ID, plus named collection
 * subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AbilitySchedule
{
    public int turnFreqeuncy;
    public int abilityID;
}

[Serializable]
public class IDDictionary : UDictionary<string,int> { }

[Serializable]
public class AbilityScheduleList : List<AbilitySchedule> { }
