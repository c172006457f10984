/*
 * Turns a target GameObject on, off or over, and saves whether it ended active as 1 or 0.
 */
using UnityEngine;

public class ActionToggleObject : ActionBaseObject {
	public GameObject m_target;
	
	private bool? activated = null;
	
	/// <summary>
	/// The target defaults to this object, and a state read by LoadState is applied here.
	/// </summary>
	protected override void InitChild ()
	{
		base.InitChild();
		if(!m_target)
		{
			m_target = gameObject;
		}
		if (activated != null) 
		{
			m_target.SetActive ((bool)activated);
		}
	}
	
	public void ActivateToggle(ActionToggleGameObject.ToggleType toggleType)
	{
		switch (toggleType) 
		{
		case ActionToggleGameObject.ToggleType.On:
			m_target.SetActive (true);
			break;
		case ActionToggleGameObject.ToggleType.Off:
			m_target.SetActive (false);
			break;
		case ActionToggleGameObject.ToggleType.Toggle:
			if(m_target.activeSelf)
			{
				m_target.SetActive(false);
			}
			else
			{
				m_target.SetActive(true);
			}
			break;
		default:
			break;
		}
		
		// Reads the real result, so any other toggle type still records the current activity.
		activated = m_target.activeSelf;
		SaveState ();
	}
	
	public override void LoadState ()
	{
		int state = GetSavedState ();
		if (state != -1) 
		{
			// Any nonzero saved value loads as active.
			activated = state==0?false:true;
		}
	}
	
	protected override int GetState ()
	{
		if (activated != null)
		{
			return ((bool)activated)?1:0;
		}
		return -1;
	}
}
