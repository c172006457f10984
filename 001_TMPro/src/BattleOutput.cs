/*
 * Keeps a serializable list that pairs each OutputType with a colour. OnEnable runs ValidateLists,
 * which appends an entry for every enum value missing from the list and drops entries whose type
 * is not a defined value. GetOutputColor scans the list and returns white when no entry matches.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleOutput
{
    public enum OutputType
    {
        Health_Damage,
        Health_Damage_Critical,
        Health_Restoration,

        Mana_Damage,
        Mana_Damage_Critical,
        Mana_Restoration,

        FP_Damage,
        FP_Damage_Critical,
        FP_Restoration,

        Death,

        No_Damage,
        Miss,
        Critical,

        Status_Negative,
        Status_Positive,

        Stole_Item,
        Stole_Currency,
        Stole_Nothing,
        Stole_Items_Missed,
        Stole_Currency_Missed,

        Trait_Immune,
        Element_Immune,
        Status_Immune,
    }

    [System.Serializable]
    public class OutputSettings
    {
        public OutputType type;
        public Color color;

        public OutputSettings(OutputType type)
        {
            this.type = type;
        }
    }

    [SerializeField]
    public List<OutputSettings> outputs = new List<OutputSettings>();

    public void OnEnable()
    {
        ValidateLists();
    }

    private void ValidateLists()
    {
        // Add missing enums.
        OutputType[] types = (OutputType[])System.Enum.GetValues(typeof(OutputType));
        // New entries are appended with the default Color, which is transparent black, until a
        // colour is assigned.
        for (int i = 0; i < types.Length; ++i)
        {
            if (outputs.Exists(x => x.type == types[i]) == false)
            {
                // Create new one, since it's missing.
                OutputSettings item = new OutputSettings(types[i]);
                outputs.Add(item);
            }
        }

        // Remove deprecated enums.
        for (int i = 0; i < outputs.Count; ++i)
        {
            // Entries whose stored type is not a defined enum value are removed. The --i step
            // keeps the next entry from being skipped after RemoveAt.
            bool found = false;
            for (int x = 0; x < types.Length; ++x)
            {
                if (outputs[i].type == types[x])
                {
                    found = true;
                }
            }

            if (!found)
            {
                outputs.RemoveAt(i);
                --i;
            }
        }
    }

    /// <summary>
    /// Duplicate entries for a type are kept, and the first one in the list wins.
    /// </summary>
    public Color GetOutputColor(OutputType type)
    {
        for (int i = 0; i < outputs.Count; ++i)
        {
            if (outputs[i].type == type)
            {
                return outputs[i].color;
            }
        }

        return Color.white;
    }
}
