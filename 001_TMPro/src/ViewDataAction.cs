/*
 * Pairs one ViewData.Action with an untyped argument; both are set once by the constructor and
 * only read afterwards.
 */
using System;

public class ViewDataAction {
	private ViewData.Action m_action;
	private object m_arg;
	public ViewDataAction(ViewData.Action action, object arg) {
		m_action = action;
		m_arg = arg;
	}
	public ViewData.Action DataAction {
		get { return m_action; }
	}
	public object Arg {
		get { return m_arg; }
	}
}
