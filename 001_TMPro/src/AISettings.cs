/*
 * Per-character AI tunables. Program resolves aiProgramID through the database and returns null
 * when the ID is 0.
 */
using System;
using UnityEngine;

[Serializable]
public class AISettings
{
    public AIProgram Program
    {
        get
        {
            if(aiProgramID != 0)
                return (AIProgram)DatabaseLoader.AIPrograms.GetAsset(aiProgramID);
            else
                return null;
        }
    }

    public float difficulty = 1f;
    public float randomness = 0.2f;
    public float selfDamageLimit = 0.25f;
    public int aiProgramID;
    public const float healUrgencyMultiplier = 2f;
    public const float defaultStatusFitness = 10f;
}
