/*
 * Extends the base item with an integer projectile id.
 */
using UnityEngine;

public class AmmoItem : BaseItem
{
	public int projectileID;
}
