/*
 * Projectile options. Projectile resolves m_projectileID through DatabaseLoader.Projectiles on
 * every access, whether or not m_useProjectile is set.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityProjectileSettings
{
	public bool m_useProjectile;
	public int m_projectileID;
	public CharacterSocketInfo.Socket m_hitSocket = CharacterSocketInfo.Socket.Hit;

	public DatabaseProjectile Projectile
	{
		get
		{
			return DatabaseLoader.Projectiles.GetAsset(m_projectileID);
		}
	}
}
