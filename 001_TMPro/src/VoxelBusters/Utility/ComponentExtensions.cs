/*
 * Extension helpers: one returns a GameObject's component of a type, adding it if absent, and the
 * other collects child components and can leave out the caller's own.
 */
using System.Collections.Generic;

using UnityEngine;

namespace VoxelBusters.Utility
{
	public static class ComponentExtensions
	{
		#region Component methods

		public static T AddComponentIfDoesntExist <T> (this GameObject _gameObject) where T : Component
		{
			T _result			= _gameObject.GetComponent<T>();

			if (_result == null)
				_result			= _gameObject.AddComponent<T>();

			return _result;
		}

		public static T[] GetComponentsInChildren <T> (this Component _component, bool _includeParent, bool _includeInactive) where T : Component
		{
			// search raw collection
			T[] _collection		= _component.GetComponentsInChildren <T>(_includeInactive);

			if (_includeParent == true)
				return _collection;

			// filter collection
			List <T> _filteredCollection	= new List <T>();

			foreach (T _object in _collection)
			{
				// Comparing transforms drops every match on the caller's GameObject, not just the
				// caller itself, so passing false yields only components on descendants.
				if (_object.transform != _component.transform)
					_filteredCollection.Add(_object);
			}

			return _filteredCollection.ToArray();
		}
		#endregion
	}
}
