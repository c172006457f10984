using UnityEngine;

/// <summary>
/// Serializable holder for a path relative to a Resources folder.
/// </summary>
[System.Serializable]
public class PathObject
{
	/// <summary>
	/// The local path of the resources
	/// </summary>
	public string resourcePath;
}
