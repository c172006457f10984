using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One field tile: its soil water level and the plant growing on it. The tile tells the
/// HarvestManager when the player walks onto it, offers the actions that fit its state (water,
/// harvest, plant, uproot), spawns the plant's grower and keeps its state in the level's saved
/// object states as a TileSave.
/// </summary>
public class SpudTile : SaveStateObject
{
	[Flags]
	public enum SpudTileActions
	{
		Water = 1,
		Harvest = 2,
		Plant = 4,
		Uproot = 8
	}

	private enum SaveHashData
	{
		Tile
	}

	public delegate void SpudTileUpdatedEvent();
	public event SpudTileUpdatedEvent m_onSpudTileUpdated;

	/// <summary>
	/// Where the plant grows and where effects and GUI markers are placed.
	/// </summary>
	public Transform plantPosition;

	[SerializeField]
	private Renderer m_dirtRenderer;

	/// <summary>
	/// Shader value blended from fresh soil (0) to ploughed soil (1).
	/// </summary>
	[SerializeField]
	private string m_dirtBlendName = "_Blend";

	[SerializeField]
	private GameObject m_readyForHarvestIndicator;

	/// <summary>
	/// Water added per second while the player waters the tile.
	/// </summary>
	[SerializeField]
	private float m_waterRate = 0.5f;

	/// <summary>
	/// Water lost per second as the soil dries.
	/// </summary>
	[SerializeField]
	private float m_waterDrainRate = 0.01f;

	[SerializeField]
	private float m_waterLevel = 0f;

	private SpudPlantGrower m_grower;
	private VisualEffect m_wateringEffect;
	private float m_dirtState;

	protected override void AwakeChild()
	{
		if (plantPosition == null)
		{
			plantPosition = transform;
		}

		DisableReadyForHarvest();
	}

	protected override void OnDestroyChild()
	{
		StopWateringEffect();
	}

	void Update()
	{
		// The soil dries out over time; the grower's rate follows the level.
		if (m_waterLevel > 0f && m_waterDrainRate > 0f)
		{
			m_waterLevel = Mathf.Clamp01(m_waterLevel - m_waterDrainRate * Time.deltaTime);
			UpdateGrowerWater();
		}
	}

	#region Player contact

	void OnTriggerEnter(Collider c)
	{
		if (FoMUtility.IsPlayer(c.gameObject))
		{
			GameManager.HarvestManager.EnteredSpudTile(this);
		}
	}

	void OnTriggerExit(Collider c)
	{
		if (FoMUtility.IsPlayer(c.gameObject))
		{
			GameManager.HarvestManager.ExitedSpudTile(this);
		}
	}

	#endregion

	#region State

	public SpudPlantGrower GetGrower()
	{
		return m_grower;
	}

	public SpudPlant GetPlant()
	{
		return m_grower ? m_grower.GetPlant() : null;
	}

	public bool HasPlant()
	{
		return m_grower;
	}

	public float GetWaterLevel()
	{
		return m_waterLevel;
	}

	/// <summary>
	/// Only a plant that needs water and is still growing can be watered.
	/// </summary>
	public bool CanWater()
	{
		return HasPlant() && m_grower.CanWater();
	}

	/// <summary>
	/// The actions that fit the tile now; an empty tile offers planting only.
	/// </summary>
	public SpudTileActions GetAvailableActions()
	{
		SpudTileActions actions = 0;

		if (HasPlant())
		{
			if (m_grower.CanHarvest())
			{
				actions |= SpudTileActions.Harvest;
			}
			if (m_grower.CanUproot())
			{
				actions |= SpudTileActions.Uproot;
			}
		}
		else
		{
			actions |= SpudTileActions.Plant;
		}

		if (CanWater())
		{
			actions |= SpudTileActions.Water;
		}

		return actions;
	}

	#endregion

	#region Watering

	public void StartWater()
	{
		StopWateringEffect();
		m_wateringEffect = VisualEffect.PlayConstantEffect(GameManager.HarvestManager.m_wateringEffectID, plantPosition);
	}

	/// <summary>
	/// Adds one frame's portion of water; called every frame the button is held.
	/// </summary>
	public void Water()
	{
		m_waterLevel = Mathf.Clamp01(m_waterLevel + m_waterRate * Time.deltaTime);
		UpdateGrowerWater();
	}

	public void EndWater()
	{
		StopWateringEffect();
		TileUpdated();
	}

	private void StopWateringEffect()
	{
		if (m_wateringEffect)
		{
			m_wateringEffect.StopEffect();
		}
		m_wateringEffect = null;
	}

	private void UpdateGrowerWater()
	{
		if (m_grower)
		{
			m_grower.UpdateWaterGrowRate(m_waterLevel);
		}
	}

	#endregion

	#region Planting

	/// <summary>
	/// Plants the seed's plant, turned to face the player when the seed asks for it and at a random
	/// angle otherwise.
	/// </summary>
	public void PlantSeed(int seedID)
	{
		SpudSeedItem seed = DatabaseItems.GetItem<SpudSeedItem>(seedID);
		if (seed == null)
		{
			return;
		}

		float rotation = UnityEngine.Random.Range(0f, 360f);
		if (seed.alignToPlayer)
		{
			Transform player = GameManager.PlayerManager.GetTarget();
			if (player)
			{
				rotation = player.eulerAngles.y;
			}
		}

		PlantPlant(seed.spudPlantIndex, rotation, true);
	}

