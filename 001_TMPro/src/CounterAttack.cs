using System;
//Data Driven Class used to handle counter attack actions
//Applied in BaseStatus in row CounterAttack
//Helps handle counter attack type of attacks
[Serializable]
public class CounterAttack
{
    public CombatEventListener m_combatListener;
    public int m_abilityID;
    /// <summary>
    /// Compared against Random.Range(0, 100), so 100 always fires.
    /// </summary>
    public int m_activationChance = 100;
}
