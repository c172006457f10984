/*
 * Keeps the weapon views attached to one battle actor, each paired with its socket data in a
 * GameSocketWeapon. Weapons are appended in RegisterWeapon order, and index lookups fall back to
 * the first weapon when the index is out of range. A stance change re-poses each weapon from its
 * stance offset, either lerped or set directly. Clear destroys each view's GameObject before
 * emptying the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleCharacterWeaponVisual
{
    private List<GameSocketWeapon> m_weapons = new List<GameSocketWeapon>();

    /// <summary>
    /// Null only when no weapon is registered; otherwise the socket of the weapon that GetWeapon
    /// chooses.
    /// </summary>
    public Transform GetWeaponProjectileSocket(int weaponIndex = 0)
    {
        GameSocketWeapon socketWeapon = GetWeapon(weaponIndex);
        if (socketWeapon != null)
        {
            return socketWeapon.View.GetProjectileSocket();
        }

        return null;
    }

    /// <summary>
    /// Any out-of-range index, negative ones included, falls back to index 0, and only an empty
    /// list gives null. With two weapons, index 5 returns the first.
    /// </summary>
    public GameSocketWeapon GetWeapon(int weaponIndex)
    {
        if (weaponIndex >= 0 && weaponIndex < m_weapons.Count)
        {
            return m_weapons[weaponIndex];
        }
        else if (m_weapons.Count > 0)
        {
            return m_weapons[0];
        }

        return null;
    }

    public void ToggleWeapons(bool toggle, float scaleTime)
    {
        for (int i = 0; i < m_weapons.Count; i++)
        {
            m_weapons[i].Toggle(toggle, scaleTime);
        }
    }

    /// <summary>
    /// Destroys each view's GameObject (Unity completes destruction at the end of the frame) and
    /// then empties the list, so later lookups return null.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < m_weapons.Count; i++)
        {
            m_weapons[i].Destroy();
        }
        m_weapons.Clear();
    }

    public void RegisterWeapon(DatabaseSocketWeapon socketWeapon, WeaponView weaponView)
    {
        m_weapons.Add(new GameSocketWeapon(weaponView, socketWeapon));
    }

    /// <summary>
    /// Builds a new list on each call, in registration order.
    /// </summary>
    public List<WeaponView> GetWeaponViews()
    {
        List<WeaponView> weaponViews = new List<WeaponView>();

        for(int i = 0; i < m_weapons.Count; i++)
        {
            weaponViews.Add(m_weapons[i].View);
        }

        return weaponViews;
    }

    public void UpdateWeapons(int stanceIndex)
    {
        for (int i = 0; i < m_weapons.Count; i++)
        {
            UpdateWeapon(m_weapons[i], stanceIndex);
        }
    }

    /// <summary>
    /// Lerps or snaps to the offset for the stance. When no offset is defined, it zeroes both the
    /// stored offset and the local transform, the same way RegisterWeapon does.
    /// </summary>
    private void UpdateWeapon(GameSocketWeapon gameSocketWeapon, int stanceIndex)
    {
        WeaponView weaponView = gameSocketWeapon.View;
        DatabaseSocketWeapon socketWeaponData = gameSocketWeapon.Info;

        DatabaseSocketWeapon.PositionStanceOffset stanceOffsetInfo = socketWeaponData.GetStanceOffset(stanceIndex);
        if (stanceOffsetInfo != null)
        {
            if (stanceOffsetInfo.m_doLerp)
            {
                weaponView.LerpTo(stanceOffsetInfo.m_position, stanceOffsetInfo.m_rotation, stanceOffsetInfo.m_lerpSpeed);
            }
            else
            {
                weaponView.SetOffset(stanceOffsetInfo.m_position, stanceOffsetInfo.m_rotation);
            }
        }
        else
        {
            weaponView.SetOffset(Vector3.zero, Vector3.zero);

            weaponView.transform.localPosition = Vector3.zero;
            weaponView.transform.localEulerAngles = Vector3.zero;
        }
    }
}

/// <summary>
/// Pairs a spawned WeaponView with the socket data it was created from.
/// </summary>
public class GameSocketWeapon
{
    public GameSocketWeapon(WeaponView weaponView, DatabaseSocketWeapon socketWeapon)
    {
        m_view = weaponView;
        m_weaponInfo = socketWeapon;
    }

    private DatabaseSocketWeapon m_weaponInfo;
    public DatabaseSocketWeapon Info
    {
        get { return m_weaponInfo; }
    }

    private WeaponView m_view;
    public WeaponView View
    {
        get { return m_view; }
    }

    /// <summary>
    /// Scales to Vector3.one or Vector3.zero over scaleTime, whatever start scale RegisterWeapon
    /// set.
    /// </summary>
    public void Toggle(bool toggle, float scaleTime)
    {
        if (toggle)
        {
            iTweenExtensions.ScaleTo(m_view.gameObject, Vector3.one, scaleTime, 0f);
        }
        else
        {
            iTweenExtensions.ScaleTo(m_view.gameObject, Vector3.zero, scaleTime, 0f);
        }
    }

    public void Destroy()
    {
        UnityEngine.Object.Destroy(m_view.gameObject);
    }
}
