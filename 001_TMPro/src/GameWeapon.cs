/*
 * Wraps a database weapon looked up by id or from a save, and answers type, id, visual and
 * stat-modifier queries. When no weapon is set, it falls back to Unarmed as the type and 0 as the
 * id. A null save gives an empty wrapper.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameWeapon
{
    public BaseWeapon m_weapon;

    public GameWeapon(int id)
    {
        m_weapon = DatabaseItems.GetItem<BaseWeapon>(id);
    }

    public GameWeapon (WeaponSave save)
    {        
        if (save != null)
        {
            m_weapon = DatabaseItems.GetItem<BaseWeapon>(save.ID);
        }
        else 
        {
            m_weapon = null;
        }
    }

	public BaseWeapon.WeaponType WeaponType
	{
		get
		{
			if (m_weapon)
			{
				return m_weapon.weaponType;
			}
			else
			{
				return BaseWeapon.WeaponType.Unarmed;
			}
		}
	}
	
    public int WeaponID {
        get
        {
            if (HasWeapon())
	                return m_weapon.ID;
            return 0;
        }
    }

    /// <summary>
    /// Two empty wrappers match. If either holds a weapon, they match only when at least one has
    /// visuals and the ids agree. Example: weapon 5 with visuals against no weapon compares 5 with
    /// 0 and returns false.
    /// </summary>
    public bool IsVisuallyEqual(GameWeapon weapon)
    {
        if (HasWeapon() || weapon.HasWeapon())
        {
            if (HasVisuals() || weapon.HasVisuals())
            {
                if (WeaponID == weapon.WeaponID)
	                return true;
            }
            return false;
        }
        return true;
    }
	
    public bool HasWeapon ()
    {
        return m_weapon != null;
    }
    
    public bool HasVisuals ()
    {
        return (HasWeapon() && m_weapon.HasVisuals());
    }

    /// <summary>
    /// Appends to the caller's list only when the weapon modifies the given stat; otherwise the
    /// list is left untouched.
    /// </summary>
    public void GetStatMods(Stats.StatRef stat, List<IStatContainer> statmods)
    {
        if (m_weapon && m_weapon.statModification.ContainsKey(stat))
        {
            statmods.Add(m_weapon.statModification.GetStatMod(stat));
        }
    }
}
