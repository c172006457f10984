/*
 * Holds the run's story progress: the one current state of each state chain, and the set of
 * switched-on events of each event list. Init rebuilds these from the save and Save writes them
 * back. SetState and SetEvent change them and also drive the journal, achievements, the
 * permanently persistent lists and the update event. The persistent lists sit outside the per-run
 * dictionaries and are not emptied by Reset; they are replayed over a load only when the save was
 * reloaded. An IMGUI debug window lets states be picked and events toggled by hand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StateManager : BaseGameManager
{
    private StateType m_debugStateType;

    /// <summary>
    /// Keyed by state chain ID. Each chain holds just one current state, so setting another state
    /// of the same chain replaces the previous one.
    /// </summary>
    private Dictionary<int, GameState> m_gameStates = new Dictionary<int, GameState>();
    /// <summary>
    /// Keyed by event list ID. Each entry keeps the events switched on in that list, in the order
    /// they were switched on.
    /// </summary>
    private Dictionary<int, GameEvents> m_gameEvents = new Dictionary<int, GameEvents>();

    /// <summary>
    /// Positions in the database lists, not IDs, of the chain and event list selected in the debug
    /// window.
    /// </summary>
    private int m_currentDebugState;
    private int m_currentDebugEvent;

    private Vector2 m_mainScroll;
    private Vector2 m_mainScoll2;
    private Vector2 m_subScroll;

    private bool m_showSide;
    private bool m_showDialogue;
    private bool m_showAll;

    /// <summary>
    /// When on, BaseGameRequirements.IsActive returns true without evaluating entries; a single
    /// requirement's own IsActive is unaffected.
    /// </summary>
    public bool godMode { get; private set; }

    public delegate void Updated();
    /// <summary>
    /// Raised at the end of every SetState and SetEvent call, even when the state was rejected or
    /// the event has no data. It is not raised for states and events restored from a save or
    /// replayed from the persistent lists. Reset drops all subscribers.
    /// </summary>
    public event Updated m_onStatesAndEventsUpdated;

    private enum StateType
    {
        States,
        Events
    }

    /// <summary>
    /// Position and size of the draggable debug window, kept between frames.
    /// </summary>
    private Rect debugWindow = new Rect(250, 0, 950, 750);
    private bool m_showMain = true;

    public override void InitLoad()
    {
        base.InitLoad();

        // The save is applied first so that persistent states and events replayed afterwards
        // overwrite whatever the save restored for the same chains and events.
        Init(GameManager.SaveGame.CurrentSave.StatesSave);

        //Note: Must be after init save
        if (GameManager.SaveGame.Reloaded)
        {
            LoadPersistentData();
        }
        else
        {
            // When the save was not reloaded, the persistent lists are emptied instead of
            // replayed.
            ClearPersistentData();
        }
    }

    private void Init(StatesSave save)
    {
        if (save != null && save.HasContent)
        {
            InitSave(save);
        }

        // Runs whether or not the save had content, so in a demo build the demo state is applied
        // on top of any saved progress.
        InitDefault();
    }

    private void InitDefault()
    {
        if (BuildConfig.Demo)
        {
            // Activates with temp set. If the demo selector is an event, it is stored as temporary
            // and GameEvents.Save leaves it out; a state selector ignores the flag.
            BuildConfig.DemoState.Activate(true);
        }
    }

    public void SetStartState()
    {
        // Uses the full selector path, so journal, achievements and listeners are updated;
        // InitLoad itself does not call this.
        BuildConfig.StartState.Activate();
    }

    private void InitSave(StatesSave save)
    {
        // Restored states go through LoadState, which only fills the dictionary. The journal,
        // achievements, persistent lists and update event are not touched.
        for (int i = 0; i < save.StateChainsCount; i++)
        {
            GameStatesSave gameStatesSave = save.GetStateChain(i);
            LoadState(gameStatesSave.StateChainID, gameStatesSave.StateID);
        }

        for (int i = 0; i < save.EventListsCount; i++)
        {
            GameEventsSave gameEventsSave = save.GetEventsList(i);

            //Loop through all the events
            for (int j = 0; j < gameEventsSave.ActivatedEvents.Length; j++)
            {
                // Saved lists hold only switched-on events, so each listed ID is restored as on
                // and as not temporary.
                LoadEvent(gameEventsSave.EventListID, gameEventsSave.ActivatedEvents[j], true);
            }
        }
    }

    public StatesSave Save()
    {
        //Append all game states

        List<GameStatesSave> gameStatesSave = new List<GameStatesSave>();

        // One entry per chain present in the dictionary, that is, each chain set or loaded since
        // the last Reset.
        foreach (GameState gameState in m_gameStates.Values)
        {
            gameStatesSave.Add(new GameStatesSave(gameState));
        }

        //Append all game events

        List<GameEventsSave> gameEventsSave = new List<GameEventsSave>();

        foreach (GameEvents gameEvents in m_gameEvents.Values)
        {
            // An event list stays in the dictionary after all its events are switched off, so it
            // is still passed to GameEventsSave with an empty activated list.
            gameEventsSave.Add(new GameEventsSave(gameEvents));
        }

        return new StatesSave(gameStatesSave.ToArray(), gameEventsSave.ToArray());
    }

    public void SetGodMode(bool on)
    {
        godMode = on;
    }

    public void SetEvent(int eventListID, int eventID, bool on, bool temp = false)
    {
        // The flag is stored before the event's data is looked up. An ID with no data is therefore
        // still switched on or off, and is only logged as an error.
        GameEvents gameEvents = UnlockEvent(eventListID, eventID, on, temp);

        //Update game data
        StateList.State eventData = gameEvents.GetEventData(eventID);

        if (eventData != null)
        {
            //Update selected persistent states
            if (eventData.m_permanentlyPersistent)
            {
                // Persistent events are recorded only here. LoadPersistentData replays them
                // through UnlockEvent, so replaying does not record them again.
                SetPersistentEvent(eventListID, eventID, on);
            }

            GameManager.AchievementsManager.ActivateStoryAchievement(eventData.m_unlockStoryAchievement);
            // Progress is recomputed from all switched-on events after this one changed, so
            // switching an event off lowers the total too.
            UpdateEventAchievmentProgress(eventData.m_achievementProgress);
        }
        else
        {
            Debug.LogError("Event does not exist in the database: " + eventListID + " - " + eventID);
        }

        //Global updates
        if (m_onStatesAndEventsUpdated != null)
        {
            m_onStatesAndEventsUpdated();
        }
    }

    private void UpdateEventAchievmentProgress(AchievementsManager.ProgressAchievement progressAchievement)
    {
        //Only update for valid achievement
        if (progressAchievement == AchievementsManager.ProgressAchievement.None)
            return;

        // Example: if two switched-on events in any lists each give this achievement 0.25, the
        // whole sum of 0.5 is passed, not an increment.
        float progress = 0;

        // Work through the game events to calculate the progress
        foreach (GameEvents gameEvents in m_gameEvents.Values)
        {
            for (int i = 0; i < gameEvents.m_activatedEvents.Count; i++)
            {
                // gets the corresponding event to the activated event
                StateList.State eventData = gameEvents.GetEventData(gameEvents.m_activatedEvents[i].EventID);

                // if the progress achievement does not match the target achievement skip
                if (eventData == null || eventData.m_achievementProgress != progressAchievement)
                    continue;

                // update the current progress
                progress += eventData.m_achievementProgressValue;
            }
        }

        // update the achievement
        GameManager.AchievementsManager.UpdateProgressAchievement(progressAchievement, progress);
    }

    private GameEvents UnlockEvent(int eventListID, int eventID, bool on, bool temp = false)
    {
        GameEvents gameEvents;

        // Creates the list's entry on first use, even when an event is being switched off. The
        // entry is returned so the caller can read event data.
        if (!m_gameEvents.TryGetValue(eventListID, out gameEvents))
        {
            gameEvents = new GameEvents(eventListID);

            m_gameEvents.Add(eventListID, gameEvents);
        }

        gameEvents.SetEvent(eventID, on, temp);

        return gameEvents;
    }

    private void LoadEvent(int eventListID, int eventID, bool on)
    {
        UnlockEvent(eventListID, eventID, on);
    }

    public bool GetEvent(int eventListID, int eventID)
    {
        GameEvents gameEvents;

        // An event list never touched counts as having every event off, and no database lookup is
        // made.
        return m_gameEvents.TryGetValue(eventListID, out gameEvents) && gameEvents.GetEvent(eventID);
    }

    public void SetState(int stateChainID, int stateID)
    {
        // UnlockState returns null for an empty chain or state ID. In that case nothing is stored
        // and only the update event fires.
        GameState gameState = UnlockState(stateChainID, stateID);

        if (gameState != null)
        {
            //Update game journal
            GameManager.JournalManager.SetState(stateChainID, stateID);

            //Update game achievements
            GameManager.AchievementsManager.ActivateStoryAchievement(gameState.State.m_unlockStoryAchievement);
            // Unlike events, a state passes its own progress value directly rather than a sum over
            // all chains.
            GameManager.AchievementsManager.UpdateProgressAchievement(gameState.State.m_achievementProgress, gameState.State.m_achievementProgressValue);

            //Update selected persistent states
            if (gameState.State.m_permanentlyPersistent)
            {
                SetPersistentState(stateChainID, stateID);
            }
        }

        //Global updates
        if (m_onStatesAndEventsUpdated != null)
        {
            m_onStatesAndEventsUpdated();
        }
    }

    public StateList.State GetSubState(int stateChainID, int stateID)
    {
        // Reads the database only. Returns null when the chain asset is not found, otherwise
        // whatever StateChain.GetState gives for the ID.
        StateChain stateChain = DatabaseLoader.GameStates.GetAsset(stateChainID);

        if (stateChain != null)
        {
            return stateChain.GetState(stateID);
        }

        return null;
    }

    public float GetStateProgress()
    {
        float progress = 0;

        // Sums each set chain's weighted progress; chains with no progress weight add 0.
        foreach (GameState gameState in m_gameStates.Values)
        {
            progress += gameState.GetProgress();
        }

        return progress;
    }

    /// <summary>
    /// Stores the state without the journal, achievement, persistence or update-event side effects
    /// of SetState, for rebuilding from save data.
    /// </summary>
    private void LoadState(int stateChainID, int stateID)
    {
        UnlockState(stateChainID, stateID);
    }

    private GameState UnlockState(int stateChainID, int stateID)
    {
        //Should not be empty
        if (FoMGUID.IsEmpty(stateChainID) || FoMGUID.IsEmpty(stateID))
        {
            return null;
        }

        GameState gameState;

        // Creates the chain's entry on first use. An existing entry keeps its object, and only its
        // state ID is replaced.
        if (!m_gameStates.TryGetValue(stateChainID, out gameState))
        {
            gameState = new GameState(stateChainID);

            m_gameStates.Add(stateChainID, gameState);
        }

        gameState.SetState(stateID);

        return gameState;
    }

    public int GetState(int stateChainID)
    {
        GameState gameState;

        if (m_gameStates.TryGetValue(stateChainID, out gameState))
        {
            return gameState.GetState();
        }

        // A chain never set or loaded reports 0 rather than failing.
        return 0;
    }

    public List<GameState> GetAllStates()
    {
        List<GameState> gameStates = new List<GameState>();

        // Copies the references into a new list, so callers can change the list without affecting
        // the dictionary, though the GameState objects are shared.
        gameStates.AddRange(m_gameStates.Values);

        return gameStates;
    }

    //Persistent states and events
    public void SetPersistentState(int mainID, int subID)
    {
        // Keeps at most one persistent entry per chain: a match has its state replaced, otherwise
        // a new entry is appended.
        for (int i = 0; i < m_persistentStates.Count; i++)
        {
            if (m_persistentStates[i].m_stateChainID == mainID)
            {
                m_persistentStates[i].SetState(subID);
                return;
            }
        }

        GameState newState = new GameState(mainID);
        newState.SetState(subID);
        m_persistentStates.Add(newState);
    }

    public void SetPersistentEvent(int mainID, int subID, bool on)
    {
        for (int i = 0; i < m_persistentEvents.Count; i++)
        {
            // Matched by both list ID and event ID, so each event has its own entry. An existing
            // entry keeps its place and only its flag changes, so an entry switched off stays and
            // is replayed as off.
            if (m_persistentEvents[i].m_stateChainID == mainID && m_persistentEvents[i].m_stateID == subID)
            {
                m_persistentEvents[i].m_on = on;
                return;
            }
        }

        // A new entry is added only when switching on; switching off an event with no entry
        // records nothing.
        if (on)
        {
            PersistentEvent newState = new PersistentEvent(mainID);
            newState.SetState(subID);
            newState.m_on = on;
            m_persistentEvents.Add(newState);
        }
    }

    private void ClearPersistentData()
    {
        m_persistentStates.Clear();
        m_persistentEvents.Clear();
    }

    private void LoadPersistentData()
    {
        // Loop through all the persistant states and events and make sure they are current
        if (m_persistentStates != null)
        {
            for (int i = 0; i < m_persistentStates.Count; i++)
            {
                // Uses UnlockState and UnlockEvent, so replaying neither reaches the journal or
                // achievements nor records the entries again.
                UnlockState(m_persistentStates[i].m_stateChainID, m_persistentStates[i].m_stateID);
            }
        }

        if (m_persistentEvents != null)
        {
            for (int i = 0; i < m_persistentEvents.Count; i++)
            {
                UnlockEvent(m_persistentEvents[i].m_stateChainID, m_persistentEvents[i].m_stateID, m_persistentEvents[i].m_on);
            }
        }
    }

    /// <summary>
    /// Save does not write these and Reset does not clear them; only ClearPersistentData empties
    /// them.
    /// </summary>
    private List<GameState> m_persistentStates = new List<GameState>();
    private List<PersistentEvent> m_persistentEvents = new List<PersistentEvent>();

    public override void Reset()
    {
        base.Reset();

        m_gameStates.Clear();
        m_gameEvents.Clear();

        m_currentDebugEvent = 0;
        // Debug selections return to the first chain and event list in the database.
        m_currentDebugState = 0;

        // Listeners must subscribe again after each reset.
        m_onStatesAndEventsUpdated = null;
    }

    public void OnDebugGUI()
    {
        // GUI.Window returns the dragged rect, which is stored so the window stays where it was
        // moved; call this from an IMGUI pass.
        debugWindow = GUI.Window(8, debugWindow, OnDebugGUIHandler, "State Manager");
    }

    public void OnDebugGUIHandler(int id)
    {
        //Drag windows
        GUI.DragWindow(new Rect(0, 0, 900, 20));

        //Close window button
        if (GUILayout.Button("X", GUILayout.Width(25)))
        {
            // Closing goes through the DebugManager's game mode toggle rather than a local flag.
            GameManager.DebugManager.ToggleGameMode(DebugManager.GameModes.States);
        }

        GUILayout.BeginVertical(GUILayout.Width(900));

        GUILayout.BeginHorizontal();
        GUILayout.EndHorizontal();

        //Show states or events
        m_debugStateType = FoMUtility.EnumToolbar(m_debugStateType);

        GUILayout.Space(20);

        switch (m_debugStateType)
        {
            case StateType.States:
                {
                    GUILayout.BeginHorizontal();

                    GenericIDList<StateChain> gameStates = DatabaseLoader.GameStates;

                    //Main states
                    GUILayout.BeginVertical(GUILayout.Width(300));
                    GUILayout.Label("Side Chains");

                    GUILayout.BeginHorizontal();

                    m_showMain = GUILayout.Toggle(m_showMain, "Mission");
                    m_showSide = GUILayout.Toggle(m_showSide, "Side");
                    m_showDialogue = GUILayout.Toggle(m_showDialogue, "Dialogue");
                    m_showAll = GUILayout.Toggle(m_showAll, "All");

                    GUILayout.EndHorizontal();

                    bool opened1 = false;
                    bool opened2 = false;

                    // Entries 0 to 30 go in the first column's scroll view, and entries from 31 in
                    // a second column. The flags then close whichever scroll view is still open:
                    // with 20 chains the first, with 31 none, with 40 the second.
                    for (int i = 0; i < gameStates.Count; i++)
                    {
                        if (i == 0)
                        {
                            m_mainScroll = GUILayout.BeginScrollView(m_mainScroll);
                        }

                        if (i == 31)
                        {
                            GUILayout.BeginVertical(GUILayout.Width(300));
                            m_mainScoll2 = GUILayout.BeginScrollView(m_mainScoll2);
                            opened1 = true;
                        }

                        // The selected chain is shown as a boxed label instead of a button,
                        // whatever the filters are.
                        if (m_currentDebugState != i)
                        {
                            if (m_showAll)
                            {
                                if (GUILayout.Button(gameStates[i].Name))
                                {
                                    m_currentDebugState = i;
                                }
                            }
                            else
                            {
                                // Filters match folder text in the asset's FullPath. A chain whose
                                // path matches several enabled filters gets one button per match.
                                if (gameStates[i].FullPath.Contains("Missions_Main") && m_showMain)
                                {
                                    if (GUILayout.Button(gameStates[i].Name))
                                    {
                                        m_currentDebugState = i;
                                    }
                                }

                                if (gameStates[i].FullPath.Contains("Missions_Side") && m_showSide)
                                {
                                    if (GUILayout.Button(gameStates[i].Name))
                                    {
                                        m_currentDebugState = i;
                                    }
                                }

                                if (gameStates[i].FullPath.Contains("Characters") && m_showDialogue)
                                {
                                    if (GUILayout.Button(gameStates[i].Name))
                                    {
                                        m_currentDebugState = i;
                                    }
                                }
                            }
                        }

                        else
                        {
                            GUILayout.Label(gameStates[i].Name, GUI.skin.box);
                        }

                        if (i == 30)
                        {
                            GUILayout.EndScrollView();
                            GUILayout.EndVertical();
                            opened2 = true;
                        }
                    }


                    if (!opened2 || opened1)
                    {
                        GUILayout.EndScrollView();
                        GUILayout.EndVertical();
                    }

                    //Sub states
                    GUILayout.BeginVertical(GUILayout.Width(300));

                    // Indexes by list position, so the selection must stay below gameStates.Count.
                    StateChain stateChain = gameStates[m_currentDebugState];

                    GUILayout.Label("States");

                    m_subScroll = GUILayout.BeginScrollView(m_subScroll);

                    int currentID = GetState(stateChain.ID);

                    for (int i = 0; i < stateChain.stateList.states.Count; i++)
                    {
                        // The current state is matched with FoMGUID.IsID and shown as a label. Any
                        // other state's button calls SetState, with all its side effects.
                        if (FoMGUID.IsID(currentID, stateChain.stateList.states[i].ID))
                        {
                            GUILayout.Label(stateChain.stateList.states[i].Name + " : Current State");
                        }
                        else if (GUILayout.Button(stateChain.stateList.states[i].Name))
                        {
                            SetState(stateChain.ID, stateChain.stateList.states[i].ID);
                        }
                    }

                    GUILayout.EndScrollView();

                    GUILayout.EndVertical();

                    GUILayout.EndHorizontal();

                    break;
                }

            case StateType.Events:
                {
                    GUILayout.BeginHorizontal();

                    GenericIDList<StateChain> gameEvents = DatabaseLoader.GameEvents;

                    //Main events
                    GUILayout.BeginVertical(GUILayout.Width(300));
                    GUILayout.Label("Event Chains");

                    // Shares m_mainScroll and m_subScroll with the States tab, so scroll positions
                    // carry over between tabs.
                    m_mainScroll = GUILayout.BeginScrollView(m_mainScroll);

                    for (int i = 0; i < gameEvents.Count; i++)
                    {
                        if (m_currentDebugEvent != i)
                        {
                            if (GUILayout.Button(gameEvents[i].Name))
                            {
                                m_currentDebugEvent = i;
                            }
                        }

                        else
                        {
                            GUILayout.Label(gameEvents[i].Name, GUI.skin.box);
                        }
                    }

                    GUILayout.EndScrollView();

                    GUILayout.EndVertical();

                    //Sub states
                    GUILayout.BeginVertical(GUILayout.Width(300));

                    StateChain eventChain = gameEvents[m_currentDebugEvent];

                    GUILayout.Label("Events");

                    m_subScroll = GUILayout.BeginScrollView(m_subScroll);

                    for (int i = 0; i < eventChain.stateList.states.Count; i++)
                    {
                        bool eventOn = GetEvent(eventChain.ID, eventChain.stateList.states[i].ID);

                        bool newEventOn = GUILayout.Toggle(eventOn, eventChain.stateList.states[i].Name);

                        // Each toggle reads the live flag every frame and calls SetEvent only when
                        // the user changes it, passing temp as false so the event is saved.
                        if (newEventOn != eventOn)
                        {
                            SetEvent(eventChain.ID, eventChain.stateList.states[i].ID, newEventOn);
                        }
                    }

                    GUILayout.EndScrollView();
                    GUILayout.EndVertical();

                    GUILayout.EndHorizontal();

                    break;
                }
        }

        GUILayout.EndVertical();
    }

    public void SetWarpState()
    {
        // Sets one fixed chain and state by hard-coded IDs through the full SetState path.
        SetState(-1364967964, -1823240192);
    }
}

/// <summary>
/// Reuses GameState's two IDs as event list ID and event ID, plus the on flag to replay.
/// </summary>
public class PersistentEvent : GameState
{
    public bool m_on;

    public PersistentEvent(int mainID)
        : base(mainID)
    {

    }
}

/// <summary>
/// Pairs a chain ID with its current state ID. StateChain and State look the data up in the
/// database on every access, with nothing cached.
/// </summary>
public class GameState
{
    public int m_stateChainID;
    public int m_stateID;

    public GameState(int stateChainID)
    {
        m_stateChainID = stateChainID;
    }

    public StateChain StateChain
    {
        get { return DatabaseLoader.GameStates.GetAsset(m_stateChainID); }
    }

    public StateList.State State
    {
        get { return StateChain.GetState(m_stateID); }
    }

    public void SetState(int stateID)
    {
        m_stateID = stateID;
    }

    public int GetState()
    {
        return m_stateID;
    }

    public float GetProgress()
    {
        if (StateChain.m_gameProgress > 0)
        {
            // GetProgressAtState is treated as a percentage of the chain's weight. Example: weight
            // 20 at a state at 50 gives 50 / 100 * 20 = 10.
            return (StateChain.GetProgressAtState(m_stateID) / 100f) * StateChain.m_gameProgress;
        }

        return 0;
    }
}

/// <summary>
/// Switched-on event IDs for one event list, each flagged temporary or not; lookups are linear
/// scans of the list.
/// </summary>
public class GameEvents
{
    public class GameEvent
    {
        private int m_eventID;
        private bool m_temp;

        public GameEvent(int eventID, bool temp)
        {
            m_eventID = eventID;
            m_temp = temp;
        }

        public int EventID
        {
            get { return m_eventID; }
        }

        public bool Temp
        {
            get { return m_temp; }
        }
    }

    public int m_eventListID;

    public List<GameEvent> m_activatedEvents;

    public GameEvents(int eventListID)
    {
        m_eventListID = eventListID;
        m_activatedEvents = new List<GameEvent>();
    }

    public void SetEvent(int eventID, bool on, bool temp = false)
    {
        if (on)
        {
            SetEvent(eventID, temp);
        }
        else
        {
            DisableEvent(eventID);
        }
    }

    private void SetEvent(int eventID, bool temp)
    {
        // Switching on an event that is already on keeps the existing entry, including its temp
        // flag.
        if (!ContainsEvent(eventID))
        {
            m_activatedEvents.Add(new GameEvent(eventID, temp));
        }
    }

    private void DisableEvent(int eventID)
    {
        int index = GetEventIndex(eventID);

        // Switching off an event that is not on finds index -1 and does nothing.
        if (index >= 0 && index < m_activatedEvents.Count)
        {
            m_activatedEvents.RemoveAt(index);
        }
    }

    public bool GetEvent(int eventID)
    {
        return ContainsEvent(eventID);
    }

    private bool ContainsEvent(int eventID)
    {
        return GetEventIndex(eventID) >= 0;
    }

    private int GetEventIndex(int eventID)
    {
        for (int i = 0; i < m_activatedEvents.Count; i++)
        {
            if (m_activatedEvents[i].EventID == eventID)
            {
                return i;
            }
        }

        return -1;
    }

    public StateList.State GetEventData(int eventID)
    {
        // Event data comes from the GameEvents database, not the GameStates one that GameState
        // reads.
        StateChain stateChain = DatabaseLoader.GameEvents.GetAsset(m_eventListID);

        return stateChain.GetState(eventID);
    }

    public int[] Save()
    {
        List<int> eventsSave = new List<int>();

        for (int i = 0; i < m_activatedEvents.Count; i++)
        {
            // Temporary events, such as one set by the demo selector, are left out of the returned
            // IDs.
            if (!m_activatedEvents[i].Temp)
            {
                eventsSave.Add(m_activatedEvents[i].EventID);
            }
        }

        return eventsSave.ToArray();
    }
}
