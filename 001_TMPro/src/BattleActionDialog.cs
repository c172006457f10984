/*
 * Battle action that runs one BattleTaskDialog for a dialog selection. Its timeout is turned off
 * so the dialog can take as long as it needs.
 */
using UnityEngine;

public class BattleActionDialog : BattleAction
{
	private DialogSelection m_dialog;

	public BattleActionDialog(DialogSelection dialog)
	{
		m_doTimeout = false;
		m_dialog = dialog;
	}

	public BattleActionDialog(int id, int lineIndexFrom = -1, int lineIndexTo = -1, bool range = false)
	{
		m_doTimeout = false;
		m_dialog = new DialogSelection(id, lineIndexFrom, lineIndexTo,range);
	}

	protected override void Execute()
	{
		AddNewTask(new BattleTaskDialog(m_dialog));
	}
}
