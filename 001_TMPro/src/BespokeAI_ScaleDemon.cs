using System.Collections.Generic;
using UnityEngine;

public class BespokeAI_ScaleDemon : AIProgramInstance
{
    public BespokeAI_ScaleDemon(AIProgram program, BattleCharacter character) : base(program, character)
    {
    }
        
    /// <summary>
    /// Key names this program looks up as bespoke abilities.
    /// </summary>
    public static List<string> m_abilityKeys = new List<string>{"Foobar"};
}
