/*
 * Runs a tournament of consecutive rounds in one arena. The first BeginNextRound call sets up the
 * tournament: it swaps in a temporary inventory, subscribes to battle events, copies the chest
 * locations and spawns an overlay. Each round announces itself and spawns critters and chests,
 * unless the begin-round action handles that. When every spawner in the round reports its critters
 * defeated, the start trigger returns for the next round, or after the last round the tournament
 * ends. The ending cleans up, spawns a victory chest, computes the ranking and rewards when the
 * chest is opened, waits for the victory menu to close, then grants the rewards and saves the
 * ranking. A battle defeat cleans up and runs the defeat action instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TournamentManager : BaseLevelManager
{
    public enum Tournament
    {
        Zaber,
        Suvia
    } 

    /// <summary>
    /// Chooses which saved ranking GetPrevRanking compares against and which one
    /// SetTournamentRanking overwrites.
    /// </summary>
    public Tournament m_tournament;

    public enum Ranking
    {
        Bronze = 1,
        Silver = 2,
        Gold = 3
    }

    /// <summary>
    /// Starts at Bronze and is only replaced by ComputeTournamentResult.
    /// </summary>
    private Ranking m_ranking;

    public GameObject m_overlayPrefab;

    public int m_inventoryID;

    public ActionChestObject m_defaultChestPrefab;
    public List<Transform> m_defaultChestLocations = new List<Transform>();

    public TournamentChest m_victoryChest = new TournamentChest();
    private ActionChestObject m_spawnedVictoryChest;

    public int m_critterSpawnEffectID;
    public int m_beginRoundAction;
    public int m_endTournamentAction;
    public int m_defeatAction;

    public Transform m_playerStartLocation;

    public ActionActivateTrigger m_startTrigger;

    /// <summary>
    /// Starts at -1 so the first BeginNextRound lands on round 0, which is what triggers
    /// BeginTournament.
    /// </summary>
    private int m_currentRoundIndex = -1;
    public List<TournamentRound> m_rounds = new List<TournamentRound>();

    public LocalizationSelection m_roundAnnouncement = new LocalizationSelection();
    public LocalizationSelection m_finalRoundAnnouncement = new LocalizationSelection();
    public float m_announcementDelay = 0.5f;

    private bool m_tournamentActive;

    /// <summary>
    /// Counts the spawners in the current round that have reported all their critters defeated;
    /// SpawnCritters resets it.
    /// </summary>
    private int m_spawnersEmptied;

    public TournamentRankRewards m_rankRewards = new TournamentRankRewards();
    public TournamentRankRewards m_regularRankRewards = new TournamentRankRewards();

    /// <summary>
    /// Adds up, round by round, an estimate of the fewest battles needed. Each spawner contributes
    /// ceil(critters / 8), so 10 critters count as 2.
    /// </summary>
    private int m_minBattles;
    private int m_battlesFought;

    private int m_totalVictories;
    public int MinBattles
    {
        get
        {
            return m_minBattles;
        }
    }
    public int TotalVictories
    {
        get { return m_totalVictories; }
    }
    private int m_totalFlees;
    public int TotalFlees
    {
        get { return m_totalFlees; }
    }

    private List<Transform> m_availableChestLocations = new List<Transform>();

    private List<ActionChestObject> m_spawnedChests = new List<ActionChestObject>();

    private GameObject m_overlayInstance;

    private const int m_maxCreaturesFoughtPerRound = 8;

    public const int m_minRoundsForVictory = 5;

    private VictoryRewards m_victoryRewards;

    /// <summary>
    /// Assigned only in BeginTournament, so Instance stays null until the first round begins.
    /// </summary>
    private static TournamentManager _instance;
    public static TournamentManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The chest locations are copied because SpawnChests removes the locations it picks, and this
    /// keeps the configured list intact. RestoreSavedInventory in Cleanup undoes the TempInventory
    /// call.
    /// </summary>
    private void BeginTournament()
    {
        _instance = this;

        m_battlesFought = 0;
        m_totalFlees = 0;
        m_totalVictories = 0;

        m_ranking = Ranking.Bronze;

        DefaultInventory defaultInventory = DatabaseLoader.DefaultInventories.GetAsset(m_inventoryID);
        GameManager.InventoryManager.TempInventory(defaultInventory.inventoryContainer);

        GameManager.BattleManager.m_onBattleDefeat += OnBattleDefeat;
        GameManager.BattleManager.m_onAnyBattleCompletedEvent += OnBattleFinished;

        m_availableChestLocations = new List<Transform>();
        for (int i = 0; i < m_defaultChestLocations.Count; i++)
        {
            m_availableChestLocations.Add(m_defaultChestLocations[i]);
        }

        m_overlayInstance = GameManager.GUIManager.SpawnOnCanvas(m_overlayPrefab);
    }

    public VictoryRewards GetcomputedVictoryRewards()
    {
        return m_victoryRewards;
    }

    /// <summary>
    /// Uses the first-time reward table when this ranking beats the saved one. For example, saved
    /// Silver and now Gold (3 &gt; 2) uses m_rankRewards[Gold], while a repeated Gold uses the
    /// regular table.
    /// </summary>
    public TournamentRankReward GetRewards()
    {
        bool c_firstRanking = FirstRanking();
        if (c_firstRanking)
        {
            return m_rankRewards[m_ranking];
        }
        return m_regularRankRewards[m_ranking];
    }

    private bool FirstRanking()
    {
        Ranking prevRanking = GetPrevRanking();
        return prevRanking < m_ranking;
    }

    private Ranking GetPrevRanking()
    {
        switch (m_tournament)
        {
            case Tournament.Zaber:
                return GameManager.StatisticsManager.GameProgress.ZaberRanking;

            case Tournament.Suvia:
                return GameManager.StatisticsManager.GameProgress.SuviaRanking;
        }

        // For a tournament value outside both cases this returns 0, which is below Bronze, so any
        // ranking counts as a first.
        return default(Ranking);
    }

    public Ranking GetRanking()
    {
        return m_ranking;
    }

    /// <summary>
    /// Calls after the last round only advance the index and start nothing.
    /// </summary>
    public void BeginNextRound()
    {
        m_currentRoundIndex++;
        if (m_currentRoundIndex == 0)
        {
            BeginTournament();
        }

        if (m_currentRoundIndex < m_rounds.Count)
        {
            BeginRound(m_currentRoundIndex);
        }
    }

    /// <summary>
    /// The trigger is hidden first so the player cannot start the round again. Rounds are announced
    /// one-based, so index 0 is shown as round 1, and the last round gets its own text. Critters
    /// and chests are spawned here only when the begin-round action does not activate.
    /// </summary>
    private void BeginRound(int index)
    {
        HideTournamentTrigger();

        if (index == m_rounds.Count - 1)
        {
            StartCoroutine(ShowAnnouncement(new LocalizationInfo(m_finalRoundAnnouncement), m_announcementDelay));
        }
        else
        {
            StartCoroutine(ShowAnnouncement(new LocalizationInfo(m_roundAnnouncement, index + 1), m_announcementDelay));
        }

        if (!GameManager.ActionManager.ActivateActivator(m_beginRoundAction, null))
        {
            SpawnCritters();
            SpawnChests();
        }

        GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Tournament_NextRound);
    }

    /// <summary>
    /// Cleanup runs before the victory chest spawns, so the round's chests are gone and the saved
    /// inventory is back when the chest appears.
    /// </summary>
    private void EndTournament()
    {
        Cleanup();

        SpawnEndChest();
    }

    /// <summary>
    /// Without a victory chest prefab, SpawnChest returns null and the ending continues straight
    /// away as if the chest had been opened.
    /// </summary>
    private void SpawnEndChest()
    {
        SetPlayerAtStart();
        m_spawnedVictoryChest = SpawnChest(m_victoryChest.m_chestPrefab, m_victoryChest.m_location, m_victoryChest.m_drops);
        if (m_spawnedVictoryChest)
        {
            m_spawnedVictoryChest.RegisterToCompletedEvent(VictoryChestOpened);
        }
        else
        {
            VictoryChestOpened();
        }
    }

    /// <summary>
    /// LateCleanup computes the ranking and rewards before the victory menu opens.
    /// </summary>
    private void VictoryChestOpened()
    {
        LateCleanup();

        GameManager.GUIManager.OpenMenu(MenuID.TournamentVictory);

        StartCoroutine(CheckForMenuClosed());
    }

    /// <summary>
    /// Polls once per frame until no menu is open, and only then grants the rewards, runs the end
    /// action and stores the ranking.
    /// </summary>
    private IEnumerator CheckForMenuClosed()
    {
        while (GameManager.GUIManager.CurrentMenu != null)
        {
            yield return new WaitForEndOfFrame();
        }

        if (m_spawnedVictoryChest != null)
        {
            Destroy(m_spawnedVictoryChest.gameObject);
            m_spawnedVictoryChest = null;
        }

        GameManager.BattleManager.AddVictoryRewards(m_victoryRewards);
        GameManager.ActionManager.ActivateActivator(m_endTournamentAction);

        GameManager.StatisticsManager.GameProgress.SetTournamentRanking(m_tournament, GetRanking());
    }

    /// <summary>
    /// Victories and flees both count and defeats do not. For example, 4 victories plus 1 flee
    /// gives 5, which is Gold; 7 gives Silver; 11 gives Bronze.
    /// </summary>
    public Ranking GetCurrentRanking()
    {
        int rankingValue = m_totalVictories + m_totalFlees;
        return GetRanking(rankingValue);
    }

    public void ComputeTournamentResult()
    {
        m_ranking = GetCurrentRanking();
        TournamentRankReward c_tournamentReward = GetRewards();

        var c_mainParty = GameManager.PartyManager.GetOrderedMainParty();
        var c_friendships = GameManager.PartyManager.GetOrderedCurrentFriendships();
        m_victoryRewards = new VictoryRewards(c_mainParty, c_friendships, c_tournamentReward.m_xp, 0, c_tournamentReward.m_items.GetDrop(), c_tournamentReward.m_money);
    }

    /// <summary>
    /// Lower values are better, so the thresholds are checked from Gold down and the first one met
    /// wins.
    /// </summary>
    private Ranking GetRanking(int rankingValue)
    {
        if (rankingValue <= GetBattlesForRanking(Ranking.Gold))
        {
            return Ranking.Gold;
        }
        if (rankingValue <= GetBattlesForRanking(Ranking.Silver))
        {
            return Ranking.Silver;
        }
        return Ranking.Bronze;
    }

    public int GetBattlesForRanking(Ranking ranking)
    {
        switch (ranking)
        {
            // Bronze has an int.MaxValue threshold, so any value qualifies for it.
            case Ranking.Bronze:
                return int.MaxValue;

            case Ranking.Silver:
                return 10;

            case Ranking.Gold:
                return 5;
        }

        return int.MaxValue;
    }

    /// <summary>
    /// Each spawner reports once, when its last critter falls. With 3 spawners, the third report
    /// ends the round.
    /// </summary>
    private void AllCrittersAtSpawnerDefeated()
    {
        m_spawnersEmptied++;

        if(m_spawnersEmptied == GetRound().m_spawners.Count)
        {
            EndRound();
        }
    }

    private void OnBattleDefeat()
    {
        Cleanup();

        GameManager.ActionManager.ActivateActivator(m_defeatAction);
    }

    /// <summary>
    /// Every result increments the battle count. A Draw counts as a flee, and a Defeat adds to
    /// neither ranking counter.
    /// </summary>
    private void OnBattleFinished(BattleResult result)
    {
        m_battlesFought++;
        switch (result)
        {
            case BattleResult.Victory:
                m_totalVictories++;

                break;

            case BattleResult.Defeat:
                break;

            case BattleResult.Draw:
                m_totalFlees++;

                break;
        }
    }

    /// <summary>
    /// Outside the last round, the player is returned to the start and the trigger reappears so
    /// they can begin the next round.
    /// </summary>
    private void EndRound()
    {
        if (!IsLastRound())
        {
            ShowTournamentTrigger();
        }
        else
        {
            EndTournament();
        }
    }

    private bool IsLastRound()
    {
        return m_currentRoundIndex == m_rounds.Count - 1;
    }

    private void ShowTournamentTrigger()
    {
        SetPlayerAtStart();
        m_startTrigger.enabled = true;
        m_startTrigger.gameObject.SetActive(true);
        iTweenExtensions.ScaleTo(m_startTrigger.gameObject, Vector3.one, 0.5f, 0f);
    }

    private void SetPlayerAtStart()
    {
        GameManager.TeleportManager.Teleport(GameManager.CameraManager.CurrentCamera, m_playerStartLocation);
    }

    /// <summary>
    /// The trigger is disabled at once, but the object is deactivated only after its 0.5 s shrink
    /// has had time to finish.
    /// </summary>
    private void HideTournamentTrigger()
    {
        m_startTrigger.enabled = false;
        iTweenExtensions.ScaleTo(m_startTrigger.gameObject, Vector3.zero, 0.5f, 0f);
        StartCoroutine(HideTriggerDelay(0.5f));
    }

    private IEnumerator HideTriggerDelay(float time)
    {
        yield return new WaitForSeconds(time);

        m_startTrigger.gameObject.SetActive(false);
    }

    /// <summary>
    /// Spawners that are filled here are no longer empty, so a later SpawnCritters reveals these
    /// critters instead of spawning more.
    /// </summary>
    public void PreSpawnCritters()
    {
        List<TournamentCritterSpawner> spawners = GetRound().m_spawners;
        for(int i = 0; i < spawners.Count; i++)
        {
            spawners[i].Spawn();
        }
    }

    /// <summary>
    /// The returned delay is passed on to the next spawner, so reveals stay staggered across all
    /// spawners rather than restarting at 0 for each one.
    /// </summary>
    public void SpawnCritters()
    {
        m_spawnersEmptied = 0;

        List<TournamentCritterSpawner> spawners = GetRound().m_spawners;
        float delay = 0.0f;
        for (int i = 0; i < spawners.Count; i++)
        {
            delay = spawners[i].Spawn(delay, m_critterSpawnEffectID, AllCrittersAtSpawnerDefeated);
            m_minBattles += Mathf.CeilToInt(spawners[i].NumberOfCritters / (float)m_maxCreaturesFoughtPerRound);
        }
    }

    /// <summary>
    /// A chest's own location is used first. Otherwise a random free default location is taken and
    /// removed so that no two chests share it. Once the free locations run out, the loop stops and
    /// the remaining chests are skipped.
    /// </summary>
    public void SpawnChests()
    {
        List<TournamentChest> chests = GetRound().m_chests;
        for (int i = 0; i < chests.Count; i++)
        {
            Transform location;
            if (chests[i].m_location)
            {
                location = chests[i].m_location;
            }
            else if(m_availableChestLocations.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, m_availableChestLocations.Count);
                location = m_availableChestLocations[index];
                m_availableChestLocations.RemoveAt(index);
            }
            else
            {
                break;
            }
            

            ActionChestObject chestPrefab;
            if (chests[i].m_chestPrefab)
            {
                chestPrefab = chests[i].m_chestPrefab;
            }
            else
            {
                chestPrefab = m_defaultChestPrefab;
            }

            // A null prefab yields null, which is not added to the list.
            var chestInstance = SpawnChest(chestPrefab, location, chests[i].m_drops);
            if (chestInstance != null)
            {
                m_spawnedChests.Add(chestInstance);
            }
        }
    }

    /// <summary>
    /// Returns null when the prefab is missing. When a prefab is given, location must be set
    /// because its position and rotation are read.
    /// </summary>
    private ActionChestObject SpawnChest(ActionChestObject chestPrefab, Transform location, DropList dropList)
    {
        if (chestPrefab)
        {
            var chestInstance = GameObject.Instantiate(chestPrefab, location.position, location.rotation);
            iTween.ScaleFrom(chestInstance.gameObject, Vector3.zero, 1.0f);

            chestInstance.SetCount(false);

            chestInstance.m_itemDrop = dropList;
            return chestInstance;
        }
        return null;
    }

    /// <summary>
    /// Valid only while the round index lies between 0 and the last round; any other index throws.
    /// </summary>
    private TournamentRound GetRound()
    {
        return m_rounds[m_currentRoundIndex];
    }

    /// <summary>
    /// Only the defeat handler is removed here. The battle-completed handler is kept so LateCleanup
    /// can remove it after the result is computed.
    /// </summary>
    private void Cleanup()
    {
        GameManager.BattleManager.m_onBattleDefeat -= OnBattleDefeat;
        DestroyChests();
        GameManager.InventoryManager.RestoreSavedInventory();

        if (m_overlayInstance != null)
        {
            Destroy(m_overlayInstance);
        }
    }

    private void LateCleanup()
    {
        GameManager.BattleManager.m_onAnyBattleCompletedEvent -= OnBattleFinished;
        ComputeTournamentResult();
    }

    private void DestroyChests()
    {
        for (int i = 0; i < m_spawnedChests.Count; i++)
        {
            GameObject.Destroy(m_spawnedChests[i].gameObject);
        }
        m_spawnedChests.Clear();
    }

    private IEnumerator ShowAnnouncement(LocalizationInfo selection, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The text is anchored at the start trigger, so it depends on m_startTrigger even while
        // the trigger is being hidden.
        GameManager.TextManager.PopUpText.SpawnText(m_startTrigger.transform, m_startTrigger.transform.position, Color.white, BattleDamagePrompt.MovementType.Swirl, selection, null, 1.0f);
    }

    private void CloseAnnouncement()
    {
        GameManager.GUIManager.ClosePrompt(MenuID.AnnouncementPrompt);
    }
}

/// <summary>
/// Maps each Ranking to its reward; GetRewards indexes it with the current ranking.
/// </summary>
[Serializable]
public class TournamentRankRewards : EnumDictionary<TournamentManager.Ranking, TournamentRankReward>
{
}

[Serializable]
public class TournamentRankReward
{
    public int m_money;
    public int m_xp;
    public DropList m_items = new DropList();
}

/// <summary>
/// A round ends only after every spawner in m_spawners has reported all its critters defeated.
/// </summary>
[Serializable]
public class TournamentRound
{
    [NonSerialized]
    public bool m_open;

    [NonSerialized]
    public bool m_chestsOpen;
    [NonSerialized]
    public bool m_spawnersOpen;

    public List<TournamentCritterSpawner> m_spawners = new List<TournamentCritterSpawner>();
    public List<TournamentChest> m_chests = new List<TournamentChest>();
}

/// <summary>
/// For round chests, a null location means a random default location and a null prefab means the
/// default prefab. The victory chest gets neither fallback.
/// </summary>
[Serializable]
public class TournamentChest
{
    [NonSerialized]
    public bool m_open;

    public ActionChestObject m_chestPrefab;
    public Transform m_location;
    public DropList m_drops = new DropList();
}

public class TournamentRewards
{
    public int m_money;
    public int m_xp;
    public int m_tournamentRank;
    public int m_totalBattlesFought;
    public int m_battlesForGoldRank;
}
