/*
 * Drives the player's work on farm tiles. Trigger callbacks fill a list of nearby tiles, and
 * Update picks the nearest one the player faces. UpdateHarvesting then turns Action and Cancel
 * presses on that tile into harvesting, planting, watering or uprooting. The State field tracks
 * whether the tile is idle, a planting window is open or a watering hold is under way, and it
 * decides how the Water prompt is drawn. Each action refreshes the highlight, water-level window,
 * prompt buttons and plant info panel. Effect prefabs are pooled at start, tiles are saved when a
 * level unloads, and a grow-time booster is looked up lazily once per level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HarvestManager : BaseGameManager
{
    /// <summary>
    /// Interaction phase for the current tile. While it is Planting, UpdateHarvesting ignores input
    /// until PlantingFinished or Plant sets it back to Tile. While it is Watering, a held or
    /// released Action button keeps watering or ends it.
    /// </summary>
    private enum State
    {
        Non,
        Tile,
        Planting,
        Watering
    }

    /// <summary>
    /// Tiles whose triggers the player is inside, kept by EnteredSpudTile and ExitedSpudTile. The
    /// list is cleared when the player is updated, and destroyed entries are pruned every frame.
    /// </summary>
    private List<SpudTile> m_currentSpudTiles;

    private State state;

    /// <summary>
    /// Tile the player targets. While it is current, UpdateCurrentSpudTile keeps OnUpdateGUI
    /// subscribed to its m_onSpudTileUpdated event and unsubscribes the old tile before switching.
    /// </summary>
    private SpudTile m_currentTile;

    private TriggerPromptWindow m_buttonsWindow;

    /// <summary>
    /// Maps each tile action to the button, localized text and icon shown in the trigger prompt
    /// window. UpdateActionButtons indexes it by action flag.
    /// </summary>
    public HarvestingActionsInfo m_actionsInfo = new HarvestingActionsInfo();

    /// <summary>
    /// Effect asset IDs whose resource prefabs are pooled in InitStart. An ID with no asset is
    /// skipped.
    /// </summary>
    [DatabaseList("Abilities/Effects/AbilityEffects/")]
    public int m_plantSeedEffectID;

    [DatabaseList("Abilities/Effects/AbilityEffects/")]
    public int m_uprootEffectID;

    [DatabaseList("Abilities/Effects/AbilityEffects/")]
    public int m_harvestEffectID;

    [DatabaseList("Abilities/Effects/ConstantEffects/")]
    public int m_wateringEffectID;

    [SerializeField]
    private GameObject m_highlightEffectPrefab;

    private GameObject m_currentHighlightEffect;

    private GUIWindow m_waterLevelWindow;

    /// <summary>
    /// Stays false until LoadBooster has searched the scene, and is reset on level unload so the
    /// next level is searched again. If this is true and m_booster is null, the level has no
    /// booster.
    /// </summary>
    private bool m_boosterLoaded = false;
    private SpudFruitGrowTimeBooster m_booster;

    /// <summary>
    /// Cleared after a harvest so the Action press that harvested cannot also start watering. It is
    /// set again when Action is released over a tile that offers Water.
    /// </summary>
    private bool m_canWater = true;

    /// <summary>
    /// Multiplier from the scene's booster, or 1 (no change) when there is none. The first read in
    /// a level performs the scene search.
    /// </summary>
    public float FruitGrowTimeFactor
    {
        get
        {
            LoadBooster();
            if (m_booster != null)
            {
                return m_booster.GetBoostValue();
            }
            return 1f;
        }
    }

    /// <summary>
    /// Loads each of the four effect prefabs into the "Harvest Effects" pool ahead of their first
    /// use. It then creates the tile list that the trigger callbacks and Update depend on.
    /// </summary>
    public override void InitStart()
    {
        base.InitStart();

        ConstantEffect constantEffect = DatabaseLoader.ConstantEffects.GetAsset(m_wateringEffectID);
        if (constantEffect != null)
        {
            constantEffect.resourcePrefab.PoolLoad("Harvest Effects", 2, 8);
        }

        AbilityEffect abilityEffect = DatabaseLoader.AbilityEffects.GetAsset(m_harvestEffectID);
        if (abilityEffect != null)
        {
            abilityEffect.resourcePrefab.PoolLoad("Harvest Effects", 2, 8);
        }

        abilityEffect = DatabaseLoader.AbilityEffects.GetAsset(m_uprootEffectID);
        if (abilityEffect != null)
        {
            abilityEffect.resourcePrefab.PoolLoad("Harvest Effects", 2, 8);
        }

        abilityEffect = DatabaseLoader.AbilityEffects.GetAsset(m_plantSeedEffectID);
        if (abilityEffect != null)
        {
            abilityEffect.resourcePrefab.PoolLoad("Harvest Effects", 2, 8);
        }

        m_currentSpudTiles = new List<SpudTile>();
    }

    public override void LateInit()
    {
        base.LateInit();

        // On a player change, all tracked tiles are dropped.
        GameManager.PlayerManager.m_onPlayerUpdated += PlayerUpdated;
    }

    void PlayerUpdated()
    {
        m_currentSpudTiles.Clear();
    }

    public override void LevelUnloading()
    {
        base.LevelUnloading();

        // Saves every tile before the level goes away. It then forces the booster lookup to run
        // again in the next level.
        SaveCurrentFields();
        m_boosterLoaded = false;
    }

    public override void LevelLoaded()
    {
        base.LevelLoaded();

        LoadBooster();
    }

    void LoadBooster()
    {
        if(!m_boosterLoaded)
        {
            m_booster = FindObjectOfType<SpudFruitGrowTimeBooster>();
            m_boosterLoaded = true;
        }
    }

    /// <summary>
    /// Finds the active SpudTile objects in the scene and tells each one to save itself.
    /// </summary>
    public void SaveCurrentFields()
    {
        SpudTile[] fields = FindObjectsOfType<SpudTile>();

        foreach (SpudTile spudTile in fields)
        {
            spudTile.SaveTile();
        }
    }

    /// <summary>
    /// Moves the phase from Planting back to Tile so UpdateHarvesting handles input again.
    /// </summary>
    public void PlantingFinished()
    {
        state = State.Tile;
    }

    /// <summary>
    /// Does nothing when no tile is current. A seed is planted only if one seed of that ID could be
    /// taken from inventory. Either way, the phase leaves Planting and the water window, buttons,
    /// plant info and water bar are refreshed.
    /// </summary>
    public void Plant(int seedID)
    {
        if (m_currentTile)
        {
            if (GameManager.InventoryManager.RemoveItem(InventoryManager.ItemType.SpudSeed, seedID, 1))
            {
                m_currentTile.PlantSeed(seedID);

                // The field fill rate is recomputed for the achievement after each successful
                // planting.
                UpdateFarmFieldAchievement();
            }
            state = State.Tile;

            ShowWaterLevel();
            UpdateActionButtons();
            UpdatePlantInfo();
            UpdateWaterLevel();
        }
    }

    private void UpdateFarmFieldAchievement()
    {
        SpudHarvestField harvestField = FindObjectOfType<SpudHarvestField>();
        if (harvestField)
        {
            GameManager.AchievementsManager.UpdateAchievement_16(harvestField.GetFieldFillRate());
        }
    }

    public void Harvest()
    {
        // Assumes a current tile. UpdateHarvesting calls this only when a tile exists and offers
        // Harvest. Harvested, mutated and upgraded items all go into inventory.
        HarvestResult results = m_currentTile.Harvest();
        GameManager.InventoryManager.AddItems(results.m_harvestedItems);
        GameManager.InventoryManager.AddItems(results.m_mutatedItems);
        GameManager.InventoryManager.AddItems(results.m_upgradedItems);
        GameManager.TextManager.ShowHarvestResultText(results, m_currentTile.transform, m_currentTile.plantPosition.position);

        ShowWaterLevel();
        UpdateActionButtons();
        UpdatePlantInfo();
        UpdateWaterLevel();

        //update statistics
        int count = 0;
        // Only harvested items count toward the statistic, not mutated or upgraded ones. For
        // example, stacks of 3 and 2 report 5.
        for(int i=0; i<results.m_harvestedItems.Count; i++)
        {
            count += results.m_harvestedItems[i].Quantity;
        }
        GameManager.StatisticsManager.FruitsHarvested(count);

        // If this harvest upgraded the plant and it cannot upgrade any further, its ID is recorded
        // as fully levelled.
        if(results.m_upgraded==true &&!m_currentTile.GetPlant().Upgrade.CanUpgrade())
        {
            GameManager.StatisticsManager.PlantFullyLevelled(m_currentTile.GetPlant().ID);
        }

        m_canWater = false;
    }

    /// <summary>
    /// Called by the confirm dialog's Yes option. Items and floating text are added only when
    /// something was uprooted. The water window is then hidden.
    /// </summary>
    public void Uproot()
    {
        UprootResult uprootInfo = m_currentTile.UpRoot();

        if (uprootInfo.m_uprootedItems.Count > 0)
        {
            GameManager.InventoryManager.AddItems(uprootInfo.m_uprootedItems);
            GameManager.TextManager.SpawnItemsReceivedText(uprootInfo.m_uprootedItems, m_currentTile.plantPosition);
        }

        UpdateActionButtons();
        UpdatePlantInfo();

        HideWaterLevel();
    }

    /// <summary>
    /// Passed as the dialog's cancel callback. There is nothing to undo, because Uproot runs only
    /// on Yes.
    /// </summary>
    private void CancelUproot()
    {
    }

    /// <summary>
    /// Enters Watering so that a held Action keeps watering on later frames, and
    /// UpdateActionButtons sets the Water button with its extra true flag.
    /// </summary>
    private void StartWater()
    {   
        m_currentTile.StartWater();
        state = State.Watering;

        UpdateActionButtons();
        UpdatePlantInfo();
    }

    /// <summary>
    /// Applies one step of watering and redraws the bar. It is called once on the press and again
    /// on each frame the button stays held.
    /// </summary>
    public void Water()
    {
        m_currentTile.Water();

        UpdateWaterLevel();
    }

    private void EndWater()
    {   
        m_currentTile.EndWater();
        state = State.Tile;

        UpdateActionButtons();
        UpdatePlantInfo();
    }

    /// <summary>
    /// Returns true once it has used an input this frame. Actions are checked in the order Harvest,
    /// Plant, Water, Uproot, and the first matching button wins. So a tile offering both Harvest
    /// and Water harvests on an Action press.
    /// </summary>
    public bool UpdateHarvesting()
    {
        // Input is ignored while the planting window is open or no tile is targeted.
        if (m_currentTile && state != State.Planting)
        {

            SpudTile.SpudTileActions actions = m_currentTile.GetAvailableActions();

            if (BitmaskHelper.IsSet(actions, SpudTile.SpudTileActions.Harvest))
            {
                if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
                {
                    Harvest();
                    return true;
                }
            }
            if (BitmaskHelper.IsSet(actions, SpudTile.SpudTileActions.Plant))
            {
                if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
                {
                    state = State.Planting;
                    GameManager.GUIManager.OpenHarvestTile(m_currentTile);
                    return true;
                }
            }
            if (BitmaskHelper.IsSet(actions, SpudTile.SpudTileActions.Water))
            {   
                // After a harvest, watering stays blocked until Action is released. That release
                // is used up by the branch below, so a single press cannot both harvest and water.
                if(m_canWater)
                {
                    if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Down))
                    {   
                        // Watering begins on the same frame as the press.
                        StartWater();
                        Water();
                        return true;
                    }
                    else
                    if (state == State.Watering)
                    {
                        // During the Watering phase, a held Action adds water every frame and a
                        // release ends watering.
                        if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Stay))
                        {
                            Water();
                            return true;
                        }

                        if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Up))
                        {   
                            EndWater();
                            return true;
                        }
                    }
                }
                else
                if (FoMInput.GetButton(InputManager.ButtonType.Action, InputManager.ButtonState.Up))
                {
                    m_canWater = true;
                    return true;
                }
            }
            if (BitmaskHelper.IsSet(actions, SpudTile.SpudTileActions.Uproot))
            {
                // Uproot uses the Cancel button and only acts after the confirmation dialog.
                if (FoMInput.GetButton(InputManager.ButtonType.Cancel, InputManager.ButtonState.Down))
                {
                    BasicConfirmPrompt.OpenDialog(UtilityTextManager.UtilityType.Harvest_Uproot,
                                                  UtilityTextManager.UtilityType.Prompt_Yes, Uproot,
                                                  UtilityTextManager.UtilityType.Prompt_Cancel, CancelUproot);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the target tile and phase, closes the water window, empties the plant info and resets
    /// this manager's prompt buttons.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        m_currentTile = null;
        state = State.Non;

        if (m_waterLevelWindow != null)
        {
            m_waterLevelWindow.Close();
            m_waterLevelWindow = null;
        }

        UpdatePlantInfo();

        GameManager.GUIManager.m_triggerPromptWindow.Reset(this);
    }

    #region Translation

    void Update()
    {
        UpdateCurrentSpudTile();
    }

    /// <summary>
    /// Runs every frame. It prunes destroyed tiles, keeps those in front of the target and picks
    /// the nearest. GetClosestObject can return null, and that clears the tile through the same
    /// switch path. If the list is empty, there is no target, or no tile passes the filters, the
    /// current tile is dropped.
    /// </summary>
    void UpdateCurrentSpudTile()
    {
        if (m_currentSpudTiles.Count > 0)
        {
            ValidateList(m_currentSpudTiles);

            Transform target = GameManager.PlayerManager.GetTarget();

            if (target)
            {
                List<SpudTile> spudTilesInFieldOfView = GetSpudTilesInFieldOfView(target, m_currentSpudTiles);

                if (spudTilesInFieldOfView.Count > 0)
                {
                    SpudTile closestSpudTile = GetClosestObject(target, spudTilesInFieldOfView);

                    if (m_currentTile != closestSpudTile)
                    {
                        if(m_currentTile != null)
                        {
                            m_currentTile.m_onSpudTileUpdated -= OnUpdateGUI;
                        }

                        m_currentTile = closestSpudTile;

                        UpdateCurrentTile();
                    }
                    // Returns even when the tile did not change, so the clearing block below runs
                    // only when no tile is in view.
                    return;
                }
            }
        }
        if (m_currentTile != null)
        {
            m_currentTile.m_onSpudTileUpdated -= OnUpdateGUI;
            m_currentTile = null;

            UpdateCurrentTile();
        }
    }

    void UpdateCurrentTile()
    {
        // Any switch resets the phase, so a Watering or Planting phase never carries over to a new
        // tile.
        state = m_currentTile ? State.Tile : State.Planting;

        if (m_currentTile != null)
        {
            m_currentTile.m_onSpudTileUpdated += OnUpdateGUI;
        }

        ShowHighlight();
        ShowWaterLevel();

        if (m_currentTile != null)
        {
            UpdateActionButtons();
        }
        else
        {
            GameManager.GUIManager.m_triggerPromptWindow.Reset(this);
        }

        UpdatePlantInfo();
    }

    /// <summary>
    /// Handler for the current tile's update event. It opens or closes the water window to match
    /// CanWater without rebuilding a window that is already right.
    /// </summary>
    void OnUpdateGUI()
    {
        if (m_currentTile)
        {
            UpdateWaterLevelWindowDisplay();
            UpdateActionButtons();
            UpdatePlantInfo();
        }
    }

    /// <summary>
    /// True when check is strictly closer to position than the targeted tile, or when no tile is
    /// targeted. For example, distances of 1.5 against 2.0 give true, and equal distances give
    /// false.
    /// </summary>
    public bool IsCloserThanSpudTile(Vector3 position, Transform check)
    {
        if (m_currentTile != null)
        {            
            float currentDistance = Vector3.Distance(position, m_currentTile.transform.position);
            float checkDistance = Vector3.Distance(position, check.position);

            if (checkDistance < currentDistance)
            {
                return true;
            }

            return false;
        }

        return true;
    }

    #endregion

    #region Visual Feedback

    /// <summary>
    /// Replaces any existing highlight with a new instance parented at the tile's plant position,
    /// with zero local offset and rotation, so it follows the tile. With no tile or no prefab, the
    /// old highlight is only removed.
    /// </summary>
    void ShowHighlight()
    {
        HideHighlight();

        if (m_currentTile && m_highlightEffectPrefab)
        {
            m_currentHighlightEffect = Instantiate(m_highlightEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            m_currentHighlightEffect.transform.parent = m_currentTile.plantPosition;
            m_currentHighlightEffect.transform.localPosition = Vector3.zero;
            m_currentHighlightEffect.transform.localRotation = Quaternion.identity;
        }
    }

    void HideHighlight()
    {
        if (m_currentHighlightEffect)
        {
            Destroy(m_currentHighlightEffect);
            m_currentHighlightEffect = null;
        }
    }

    #endregion

    #region GUI Methods

    /// <summary>
    /// Changes visibility only when the window's state disagrees with CanWater.
    /// </summary>
    void UpdateWaterLevelWindowDisplay()
    {
        if (m_waterLevelWindow == null)
        {
            if (m_currentTile && m_currentTile.CanWater())
            {
                ShowWaterLevel();
            }
        }
        else
        {
            if (!m_currentTile || !m_currentTile.CanWater())
            {
                HideWaterLevel();
            }
        }
    }

    /// <summary>
    /// Closes the previous window first. It then opens a new one, anchored to the plant position
    /// through WorldToScreen, only when the tile can be watered.
    /// </summary>
    void ShowWaterLevel()
    {
        HideWaterLevel();

        if (m_currentTile && m_currentTile.CanWater())
        {
            m_waterLevelWindow = GameManager.GUIManager.ShowWaterLevel();
            WorldToScreen worldToScreen = m_waterLevelWindow.GetComponent<WorldToScreen>();
            worldToScreen.worldParent = m_currentTile.plantPosition;

            UpdateWaterLevel();
        }
    }

    void HideWaterLevel()
    {
        if(m_waterLevelWindow)
        {
            m_waterLevelWindow.Close();
        }
    }

    /// <summary>
    /// Assumes m_currentTile is set whenever the window is open.
    /// </summary>
    void UpdateWaterLevel()
    {
        if (m_waterLevelWindow)
        {
            GUITemplate info = m_waterLevelWindow.GetComponent<GUITemplate>();

            RectTransform sliderBar = info.GetBindingTarget(GUIStrings.WaterLevelBar).GetComponent<RectTransform>();
            RectTransform sweetSpot = info.GetBindingTarget(GUIStrings.Sweetspot_Max).GetComponent<RectTransform>();
            RectTransform sweetSpotMin = info.GetBindingTarget(GUIStrings.Sweetspot_Min).GetComponent<RectTransform>();

            float value = m_currentTile.GetWaterLevel();

            info.OnUpdateGUI(GUIStrings.WaterLevelBar, value);

            if (m_currentTile.HasPlant())
            {
                MinMaxRange waterSweetSpot = m_currentTile.GetPlant().Data.WaterSweetSpot;

                // Maps the sweet-spot fractions onto the bar height. For a 200-unit bar and a
                // range of 0.25 to 0.75, minRange is 50 and max is 150, so the marker starts at 50
                // and is 100 tall. Lerp clamps fractions to the range 0 to 1.
                float fieldHeight = sliderBar.sizeDelta.y;
                float min = 0;
                float max = Mathf.Lerp(min, fieldHeight, waterSweetSpot.Max);
                float minRange = Mathf.Lerp(min, fieldHeight, waterSweetSpot.Min);
                float height = max - minRange;

                sweetSpotMin.gameObject.SetActive(true);
                sweetSpotMin.anchoredPosition = new Vector2(0, minRange);
                sweetSpotMin.sizeDelta = new Vector2(sweetSpotMin.sizeDelta.x, height);
            }
            else
            {
                sweetSpot.gameObject.SetActive(false);
                sweetSpotMin.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Requires a current tile. It clears this manager's prompt buttons, then adds one button for
    /// each action flag set on the tile, taking the button, text and icon from m_actionsInfo.
    /// </summary>
    void UpdateActionButtons()
    {
        SpudTile.SpudTileActions available = m_currentTile.GetAvailableActions();
        SpudTile.SpudTileActions[] availableActions = BitmaskHelper.GetAllSet(available);

        GameManager.GUIManager.m_triggerPromptWindow.Reset(this);

        for (int i = 0; i < availableActions.Length; i++)
        {
            HarvestActionInfo harvestActionInfo = m_actionsInfo[availableActions[i]];

            if ((availableActions[i] == SpudTile.SpudTileActions.Water) && (state == State.Watering))
            {
                GameManager.GUIManager.m_triggerPromptWindow.SetButton(harvestActionInfo.m_button, new LocalizationInfo(harvestActionInfo.m_text), harvestActionInfo.m_icon, this, true);
            }
            else
            {
                GameManager.GUIManager.m_triggerPromptWindow.SetButton(harvestActionInfo.m_button, new LocalizationInfo(harvestActionInfo.m_text), harvestActionInfo.m_icon, this);
            }
        }
    }

    /// <summary>
    /// Builds the view data for the prompt's plant panel. The name is shown when the tile has a
    /// plant, and the level is shown as Level divided by 3 only for harvestable plants (level 2
    /// gives about 0.67). Otherwise the name is hidden.
    /// </summary>
    void UpdatePlantInfo()
    {
        Hashtable hashtable = new Hashtable();

        if (m_currentTile != null)
        {
            if (m_currentTile.HasPlant())
            {
                SpudPlant spudPlant = m_currentTile.GetPlant();

                hashtable.Add(GUIStrings.PlantName, new ViewData(ViewData.Action.SetActive, true, spudPlant.GetLocalizationSelectionName()));
                if (spudPlant.Data.Harvestable)
                {
                    hashtable.Add(GUIStrings.PlantLevel, new ViewData(ViewData.Action.SetActive, true, spudPlant.Data.Level / 3f));
                }
                else
                {
                    hashtable.Add(GUIStrings.PlantLevel, new ViewData(ViewData.Action.SetActive, false));
                }
            }
            else
            {
                hashtable.Add(GUIStrings.PlantName, new ViewData(ViewData.Action.SetActive, false));
            }
        }
        else
        {
            hashtable.Add(GUIStrings.PlantName, new ViewData(ViewData.Action.SetActive, false));
        }
        GameManager.GUIManager.m_triggerPromptWindow.SetPlantInfo(hashtable);
    }

    #endregion

    #region Filter methods

    /// <summary>
    /// Keeps tiles within 100 degrees of target.forward, which is a 200-degree cone, that are
    /// active and enabled. Destroyed entries are removed from the passed list in place, and the
    /// index steps back so the next entry is not skipped.
    /// </summary>
    private List<SpudTile> GetSpudTilesInFieldOfView(Transform target, List<SpudTile> spudTiles)
    {
        List<SpudTile> tilesInFieldOfView = new List<SpudTile>();

        for (int i = 0; i < spudTiles.Count; i++)
        {
            SpudTile spudTile = spudTiles[i];

            if (spudTile != null)
            {
                if ((Vector3.Angle(target.forward, spudTile.transform.position - target.position) < 100 && spudTile.transform.gameObject.activeSelf &&
                    spudTile.transform.gameObject.activeInHierarchy && spudTile.enabled))
                {
                    tilesInFieldOfView.Add(spudTile);
                }
            }
            else
            if (spudTile == null)
            {
                spudTiles.RemoveAt(i);
                i--;
            }
        }
        return tilesInFieldOfView;
    }

    /// <summary>
    /// Scans for the smallest distance and keeps the earlier tile on ties. The winner is dropped
    /// unless ActionObjectManager.IsCloserThanTrigger accepts it. An empty list gives null.
    /// </summary>
    private SpudTile GetClosestObject(Transform target, List<SpudTile> list)
    {
        SpudTile closest = null;

        if (list.Count > 1)
        {
            SpudTile closestObject = list[0];
            float closestDistance = Vector3.Distance(target.position, closestObject.transform.position);

            for (int i = 1; i < list.Count; i++)
            {
                float distance = Vector3.Distance(target.position, list[i].transform.position);

                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestObject = list[i];
                }
            }
            closest = closestObject;
        }
        else
        if (list.Count == 1)
        {
            closest = list[0];
        }

        if (closest != null && !GameManager.ActionObjectManager.IsCloserThanTrigger(target, closest.transform))
        {
            closest = null;
        }
        return closest;
    }

    /// <summary>
    /// Removes destroyed entries, using Unity's overloaded null check, in place. i is decremented
    /// after each removal so the shifted element is still checked.
    /// </summary>
    private void ValidateList(List<SpudTile> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null || list[i].transform == null)
            {
                list.RemoveAt(i);
                i--;
            }
        }
    }

    #endregion

    #region Deal with Trigger Events
    /// <summary>
    /// Duplicates are ignored, so a single exit removes the tile.
    /// </summary>
    public void EnteredSpudTile(SpudTile spudTile)
    {
        if (!m_currentSpudTiles.Contains(spudTile))
        {
            m_currentSpudTiles.Add(spudTile);
        }
    }

    public void ExitedSpudTile(SpudTile spudTile)
    {
        m_currentSpudTiles.Remove(spudTile);
    }

    #endregion
}

/// <summary>
/// Returned by SpudTile.Harvest. All three lists start empty and are added to inventory, and
/// m_upgraded drives the fully-levelled statistic.
/// </summary>
public class HarvestResult
{
    public bool m_upgraded;
    public bool m_mutated;
    public List<GameItem> m_harvestedItems = new List<GameItem>();
    public List<GameItem> m_upgradedItems = new List<GameItem>();
    public List<GameItem> m_mutatedItems = new List<GameItem>();
}

/// <summary>
/// Returned by SpudTile.UpRoot. An empty list means nothing is added or shown.
/// </summary>
public class UprootResult
{
    public List<GameItem> m_uprootedItems = new List<GameItem>();
}

/// <summary>
/// Concrete serializable subclass of the action-keyed map, used for m_actionsInfo.
/// </summary>
[System.Serializable]
public class HarvestingActionsInfo : EnumDictionary<SpudTile.SpudTileActions, HarvestActionInfo>
{

}

/// <summary>
/// Prompt data for one action: the text, button and icon passed to SetButton.
/// </summary>
[System.Serializable]
public class HarvestActionInfo
{
    public LocalizationSelection m_text = new LocalizationSelection();

    public InputManager.ButtonType m_button;
    public Sprite m_icon;
}
