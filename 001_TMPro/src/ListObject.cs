/*
 * ScriptableObject asset that holds a list, created empty on enable when missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListObject<T> : ScriptableObject
	where T:ScriptableObject
{
	public List<T> items = null;

	public void OnEnable()
	{
		if (items == null)
			items = new List<T>();
	}
}
