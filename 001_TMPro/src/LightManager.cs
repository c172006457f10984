/*
 * A manager with only an empty constructor, adding nothing to BaseGameManager.
 */
using UnityEngine;

public class LightManager : BaseGameManager {

	public LightManager()
	{

	}
}