	/// <summary>
	/// Spawns the plant's grower on the tile, replacing any plant already there. The plant-seed
	/// effect plays only when asked (an upgrade plays its own).
	/// </summary>
	public void PlantPlant(int plantID, float rotation, bool playEffect)
	{
		SpudPlant plant = DatabaseLoader.SpudPlants.GetAsset(plantID);
		if (plant == null)
		{
			Debug.LogError("Spud plant does not exist in the database: " + plantID);
			return;
		}

		SpudPlantGrower grower = SpawnGrower(plant, rotation);
		if (grower == null)
		{
			return;
		}
		grower.Init(plant, this);

		GameManager.StatisticsManager.PlantPlanted(plantID);

		if (playEffect)
		{
			VisualEffect.PlayActionEffect(GameManager.HarvestManager.m_plantSeedEffectID, plantPosition, null, null, null);
		}

		TileUpdated();
	}

	private SpudPlantGrower SpawnGrower(SpudPlant plant, float rotation)
	{
		RemoveGrower();

		SpudPlantGrower prefab = plant.Visuals.Prefab.Prefab;
		if (prefab == null)
		{
			Debug.LogError("Spud plant has no prefab: " + plant.Name);
			return null;
		}

		m_grower = Instantiate(prefab, plantPosition.position, Quaternion.Euler(0f, rotation, 0f)) as SpudPlantGrower;
		m_grower.transform.parent = plantPosition;
		m_grower.m_onPlantUpdated += TileUpdated;

		return m_grower;
	}

	/// <summary>
	/// The upgrade path destroys the old grower itself before replanting, so this only lets go of
	/// a grower that is still alive.
	/// </summary>
	private void RemoveGrower()
	{
		if (m_grower)
		{
			m_grower.m_onPlantUpdated -= TileUpdated;
			m_grower.Clean();
			Destroy(m_grower.gameObject);
		}
		m_grower = null;
	}

	#endregion

	#region Harvesting

	/// <summary>
	/// Null when the plant is not ready; the caller checks GetAvailableActions first.
	/// </summary>
	public HarvestResult Harvest()
	{
		if (!HasPlant())
		{
			return null;
		}

		// The grower may replace itself through an upgrade during the harvest.
		HarvestResult result = m_grower.Harvest();

		if (result != null)
		{
			VisualEffect.PlayActionEffect(GameManager.HarvestManager.m_harvestEffectID, plantPosition, null, null, null);
		}

		TileUpdated();
		return result;
	}

	public UprootResult UpRoot()
	{
		if (!HasPlant())
		{
			return new UprootResult();
		}

		UprootResult result = m_grower.UpRoot();

		RemoveGrower();
		SetDirtMaterialState(0f);

		VisualEffect.PlayActionEffect(GameManager.HarvestManager.m_uprootEffectID, plantPosition, null, null, null);

		TileUpdated();
		return result;
	}

	#endregion

	#region Visuals

	/// <summary>
	/// 0 is fresh soil, 1 fully ploughed; the grower moves it along as the plant grows.
	/// </summary>
	public void SetDirtMaterialState(float state)
	{
		m_dirtState = Mathf.Clamp01(state);

		if (m_dirtRenderer)
		{
			m_dirtRenderer.material.SetFloat(m_dirtBlendName, m_dirtState);
		}
	}

	public void ShowReadyForHarvest(Transform position)
	{
		if (m_readyForHarvestIndicator)
		{
			if (position)
			{
				m_readyForHarvestIndicator.transform.position = position.position;
			}
			m_readyForHarvestIndicator.SetActive(true);
		}
	}

	public void DisableReadyForHarvest()
	{
		if (m_readyForHarvestIndicator)
		{
			m_readyForHarvestIndicator.SetActive(false);
		}
	}

	private void TileUpdated()
	{
		if (m_onSpudTileUpdated != null)
		{
			m_onSpudTileUpdated();
		}
	}

	#endregion

	#region Saving

	/// <summary>
	/// Records the tile (plant, timers, water) in the level's object states.
	/// </summary>
	public void SaveTile()
	{
		SaveState();
	}

	protected override Hashtable GetHash()
	{
		Hashtable hash = new Hashtable();
		hash.Add(SaveHashData.Tile, new TileSave(this));
		return hash;
	}

	/// <summary>
	/// Brings back the saved water level and plant; the grower replays the time spent away.
	/// </summary>
	public override void LoadState()
	{
		Hashtable hash = GetSavedHash();
		if (hash == null || !hash.ContainsKey(SaveHashData.Tile))
		{
			return;
		}

		TileSave save = hash[SaveHashData.Tile] as TileSave;
		if (save == null)
		{
			return;
		}

		m_waterLevel = save.WaterLevel;

		if (save.HasPlant)
		{
			SpudPlant plant = DatabaseLoader.SpudPlants.GetAsset(save.PlantID);
			if (plant != null && SpawnGrower(plant, save.Rotation) != null)
			{
				m_grower.Restore(save, this);
				UpdateGrowerWater();
			}
		}
		else
		{
			RemoveGrower();
			SetDirtMaterialState(0f);
		}

		TileUpdated();
	}

	#endregion
}
