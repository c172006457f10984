/*
 * Builds an ObjectStateInfo for stateObjectID in the chosen level, with state stateID, marked
 * enabled and with a null hash table. It registers this with the interactive object manager and
 * ends at once.
 */
using UnityEngine;

[ActionAttribute(Action="Set Object State", Type = ActionAttribute.ActionType.Object)] 
public class ActionSetObjectState : ActionBase
{
    public int stateObjectID;
    public int stateID;
    public BaseLevel.LevelID level = new BaseLevel.LevelID(BaseLevel.LevelID.LevelType.Level);
    
	protected override void Activate()
	{
        ObjectStateInfo state = new ObjectStateInfo();

        state.m_levelID = level.level;
        state.m_objectID = stateObjectID;
        state.m_state = stateID;
        state.m_enabled = true;
        state.m_hashTable = null;

        GameManager.InteractiveObjectManager.RegisterStateChange(state);

		EndAction();
	}
}
