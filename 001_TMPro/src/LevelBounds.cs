/*
 * Holds a level's size category in type and savedType, and each size carries an integer value from
 * 100 to 800.
 */
using UnityEngine;

public class LevelBounds : MonoBehaviour {

	public enum SizeType
	{
		Small = 100,
		Medium = 200,
		Large = 400,
		Huge = 800,
	}

	public SizeType type = SizeType.Small;
	public SizeType savedType = SizeType.Small;
}
