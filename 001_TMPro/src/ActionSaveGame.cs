/*
 * Writes either a full save or a checkpoint save, depending on saveType (checkpoint by default),
 * then ends in the same call.
 */
using UnityEngine;

[ActionAttribute(Action="Save", Type = ActionAttribute.ActionType.Script)] 
public class ActionSaveGame : ActionBase
{
    public enum SaveType
    {
        Main,
        Checkpoint
    }

    public SaveType saveType = SaveType.Checkpoint;


	protected override void Activate()
	{
        if (saveType == SaveType.Main)
		{
            GameManager.SaveGame.Save();
        }

        else if (saveType == SaveType.Checkpoint)
        {
            GameManager.SaveGame.SaveCheckPoint();
        }

		EndAction();
	}
}
