using System;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// A tournament spawner will generate a specified number of rounds a battle
/// The user can abandom the tournament at any time and will receive any items they collected
/// Completing the tournament will give a very rare item at the end
/// The number of turns taken will generate the amount items that can be gotten from the end chest
/// </summary>
public class TournamentSpawner : MonoBehaviour 
{
    public int m_inventoryID;
    public float m_delayBetweenRounds = 3.0f;
    public bool m_autoStartNewRound = false;
    
    public GameObject m_pickupPrefab;
    public GameObject m_finalPickupPrefab;
    public Transform m_finalDropLocation;
    
    public List<Transform> m_rounds = new List<Transform>();
	public List<Transform> m_pickupSpawnLocations = new List<Transform>();
    
    [HideInInspector]
    public List<DropList> m_RankingDropList = new List<DropList>(3);
    
    [HideInInspector]
    public List<DropList> m_roundPickups = new List<DropList>();

    [HideInInspector]
    public TournamentRewards m_tournamentReward = new TournamentRewards();
    
    [HideInInspector]
    public List<int> m_moneyDrops = new List<int>(3);
    
    [HideInInspector]
    public ActionBase endTournamentAction;

    List<BaseCritter> m_spawnedCritters = new List<BaseCritter>();
    List<GameObject> m_spawnedPickups = new List<GameObject>();
    List<int> m_crittersPerRound = new List<int>();
    int m_currentRoundIndex = 0;

    const int m_MaxCreaturesFoughtPerRound = 8;
        
    bool m_isRunning = false;
    bool m_isTransitioning = false;

    ActionManager.ActionCompleted m_onTournamentRoundCompleted = null;

    ActionChestObject m_actionChest;

    const int Rank1 = 0;
    const int Rank2 = 1;
    const int Rank3 = 2;

    enum EndOfTournamentState
    {
        None,
        WaitingToLootFinalChest,
        OpenBattleMenu, 
        CloseBatlleMenuAndRunEndofTournament
    }

    EndOfTournamentState m_tournamentEndState = EndOfTournamentState.None;

    // Use this for initialization
	
	void Awake () 
    {        
        enabled = false;

        CritterSpawner[] spawners = GetComponentsInChildren<CritterSpawner>();

        foreach(CritterSpawner spawner in spawners)
        {
            spawner.enabled = false;
        }
    }

    void OnDestroy()
    {
        //unregsiter to events. 
        if (GameManager.BattleManager.m_onAnyBattleCompletedEvent != null)
        {
            GameManager.BattleManager.m_onAnyBattleCompletedEvent -= OnBattleCompleted;
        }
    }

    /// <summary>
    /// Score is battles-for-gold divided by victories, minus 0.25 per flee, clamped to 0..1.
    /// Example: rounds of 9 and 4 critters give ceil(9/8)+ceil(4/8) = 2+1 = 3; with 3 victories and
    /// 1 flee the score is 1 - 0.25 = 0.75.
    /// </summary>
    float ComputeTournamentRanking() 
    {
        int battlesForGoldRank = 0; 

        // Only rounds that were actually spawned are counted, because SpawnAllCritters appends one
        // entry per round.
        for(int i = 0; i < m_crittersPerRound.Count; i++)
        {
            int numCreatures = m_crittersPerRound[i];
            float battlesPerRound = (float)numCreatures / m_MaxCreaturesFoughtPerRound;
            //      if there are 9 creatures fought in a round with 8 creatures of the same rank we will assume you fought 2 fights which means you get gold rank
            //      if there are 20 creatures fought in a round with 8 creatures of the same rank we will assume you fought 3 fights whcih means yout ge silver rank
            //      if there are 9 creatures fought in a round with 8 creauters ot hte same rank we will assume you fought 2 fights which means you get gfold rank
            battlesForGoldRank += Mathf.CeilToInt(battlesPerRound);
        }

		//both flees and victoories will be taken intoa ccount
		// Rank will be based on ratio of flee:victory with penalty for fleeing
		int numVictories = GameManager.StatisticsManager.AreaStats.TotalVictories;
		// With zero victories the division yields infinity or NaN before the clamp, so the result
		// depends on float rules.
		float fleePenalty = GameManager.StatisticsManager.AreaStats.TotalFlees * 0.25f;
		float score = Mathf.Clamp01((float)battlesForGoldRank / (float)numVictories - fleePenalty);
		
		// Flees count as battles fought here even though they only lower the score.
		m_tournamentReward.m_totalBattlesFought = numVictories + GameManager.StatisticsManager.AreaStats.TotalFlees;
		m_tournamentReward.m_battlesForGoldRank = battlesForGoldRank;

		return score;
    }
    
