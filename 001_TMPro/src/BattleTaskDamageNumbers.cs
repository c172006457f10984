/*
 * Battle task that asks the battle visual manager to show damage numbers for a target's result. It
 * completes immediately, without waiting for the numbers.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BattleTaskDamageNumbers : BaseBattleTask
{
    BattleCharacter target;
    AbilityResult result;

    public BattleTaskDamageNumbers( BattleCharacter target, AbilityResult result  )
    {
        this.target = target;
        this.result = result;
    }

    protected override void ExecuteTask()
    {
        GameManager.BattleManager.visualManager.SpawnDamageNumbers( target, result );
        TaskComplete();
    }
}
