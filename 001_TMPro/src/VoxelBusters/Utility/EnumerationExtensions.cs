/*
 * Builds an int from an enum value by OR-ing in every declared member whose bits overlap it; for
 * members Read=1 and Write=2, the value Read|Write gives 3.
 */
using System;


namespace VoxelBusters.Utility
{
	public static class EnumerationExtensions
	{
		#region Enumeration methods
		
		public static int GetValue (this Enum _enum)
		{
			int 			_value		= 0;
			
			// get int value
			foreach (var _item in Enum.GetValues(_enum.GetType()))
			{
				int			_currentItem 	= (int)_item;
				
				if ((((int)((object)_enum) & _currentItem)) != 0)
				{
					_value					|= _currentItem;
				}
			}
			
			return _value;
		}
		#endregion
	}
}
