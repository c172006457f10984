/*
 * Holds a value type that pairs a feature name with whether it is required. Both properties can be
 * set only through the constructor, which chains to this() so that the auto-properties can be
 * assigned inside the struct.
 */
using System.Xml.Serialization;

using UnityEngine;

namespace VoxelBusters.Utility
{
	public class AndroidManifestGenerator
	{
		#region Nested types

		public struct Feature
		{
			#region Properties
			
			public string	Name	{ get; private set; }
			public bool	   Required { get; private set; }
			
			#endregion
			
			
			#region Constructors
			
			public Feature (string _name, bool _required) : this()
			{
				Name		= _name;
				Required	= _required;
			}
			
			#endregion
		}

		#endregion
	}
}
