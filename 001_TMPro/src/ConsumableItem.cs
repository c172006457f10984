using UnityEngine;

/// <summary>
/// An item used up to cast an ability (healing, buffs, ...) on its target.
/// </summary>
public class ConsumableItem : BaseItem
{
    public int abilityID;

    /// <summary>
    /// Looked up from the loader on every read using abilityID; null when the ID is unknown.
    /// </summary>
    public BaseAbility Ability
    {
        get { return DatabaseLoader.Abilities.GetAsset(abilityID); }
    }
}
