/*
 * Starts the grid animating to state m_animateToStateIndex with the set ease, duration, delay and
 * transition map. Update then adds up frame time and ends the action once m_time seconds have
 * passed.
 */
using UnityEngine;

[ActionAttribute(Action="Puzzle/Grid", Type = ActionAttribute.ActionType.Object)] 
public class ActionPuzzleGrid : ActionBase
{
    public GridController m_gridObject;

    public int m_gridID = -1;
    public int m_animateToStateIndex = 0;
    public Texture2D m_transitionMap;
    public float m_time = 3;
    public float m_delay = 3;
    public GridController.GridEaseType m_easeType = GridController.GridEaseType.bounce;

    float m_actionTimer = 0;
    
	protected override void Activate()
	{
        m_actionTimer = 0;
        GridController grid = GetActionObject<GridController>(m_gridObject, m_gridID);
        grid.AnimateState(m_animateToStateIndex, m_easeType, m_time, m_delay, m_transitionMap);
	}

    public override void Update()
    {
        m_actionTimer += Time.deltaTime;

        // Only m_time is counted here, not m_delay: with m_time 3 and m_delay 3, the action ends
        // about 3 s after activation.
        if (m_actionTimer >= m_time)
        {
            EndAction();
        }
    }
}
