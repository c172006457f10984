/*
 * Declares a battle task whose only member is an empty constructor.
 */
using UnityEngine;
using Fabric;

public class BattleTaskAudio : BaseBattleTask
{
    public BattleTaskAudio()
    {        
    }
}
