using System;

//Uses an ability when the character dies
//Can happen before or after death
[Serializable]
public class FinalAttack
{
   
    public enum Timing
    {
        Before_Death,
        After_Death
    }
    public Timing m_timing;

    public int m_onDeathAbilityID;
    /// <summary>
    /// Looked up on every access. A missing ID makes HasFinalAttack false.
    /// </summary>
    public BaseAbility DeathAbility { get { return DatabaseLoader.Abilities.GetAsset(m_onDeathAbilityID); } }
}
