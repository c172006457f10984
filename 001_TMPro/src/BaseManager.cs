/*
 * Base for manager components that pause by threshold. m_pauseLevel sets the threshold, and
 * Pause(level) switches m_isPaused through the overridable Pause and UnPause pair.
 */
using UnityEngine;

public abstract class BaseManager : MonoBehaviour
{
	protected PauseManager.PauseLevel m_pauseLevel;
	protected bool m_isPaused;

	protected BaseManager()
	{
	}

	public virtual void Pause(PauseManager.PauseLevel level)
	{
		if (m_pauseLevel != PauseManager.PauseLevel.Never)
		{
			// Pauses once the requested level reaches the threshold and resumes once it drops
			// below. The m_isPaused checks prevent repeat calls, and Never opts out of pausing
			// entirely.
			if (m_pauseLevel <= level && !m_isPaused)
			{
				Pause();
			}
			else if (level < m_pauseLevel && m_isPaused)
			{
				UnPause();
			}
		}
	}

	protected virtual void Pause()
	{
		m_isPaused = true;
	}

	protected virtual void UnPause()
	{
		m_isPaused = false;
	}

	public virtual void DebugPauseGUI()
	{
		if (m_isPaused)
		{
			GUILayout.Label(name);
		}
	}
}
