/*
 * Abstract interface of the rune board view that game code drives. Begin and End bracket a
 * session, and UpdateGrid redraws a whole grid. The remaining methods change a single node, the
 * selection or the rune list.
 */
using UnityEngine;

public abstract class RuneVisualManager : MonoBehaviour
{
	/// <summary>
	/// Set by the caller; subclasses invoke these when the player hovers over or clicks a node.
	/// </summary>
	public RuneNodeObject.OnMouseAction m_onMouseEnter;

	public RuneNodeObject.OnMouseAction m_onMouseDown;

	public abstract void Begin(GameRuneGrid grid);

	public abstract void UpdateGrid(GameRuneGrid grid);

	public abstract void Select(RuneGridPosition position);

	public abstract void ActivateNode(RuneGridPosition position);

	public abstract void DeActivateNode(RuneGridPosition position);

	public abstract void InsertRune(RuneGridPosition position, RuneItem item);

	public abstract void RemoveRune(RuneGridPosition position);

	public abstract void End();

	public abstract RuneNodeObject GetCurrentTile();

	public abstract void OnError(LocalizationInfo errorMessage);

	public abstract void SetCurrentVisualRuneItem(RuneItem item);

	public abstract void OpenRuneList();

	public abstract void SelectRune(int index);

	public abstract void CloseRuneList();
}
