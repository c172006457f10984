/*
 * On level load, asks every SaveStateObject found in the scene to restore its saved state.
 */
using UnityEngine;

public class LevelInteractiveObjectsManager : BaseLevelManager 
{
    public override void Load()
    {
        foreach (SaveStateObject saveStateObject in Object.FindObjectsOfType<SaveStateObject>())
        {
            if (saveStateObject != null)
            {
                saveStateObject.LoadState();
            }
        }
    }
}