	public void BeginTournament()
	{
        enabled = true;

        DefaultInventory defaultInventory = DatabaseLoader.DefaultInventories.GetAsset(m_inventoryID);

        GameManager.InventoryManager.TempInventory(defaultInventory.inventoryContainer);

        // Subscribed here and removed in EndTournament and OnDestroy; BeginTournament runs only
        // while disabled, so it is not subscribed twice through TryNextRound.
        GameManager.BattleManager.m_onAnyBattleCompletedEvent += OnBattleCompleted;
        
        m_currentRoundIndex = 0;
        m_crittersPerRound.Clear();

        BeginRound();
	}

    void EndTournament()
    {
        GameManager.BattleManager.m_onAnyBattleCompletedEvent -= OnBattleCompleted;

        enabled = false;

        // The handler stored by TryNextRound is passed on, so the caller learns when the whole
        // tournament finishes.
        GameManager.ActionManager.ActivateAction(endTournamentAction, m_onTournamentRoundCompleted);
    }

    public void Defeated()
    {
        enabled = false;

        GameManager.BattleManager.m_onAnyBattleCompletedEvent -= OnBattleCompleted;

        GameManager.InventoryManager.RestoreSavedInventory();

        Cleanup();        
    }

    void NextRound()
    {
        // The index is advanced before the bounds check, so after the last round it equals
        // m_rounds.Count and BeginRound is never invoked with it.
        m_currentRoundIndex++;

        // Set at once so TryEndRound and TryNextRound ignore the round until the delayed
        // BeginRound clears it.
        m_isTransitioning = true;

        if(m_currentRoundIndex >= m_rounds.Count)
        {
            // Invoke looks the method up by name, so renaming EndTournament, BeginRound, NextRound
            // or CloseAnnouncement breaks these calls without a compile error.
            Invoke("EndTournament", m_delayBetweenRounds);

            return;
        }

        Invoke("BeginRound", m_delayBetweenRounds);
    }

    //this function will be called when the end tournament pre battle action finishes
    public void TryNextRound(ActionManager.ActionCompleted actionCompleteHandler)
    {
        //if we are at the last round, we will just return, should not really hit this case because we should have
        //done an action cap so the palyer cannot repeat this action
        if(enabled && m_currentRoundIndex == m_rounds.Count - 1) return;

        // Stored before BeginTournament or NextRound so that EndRound and EndTournament report to
        // this caller.
        m_onTournamentRoundCompleted = actionCompleteHandler;

        //we dont need to begin our tournament if its the first time we are doing this which means we can skip the pre battle custscene
        if(!enabled)
        {
            BeginTournament();
        }
        else if(!m_isRunning && !m_isTransitioning)
        {
            NextRound();//complete current rounds, progress back to action panel
        }                
    }

    /// <summary>
    /// Pickups and critters are spawned before m_isRunning is set, so the round cannot end in the
    /// same frame with an empty list.
    /// </summary>
    void BeginRound()
    {
        //temp visual tool
        ShowAnnouncement("Round " + (m_currentRoundIndex + 1).ToString());

        Invoke("CloseAnnouncement", 3.0f);

        // The lists hold only the current round; earlier pickups are not destroyed here.
        m_spawnedCritters.Clear();
        m_spawnedPickups.Clear();

        SpawnAllPickups();
        SpawnAllCritters();

        m_isTransitioning = false;
        m_isRunning = true;
    }

