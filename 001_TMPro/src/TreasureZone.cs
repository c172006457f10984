/*
 * Action object that starts the player's treasure search in its child dig zone. It is valid while
 * any child treasure is buried and, when a map point is set, that point is in the Quest state; the
 * indicator is switched on at start only if valid. Activation enters search mode and marks the
 * zone active, after which leaving the trigger or disabling the zone ends search mode.
 */
using UnityEngine;

public class TreasureZone : ActionBaseObject
{
	Resource_Treasure[] m_treasures;
	
	
	[SerializeField]
	[DatabaseList("Scenes/MapPoints/", false)]
	int m_mapPointID;
	[SerializeField]
	GameObject m_indicator;

	DigZone m_digZone;

	bool m_activated;

	override protected void AwakeChild()
	{

		m_treasures = GetComponentsInChildren<Resource_Treasure>();
		m_digZone = GetComponentInChildren<DigZone>();
	}
	
	override protected void StartChild () 
	{
		Validate();
	}
	
	void Validate()
	{
		if( IsValidMapPoint() && m_indicator)
		{
			m_indicator.SetActive( true );	
		}
		
	}
	
	/// <summary>
	/// An unset map point skips the state check; a set one must be in the Quest state before the
	/// treasures are checked.
	/// </summary>
	bool IsValidMapPoint()
	{
		if(!FoMGUID.IsEmpty(m_mapPointID) && (GameManager.MapManager.GetMapPointState(m_mapPointID) != MapManager.UnlockedMapPoint.MapPointState.Quest))
			return false;
		
		return IsValid();
	}
	
	/// <summary>
	/// Clears a set map point and records the completion, then adds a FadeOutObject to the
	/// indicator.
	/// </summary>
	public void CompletedTreasureZone()
	{
		if(!FoMGUID.IsEmpty(m_mapPointID))
		{
			GameManager.MapManager.SetMapPointState(m_mapPointID, MapManager.UnlockedMapPoint.MapPointState.Non, true);
			GameManager.StatisticsManager.TreasureCompleted( m_mapPointID );
		}
			
	if( m_indicator)
	{
		FadeOutObject fade = m_indicator.AddComponent<FadeOutObject>();
		fade.Init(2.0f);
	}
}

	protected override void ActivateChild()
	{
		base.ActivateChild();

		GameManager.PlayerManager.ActivateTreasureSearchMode( m_digZone, this );
		Completed();
		m_activated = true;
	}

	public override bool CanActivate()
	{
		return (GameManager.PlayerManager.IsSearching == false) && IsValidMapPoint();
	}

	/// <summary>
	/// With no child treasures this returns false.
	/// </summary>
	bool IsValid()
	{
		for (int i = 0; i < m_treasures.Length; i++) 
		{
			if(m_treasures[i].IsBuried())
				return true;
		}

		return false;
	}
    private void OnTriggerEnter(Collider c)
    {
		if(FoMUtility.IsPlayer(c.gameObject))
		{
		}
    }

	private void OnTriggerExit(Collider c)
	{
		if(m_activated && GameManager.PlayerManager.IsSearching)
		{
			if(FoMUtility.IsPlayer(c.gameObject))
				GameManager.PlayerManager.DeActivateTreasureSearchMode();
		}
	}

	void OnDisable()
	{
		if(m_activated && GameManager.PlayerManager.IsSearching)
			GameManager.PlayerManager.DeActivateTreasureSearchMode();
	}

	public void DeactivateZone()
	{
		m_activated = false;
	}

	public override void Terminate()
	{
		base.Terminate ();
		m_activated = false;
	}

}
