/*
 * Runs one battle from an engagement setup through to cleanup, and exposes it through the static
 * Instance. Init pauses the game, stores the setup and starts music, then loads the arena,
 * optionally behind a frozen-camera transition. InitArena builds characters, turns and controls,
 * and the intro camera path ends in the parameterless Init, which marks the battle live. EndBattle
 * stores the result and plays a victory, defeat or draw sequence whose fade leads to
 * DelayedVictory, Defeated or Draw. Each of those tears down the battle, runs a subscribed handler
 * or a default, and calls BattleCompleted to notify listeners.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages battle state.
/// </summary>
public class BattleManager : BaseGameManager
{
	public TurnManager turnManager;
	public CharacterManager characterManager;
	public BattleCameraManager cameraManager;
	public BattleEffectsManager effectsManager;
	public AbilityManager abilityManager;
	public BattlePromptManager promptManager;
	public ElementalChainManager elementalChainManager;
	public BattleTestManager m_battleTestManager;
    public VisualBattleManager visualManager;

    public BattleControls controls;

	[HideInInspector]
	public Arena arenaManager;

	/// <summary>
	/// Set by a non-godmode Init and cleared by BattleCleanup and Reset; unlike m_inBattle it is
	/// already true while the arena loads and the intro plays.
	/// </summary>
	bool battleActive = false;
    bool m_inBattle = false;

	EngageManager.EngageSetup currentEngageSetup;
	VictoryRewards currentVictoryRewards;

	BattleResult battleResult = BattleResult.None;

	public static BattleManager Instance {get; private set;}
	public bool showVictoryEffects = true;
	public float victoryEffectsTime = 3;
    float victoryEffectsTimer = 0.0f;
    public float defeatEffectsTime = 3;
    bool isPlayingVictoryEffect = false;
    bool isPlayingDefeatEffect = false;

    /// <summary>
    /// Chosen per Init call; DelayFadeIn reads it to decide whether to play the fade and blur, and
    /// Reset restores true.
    /// </summary>
    bool doTransition = true;

	public delegate void OnBattleEvent(BattleEvent battleEvent);
	public event OnBattleEvent battleEventCallback;

	public delegate void BattleBeginEvent();
	public event BattleBeginEvent m_onBattleBegin;

    public bool preloading = false;

	public delegate void BattleCompleteEvent(BattleResult result);
	BattleCompleteEvent m_onBattleCompletedEvent;
	/// <summary>
	/// Unlike the per-battle handler, Init does not replace this one and only Reset clears it, so
	/// it is called for each completed battle until then.
	/// </summary>
	public BattleCompleteEvent m_onAnyBattleCompletedEvent;

    public delegate void BattleEndAction();
    public event BattleEndAction m_onBattleVictory;
    public event BattleEndAction m_onBattleDefeat;
    public event BattleEndAction m_onBattleFlee;
    /// <summary>
    /// Called on defeat whether or not m_onBattleDefeat is set, and ResetEvents does not clear it.
    /// </summary>
    public event BattleEndAction m_onBattleDefeatNonInterrupt;

	public int m_totalEnemyActions { get; private set; }

	[SerializeField]
	bool m_canTargetWithMouse = false;
	public bool CanTargetWithMouse { get{ return m_canTargetWithMouse; } }

    public bool m_canDisplayLearnedNewAbilityText = false;

    public bool m_hasDisplayedLearnedNothingTextThisTurn = false;

    BattleActionModifier m_currentActionModifier = new BattleActionModifier();
    public BattleActionModifier ActionModifier { get { return m_currentActionModifier; } }

    int m_currencyAtBattleStart = 0;

    public float m_xpMultiplier = 0.0f;
    public float m_fxpMultiplier = 1.0f;

    bool m_timeSpeedActivated = false;

	public void Awake()
	{
		Instance = this;
	}

	public void InitializeBattleTest()
	{
		cameraManager.Init(null, null, null);
		abilityManager.Init();

		m_battleTestManager.Init();
	}

    /// <summary>
    /// Entry point for a battle. Registers a solid pause that BattleEnded releases, clears
    /// per-battle state and stores the completion handler. In godmode the battle is skipped through
    /// CancelCombat; otherwise the arena loads after the camera freeze completes, or at once when
    /// doTransition is false.
    /// </summary>
    public void Init(EngageManager.EngageSetup setup, BattleCompleteEvent battleCompleteHandler, bool doTransition)
    {
        GameManager.PauseManager.RegisterPause(PauseManager.PauseLevel.Solid, this);

        m_timeSpeedActivated = false;

		currentEngageSetup = setup;
		currentVictoryRewards = null;

        m_canDisplayLearnedNewAbilityText = false;
        m_hasDisplayedLearnedNothingTextThisTurn = false;

		m_onBattleCompletedEvent = battleCompleteHandler;

        m_currencyAtBattleStart = GameManager.InventoryManager.MainInventory.Currency;

        // Raised before the godmode check, so it fires even for a battle that is then cancelled.
        if (m_onBattleBegin != null) { m_onBattleBegin(); }

		if (!GameManager.DebugManager.IsGameModeOn(DebugManager.GameModes.Godmode))
		{
			battleActive = true;

			GameManager.SocialManager.Loading();
			GameManager.TextWindowManager.CloseAllWindows();
			GameManager.GUIManager.SetEnabled(false);

			int battleMusic = setup.BattleMusic;
			// An empty id or -1 means the setup has no custom track, so the default battle music
			// plays.
			if (FoMGUID.IsEmpty(battleMusic) || battleMusic == -1)
			{
				GameManager.MusicManager.BattleStarted();
			}
			else
			{
				GameManager.MusicManager.PlayCustomBattle(battleMusic);
			}

            this.doTransition = doTransition;

            GameManager.AudioManager.PlayAudio(DatabaseLoader.GlobalAudioSettings.defaultBattleTransition);

            //current camera freezes
            if( doTransition )
            {
                GameManager.CameraEffectsManager.FreezeCamera(InitiateCombat);
            }
            else
            {
                InitiateCombat();
            }
        }
        else
        {
            CancelCombat();
        }
    }

    void InitiateCombat()
    {
        // If BattleCleanup or Reset cleared battleActive while the freeze was running, the arena
        // is not loaded.
        if (battleActive)
        {
            GameManager.GUIManager.InitBattle();

            LoadArena();
        }
    }

	void LoadArena()
	{
		GameManager.LevelManager.LoadArenaForBattle(currentEngageSetup.Arena);
	}

    /// <summary>
    /// Sets the slot scale from the setup size, then builds characters before the optional preload,
    /// which reads activeCharacters, and before the turn manager. cameraManager.Init receives the
    /// parameterless Init as a callback; when it returns true a 1.5 second fade-in follows with no
    /// completion callback, otherwise DelayBlendCamera blends to the current camera and EndFreeze
    /// calls Init.
    /// </summary>
    public void InitArena(Arena arena)
    {
        arenaManager = arena;
        GameManager.LevelManager.ActivateArena();

        GameManager.CameraManager.ActivateArenaCamera(arenaManager.LevelCameras.GetStartCamera());

        if(currentEngageSetup.IsLargeSetup())
        {
            GameManager.LevelManager.currentArena.SlotManager.SetSlotsScale(SlotManager.SlotsScale.Large);
        }
        else
        {
            GameManager.LevelManager.currentArena.SlotManager.SetSlotsScale(SlotManager.SlotsScale.Small);
        }

        characterManager.Init(currentEngageSetup);

        if (preloading) { PreloadBattle(); }

        turnManager.Init(currentEngageSetup.m_modifier);

        controls.InitBattle();

        //here move the intro cameras
        if(cameraManager.Init(currentEngageSetup.IntroCameras, currentEngageSetup.DefaultCameras, Init))
        {
            StartCoroutine(DelayFadeIn(1.5f, null));
        }
        else
        {
            StartCoroutine(DelayBlendCamera());
        }
    }

    /// <summary>
    /// Two end-of-frame waits pass before the two second blend starts; the blend's completion runs
    /// EndFreeze.
    /// </summary>
    IEnumerator DelayBlendCamera()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        GameManager.CameraEffectsManager.BlendCamera(GameManager.CameraManager.CurrentCamera.Camera, 2, EndFreeze);
    }

    void EndFreeze()
    {
        GameManager.CameraEffectsManager.Freeze.SetEffectOff();

        Init();
    }

    /// <summary>
    /// After waiting time seconds, plays a 0.85 second white screen fade-in and a reversed radial
    /// blur when doTransition is set, handing finished to the blur; without a transition finished
    /// is called at once.
    /// </summary>
    IEnumerator DelayFadeIn(float time, CameraEffectsManager.EffectFinished finished)
    {
        yield return new WaitForSeconds(time);
        
        if (doTransition)
        {
            GameManager.CameraEffectsManager.Fade.FadeInScreen(0.85f, Color.white);
            GameManager.CameraEffectsManager.RadialBlur.PlayEffectReverse(0.85f, finished);
        }
        else
        {
            if (finished != null) { finished(); }
        }
    }

    /// <summary>
    /// Marks the battle live: the elemental chain manager is recreated and the enemy action count
    /// zeroed, so neither carries over from an earlier battle, then InitiateBattle starts
    /// characters and turns.
    /// </summary>
    void Init()
    {
		controls.Init();

        promptManager.Init();

        elementalChainManager = new ElementalChainManager();

		m_totalEnemyActions = 0;
        m_inBattle = true;
		InitiateBattle();
    }

	void InitiateBattle()
	{
		GameManager.StatisticsManager.BattleBegun();

		controls.ShowBattleGUI(currentEngageSetup.m_modifier.intialiseContext);

		AddPreActions();

		characterManager.InitiateBattle();
		turnManager.InitiateBattle();
    }

	void AddPreActions()
	{
		if(currentEngageSetup.IsBossBattle && currentEngageSetup.Party.m_useHintText)
		{
			AddHintTextAction(currentEngageSetup.Party.m_forceHintText);
		}
	}

	/// <summary>
	/// Picks the hint conversation for the party level under the setup's level threshold. It is
	/// queued as a dialog action only if it has at least one speaker and enough valid speakers;
	/// forceConv bypasses both checks, but a missing conversation is always skipped.
	/// </summary>
	void AddHintTextAction( bool forceConv = false)
	{
		int partyLevel = characterManager.GetPartyLevel(currentEngageSetup.Party.m_levelThreshold);

		Conversation hintText = currentEngageSetup.Party.GetHintTextForLevel(partyLevel);

		if(hintText)
		{
			if(hintText.SpeakersQuantity > 0 || forceConv)
			{
				if(GameManager.DialogManager.HasEnoughValidSpeakers(hintText) || forceConv)
				{
					turnManager.AddAction(new BattleActionDialog(hintText.ID, -1, -1, false));
				}
			}
		}
	}

	public void DebugEndBattle(BattleResult result)
	{
		if(turnManager.CanDebugEndBattle())
		{
			EndBattle(result);
		}
	}

	/// <summary>
	/// Time speed is unregistered first so fast-forward does not carry past the battle. The
	/// Finished event fires before battleResult is stored, and DoEndActions runs last so the result
	/// is in place when the end sequence picks its effect.
	/// </summary>
	public void EndBattle(BattleResult result)
	{
        GameManager.TimeManager.UnRegister(GameManager.BattleManager);
        m_timeSpeedActivated = false;

        DoBattleEvent(BattleEvent.MainEvent.Finished);

		battleResult = result;

		controls.EndBattle();

		turnManager.End();

		GameManager.GUIManager.EndBattle();

		GameManager.TutorialRenderer.EndBattle();

		DoEndActions();
	}
	
    /// <summary>
    /// Only Victory, Defeat and Draw start an end sequence; any other value, such as None, leaves
    /// the battle without one.
    /// </summary>
    void DoEndActions()
    {
        switch (battleResult)
        {
            case BattleResult.Victory:
                PlayVictoryEffect();
                break;

            case BattleResult.Defeat:
                PlayDefeatEffect();
                break;

            case BattleResult.Draw:
                PlayDrawEffect();
                break;
        }
    }

    /// <summary>
    /// Shared teardown for victory, defeat and draw. Clearing battleEventCallback means listeners
    /// must subscribe again for the next battle.
    /// </summary>
    void BattleCleanup()
    {
        m_inBattle = false;
        battleEventCallback = null;

        cameraManager.EndBattle();

		promptManager.Finish();

		GameManager.GUIManager.SetEnabled(true);

		characterManager.Cleanup();

        battleActive = false;
    }

	/// <summary>
	/// Deactivates the arena, respawns the current level's critters and switches off the arena
	/// camera. Defeat runs it only when m_onBattleDefeat is subscribed.
	/// </summary>
	void ContinueGameCleanup()
	{
		GameManager.LevelManager.DeactivateArena();
		GameManager.LevelManager.currentLevel.CritterManager.ReSpawn();

        GameManager.CameraManager.DeactivateArenaCamera();
	}

	/// <summary>
	/// Fades out over fadeoutTime seconds and then runs DelayedVictory; PlayVictoryEffect calls it
	/// with 2 seconds when the setup skips victory effects.
	/// </summary>
	public void Victory(float fadeoutTime = 0.5f)
	{
        GameManager.CameraEffectsManager.Fade.FadeOutScreen(fadeoutTime, DelayedVictory);
	}

    /// <summary>
    /// Rewards come from GetVictoryRewards, so any earlier call and this award share one cached
    /// object. Every enemy critter, living or not, is destroyed. Without a victory handler
    /// BattleEnded waits for a half-second fade-in; with one it runs right after the handler.
    /// BattleCompleted runs immediately in both cases, so on the fade path completion listeners are
    /// called before the pause is released.
    /// </summary>
    void DelayedVictory()
    {
		GameManager.StatisticsManager.Victory();

		EndBattleMusic();

		AddVictoryRewards(GetVictoryRewards());

		DestroyCritters(true);
		BattleCleanup();

		ContinueGameCleanup();
		
		GameManager.GUIManager.CloseMenu(MenuID.BattleVictory);

        if (m_onBattleVictory == null)
        {
            GameManager.CameraEffectsManager.Fade.FadeInScreen(0.5f, BattleEnded);
        }
        else
        {
            m_onBattleVictory();
            BattleEnded();
        }

        BattleCompleted();
    }

	void EndBattleMusic()
	{
		GameManager.MusicManager.BattleEnded();
	}

    /// <summary>
    /// With no m_onBattleDefeat handler, checkpoints cause the player and level to be deactivated,
    /// then the screen fades in on the Death menu; BattleEnded is not called on that path, so the
    /// pause from Init stays registered. With a handler, the arena is left, music ends, and
    /// BattleEnded follows the handler.
    /// </summary>
    void Defeated()
    {
		GameManager.StatisticsManager.Defeat();

		BattleCleanup();

        if(m_onBattleDefeatNonInterrupt != null) { m_onBattleDefeatNonInterrupt(); }

        if (m_onBattleDefeat == null)
        {
            if (DatabaseLoader.GlobalSettings.playerSettings.m_enableCheckpoints)
            {
                GameManager.PlayerManager.DeactivatePlayer();
                GameManager.LevelManager.DeactivateLevel();
            }

            GameManager.CameraEffectsManager.Fade.FadeInScreen(0.5f, null);
			GameManager.GUIManager.OpenMenu(MenuID.Death);
        }
        else
        {
            ContinueGameCleanup();

            EndBattleMusic();

            m_onBattleDefeat();
            BattleEnded();
        }

        BattleCompleted();
    }

    /// <summary>
    /// Only destroyed and fled enemies lose their critters, and living enemies recover. Without a
    /// flee handler a stealth boost lasting the configured flee pause time is applied and
    /// BattleEnded waits on the fade-in.
    /// </summary>
    void Draw()
    {
		GameManager.StatisticsManager.Flee();

		EndBattleMusic();

        DestroyCritters(false);
		BattleCleanup();

        ContinueGameCleanup();

        if(m_onBattleFlee == null)
        {
            GameManager.BoostManager.ApplyStealthBoost(DatabaseLoader.GlobalSettings.battle.m_fleeEngangePauseTime, null,
                    Color.red, DatabaseLoader.GlobalSettings.battle.m_fleeIcon, false, false, false);
            GameManager.CameraEffectsManager.Fade.FadeInScreen(0.5f, BattleEnded);
        }
        else
        {
            m_onBattleFlee();
            BattleEnded();
        }

        BattleCompleted();
    }

    void BattleEnded()
    {
        GameManager.Instance.BattleEnded();
        GameManager.PauseManager.RegisterUnPause(this);
    }

    /// <summary>
    /// Clears only the victory, defeat and flee handlers; m_onBattleBegin and
    /// m_onBattleDefeatNonInterrupt persist.
    /// </summary>
    void ResetEvents()
    {
        m_onBattleFlee = null;
        m_onBattleDefeat = null;
        m_onBattleVictory = null;
    }

	/// <summary>
	/// Godmode path: every critter in the setup is destroyed and the battle ends like a victory,
	/// through m_onBattleVictory or a fade-in, without loading the arena.
	/// </summary>
	void CancelCombat()
	{
		foreach (BaseCritter c in currentEngageSetup.Critters)
		{
			c.Destroy();
		}

        if (m_onBattleVictory == null)
        {
            GameManager.CameraEffectsManager.Fade.FadeInScreen(0.5f, BattleEnded);
        }
        else
        {
            m_onBattleVictory();
            BattleEnded();
        }

        BattleCompleted();
    }

    /// <summary>
    /// Handlers are cleared before listeners are called, so a victory, defeat or flee handler
    /// subscribed from a completion callback survives into the next battle.
    /// </summary>
    void BattleCompleted()
    {
        ResetEvents();

        if (m_onBattleCompletedEvent != null) { m_onBattleCompletedEvent(battleResult); }
        if (m_onAnyBattleCompletedEvent != null) { m_onAnyBattleCompletedEvent(battleResult); }
    }

    /// <summary>
    /// Collects destroyed and fled enemies, plus living ones when includeLiving is true, and
    /// destroys the first setup critter bound to each; characters without a critter are skipped. On
    /// a flee, living enemies are recovered instead.
    /// </summary>
    void DestroyCritters(bool includeLiving)
    {
        List<GameCharacter> destroyedCharacters = characterManager.GetDestroyedEnemies();
        if (includeLiving) { destroyedCharacters.AddRange(characterManager.GetLivingEnemies()); }
        destroyedCharacters.AddRange(characterManager.GetFledEnemies());

        List<BaseCritter> critters = currentEngageSetup.Critters;
        for (int i = 0; i < destroyedCharacters.Count; ++i)
        {
            for (int j = 0; j < critters.Count; ++j)
            {
                if (critters[j].gameCharacter == destroyedCharacters[i])
                {
                    critters[j].Destroy();
                    break;
                }
            }
        }

        if(!includeLiving) { CureLivingEnemies(); }
    }

    void CureLivingEnemies()
    {
        List<GameCharacter> living = characterManager.GetLivingEnemies();
        for (int i = 0; i < living.Count; ++i)
        {
            living[i].Recover();
        }
    }

	public void CountEnemyAction()
	{
		m_totalEnemyActions++;
	}

    void ShowVictoryScreen()
    {
        StartCoroutine(DelayShowVictoryScreen(DatabaseLoader.GlobalSettings.battle.m_battleEndDelay));
    }

    /// <summary>
    /// Waits the configured battle end delay before opening the victory menu, which DelayedVictory
    /// later closes.
    /// </summary>
    IEnumerator DelayShowVictoryScreen(float delay)
    {
        yield return new WaitForSeconds(delay);

        GameManager.GUIManager.OpenMenu(MenuID.BattleVictory);
    }

    /// <summary>
    /// When the setup allows victory effects, the camera, fanfare and player victory animations
    /// play only if showVictoryEffects is also set, and the victory menu opens after a delay either
    /// way; a setup without effects skips the menu and fades out over 2 seconds straight into
    /// DelayedVictory.
    /// </summary>
    void PlayVictoryEffect()
    {
        visualManager.HideIndicator();

		if(currentEngageSetup.DoVictoryEffects)
		{
			if(showVictoryEffects)
			{
				cameraManager.Victory();
				GameManager.AudioManager.PlayAudio(DatabaseLoader.GlobalAudioSettings.defaultVictoryFanfare);

                foreach(BattleCharacter bc in characterManager.players)
                {
                    bc.RequestVictoryAnimation();
                }
            }

            ShowVictoryScreen();
        }
        else
        {
			Victory(2.0f);
        }

    }

    /// <summary>
    /// Main-menu music replaces the battle track only on the default defeat path; Defeated ends
    /// battle music only when a handler exists. The 3 second fade-out then runs Defeated.
    /// </summary>
    void PlayDefeatEffect()
    {
        if(m_onBattleDefeat == null)
        {
            GameManager.MusicManager.PlayMainMenu();
        }

        GameManager.CameraEffectsManager.Fade.FadeOutScreen(3.0f, Defeated);
    }

    void PlayDrawEffect()
    {
		if(showVictoryEffects)
		{	
			GameManager.CameraEffectsManager.Fade.FadeOutScreen(0.5f, Draw);
		}
		else
		{
			Draw();
		}
    }

    VictoryRewards GenerateVictoryRewards()
    {
        return new VictoryRewards(currentEngageSetup.characters, characterManager.players, characterManager.Friendships, m_totalEnemyActions, currentEngageSetup.GetExperienceMultiplier(), currentEngageSetup.CanGetFullXpAwarded);
    }

	/// <summary>
	/// Null rewards award nothing and null character entries are skipped. Each character gets its
	/// total XP and each friendship its reward XP, then the totals go to statistics.
	/// </summary>
	public void AddVictoryRewards(VictoryRewards rewards)
	{
        if (rewards == null) { return; }

		GameManager.InventoryManager.AwardMoney(rewards.money);
		GameManager.InventoryManager.AwardLoot(rewards.items);

		foreach(CharacterLevelUpData data in rewards.characterRewards)
		{
            if (data == null) { continue; }
			data.m_character.AwardXP(data.GetTotalXP());
		}

		foreach(FriendshipLevelUpData data in rewards.friendshipRewards)
		{
			data.m_friendship.AwardXP(data.rewardXP);
		}

        GameManager.StatisticsManager.XPAwarded(rewards.GetTotalXp());
        GameManager.StatisticsManager.FPAwarded(rewards.fp);
	}

    public Vector3 GetCenterPosition()
    {
        return gameObject.transform.position;
    }

	/// <summary>
	/// Averages player view positions: players at (0,0,0) and (2,0,4) give (1,0,2). With no players
	/// each component is 0 divided by 0, which is NaN.
	/// </summary>
	public Vector3 GetPartyCenterPosition()
	{
		Vector3 position = Vector3.zero;

		foreach(BattleCharacter character in characterManager.players)
		{
			position += character.view.transform.position;
		}

		return position / characterManager.players.Count;
	}

    public Transform GetCenterTransform()
    {
        return transform;
    }

    public bool IsBattleActive()
    {
        return battleActive;
    }

    /// <summary>
    /// False while loading and during the intro, since m_inBattle is set only by the parameterless
    /// Init.
    /// </summary>
    public bool IsInBattle()
    {
        return IsBattleActive() && m_inBattle;
    }

	/// <summary>
	/// The first call generates the rewards from the current enemy action count and multipliers;
	/// later calls return the same object until Init or Reset clears it.
	/// </summary>
	public VictoryRewards GetVictoryRewards()
	{
        if (currentVictoryRewards == null)
        {
            currentVictoryRewards = GenerateVictoryRewards();
        }

		return currentVictoryRewards;
	}

	public bool CanFleeFromBattle()
	{
		return currentEngageSetup.CanFlee;
	}

    void LightOn()
    {
        effectsManager.LightOn();
    }

    void LightOff()
    {
        effectsManager.LightOff();
    }

    /// <summary>
    /// Each overload builds one event kind. Those without an action outcome (this one,
    /// Character_Ready and Ability_Ready) set m_doUpdateGUI false; Action_Performed and Action_Hit
    /// keep its default of true.
    /// </summary>
    public void DoBattleEvent(BattleEvent.MainEvent type)
    {
        BattleEvent battleEvent = new BattleEvent();
        battleEvent.mainEvent = type;
        battleEvent.m_doUpdateGUI = false;

        DoBattleEvent(battleEvent);
    }

    public void DoBattleEvent(BattleCharacter character)
    {
        BattleEvent battleEvent = new BattleEvent();
        battleEvent.mainEvent = BattleEvent.MainEvent.Character_Ready;
        battleEvent.m_doUpdateGUI = false;
        battleEvent.character = character; 
        
        DoBattleEvent(battleEvent);
    }

    public void DoBattleEvent(BattleCharacter character, BattleEvent.ActionEvent actionEvent)
    {
        BattleEvent battleEvent = new BattleEvent();
        battleEvent.mainEvent = BattleEvent.MainEvent.Action_Performed;
        battleEvent.actionEvent = actionEvent;
        battleEvent.character = character;

        DoBattleEvent(battleEvent);
    }

    public void DoBattleEvent(BattleCharacter character, BaseAbility ability, BattleTaskTargetAbility.TargetResults targetResults)
    {
        BattleEvent battleEvent = new BattleEvent();
        battleEvent.mainEvent = BattleEvent.MainEvent.Action_Performed;
        battleEvent.character = character;
        battleEvent.actionEvent = BattleEvent.ActionEvent.Ability;
        battleEvent.ability = ability;
		battleEvent.targetResults = targetResults;

		DoBattleEvent(battleEvent);
    }

    public void DoBattleEvent(BattleCharacter character, BaseAbility ability, List<BattleCharacter> targets)
    {
        BattleEvent battleEvent = new BattleEvent();
        battleEvent.mainEvent = BattleEvent.MainEvent.Ability_Ready;
        battleEvent.m_doUpdateGUI = false;
        battleEvent.character = character;
        battleEvent.ability = ability;
        battleEvent.targets = targets;

        // A null target list becomes an empty one so listeners can iterate targets without a null
        // check.
        if(battleEvent.targets == null) { battleEvent.targets = new List<BattleCharacter>(); }

        DoBattleEvent(battleEvent);
    }

    public void DoBattleEvent(AbilityResult result)
    {
        BattleEvent battleEvent = new BattleEvent();
        battleEvent.mainEvent = BattleEvent.MainEvent.Action_Hit;
        battleEvent.result = result;

        DoBattleEvent(battleEvent);
    }

	void DoBattleEvent(BattleEvent battleEvent)
	{
		if(battleEventCallback != null){ battleEventCallback(battleEvent); }
	}

    /// <summary>
    /// Loads data for active characters, every party friendship and the database item behind each
    /// consumable, skipping consumables without one.
    /// </summary>
    void PreloadBattle()
    {
        List<BattleCharacter> characters = characterManager.activeCharacters;
        for (int i = 0; i < characters.Count; ++i)
        {
            PreloadCharacter(characters[i]);
        }

        List<GameFriendship> friendships = GameManager.PartyManager.GetFriendships();
        for (int i = 0; i < friendships.Count; ++i)
        {
            friendships[i].friendship.Load();
        }

        InventoryManager.ItemList consumables = GameManager.InventoryManager.GetItemList(InventoryManager.ItemType.Consumable);
        for (int i = 0; i < consumables.items.Count; ++i)
        {
            if(consumables.items[i].DatabaseItem) { consumables.items[i].DatabaseItem.Load(); }
        }
    }

    void PreloadCharacter(BattleCharacter battleCharacter)
    {
        battleCharacter.gameCharacter.LoadCharacter();
        battleCharacter.view.VisualCharacter.Character.Load();
    }

    public BattleState GetCurrentState()
    {
        BattleState state = new BattleState();
        state.players = characterManager.players;
        state.monsters = characterManager.enemies;
        state.currentCharacter = turnManager.currentCharacter;

        return state;
    }

    public void SetXPMultiplier(float multiplier)
    {
        m_xpMultiplier = multiplier;
    }

    public void SetFXPMultiplier(float multiplier)
    {
        m_fxpMultiplier = multiplier;
    }

    public class BattleState
    {
        public List<BattleCharacter> players;
        public List<BattleCharacter> monsters;
        public BattleCharacter currentCharacter;
    }

	/// <summary>
	/// Subsystems are reset only while a battle is active, but callbacks, cached rewards, flags and
	/// multipliers are always restored, the multipliers to their field defaults of 0 and 1.
	/// </summary>
	public override void Reset()
	{
        base.Reset();

		if(IsBattleActive())
		{
			turnManager.Reset();
			characterManager.Reset();
			cameraManager.Reset();
			abilityManager.Reset();
			promptManager.Reset();
            visualManager.Reset();
		}

        doTransition = true;

		battleResult = BattleResult.None;

		battleEventCallback = null;
		m_onBattleCompletedEvent = null;
		m_onAnyBattleCompletedEvent = null;

		m_currentActionModifier = new BattleActionModifier();

		currentVictoryRewards = null;

        m_inBattle = false;
        battleActive = false;

        m_xpMultiplier = 0;
        m_fxpMultiplier = 1;

        ResetEvents();
    }

    /// <summary>
    /// Registers this manager with the time manager at 1.5 or unregisters it; Init and EndBattle
    /// also clear the flag, so the toggle starts off in each battle.
    /// </summary>
    public void ToggleTimeSpeed()
    {
        if (m_timeSpeedActivated)
        {
            GameManager.GUIManager.battleCanvas.HideFastForward();
            GameManager.TimeManager.UnRegister(GameManager.BattleManager);
            m_timeSpeedActivated = false;
        }
        else
        {
            GameManager.GUIManager.battleCanvas.HideFastForwardButton();

            GameManager.GUIManager.battleCanvas.ShowFastForward();
            GameManager.TimeManager.RegisterTime(1.5f, GameManager.BattleManager);
            m_timeSpeedActivated = true;
        }
    }
}
