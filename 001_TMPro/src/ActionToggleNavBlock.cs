/*
 * Resolves an ActionNavBlockObject from m_blockObject or m_navBlockID, then turns it on, turns it
 * off or flips it, and ends at once.
 */
using UnityEngine;

[ActionAttribute(Action="Toggle Nav Block", Type = ActionAttribute.ActionType.Object)] 
public class ActionToggleNavBlock : ActionBase
{
    /// <summary>
    /// Inside this class, the name Action refers to this enum.
    /// </summary>
    public enum Action
    {
        On,
        Off,
        Toggle
    }

    public Action m_action = Action.On;
    public ActionNavBlockObject m_blockObject;

    public int m_navBlockID = -1;

	protected override void Activate()
	{
        ActionNavBlockObject block = GetActionObject<ActionNavBlockObject>(m_blockObject, m_navBlockID);

        switch (m_action)
        {
            case Action.On:
 
                block.ActivateBlock();

                break;

            case Action.Off:

                block.DeactivateBlock();

                break;

            case Action.Toggle:

                // Toggle reads IsActive at this moment: an active block is deactivated and an
                // inactive one is activated.
                if (block.IsActive)
                {
                    block.DeactivateBlock();
                }

                else
                {
                    block.ActivateBlock();
                }

                break;

        }
        
		EndAction();
	}
}
