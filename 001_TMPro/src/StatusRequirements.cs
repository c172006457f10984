/*
 * Combines character and action requirements for a status: IsRequirementMet needs both to pass,
 * while HasRequirements is true if either one defines any.
 */
using System;
using UnityEngine;

[Serializable]
public class StatusRequirements
{
    public CharacterRequirements m_characterRequirements = new CharacterRequirements();
    public ActionRequirement m_actionRequirements = new ActionRequirement();

    public bool IsRequirementMet(ActiveStatus currentStatus, GameCharacter currentCharacter)
    {
        return m_characterRequirements.IsRequirementMet(currentStatus, currentCharacter) && m_actionRequirements.IsRequirementMet();
    }
    public bool HasRequirements()
    {
        return m_characterRequirements.HasRequirements() || m_actionRequirements.HasRequirements();
    }
}
