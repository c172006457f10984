/*
 * Save point connector. ActivateSavePoint registers the port with the warp manager only once,
 * lights the indicators and saves state, and LoadState restores that flag. Its enabled state
 * follows the activation flag, and it loads levels with a different final TriggerLevel flag than
 * the base connector.
 */
using UnityEngine;

public class SavePointLevelConnector : BaseLevelConnector 
{
	bool m_activated = false;
	public ActionIndicators m_activeIndicators = new ActionIndicators();

	public void DoSave()
	{
		GameManager.LevelManager.SavePortLocation(connectionPort);
	}

	public void ActivateSavePoint()
	{
		if (!m_activated)
		{
			GameManager.WarpManager.ActivateSavePoint(connectionPort);
	
			m_activated = true;
			ActivateGlow();
			SaveState();
		}
	}

	public override void LoadState ()
	{
		base.LoadState ();

		bool? activated = GetSavedActivation();
		if (activated != null)
		{
			m_activated = (bool)activated;
			m_activeIndicators.TurnOn(true);
		}
	}
	
	protected override bool GetEnabled ()
	{
		return m_activated;
	}

	public void ActivateGlow()
	{
		if (m_activated)
		{
			m_activeIndicators.TurnOn(false);
		}
	}
	
	public void DisableGlow()
	{
		if (m_activated)
		{
			m_activeIndicators.TurnOff();
		}
	}
	
	protected override void TriggerLoadChild(LevelConnection connection)
	{
		GameManager.Instance.TriggerLevel(connection, GetLocalConnection(), false, false);
	}
}
