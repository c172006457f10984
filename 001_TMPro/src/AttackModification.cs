/*
 * Wraps the trait power changes a status applies to attacks.
 */
using System;

[Serializable]
public class AttackModification
{
    public CharacterTraitPowerModifications m_traitModifications = new CharacterTraitPowerModifications();
}
