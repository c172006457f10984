/*
 * Runs one plant's lifecycle as a state machine. Init seeds timers from plant data and Restore
 * seeds them from a save, fast-forwarding the real time since saving. Update then advances plant
 * growth and fruit growth each frame. The Set* transition methods drive every branch, the tile's
 * dirt material and the harvest indicator, and raise m_onPlantUpdated through SetState only on a
 * real change. Harvest returns items and then regrows or empties the plant; it may mutate it, or
 * upgrade it by destroying this object and replanting.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpudPlantGrower : MonoBehaviour 
{		
	public enum PlantState
	{
		/// <summary>
		/// Default value: Update does nothing until Init or Restore sets a state. Restore casts a
		/// saved integer to this enum, so reordering members changes how saves load.
		/// </summary>
		Non,
		Growing_Plant,
		Growing_Fruits,
		Full, 
		Empty
	};

	public enum State {
		Growing,
		Growing_Fruit,
		Idle,
		Empty
	}

	public delegate void PlantUpdatedEvent();
	/// <summary>
	/// Raised on each state change and on each finished fruit cycle that doesn't fill the plant.
	/// </summary>
	public event PlantUpdatedEvent m_onPlantUpdated;

	public SpudPlantBranch[] branches;
	public Material dirtMaterial;
	public Transform m_harvestIndicatorPosition;
	private PlantState m_plantState;
	/// <summary>
	/// Fruit cycles finished over the plant's life, capped by m_maxHarvests unless the plant is
	/// infinite.
	/// </summary>
	private int m_harvests = 0;
	private int m_maxHarvests = 0;
	/// <summary>
	/// Finished cycles waiting to be picked. Harvest rolls drops for each, then resets it to 0.
	/// </summary>
	private int m_accumulatedHarvests = 0;
	private float m_currentPlantGrowTime = 0;
	private float m_targetGrowTime = 0;
	/// <summary>
	/// Plant grow time at which the grow animation ends and the scale-up begins.
	/// </summary>
	private float m_animationGrowTime = 0;

	
	private float m_currentFruitGrowTime = 0;
	private float m_targetFruitGrowTime = 0;
	private float TargetFruitGrowTime{
		get{ return m_targetFruitGrowTime; }
	}

	private float TargetFruitGrowFactor{
		get{ return GameManager.HarvestManager.FruitGrowTimeFactor; }
	}
	
	private float m_startScale = 0;
	/// <summary>
	/// Multiplies Time.deltaTime during growth. It comes from the water level, or is 1 for plants
	/// that don't need water.
	/// </summary>
	private float m_PlantGrowRate = 1;
	private SpudPlant m_plantInfo;
	private SpudFruit m_fruitInfo;
	private Transform m_transform;
	private SpudTile m_tile;
	private bool m_hasMutated = false;
	private PlantBehaviourSettings m_behaviourSettings;

	private void Awake(){
		m_behaviourSettings = GetComponent<PlantBehaviourSettings>();
	}

	public void UpdateWaterGrowRate(float waterLevel){
		if(m_plantInfo.Data.NeedsWater)
			m_PlantGrowRate = ConvertWaterToGrowRate(waterLevel);
		else
			m_PlantGrowRate = 1;
	}

	/// <summary>
	/// Example with a sweet spot of 0.4..0.6: water 0.2 gives Lerp(0.2, 2, 0.5) = 1.1, water 0.8
	/// gives 1 - 0.2/0.4 = 0.5, also 1.1, and anything inside the spot gives 2. Lerp clamps, so
	/// rates stay in 0.2..2.
	/// </summary>
	private float ConvertWaterToGrowRate(float waterLevel){
		MinMaxRange sweetSpot = m_plantInfo.Data.WaterSweetSpot;

		if(waterLevel < sweetSpot.Min){
			return Mathf.Lerp(0.2f, 2f, waterLevel / sweetSpot.Min);
		}
		else if(waterLevel > sweetSpot.Max){
			float range = 1f - sweetSpot.Max;
			return Mathf.Lerp(0.2f, 2f, 1f - (waterLevel - sweetSpot.Max)/range);
		}

		return 2;
	}

	public string GetSoilQuality(){	
		return "Grow Rate -< " + "Unknown";
	}

	public SpudPlant GetPlant(){
		return m_plantInfo;
	}

	public int HarvestsRemaining{
		// Infinite plants report int.MaxValue.
		get{ return m_plantInfo.Data.Infinite ? int.MaxValue : m_maxHarvests - m_harvests; }
	}

	public float PlantGrowTimeRemaining{
		get{ return m_targetGrowTime - m_currentPlantGrowTime; }
	}

	public float PlantGrowTimeNormalized{
		get{ return m_currentPlantGrowTime / m_targetGrowTime; }
	}

	public float FruitGrowTimeRemaining{
		get{ return TargetFruitGrowTime - m_currentFruitGrowTime; }
	}

	public void Init(SpudPlant plantData, SpudTile tile)
	{
		m_plantInfo = plantData;
		// Needs m_plantInfo already assigned, because it reads the plant's water settings.
		UpdateWaterGrowRate(tile.GetWaterLevel());
		m_tile = tile;
		
		m_currentPlantGrowTime = 0f;
		m_targetGrowTime = m_plantInfo.Data.PlantGrowTime.RandomValue;
		// Example: a percentage of 40 with a target of 100 s animates branches for 40 s, then
		// scales the plant from 40 s to 100 s.
		m_animationGrowTime = (m_plantInfo.Visuals.GrowAnimationPercentage / 100f) * m_targetGrowTime;

		m_transform = transform;

		if(m_plantInfo.Data.DoesGrowFruits)
		{		
			//create all growing fruit objects
			m_fruitInfo = DatabaseLoader.SpudFruits.GetAsset(m_plantInfo.Data.SpudFruitID);

			//set starting fruit time
			m_currentFruitGrowTime = 0;
			//set target fruit time
			m_targetFruitGrowTime = m_fruitInfo.GrowTime.RandomValue;

			//multiply targetFruitTime by fruit scale
			m_targetFruitGrowTime *= m_plantInfo.Data.m_fruitScaleTime;

			//set max harvests
			m_maxHarvests = m_plantInfo.Data.GrowCycles.RandomIntValue;
			
			//set starting harvests to 0
			m_harvests = 0;
			
			//set starting accumulated harvests to 0
			m_accumulatedHarvests = 0;
			
			// Each branch spawns its fruit here. Branch state calls dereference that fruit, so
			// this must run before any Set* call.
			for(int i=0; i<branches.Length; i++){
				branches[i].Init(m_fruitInfo, m_behaviourSettings);
			}
		}
		
		//set start plant size
		SetStartSize();
		
		//set start state
		if(m_targetGrowTime > 0)
			SetGrowingPlant();
		else if(m_plantInfo.Data.DoesGrowFruits)	
			SetGrowingFruit();
		else
			SetEmpty();			
	}
	
	public void Restore(TileSave save, SpudTile tile)
	{
		m_plantInfo = DatabaseLoader.SpudPlants.GetAsset(save.PlantID);
		m_tile = tile;
		m_transform = transform;
		
		m_currentPlantGrowTime = save.CurrentPlantGrowTime;
		m_targetGrowTime = save.TargetPlantTime;
		m_animationGrowTime = (m_plantInfo.Visuals.GrowAnimationPercentage / 100f) * m_targetGrowTime;

		// Assigned directly, bypassing SetState. The Set* calls below then see no change, so no
		// update event fires during Restore.
		m_plantState = (SpudPlantGrower.PlantState)save.State;

		if(m_plantInfo.Data.DoesGrowFruits)
		{		
			//create all growing fruit objects
			m_fruitInfo = DatabaseLoader.SpudFruits.GetAsset(m_plantInfo.Data.SpudFruitID);
			
			for(int i=0; i<branches.Length; i++){
				branches[i].Init(m_fruitInfo, m_behaviourSettings);
			}	

			//set starting fruit time
			m_currentFruitGrowTime = save.CurrentFruitGrowTime;
			//set target fruit time
			m_targetFruitGrowTime = save.TargetFruitTime;
			
			//set harvests
			m_harvests = save.Harvests;
			//set max harvests
			m_maxHarvests = save.MaxHarvests;
			
			m_hasMutated = save.HasMutated;
			
			//set accumulated harvests
			m_accumulatedHarvests = save.AccumulatedHarvests;
		}		
		
		//set start plant size
		SetStartSize();

		//get how much time has expired since state has saved
		System.DateTime time = new System.DateTime(save.Time);

		//multiply timePassed by factor in Harvest Manager
		float timePassed = ((float)(System.DateTime.Now.Subtract(time)).TotalSeconds) * TargetFruitGrowFactor;

		//if status on save was planting and time has completed plant and fruits grow
		if(m_plantState == PlantState.Growing_Plant && m_currentPlantGrowTime + timePassed >= m_targetGrowTime)
		{
			//give extra time to fruit timer
			timePassed -= (m_targetGrowTime - m_currentPlantGrowTime);
			
			//start fruit growing
			m_plantState = m_plantInfo.Data.DoesGrowFruits ? PlantState.Growing_Fruits : PlantState.Empty;
			m_currentPlantGrowTime = 0;
			m_currentFruitGrowTime = 0;
		}
		else if(m_plantState == PlantState.Growing_Plant)
		{
			m_currentPlantGrowTime += timePassed;
		}

		//growing fruit
		if(m_plantState == PlantState.Growing_Fruits)
		{					
			//start counting and growing the fruit timer				
			m_currentFruitGrowTime += timePassed;
			//how many harvests need to be had?
			int newHarvests = (int)(m_currentFruitGrowTime / TargetFruitGrowTime);
			//how much time is left over
			float leftOverTime = m_currentFruitGrowTime - ((float)newHarvests * TargetFruitGrowTime);
			m_currentFruitGrowTime = leftOverTime;
			
			// Room left for stored fruit. Example: a cap of 5 with 4 stored allows 1.
			int maxAccumulated = m_plantInfo.Data.MaxAccumulatedHarvests - m_accumulatedHarvests;
			if(newHarvests > 0 && newHarvests >= maxAccumulated){
				newHarvests = maxAccumulated;
				m_plantState = PlantState.Full;
			}
			
			//if not infinite
			if(!m_plantInfo.Data.Infinite)
			{
				//figure out max harvests
				int maxHarvests = m_maxHarvests - m_harvests;
				//if the new harvests reach max harvests
				if(newHarvests >= maxHarvests)
				{
					//then set new harvests to max harvests
					newHarvests = maxHarvests;
					//and set state to full
					m_plantState = PlantState.Full;
				}
			}
			
			//add any new harvests
			m_harvests += newHarvests;				
			m_accumulatedHarvests += newHarvests;
		}
			
		//set plant to its restored state
		switch(m_plantState)
		{
		case PlantState.Growing_Plant:			
			SetGrowingPlant(m_currentPlantGrowTime);
			break;

		case PlantState.Growing_Fruits:			
			SetGrowingFruit(m_currentFruitGrowTime);
			// At least one stored cycle means the branches should show grown fruit.
			if(m_accumulatedHarvests >= 1)
				SetFruitGrown();
			break;
			
		case PlantState.Full:			
			SetFull();
			SetFruitGrown();
			break;
			
		case PlantState.Empty:			
			SetEmpty();
			break;
		}
	}

	/// <summary>
	/// Only a real change raises the event, so repeated Set* calls stay silent.
	/// </summary>
	void SetState(PlantState newState){
		if(m_plantState != newState)
		{
			m_plantState = newState;
			PlantDataChanged();
		}
	}

	void PlantDataChanged(){
		if(m_onPlantUpdated != null)	
			m_onPlantUpdated();

	}

	private void SetStartSize(){
		float startSize = m_plantInfo.Visuals.StartSize/100f;
		// StartSize is a percentage. Example: 25 gives 0.25 × Visuals.Scale.
		m_transform.localScale = new Vector3(startSize, startSize, startSize) * m_plantInfo.Visuals.Scale;
		m_startScale = startSize;
	}

	/// <summary>
	/// time lets Restore resume partway. Init and the update loop start from 0.
	/// </summary>
	void SetGrowingPlant(float time = 0){
		SetState(PlantState.Growing_Plant);

		m_currentPlantGrowTime = time;
		m_currentFruitGrowTime = 0;

		foreach(SpudPlantBranch branch in branches)
		{
			branch.SetGrowingBranch();	
		}

		SetStartSize();
		SetGrowAnimationTime();
		SetGrowScale();
		m_tile.SetDirtMaterialState(0f);
	}

	void SetGrowingFruit(float time = 0){
		SetState(PlantState.Growing_Fruits);
		
		m_currentPlantGrowTime = 0;
		m_currentFruitGrowTime = time;

		foreach(SpudPlantBranch branch in branches)
		{
			branch.SetGrowingFruit();
		}

		// Fruit size is only driven while nothing is stored. After the first cycle the branches
		// keep showing ripe fruit.
		if(m_accumulatedHarvests == 0){
			for(int i=0; i<branches.Length; i++)
				branches[i].UpdateGrowingFruit(m_currentFruitGrowTime / TargetFruitGrowTime);
		}
		
		SetGrowScale(1);		
		
		m_tile.SetDirtMaterialState(1f);
	}

	void SetFruitGrown()
	{				
		foreach(SpudPlantBranch branch in branches)
			branch.SetFruitGrown();
	}

	void SetFull(){		
		SetState(PlantState.Full);
		//ensure that the grow scale has been reached
		SetGrowScale(1);


		foreach(SpudPlantBranch branch in branches)
		{			
			branch.SetFull();
		}	
		
		m_tile.SetDirtMaterialState(1f);

		SetHasFruits();
	}

	void SetEmpty()
	{
		SetState(PlantState.Empty);
		
		SetGrowScale(1);

		foreach(SpudPlantBranch branch in branches)
		{
			branch.SetEmpty();
		}

		//dirt becomes poloughed dirt
		m_tile.SetDirtMaterialState(1f);

		SetNoFruits();
	}

	void SetHasFruits()
	{
		// The indicator appears only when fruit is stored and the plant is harvestable.
		if(m_accumulatedHarvests > 0 && m_plantInfo.Data.Harvestable)
		{	
			m_tile.ShowReadyForHarvest(m_harvestIndicatorPosition);
		}
	}

	void SetNoFruits()
	{
		m_tile.DisableReadyForHarvest();	
	}

	void Update () 
	{
		switch(m_plantState)
		{
		//are we still growing the plant clump?
		case PlantState.Growing_Plant:
			UpdateGrowingPlant();	
			break;

			//animated the fruits growing on the plant
		case PlantState.Growing_Fruits:				
			UpdateGrowingFruit();
			break;
		}
	}

	void UpdateGrowingPlant()
	{
		//keep counting and growing the plant clump
		m_currentPlantGrowTime += Time.deltaTime * m_PlantGrowRate;
		
		SetGrowAnimationTime();

		SetGrowScale();

		// Normalized growth moves the dirt material from 0 toward 1.
		m_tile.SetDirtMaterialState(PlantGrowTimeNormalized);

		//check for transition
		if(m_currentPlantGrowTime >= m_targetGrowTime)
		{		
			//if this plant has fruits
			if(m_plantInfo.Data.DoesGrowFruits)
				SetGrowingFruit();
			else
			{						
				SetEmpty();
			}
		}
	}

	void UpdateGrowingFruit()
	{
		//keep updating fruit timer
		m_currentFruitGrowTime += Time.deltaTime * m_PlantGrowRate * TargetFruitGrowFactor;
		
		for(int i=0; i<branches.Length; i++)
			if(m_accumulatedHarvests == 0)
				branches[i].UpdateGrowingFruit(m_currentFruitGrowTime / TargetFruitGrowTime);
		
		//check for transition
		if(m_currentFruitGrowTime >= TargetFruitGrowTime)
		{
			// SetGrowingFruitDone resets the timer to 0, so overshoot from this frame is dropped.
			SetGrowingFruitDone();
		}
	}
	
	void SetGrowingFruitDone()
	{		
		m_harvests++;
		m_accumulatedHarvests++;

		// Only the first stored cycle switches branches to ripe. Later cycles add count without
		// visuals.
		if(m_accumulatedHarvests == 1){
			for(int i=0; i<branches.Length; i++)
				branches[i].SetGrowingFruitDone();
		}

		
		//if plant is infinite
		if(m_plantInfo.Data.Infinite && m_accumulatedHarvests < m_plantInfo.Data.MaxAccumulatedHarvests)
		{
			//then reset timer
			m_currentFruitGrowTime = 0;
			PlantDataChanged();
		}

		else if(m_harvests < m_maxHarvests && m_accumulatedHarvests < m_plantInfo.Data.MaxAccumulatedHarvests)
		{
			m_currentFruitGrowTime = 0;
			PlantDataChanged();
		}
		else
		{			
			SetFull();
		}
		
	}

	void SetGrowAnimationTime(){
		// Example: 20 s into a 40 s animation gives 0.5. The clamp holds it at 1 during the
		// scale-up phase.
		float growAnimTime = m_currentPlantGrowTime / m_animationGrowTime;
		growAnimTime = Mathf.Clamp01(growAnimTime);
		for(int i=0; i<branches.Length; i++)
			branches[i].SetGrowBranchTime(growAnimTime);
	}

	void SetGrowScale()
	{
		// Until the animation phase ends, the scale stays at the start size.
		if(m_currentPlantGrowTime > m_animationGrowTime)
		{		
			// Example: start 0.25, animation 40, target 100, current 70 gives t = 0.5 and scale
			// 0.625.
			float t = (m_currentPlantGrowTime - m_animationGrowTime) / (m_targetGrowTime-m_animationGrowTime);		
			float scale = m_startScale + (1-m_startScale) * t;
			
			SetGrowScale(scale);
		}
	}

	void SetGrowScale(float scale){
		m_transform.localScale = new Vector3(scale, scale, scale) * m_plantInfo.Visuals.Scale;
	}


	public HarvestResult Harvest(){
		if(CanHarvest())
		{					
			for(int i=0; i<branches.Length; i++)
				branches[i].Harvest();
			
			//reset it to growing if it's infinite or has harvests left
			if(m_plantInfo.Data.Infinite || m_harvests < m_maxHarvests)
			{
				SetGrowingFruit(0);

			}
			else
			{
				SetEmpty();
			}
			
			HarvestResult hr = new HarvestResult();

			// An upgrade takes precedence. Mutation is only tried when no upgrade applies.
			SpudPlantUpgrade upgrade = TryToUpgrade();
			if(upgrade != null)
			{
				hr.m_upgraded = true;
				hr.m_upgradedItems = upgrade.UpgradeDrop.GetDrop();
				// Unity defers Destroy to the end of the frame, so the rest of this method still
				// runs on this plant's data.
				DoUpgrade(upgrade);
			}
			else if(TryToMutate()){
				hr.m_mutated = true;
				hr.m_mutatedItems = m_plantInfo.Mutation.MutationDrop.GetDrop();
				DoMutation();		
				
			}

			hr.m_harvestedItems = GenerateHarvest();

			// Reset only after GenerateHarvest, which loops over the stored count.
			m_accumulatedHarvests = 0;
			SetNoFruits();	

			return hr;
		}
		
		return null;
	}

	
	private List<GameItem> GenerateHarvest(){
		GameItemList gameItemList = new GameItemList();		
		// One FruitDrop roll for each stored cycle.
		for(int i=0; i<m_accumulatedHarvests; i++)
			gameItemList.AddItems(m_plantInfo.Data.FruitDrop.GetDrop());
		return gameItemList.m_items;
	}

	public UprootResult UpRoot(){
		UprootResult ur = new UprootResult();
		ur.m_uprootedItems = m_plantInfo.Data.UprootDrop.GetDrop();

		return ur;
	}
	
	public bool CanHarvest(){
		return GetState() == PlantState.Full && m_plantInfo.Data.Harvestable;
	}

	public bool CanUproot(){
		// Uprooting is allowed when the data permits it or the plant is Empty. An Empty plant is
		// never Full, so CanHarvest is false then.
		return m_plantInfo.Data.CanUproot || (!CanHarvest() && IsDead());
	}

	public bool IsDead(){
		return m_plantState == PlantState.Empty;
	}

	public int GetAccumulatedHarvests(){
		return m_accumulatedHarvests;
	}

	public int GetHarvests(){
		return m_harvests;
	}
	
	public int GetMaxHarvests(){
		return m_maxHarvests;
	}

	bool TryToMutate(){
		if(!m_hasMutated && m_plantInfo.Mutation.m_doMutation && m_plantInfo.Mutation.Requirement.IsRequirementMet())
		{
			// Walks the overall fruit numbers of the stored cycles. Example: 7 harvests with 3
			// stored checks fruits 5, 6 and 7.
			int fruitNumber = m_harvests - m_accumulatedHarvests;
			for(int i=0; i<m_accumulatedHarvests; i++)
			{		
				fruitNumber++;
				if(fruitNumber >= m_plantInfo.Mutation.MutationRange.MinInt)
				{
					int over = fruitNumber - m_plantInfo.Mutation.MutationRange.MinInt;
					// The chance rises linearly past MinInt. Example: MinInt 4, Range 10 and fruit
					// 6 give 0.2. Each fruit rolls separately, and the first success mutates.
					float chance = (float)over / m_plantInfo.Mutation.MutationRange.Range;

					if(chance >= Random.value){
						return true;
					}
				}
			}			
		}
		
		return false;
	}

	SpudPlantUpgrade TryToUpgrade(){
		if(m_plantInfo.Upgrade.DoUpgrade())
		{
			// Same numbering as TryToMutate. The first fruit number with an upgrade wins.
			int fruitNumber = m_harvests - m_accumulatedHarvests;
			for(int i=0; i<m_accumulatedHarvests; i++)
			{		
				fruitNumber++;
				SpudPlantUpgrade upgrade = m_plantInfo.Upgrade.GetUpgrade(fruitNumber);

				if(upgrade != null){
					return upgrade;
				}

			}			
		}
		
		return null;
	}

	void DoMutation(){

		VisualEffect.PlayActionEffect(m_plantInfo.Mutation.EffectID, m_tile.plantPosition, null, null, null);	
		// Blocks any further mutation and is written to saves through HasMutated.
		m_hasMutated = true;
		m_plantInfo.Mutation.EventActivator.Activate(false);
	}

	void DoUpgrade(SpudPlantUpgrade upgrade)
	{
		// Removes the harvest indicator from the tile before this object goes away.
		Clean();
		Destroy(gameObject);

		//re-plant new plant
		m_tile.PlantPlant(upgrade.UpgradeID, m_transform.localEulerAngles.y, false);		
		//play upgrade effect
		VisualEffect.PlayActionEffect(upgrade.EffectID, m_tile.plantPosition, null, null, null);
	}

	public PlantState GetState(){
		return m_plantState;
	}

	public float GetPlantGrowTime(){
		return m_currentPlantGrowTime;
	}
	public float GetFruitGrowTime(){
		return m_currentFruitGrowTime;
	}
	public float GetTargetPlantTime(){
		return m_targetGrowTime;
	}
	public float GetTargetFruitTime(){
		return m_targetFruitGrowTime;
	}
	
	public float GetRotation(){
		return m_transform.rotation.eulerAngles.y;
	}
	
	public bool HasMutated(){
		return m_hasMutated;
	}

	public bool NeedsWater(){
		return m_plantInfo.Data.NeedsWater;
	}

	public void Clean(){
		//this will remove the ready for harvest effect
		m_tile.DisableReadyForHarvest();
	}

	public bool CanWater()
	{
		//only able to water if the plant needs water
		if(NeedsWater()){
			// Watering is only allowed while the plant or its fruit is growing.
			return (GetState() == PlantState.Growing_Plant || GetState() == PlantState.Growing_Fruits);
		}
		//if it doesnt need water
		else{
			return false;
		}
	}
}
