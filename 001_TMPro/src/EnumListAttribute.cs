using UnityEngine;

/// <summary>
/// Labels the entries of a list field with the names of an enum's values, one entry per value.
/// </summary>
public class EnumListAttribute : PropertyAttribute
{
	public readonly System.Type enumType;

	public EnumListAttribute(System.Type enumType)
	{
		this.enumType = enumType;
	}
}
