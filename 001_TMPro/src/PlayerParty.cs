/*
 * Stores the party setup for each era as a serializable asset. Each era record holds an inventory
 * ID, a friendship list and its parties, and each party holds main and reserve lists of character
 * slots that keep a character ID and a battle stance. Lookups go from era ID to party ID and
 * return null when either is missing. The default getters read the start era and start party IDs
 * from BuildConfig, so they depend on the start era being present in the eras list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerParty : BaseAsset
{
    [Serializable]
    public class PartyEraConfiguration : IDIndieObject
    {
        [SerializeField]
        public int inventory;

        [SerializeField]
        public List<PartyConfiguration> parties = new List<PartyConfiguration>();

        [SerializeField]
        public List<int> friendships = new List<int>();

        // Constructor
        public PartyEraConfiguration(string name, int id) : base(name, id)
        {
        }

        /// <summary>
        /// Returns the first party whose ID matches, or null when none does, since List.Find yields
        /// the default for a reference type.
        /// </summary>
        public PartyConfiguration GetParty(int id)
        {
            return parties.Find(x => x.ID == id);
        }
    }

    [Serializable]
    public class PartyConfiguration : IDIndieObject
    {
        public const int maxMain = 4, maxReserve = 4;
        public List<CharacterConfiguration> main = new List<CharacterConfiguration>();
        public List<CharacterConfiguration> reserve = new List<CharacterConfiguration>();

        // Constructor
        public PartyConfiguration(string name, int id) : base(name, id)
        {
        }

        // Copy constructor
        public PartyConfiguration(PartyConfiguration copy) : base(copy.Name, copy.ID)
        {
            // Clone the main party
            main = new List<CharacterConfiguration>();
            for (int i = 0; i < copy.main.Count; i++)
            {
                main.Add(new CharacterConfiguration(copy.main[i]));
            }
            // Clone the reserve party
            reserve = new List<CharacterConfiguration>();
            for (int i = 0; i < copy.reserve.Count; i++)
            {
                reserve.Add(new CharacterConfiguration(copy.reserve[i]));
            }
        }

        /// <summary>
        /// Only checks the main list; an index outside it throws ArgumentOutOfRangeException. A
        /// slot is free when FoMGUID.IsEmpty reports its id empty.
        /// </summary>
        public bool IsOccupied(int partyIndex)
        {
            return !FoMGUID.IsEmpty(main[partyIndex].id);
        }

        /// <summary>
        /// Fills the first free main slot, and only if none is free, the first free reserve slot.
        /// Slots are reused rather than appended, so with every slot taken the character is not
        /// placed anywhere and no error is raised.
        /// </summary>
        public void AddPartyMember(int characterID)
        {
            for (int i = 0; i < main.Count; i++)
            {
                if (!IsOccupied(i))
                {
                    main[i].id = characterID;
                    return;
                }
            }
            for (int i = 0; i < reserve.Count; i++)
            {
                if (FoMGUID.IsEmpty(reserve[i].id))
                {
                    reserve[i].id = characterID;
                    return;
                }
            }
        }
    }

    [Serializable]
    public class CharacterConfiguration
    {
        public int id;
        /// <summary>
        /// New slots start in the melee stance; the copy constructor carries the stance over
        /// together with the id.
        /// </summary>
        public int stance = BattleCharacter.BattleStance.Melee;

        // Constructor
        public CharacterConfiguration()
        {
            id = 0;
        }

        // Copy constructor
        public CharacterConfiguration(CharacterConfiguration copy)
        {
            id = copy.id;
            stance = copy.stance;
        }

    }

    /* --- DATA --- */
    [SerializeField]
    public List<PartyEraConfiguration> eras = new List<PartyEraConfiguration>();

    /* --- FUNCTIONS --- */
    public PartyEraConfiguration GetPartyEra(int id)
    {
        for (int i = 0; i < eras.Count; i++)
        {
            if (eras[i].ID == id)
                return eras[i];
        }
        return null;
    }

    /// <summary>
    /// Returns null both when the era is missing and when the era has no party with that ID.
    /// </summary>
    public PartyConfiguration GetParty(int era, int id)
    {
        var partyEra = GetPartyEra(era);
        if (partyEra != null)
            return partyEra.GetParty(id);
        return null;
    }

    /// <summary>
    /// Dereferences the start era without a null check, so the start era must exist in the eras
    /// list or this throws.
    /// </summary>
    public DefaultInventory GetDefaultInventory()
    {
        int inventoryContainerID = GetPartyEra(BuildConfig.StartEraID).inventory;
        return DatabaseLoader.DefaultInventories.GetAsset(inventoryContainerID);
    }

    public PartyEraConfiguration GetDefaultPartyEra()
    {
        return GetPartyEra(BuildConfig.StartEraID);
    }

    public int GetDefaultParty()
    {
        return BuildConfig.StartPartyID;
    }
}
