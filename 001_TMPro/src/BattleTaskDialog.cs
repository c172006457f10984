/*
 * Shows a dialog as a battle task; the dialog manager gets TaskComplete as its callback, so the
 * task does not complete until that callback runs.
 */
using UnityEngine;

public class BattleTaskDialog : BaseBattleTask
{
	private DialogSelection m_dialog;

	public BattleTaskDialog(DialogSelection dialog)
	{
		m_dialog = dialog;
	}
	public BattleTaskDialog(int id, int lineIndexFrom = -1, int lineIndexTo = -1, bool range = false)
	{
		m_dialog = new DialogSelection(id, lineIndexFrom, lineIndexTo, range);
	}

	protected override void ExecuteTask ()
	{
		GameManager.DialogManager.ActivateDialog(m_dialog, TaskComplete);
	}
}
