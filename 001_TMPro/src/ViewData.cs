/*
 * Holds one or more ViewDataAction entries, each an action code with an untyped argument, behind a
 * read-only Actions property.
 */
using System;

public class ViewData {
	public enum Action {
		Non,
		SetActive,
		Color,
		Scale,
		WorldOffset,
		WorldPosition,
		Enabled
	}
	private ViewDataAction[] m_actions;
	public ViewData(Action action, object arg) {
		m_actions = new ViewDataAction[1];
		m_actions[0] = new ViewDataAction(action, arg);
	}
	public ViewData(Action action, object arg, object arg2) {
		m_actions = new ViewDataAction[2];
		m_actions[0] = new ViewDataAction(action, arg);
		// The second argument is wrapped with Action.Non, so it travels as a trailing entry that
		// carries data but names no action.
		m_actions[1] = new ViewDataAction(Action.Non, arg2);
	}
	public ViewData(params ViewDataAction[] actions) {
		// Keeps the passed array itself, so later changes the caller makes to it show through
		// Actions. With no arguments the array is empty.
		m_actions = actions;
	}

	public ViewDataAction[] Actions {
		get { return m_actions; }
	}
}
