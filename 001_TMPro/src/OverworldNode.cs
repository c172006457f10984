/*
 * Links a node to up to four neighbours. Left, Right and Up return the matching neighbour, Next
 * returns downNeighbor, and any other action returns null.
 */
using UnityEngine;

public class OverworldNode : MonoBehaviour 
{
	public OverworldNode leftNeighbor;
	public OverworldNode rightNeighbor;
	public OverworldNode upNeighbor;
	public OverworldNode downNeighbor;

	private const float angleMax = 45;

	public OverworldNode GetNeighbor(MenuAction action)
	{
		if (action == MenuAction.Left)
			return leftNeighbor;
		else if (action == MenuAction.Right)
			return rightNeighbor;
		else if (action == MenuAction.Up)
			return upNeighbor;
		else if (action == MenuAction.Next)
			return downNeighbor;

		return null;
	}
}
