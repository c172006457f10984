/*
 * Property attribute that keeps the ID string of an asset list, fixed at construction.
 */
using UnityEngine;

public class DatabaseAttribute : PropertyAttribute
{
	public readonly string assetListID;

	public DatabaseAttribute(string assetListID)
	{
		this.assetListID = assetListID;
	}
}