    void SetupEndOfTournament()
    {
        // Setting this state makes Update start polling for the final chest to be opened.
        m_tournamentEndState = EndOfTournamentState.WaitingToLootFinalChest;

        float ranking = ComputeTournamentRanking();

        SpawnFinalReward(ranking);

        //we want to clean the field but we dont want to give the player the reward again
        foreach(GameObject go in m_spawnedPickups)
        {
            if(go != null)
            {
                Destroy(go);
            }
        }

        // Restores the inventory saved by TempInventory in BeginTournament, so tournament items
        // are given only for the tournament.
        GameManager.InventoryManager.RestoreSavedInventory();
    }

    void EndRound()
    {
        m_isRunning = false;

        // The final reward is set up before the completion handler or auto-advance runs.
        if (m_currentRoundIndex == m_rounds.Count-1)
        {
            SetupEndOfTournament();
        }

        if (m_autoStartNewRound)
        {
            // After the last round the Update state machine ends the tournament once the final
            // chest is looted and the victory menu closed.
            if (m_currentRoundIndex < m_rounds.Count - 1)
            {
                m_isTransitioning = true;

                Invoke("NextRound", m_delayBetweenRounds);
            }
        }
        else if(m_onTournamentRoundCompleted != null)
        {
            m_onTournamentRoundCompleted();
        }
    }

    void Cleanup()
    {
        foreach (GameObject go in m_spawnedPickups)
        {
            Destroy(go);
        }

        foreach (BaseCritter baseC in m_spawnedCritters)
        {
            baseC.Destroy();
        }
    }

