/*
 * Runs one buried treasure spot that the player digs up. It yields a chest, a scrap pile, items,
 * nothing or an activator call, and saves its Buried, DugUp or Scavenged state. ActivateDigUp sets
 * a digging flag and fires the attached trigger; ActivateChild checks the player's distance, digs
 * up and completes. Spawned chests and piles report back through their completed event, then fade
 * out and are destroyed. In pearl mode a PearlSpawner supplies the state through UpdateTreasure
 * instead of the spot's own save, and the items come from the shared PearlTreasureData.
 */
using System.Collections.Generic;
using UnityEngine;

public class Resource_Treasure : ActionBaseObject
{
	public TreasureType m_treasureType;

	private State m_state;

	private Animation m_treasureAnimation;
	private Transform m_treasureParent;

	public ActionChestObject m_chestPrefab;
	public ActionScrapPileObject m_scrapPrefab;
	private ActionBaseObject m_spawnedTreasure;
	public int m_activatorID;

	[SerializeField] public Transform m_dirtPile;
	[SerializeField] public Transform m_dugUpPile;
	[SerializeField] public float m_interactDistance = 0.7f;
	private bool m_opened;
	private bool m_diggingUp;
	private ActivateCurrentTrigger m_trigger;
	public bool m_shouldEndDigMode;

	[System.NonSerialized]
	private PearlSpawner.PearlTreasureData m_treasureData;
	private PearlSpawner m_parentPearlSpawner;
	/// <summary>
	/// Set by Disable or UpdateTreasure. While set, LoadState leaves the state to the PearlSpawner.
	/// </summary>
	private bool m_pearlTreasure;

	public DropList m_itemDrop = new DropList();
	public MinMaxRange m_currency = new MinMaxRange(10, 100);

	protected override void AwakeChild()
	{
		base.AwakeChild();

		m_trigger = GetComponent<ActivateCurrentTrigger>();

		// Rewards spawn under the animated child when there is one, so they follow its animation;
		// otherwise they spawn under this object.
		m_treasureAnimation = GetComponentInChildren<Animation>();
		if (m_treasureAnimation)
		{
			m_treasureParent = m_treasureAnimation.transform;
		}
		else
		{
			m_treasureParent = transform;
		}
	}

	protected override void ActivateChild()
	{
		// Acts only while a dig is in progress and the spot is unopened. The dig flag is cleared
		// and Completed is called even when the player is too far, so a new ActivateDigUp is
		// needed to try again.
		if (!m_opened && m_diggingUp)
		{
			if (PlayerIsCloseEnough())
			{
				m_opened = true;
				DigUp();
			}
			m_diggingUp = false;
			Completed();
		}
	}

	private bool PlayerIsCloseEnough()
	{
		// Passes if either the head interact position or the player's own distance is within
		// m_interactDistance.
		return PlayerDistance() < m_interactDistance || PlayerCentreDistance() < m_interactDistance;
	}

	public float PlayerDistance()
	{
		return Vector3.Distance(GameManager.PlayerManager.GetHeadInteractPosition(), m_treasureParent.position);
	}

	public float PlayerCentreDistance()
	{
		return GameManager.PlayerManager.DistanceTo(m_treasureParent.position);
	}
	
	public override bool CanActivate()
	{
		return !m_opened && m_diggingUp;
	}

	protected override int GetState()
	{
		return (int)m_state;
	}

	public override void LoadState()
	{
		if (!m_pearlTreasure)
		{
			int savedState = GetSavedState();
			if (savedState != -1)
			{
				InitState((State)savedState);
			}
			else
			{
				InitState(State.Buried);
			}
		}
	}

	void InitState(State state)
	{
		m_state = state;
		switch (state)
		{
			case State.Buried:
				InitBuried();
				break;
			case State.DugUp:
				InitDugUp();
				break;
			case State.Scavenged:
				InitScavenged();
				break;
			default:
				break;
		}
	}

