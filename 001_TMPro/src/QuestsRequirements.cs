using System;
using UnityEngine;

/// <summary>
/// Quest requirement set, combined under m_type.
/// </summary>
[Serializable]
public class QuestsRequirements : BaseGameRequirements<QuestRequirement>
{
    public QuestsRequirements()
    {

    }

}