    bool ShouldOpenTournamentMenu()
    {
        // The menu waits until the chest is open and no text window is showing.
        if(m_actionChest != null && m_actionChest.IsOpen() && !GameManager.TextWindowManager.IsVisible)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// State machine: wait for the chest to be looted, open the victory menu, then end the
    /// tournament once that menu is closed.
    /// </summary>
    void UpdateEndOfTournament()
    {
        switch(m_tournamentEndState)
        {
            case EndOfTournamentState.WaitingToLootFinalChest:
                if(ShouldOpenTournamentMenu())
                {
                    GameManager.GUIManager.OpenMenu(MenuID.BattleVictory);
                    m_tournamentEndState = EndOfTournamentState.CloseBatlleMenuAndRunEndofTournament;
                }
            break;

            case EndOfTournamentState.CloseBatlleMenuAndRunEndofTournament:
                // A null CurrentMenu means the player has closed the victory menu.
                if(GameManager.GUIManager.CurrentMenu == null)
                {
                    EndTournament();
                    // Resetting the state keeps EndTournament from running again on later frames.
                    m_tournamentEndState = EndOfTournamentState.None;
                }
            break;
        }
    }
    
    void Update() 
	{       
        // Polled every frame while enabled; destroyed critters become null and are removed there.
        TryEndRound();//check for battle ending conditions

        UpdateEndOfTournament();
    }

    void SpawnAllPickups()
    {
        // Rounds beyond the pickup location list get no pickup.
        if(m_currentRoundIndex < m_pickupSpawnLocations.Count)
        {
            SpawnPickup(ChoosePickupItem(), m_pickupSpawnLocations[m_currentRoundIndex]);
        }
    }

    void SpawnAllCritters()
    {
        Transform roundTransform = m_rounds[m_currentRoundIndex];
        int numCrittersSpawned = 0;

        for (int i = 0; i < roundTransform.childCount; i++)
        {
            Transform spawnLocation = roundTransform.GetChild(i);
            CritterSpawner spawner = spawnLocation.GetComponent<CritterSpawner>();

            // Spawners are disabled in Awake and turned on only when their round starts.
            spawner.enabled = true;

            spawner.Spawn();

            m_spawnedCritters.AddRange(spawner.GetCritters());

            numCrittersSpawned += spawner.GetCritters().Count;
        }

        // One entry per started round; ComputeTournamentRanking relies on this.
        m_crittersPerRound.Add(numCrittersSpawned);
    }
    
    //choose the specific item based on the current round
    DropList ChoosePickupItem()
    {
        if (m_currentRoundIndex < m_roundPickups.Count)
        {
            return m_roundPickups[m_currentRoundIndex];
        }

        // A null result makes SpawnPickup skip this round.
        return null;
    }

    GameObject SpawnPickup(DropList items, Transform transfrom)
    {
        if (items == null)
        {
            return null;
        }

        GameObject obj = Instantiate(m_pickupPrefab, transfrom.position, transfrom.rotation) as GameObject;

        iTween.ScaleFrom(obj, Vector3.zero, 1.0f);

        ActionChestObject action = obj.GetComponent<ActionChestObject>();

        action.m_itemDrop = items;

        m_spawnedPickups.Add(obj);

        return obj;
    }

    //this is acutally problematic. The idea of procedurally generating given a ranking is sort of a flawed idea. 
    //it becomes waaay to hard to create consistant rewards and this is why we have the tournament ranking system.
    void ComputeRewardsFromRanking(float ranking)
    {
        // Only an exact score of 1.0, reached through Clamp01, counts as gold.
        if (ranking == 1.0)// this is gold. we should have guaranteed item spawned
        {
            m_actionChest.m_currency = m_moneyDrops[Rank1];
            m_actionChest.m_itemDrop = m_RankingDropList[Rank1];

            m_tournamentReward.m_money = m_moneyDrops[Rank1];
            m_tournamentReward.m_tournamentRank = Rank1;
            m_tournamentReward.m_xp = 1000;
        }
        else if (ranking >= 0.5f) //this isi silver.
        {
            m_actionChest.m_currency = m_moneyDrops[Rank2];
            m_actionChest.m_itemDrop = m_RankingDropList[Rank2];

            m_tournamentReward.m_money = m_moneyDrops[Rank2];
            m_tournamentReward.m_tournamentRank = Rank2;
            m_tournamentReward.m_xp = 750;
        }
        else
        {
            m_actionChest.m_currency = m_moneyDrops[Rank3];//pennies
            m_actionChest.m_itemDrop = m_RankingDropList[Rank3];

            m_tournamentReward.m_money = m_moneyDrops[Rank3];
            m_tournamentReward.m_tournamentRank = Rank3;
            m_tournamentReward.m_xp = 300;
        }
    }

    void SpawnFinalReward(float ranking)
    {
        GameObject obj = Instantiate(m_finalPickupPrefab, m_finalDropLocation.position, m_finalDropLocation.rotation) as GameObject;

        iTween.ScaleFrom(obj, Vector3.zero, 1.0f);

        // m_actionChest must be set before ComputeRewardsFromRanking writes to it.
        m_actionChest = obj.GetComponent<ActionChestObject>();

        ComputeRewardsFromRanking(ranking);
    }
        
    void ShowAnnouncement(string text)
    {
        Transform prompt = GameManager.GUIManager.OpenPrompt(MenuID.AnnouncementPrompt);
        GUITemplate template = prompt.GetComponent<GUITemplate>();

        template.OnUpdateGUI(GUIStrings.Text, text);
    }

    void CloseAnnouncement()
    {
        GameManager.GUIManager.ClosePrompt(MenuID.AnnouncementPrompt);
    }

    void OnBattleCompleted(BattleResult result)
    {
        // Only victories during auto-advance end the round early; otherwise Update polling handles
        // it.
        if(result == BattleResult.Victory && m_autoStartNewRound)
        {
            TryEndRound();
        }
    }

    public void TryEndRound()
    {
        // Removes null entries while walking the list, so the index steps back after each removal.
        for(int c = 0; c < m_spawnedCritters.Count; c++)
        {
            if(m_spawnedCritters[c] == null)
            {
                m_spawnedCritters.RemoveAt(c);
                c--;
            }
        }

        if(m_isRunning && !m_isTransitioning && m_spawnedCritters.Count == 0)
        {
            EndRound();
        }
    }

}