	void InitBuried()
	{
		if (m_dirtPile)
		{
			m_dirtPile.gameObject.SetActive(true);
		}

		if (m_dugUpPile)
		{
			m_dugUpPile.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets DugUp before spawning; Items, Nothing and Activator then move the state on to Scavenged
	/// themselves.
	/// </summary>
	public void DigUp()
	{
		m_state = State.DugUp;
		GUIAudio.PlayGUIAudio(GUIAudio.AudioType.Treasure_Success);
		SetDugUpVisual();
		SpawnTreasure(true);

		if (m_shouldEndDigMode)
		{
			GameManager.PlayerManager.DeActivateTreasureSearchMode();
		}
	}

	void SetDugUpVisual()
	{
		if (m_dirtPile)
		{
			m_dirtPile.gameObject.SetActive(false);
		}

		if (m_dugUpPile)
		{
			m_dugUpPile.gameObject.SetActive(true);
		}
	}

	void InitDugUp()
	{
		SetDugUpVisual();
		SpawnTreasure(false);
	}

	/// <summary>
	/// dugup is true for a live dig, which places the reward in front of the player, plays the
	/// animation and saves. It is false when a saved DugUp state is restored, which puts the reward
	/// at the spot without saving.
	/// </summary>
	void SpawnTreasure(bool dugup)
	{
		switch (m_treasureType)
		{
			case TreasureType.Chest:
				SpawnChest(dugup);
				if (dugup)
				{
					if (m_treasureAnimation)
					{
						m_treasureAnimation.Play();
					}
					SaveState();
				}
				break;
			case TreasureType.Scrap:
				SpawnScrap(dugup);
				if (dugup)
				{
					if (m_treasureAnimation)
					{
						m_treasureAnimation.Play();
					}
					SaveState();

				}
				break;
			case TreasureType.Items:
				SpawnItems();
				break;
			case TreasureType.Nothing:
				SpawnNothing();
				break;
			case TreasureType.Activator:
				SpawnActivator();
				break;
		}
	}

	private void SpawnActivator()
	{
		m_state = State.Scavenged;
		SaveState();

		// The state is saved before the activator fires.
		GameManager.ActionManager.ActivateActivator(m_activatorID);
	}

	private void SpawnNothing()
	{
		m_state = State.Scavenged;
		SaveState();
	}

	private void SpawnItems()
	{
		m_state = State.Scavenged;

		// A pearl spot hands its shared record back, and the PearlSpawner empties it. A pearl spot
		// with no record only becomes Scavenged.
		if (m_pearlTreasure && m_treasureData != null)
		{
			List<GameItem> items = m_treasureData.GetTreasure();
			GameManager.InventoryManager.AddItems(items);
			GameManager.TextManager.SpawnItemsReceivedTextLinear(items, this.transform, this.transform.position);
			m_parentPearlSpawner.TreasureGathered(m_treasureData);
		}
		else if (!m_pearlTreasure)
		{
			List<GameItem> items = m_itemDrop.GetDrop();
			GameManager.InventoryManager.AddItems(items);
			GameManager.TextManager.SpawnItemsReceivedTextLinear(items, this.transform, this.transform.position);

			int currency = m_currency.RandomIntValue;
			if (currency > 0)
			{
				GameManager.InventoryManager.AddMoney(currency);
				GameManager.TextManager.PopUpText.SpawnText(transform, transform.position, Color.white, BattleDamagePrompt.MovementType.Swirl,
					GameManager.TextWindowManager.GetMoneyText(currency), DatabaseLoader.GlobalSettings.gui.m_dalerIcon);
			}
		}

		SaveState();
	}

	void SpawnScrap(bool dugUp)
	{
		ActionScrapPileObject scrapPile = SpawnPhysicalTreasure(m_scrapPrefab, dugUp);
		scrapPile.InitScrap(transform, m_itemDrop, m_currency.RandomIntValue);
	}

	void SpawnChest(bool dugUp)
	{
		ActionChestObject chestTreasure = SpawnPhysicalTreasure(m_chestPrefab, dugUp);
		chestTreasure.m_itemDrop = m_itemDrop;
		chestTreasure.m_currency = m_currency.RandomIntValue;
	}

	private T SpawnPhysicalTreasure<T>(T treasurePrefab, bool dugUp) where T : ActionBaseObject
	{
		// The parent is set before the position, and the dug-up path writes a world position, so
		// the parent does not shift it.
		T treasure = GameObject.Instantiate(treasurePrefab);
		Transform treasureTransform = treasure.transform;
		treasureTransform.parent = m_treasureParent;
		
		if (dugUp)
		{
			Transform playerTransform = GameManager.PlayerManager.fomPlayer.MoveTarget;
			// The reward is placed 1.5 units ahead of the player's move target, snapped to the
			// ground and turned to face the player.
			Vector3 pos = playerTransform.position + playerTransform.forward * 1.5f;
			treasureTransform.position = Ground.GetGroundPosition(pos, 0.1f, 0.5f);
			treasureTransform.forward = -playerTransform.forward;
		}
		else
		{
			treasureTransform.localPosition = Vector3.zero;
			treasureTransform.localRotation = Quaternion.identity;
		}

		treasure.RegisterToCompletedEvent(Scavenged);
		m_spawnedTreasure = treasure;
		
		return treasure;
	}

	void Scavenged()
	{
		m_state = State.Scavenged;
		// Only chests and scrap piles register this, so m_spawnedTreasure is set whenever it runs.
		FadeOutObject fadeout = m_spawnedTreasure.gameObject.AddComponent<FadeOutObject>();
		fadeout.Init(2f, FadeFinished);
		SaveState();
	}

	void FadeFinished()
	{
		Destroy(m_spawnedTreasure.gameObject);
		m_spawnedTreasure = null;
	}

	void InitScavenged()
	{
		SetDugUpVisual();
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawCube(this.transform.position, Vector3.one);
	}

	public bool IsBuried()
	{
		return m_state == State.Buried;
	}

	/// <summary>
	/// ActivateChild acts only while m_diggingUp is set, so the flag is raised before the trigger
	/// fires.
	/// </summary>
	public void ActivateDigUp()
	{
		m_diggingUp = true;
		ActivateCurrentTrigger trigger = GetComponent<ActivateCurrentTrigger>();
		trigger.Trigger();
	}

	enum State
	{
		Buried,
		DugUp,
		Scavenged,
	}

	public enum TreasureType
	{
		Chest,
		Scrap,
		Items,
		Nothing,
		Activator,
	}

	/// <summary>
	/// Called both at load and after every spawn. It reopens the spot as Buried while the record
	/// holds items, or Scavenged when it is empty, and forces the Items type so that digging gives
	/// the record's contents.
	/// </summary>
	public void UpdateTreasure(PearlSpawner.PearlTreasureData treasureData, PearlSpawner parent)
	{
		m_pearlTreasure = true;

		m_treasureData = treasureData;
		m_parentPearlSpawner = parent;

		m_state = treasureData.ContainsTreasure() ? State.Buried : State.Scavenged;
		m_opened = false;
		m_treasureType = TreasureType.Items;
	}

	public void Disable()
	{
		m_state = State.Scavenged;
		m_pearlTreasure = true;
	}
}
