/*
 * A ScriptableObject that holds a character number and a pattern of ability groups; each group
 * holds ability IDs and a use count, and returns one of its abilities from the database at random.
 */
using System;
using UnityEngine;

public class AIScript : ScriptableObject {

    public int character;

	public AIAbilityGroup[] abilityPattern;

}

    [Serializable]
    public class AIAbilityGroup
    {
        public AIAbilityGroup()
        {
        }

        public int[] abilities;
        public int useCount = 1;

        public BaseAbility GetRandomAbility()
        {
		    int abilityID = abilities[UnityEngine.Random.Range( 0, abilities.Length ) ];

            return DatabaseLoader.Abilities.GetAsset(abilityID);
        }
    }
