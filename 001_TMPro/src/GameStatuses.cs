using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Tracks one character's statuses in two lists. Inflicted statuses wait in the inactive list.
/// UpdateStatuses moves them to the active list once their requirements hold, and back again when
/// the requirements stop holding. Most queries also look at statuses supplied by the stance, the
/// character's passives and friend passives, merged by CreateAllStatusList.
/// </summary>
public class GameStatuses
{
	/// <summary>
	/// Shared buffer that CreateAllStatusList clears and refills on every call, so a list returned
	/// by one call is overwritten by the next. Callers that keep results across calls must copy
	/// them.
	/// </summary>
	private List<ActiveStatusController> m_cachedStatusList = new List<ActiveStatusController>(5);


	public ActiveVisualEffect visualEffect;
	/// <summary>
	/// Kept in descending priority order by Add and AddToActive, so loops that return the first
	/// match here see the highest priority status first.
	/// </summary>
	public List<ActiveStatusController> m_activeStatuses;
	/// <summary>
	/// Statuses that were inflicted but are not applying yet, plus active ones whose requirements
	/// stopped holding. Stackable statuses can appear here more than once.
	/// </summary>
	public List<ActiveStatusController> m_inactiveStatuses;

	private GameCharacter gameCharacter;   //The character which this StatusEffect belongs


	public GameStatuses(GameCharacter gameCharacter)
	{
		this.gameCharacter = gameCharacter;

		m_activeStatuses = new List<ActiveStatusController>();
		m_inactiveStatuses = new List<ActiveStatusController>();
	}

	/// <summary>
	/// Saved statuses go straight into the active list through Add, skipping the inactive stage.
	/// Each one cures whatever it cures, so a later saved status can remove an earlier one and the
	/// save's order matters.
	/// </summary>
	public GameStatuses(GameCharacter gameCharacter, CharacterSave save) : this(gameCharacter)
	{
		for (int i = 0; i < save.ActiveStatuses.Length; ++i)
		{
			Add(DatabaseLoader.ActiveStatuses.GetAsset(save.ActiveStatuses[i]));
		}

		UpdateStatusList();
	}

	/// <summary>
	/// Gathers this character's own active statuses and those reported by the stance, character and
	/// friend passive abilities, skipping null entries, then sorts them by descending priority.
	/// List.Sort is not stable, so statuses with equal priority may come out in any order.
	/// </summary>
	public List<ActiveStatusController> CreateAllStatusList()
	{
		m_cachedStatusList.Clear();

		AddStatusesToList(m_cachedStatusList, m_activeStatuses);
		AddStatusesToList(m_cachedStatusList, gameCharacter.Stance.m_passiveAbilities.GetActiveStatuses() );
		AddStatusesToList(m_cachedStatusList, gameCharacter.m_passiveAbilities.GetActiveStatuses() );
		AddStatusesToList(m_cachedStatusList, gameCharacter.m_friendPassiveAbilities.GetActiveStatuses() );

		// Comparing y to x gives descending order: priorities 1, 5, 3 become 5, 3, 1.
		m_cachedStatusList.Sort((x, y) => y.status.priority.CompareTo(x.status.priority));

		return m_cachedStatusList;
	}

	private void AddStatusesToList(List<ActiveStatusController> list, List<ActiveStatusController> statuses)
	{
		for (int i = 0; i < statuses.Count; ++i)
		{
			if (statuses[i] != null)
			{
				list.Add(statuses[i]);
			}
		}
	}

	/// <summary>
	/// Builds a fresh list on each call from the active list only; statuses supplied by passives
	/// are not included.
	/// </summary>
	public List<ActiveStatus> GetStatuses()
	{
		List<ActiveStatus> statuses = new List<ActiveStatus>();
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			statuses.Add(m_activeStatuses[i].status);
		}

		return statuses;
	}


	/// <summary>
	/// Works in two phases: both candidate lists are collected before any list is changed. This
	/// keeps iteration indices valid, and every requirement is judged against the state before this
	/// update.
	/// </summary>
	public void UpdateStatuses()
	{
		List<ActiveStatusController> toDeactivate = new List<ActiveStatusController>();
		for(int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (!m_activeStatuses[i].IsRequirementMet(gameCharacter) )
			{
				toDeactivate.Add(m_activeStatuses[i]);
			}
		}

		List<ActiveStatusController> toActivate = new List<ActiveStatusController>();
		for(int i = 0; i < m_inactiveStatuses.Count; ++i)
		{
			if (m_inactiveStatuses[i].IsRequirementMet(gameCharacter))
			{
				toActivate.Add(m_inactiveStatuses[i]);
			}
		}

		// Deactivated entries go to the inactive list before activation, so a status activated
		// below can still cure them there.
		for(int i = 0; i < toDeactivate.Count; ++i)
		{
			m_activeStatuses.Remove(toDeactivate[i]);
			m_inactiveStatuses.Add(toDeactivate[i]);
		}

		// Activation follows inactive-list order. If A precedes B and A cures B, B is removed from
		// the inactive list by AddToActive's cure pass and dropped from toActivate by the inner
		// loop. If B precedes A, B is activated first and then cured out of the active list when A
		// is added.
		for(int i = 0; i < toActivate.Count; ++i)
		{
			m_inactiveStatuses.Remove(toActivate[i]);
			AddToActive(toActivate[i]);

			//remove all statuses that would be cured again
			for (int j = i + 1; j < toActivate.Count; ++j)
			{
				if (toActivate[i].status.Cures(toActivate[j].status.ID) )
				{
					toActivate.RemoveAt(j);
					// Stepping j back re-checks the element that shifted into the removed slot.
					--j;
				}
			}
		}

		UpdateStatusList();
	}



	/// <summary>
	/// Wraps the status in a new controller with no source, after curing everything it cures. The
	/// controller is inserted before the first entry of strictly lower priority, so it goes after
	/// existing equals. Example: priorities 5, 3, 3, 1 plus a new 3 puts it at index 3, just before
	/// the 1.
	/// </summary>
	private void Add(ActiveStatus status, bool passive = false)
	{
		CureStatuses(status);
		ActiveStatusController activeStatus = new ActiveStatusController(status);

		bool added = false;
		for(int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (status.priority > m_activeStatuses[i].status.priority)
			{
				m_activeStatuses.Insert(i, activeStatus);
				added = true;
				break;
			}
		}

		if (!added)
			m_activeStatuses.Add(activeStatus);
	}

	/// <summary>
	/// Inflicted statuses enter the inactive list without curing anything; curing happens only when
	/// UpdateStatuses activates them.
	/// </summary>
	private void AddToInActive(InflictStatusInfo statusInfo)
	{
		ActiveStatusController activeStatus = new ActiveStatusController(statusInfo);

		m_inactiveStatuses.Add(activeStatus);
	}

	/// <summary>
	/// Same ordered insertion as Add, but it reuses the existing controller, so its remaining
	/// actions, source and final-attack flag are kept.
	/// </summary>
	private void AddToActive(ActiveStatusController activeStatus)
	{
		CureStatuses(activeStatus.status);

		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (activeStatus.status.priority > m_activeStatuses[i].status.priority)
			{
				m_activeStatuses.Insert(i, activeStatus);
				return;
			}
		}

		m_activeStatuses.Add(activeStatus);
	}

	/// <summary>
	/// Removes by index only; callers walking the list must step their index back.
	/// </summary>
	private void Remove(int statusControllerIndex)
	{
		m_activeStatuses.RemoveAt(statusControllerIndex);
	}


	/// <summary>
	/// Changes the caller's result in place. Inflicted statuses are reordered by descending
	/// priority so higher ones land first. Each one that cannot be applied is recorded as an
	/// immunity and removed from the list, so afterwards the list holds only statuses that took
	/// effect.
	/// </summary>
	public void ApplyStatuses(AbilityResult result)
	{
		//sort to add statuses with higher priority first
		if (result.statusesInflicted.Count > 1)
		{
			result.statusesInflicted.Sort((x, y) => y.Status.priority.CompareTo(x.Status.priority));
		}

		for(int i = 0; i < result.statusesInflicted.Count; ++i)
		{
			if (!ApplyStatus(result.statusesInflicted[i]))
			{
				result.AddImmunity(result.statusesInflicted[i].Status);
				result.statusesInflicted.RemoveAt(i);
				// Stepping i back keeps the next status, which shifted into this slot, from being
				// skipped.
				--i;
			}
		}

		UpdateStatusList();
	}

	/// <summary>
	/// Returns false only when Status fails its boolean test, is negated or the character is
	/// immune; renewing counts as success. A stackable status always adds another inactive copy. A
	/// non-stackable one renews an existing copy, active first and then inactive, and only
	/// otherwise adds one. A renewal resets the existing controller's own starting count, so
	/// activations carried by the new info are not used.
	/// </summary>
	private bool ApplyStatus(InflictStatusInfo statusInfo)
	{
		if (statusInfo.Status && !Negated(statusInfo.Status) && !IsImmune(statusInfo.Status) )
		{
			if (statusInfo.Status.stackable)
			{
				AddToInActive(statusInfo);
			}
			else
			{
				if (ContainsActivate(statusInfo.Status) )
				{
					RenewActiveStatus(statusInfo.Status.ID);
				}
				else if (ContainsInActivate(statusInfo.Status) )
				{
					RenewInActiveStatus(statusInfo.Status.ID);
				}
				else
				{
					AddToInActive(statusInfo);
				}
			}
			
			return true;
		}

		return false;
	}

	/// <summary>
	/// Matches by ID through FoMGUID.IsID, so a status counts as present even if it came from a
	/// different inflict.
	/// </summary>
	private bool ContainsActivate(ActiveStatus status)
	{
		return m_activeStatuses.Exists(x => FoMGUID.IsID(x.status.ID, status.ID));
	}

	private bool ContainsInActivate(ActiveStatus status)
	{
		return m_inactiveStatuses.Exists(x => FoMGUID.IsID(x.status.ID, status.ID));
	}

	/// <summary>
	/// Death is cured first so its health change runs before both lists are cleared. Statuses
	/// supplied by passives are not stored here and are unaffected.
	/// </summary>
	public void CureAll()
	{
		CureDeath();

		m_activeStatuses.Clear();
		m_inactiveStatuses.Clear();
	}

	/// <summary>
	/// Checks only the active list, but CureStatus then removes death from both lists. ModifyStat
	/// is called on current health with 1.
	/// </summary>
	public void CureDeath()
	{
		if (HasDeath() )
		{
			CureStatus(BaseStatus.GetDeathID() );
			gameCharacter.ModifyStat(Stats.Main.Health, 1, Stats.Range.Current);
		}
	}

	public bool HasDeath()
	{
		for(int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (FoMGUID.IsID(m_activeStatuses[i].status.ID, BaseStatus.GetDeathID() ) )
			{
				return true;
			}
		}

		return false;
	}

	public void CureWeak()
	{
		if (HasWeak() )
		{
			CureStatus(BaseStatus.GetWeakID() );
		}
	}

	public bool HasWeak()
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (FoMGUID.IsID(m_activeStatuses[i].status.ID, BaseStatus.GetWeakID()))
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// Appends to the caller's list without clearing it, and reads only this character's own active
	/// statuses.
	/// </summary>
	public void GetStatMods(Stats.StatRef stat, List<IStatContainer> statmods)
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (m_activeStatuses[i].status.statModification.DoesModStat(stat) )
			{
				statmods.Add(m_activeStatuses[i].status.statModification.GetStatMod(stat));
			}
		}
	}

	/// <summary>
	/// Sums the boost over the merged list, so statuses supplied by passives contribute too.
	/// </summary>
	public int GetAbilityPowerBoost(int abilityID, GameCharacter.CharacterType targetRelationship, StatusBoostSystem.Type type)
	{
		int boost = 0;
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			boost += activeStatuses[i].GetAbilityPowerBoost(abilityID, targetRelationship, type);
		}
		return boost;
	}

	public int GetStatusPowerBoost(int statusID, GameCharacter.CharacterType targetRelationship, StatusBoostSystem.Type type)
	{
		int boost = 0;
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			boost += activeStatuses[i].GetStatusPowerBoost(statusID, targetRelationship, type);
		}
		return boost;
	}

	/// <summary>
	/// Threads value through each status in priority order, with each output feeding the next, so
	/// the result can depend on order when modifications do not commute.
	/// </summary>
	public int GetAttackTraitModification(int traitID, int value, StatModSystem.ModType mod)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			value = activeStatuses[i].GetAttackTraitModification(traitID, value, mod);
		}
		return value;
	}

	public List<IStatContainer> GetAttackTraitModifications(int traitID)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		List<IStatContainer> mods = new List<IStatContainer>();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			mods.AddRange(activeStatuses[i].status.m_attackModification.m_traitModifications.GetStatMods(traitID) );
		}

		return mods;
	}

	/// <summary>
	/// Only the first active status whose restriction bits include every bit of restriction decides
	/// the answer. With permanently set, that status counts only if its end conditions will not end
	/// it during battle; later matching statuses are not consulted.
	/// </summary>
	public bool IsRestricted(BaseStatus.Restrictions restriction, bool permanently = false)
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if ( (m_activeStatuses[i].status.restrictions & restriction) == restriction)
			{
				return !permanently || !m_activeStatuses[i].status.endConditionSystem.WillAutoEndDuringBattle();
			}
		}

		return false;
	}

	/// <summary>
	/// True only when every defined Restrictions value passes IsRestricted.
	/// </summary>
	public bool TotalRestriction(bool permanently = false)
	{
		BaseStatus.Restrictions[] values = (BaseStatus.Restrictions[])Enum.GetValues(typeof(BaseStatus.Restrictions));

		for(int i = 0; i < values.Length; ++i)
		{
			if (!IsRestricted(values[i], permanently) )
				return false;
		}

		return true;
	}

	public bool PermanentlyRestricted()
	{
		return TotalRestriction(true);
	}

	/// <summary>
	/// Returns the highest priority active status with a total restriction, or null.
	/// </summary>
	public ActiveStatusController GetRestrictingStatus()
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (m_activeStatuses[i].status.GetTotalRestriction())
				return m_activeStatuses[i];
		}

		return null;
	}

	/// <summary>
	/// Any treatAsDead status marks the character dead. One that forbids a final attack stops the
	/// scan and rules out a reprieve. Otherwise an unused After_Death final attack anywhere in the
	/// merged list keeps the character alive. Example: after GetAndUseFinalAttack marks that attack
	/// used, the same statuses make this return true.
	/// </summary>
	public bool IsDead()
	{
		bool statusTreatmentAsDead = false;
		bool allowFinalAttack = true;
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (m_activeStatuses[i].status.treatAsDead)
			{
				statusTreatmentAsDead = true;
				if (!m_activeStatuses[i].status.m_allowFinalAttack)
				{
					allowFinalAttack = false;
					break;
				}
			}
		}

		if (statusTreatmentAsDead)
		{
			if (allowFinalAttack && HasFinalAttack(FinalAttack.Timing.After_Death) )
			{
				statusTreatmentAsDead = false;
			}
		}

		return statusTreatmentAsDead;
	}

	/// <summary>
	/// Checks the active list only; inactive and passive-supplied statuses do not count.
	/// </summary>
	public bool Contains(int statusID)
	{
		for(int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if(FoMGUID.IsID(m_activeStatuses[i].status.ID, statusID) )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns false for an empty checkList.
	/// </summary>
	public bool ContainsAny(List<int> checkList)
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			for (int j = 0; j < checkList.Count; ++j)
			{
				if (FoMGUID.IsID(m_activeStatuses[i].status.ID, checkList[j]))
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Unlike ContainsAny, this searches the merged list including passive-supplied statuses. It
	/// returns true for an empty checkList.
	/// </summary>
	public bool ContainsAll(List<int> checkList)
	{
		List<ActiveStatusController> statuses = CreateAllStatusList();

		for (int i = 0; i < checkList.Count; ++i)
		{
			bool contains = false;
			for (int j = 0; j < statuses.Count; ++j)
			{
				if (FoMGUID.IsID(statuses[j].status.ID, checkList[i]))
				{
					contains = true;
					break;
				}
			}

			if (!contains)
				return false;
		}

		return true;
	}

	public bool ContainsTag(BaseStatus.StatusTag tag)
	{
		return GetStatusWithTag(tag) != null;
	}

	/// <summary>
	/// Returns the highest priority active status carrying the tag, or null.
	/// </summary>
	public ActiveStatusController GetStatusWithTag(BaseStatus.StatusTag tag)
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (m_activeStatuses[i].status.tag == tag)
			{
				return m_activeStatuses[i];
			}
		}

		return null;
	}

	private bool IsImmune(ActiveStatus status)
	{
		return gameCharacter.IsImmune(status);
	}

	/// <summary>
	/// Called before a status is added. A status is negated if its own end conditions forbid it on
	/// this character, or if any status in the merged list negates its ID.
	/// </summary>
	private bool Negated(ActiveStatus status)
	{ 
		if (!status.endConditionSystem.CanBeActive(gameCharacter) )
			return true;

		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.Negates(status.ID) )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Callers check ContainsActivate or ContainsInActivate first, so Find has a match.
	/// </summary>
	private void RenewActiveStatus(int status)
	{
		m_activeStatuses.Find(x => FoMGUID.IsID(x.status.ID, status)).Renew();
	}
	private void RenewInActiveStatus(int status)
	{
		m_inactiveStatuses.Find(x => FoMGUID.IsID(x.status.ID, status)).Renew();
	}

	/// <summary>
	/// Removes from both lists every entry the given status cures. Stepping i back keeps the
	/// shifted next entry from being skipped.
	/// </summary>
	private void CureStatuses(ActiveStatus status)
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (status.Cures(m_activeStatuses[i].status.ID))
			{
				m_activeStatuses.RemoveAt(i);
				--i;
			}
		}

		for (int i = 0; i < m_inactiveStatuses.Count; ++i)
		{
			if (status.Cures(m_inactiveStatuses[i].status.ID))
			{
				m_inactiveStatuses.RemoveAt(i);
				--i;
			}
		}
	}

	/// <summary>
	/// Every copy with a matching ID is removed from both lists, including stackable duplicates.
	/// </summary>
	public void CureStatuses(List<int> statusIDs)
	{
		for (int i = 0; i < statusIDs.Count; ++i)
		{
			m_activeStatuses.RemoveAll(x => FoMGUID.IsID(x.status.ID, statusIDs[i]));
			m_inactiveStatuses.RemoveAll(x => FoMGUID.IsID(x.status.ID, statusIDs[i]));
		}

		UpdateStatusList();
	}

	public void CureStatus(int statusID)
	{
		m_activeStatuses.RemoveAll( x => FoMGUID.IsID(x.status.ID, statusID));
		m_inactiveStatuses.RemoveAll(x => FoMGUID.IsID(x.status.ID, statusID));

		UpdateStatusList();
	}

	/// <summary>
	/// True if any copy is present in either list, whether active or waiting.
	/// </summary>
	public bool CanBeCured(int statusID)
	{
		return m_activeStatuses.Exists(x => FoMGUID.IsID(x.status.ID, statusID)) || m_inactiveStatuses.Exists(x => FoMGUID.IsID(x.status.ID, statusID));
	}

	/// <summary>
	/// Mirrors ApplyStatus without the null test. A non-stackable status already present yields
	/// false here, while ApplyStatus would renew it and report success.
	/// </summary>
	public bool CanBeApplied(ActiveStatus status)
	{
		if (!Negated(status) && !IsImmune(status))
		{
			if (ContainsActivate(status) || ContainsInActivate(status))
			{
				if (status.stackable)
					return true;
				else
					return false;
			}
			else
			{
				return true;
			}
		}

		return false;
	}

	private void UpdateStatusList()
	{
	}

	/// <summary>
	/// Reads the target's statuses, not this instance's lists. Only affinity modifiers from
	/// statuses whose source is sourceCharacter are collected, and affinity is passed as the base
	/// value to StatModSystem.GetModifiedStat. Returns 0 when the target or its game character is
	/// null.
	/// </summary>
	public int GetCharacterAffinity(BattleCharacter sourceCharacter, BattleCharacter targetCharacter, Stats.CharacterAffinity.Types type, int affinity = 0)
	{
		List<IStatContainer> statmods = new List<IStatContainer>();

		if (targetCharacter != null && targetCharacter.gameCharacter != null)
		{
			for (int i = 0; i < targetCharacter.gameCharacter.statuses.m_activeStatuses.Count; ++i)
			{
				ActiveStatusController status = targetCharacter.gameCharacter.statuses.m_activeStatuses[i];

				if (status.IsSource(sourceCharacter) && status.status.statModification.DoesModStat(Stats.GetStatRef<Stats.CharacterAffinity.Types>(type)) )
				{
					statmods.Add(status.status.statModification.GetStatMod(Stats.GetStatRef<Stats.CharacterAffinity.Types>(type)) );
				}
			}

			return StatModSystem.GetModifiedStat(statmods, targetCharacter.gameCharacter, affinity);
		}

		return 0;
	}


	/// <summary>
	/// Per-instance state for one status: the actions left before it ends, the character that
	/// inflicted it, whether its final attack has been used, and whether it is still ticking.
	/// </summary>
	public class ActiveStatusController
	{
		public ActiveStatus status;

		public int actionsLeft;
		private int startActions;

		private GameCharacter m_source;

		private bool m_finalAttackUsed;

		/// <summary>
		/// Starts from the count reported by GetNeededActivations. Renew then copies it into
		/// actionsLeft, and ReInit marks the controller active.
		/// </summary>
		public ActiveStatusController(ActiveStatus status, GameCharacter source = null)
		{
			this.status = status;
			m_source = source;

			this.startActions = status.endConditionSystem.GetNeededActivations();

			Renew();
			ReInit();
		}

		/// <summary>
		/// An advanced inflict supplies its own activation count; otherwise the status's configured
		/// count is used.
		/// </summary>
		public ActiveStatusController(InflictStatusInfo statusInfo)
		{
			this.status = statusInfo.Status;
			if (statusInfo.m_info.advanced)
			{
				startActions = statusInfo.m_info.activations;
			}
			else
			{
				startActions = status.endConditionSystem.m_numberOfActivations;
			}
			m_source = statusInfo.m_source;

			Renew();
			ReInit();
		}

		public bool isActive
		{
			get;
			private set;
		}

		/// <summary>
		/// Resets only the counter; isActive and the final-attack flag keep their values.
		/// </summary>
		public void Renew()
		{
			actionsLeft = startActions;
		}

		public void ReInit()
		{
			isActive = true;
		}

		/// <summary>
		/// Returns true when the caller should remove this status. A Count bit spends one action:
		/// starting from 3, three counted events leave 2, 1 and then 0, and the third removes it. A
		/// start of 0 ends at the first counted event (-1). An End bit ends it at once.
		/// End-of-status activations are queued only when removal and the Activate bit coincide.
		/// When isActive is already false, nothing is evaluated and false is returned.
		/// </summary>
		public bool TickEndCondition(BattleCharacter character, BattleEvent battleEvent)
		{
			bool removeStatus = false;

			if (isActive)
			{
				ActiveStatus.EndConditionSystem.EndType endedType = status.endConditionSystem.DoEndCondition(character, battleEvent, m_source);

				if (BitmaskHelper.IsSet(endedType, ActiveStatus.EndConditionSystem.EndType.Count) )
				{
					actionsLeft--;
					if (actionsLeft <= 0)
					{
						isActive = false;
						removeStatus = true;
					}
				}
				if (BitmaskHelper.IsSet(endedType, ActiveStatus.EndConditionSystem.EndType.End) )
				{
					isActive = false;
					removeStatus = true;
				}

				// Removal without clearing isActive: the status no longer fits the character,
				// though its count has not run out.
				if (!status.endConditionSystem.CanBeActive(character.gameCharacter) )
				{
					removeStatus = true;
				}

				if (removeStatus && BitmaskHelper.IsSet(endedType, ActiveStatus.EndConditionSystem.EndType.Activate) )
				{
					for (int i = 0; i < status.m_endofStatusActivations.Count; ++i)
					{
						BattleManager.Instance.turnManager.AddAction(new BattleActionDot(character, GetSource(), status.m_endofStatusActivations[i], status) );
					}
				}
			}

			return removeStatus;
		}

		public int GetAbilityPowerBoost(int abilityID, GameCharacter.CharacterType targetRelationship, StatusBoostSystem.Type type)
		{
			return status.m_boost.GetAbilityPowerBoost(abilityID, targetRelationship, type);
		}

		public int GetStatusPowerBoost(int statusID, GameCharacter.CharacterType targetRelationship, StatusBoostSystem.Type type)
		{
			return status.m_boost.GetStatusPowerBoost(statusID, targetRelationship, type);
		}

		public int GetAttackTraitModification(int traitID, int value, StatModSystem.ModType mod)
		{
			return status.m_attackModification.m_traitModifications.ModifyByTrait(traitID, value, mod);
		}

		public void BattleEventUpdate(BattleCharacter character, BattleEvent battleEvent)
		{
			if (isActive)
			{
				status.BattleEventUpdate(character, GetSource(), battleEvent);
			}	
		}

		public bool IsRequirementMet(GameCharacter gameCharacter)
		{
			return status.IsRequirementMet(gameCharacter);
		}

		public bool HasRequirements()
		{
			return status.HasRequirements();
		}


		/// <summary>
		/// A final attack is available once per controller; GetAndUseFinalAttack marks it used.
		/// </summary>
		public bool HasFinalAttack(FinalAttack.Timing timing)
		{
			return status.HasFinalAttack(timing) && !m_finalAttackUsed;
		}

		public BaseAbility GetAndUseFinalAttack()
		{
			m_finalAttackUsed = true;
			return status.GetFinalAttack();
		}

		/// <summary>
		/// False for controllers with no source, such as those created by Add from saves.
		/// </summary>
		public bool IsSource(BattleCharacter character)
		{
			if (m_source != null && character.gameCharacter == m_source)
				return true;
			else
				return false;
		}

		public BattleCharacter GetSource()
		{
			if (m_source != null)
				return m_source.battleCharacter;
			else
				return null;
		}

		/// <summary>
		/// Counts are shown only when the status ends by activations and started with more than
		/// one.
		/// </summary>
		public bool ShouldShowActionsRemaining()
		{
			return status.endConditionSystem.UsesActivations() && startActions > 1;
		}

		public int GetActionsRemaining()
		{
			return actionsLeft;
		}

		/// <summary>
		/// Requires a source because GetTargetOverride builds the override around it.
		/// </summary>
		public bool DoesOverrideTarget(AbilityAction action)
		{
			return m_source != null && status.m_targetOverride.DoesOverride(action);
		}

		public bool DoesOverrideTarget(AbilityResult result)
		{
			return m_source != null && status.m_targetOverride.DoesOverride(result);
		}

		public TargetOverride GetTargetOverride()
		{
			return new TargetOverride(m_source, status.m_targetOverride.m_formulaTarget);
		}
	}

	/// <summary>
	/// Merges the visuals of several statuses, one field at a time. Each field is taken only while
	/// it is still None or empty.
	/// </summary>
	public class ActiveVisualEffect
	{
		public AnimationManager.AnimationIdleType idleAnimation = AnimationManager.AnimationIdleType.None;
		public AnimationManager.AnimationSpeed animationSpeed;
		public int materialEffectID;
		public int particleEffectID;
		public BaseStatus.EffectPosition m_effectPosition;
		public CharacterSocketInfo.Socket particleEffectSocket;
		public Vector3 m_effectOffset;

		public ActiveVisualEffect()
		{
		}

		/// <summary>
		/// Applied in descending priority order, the highest priority status that supplies each
		/// field wins. The particle id, socket, position and offset are taken together from the
		/// same status so they stay consistent.
		/// </summary>
		public void Apply(ActiveStatus status)
		{
			if (animationSpeed == AnimationManager.AnimationSpeed.None && status.animationSpeed != AnimationManager.AnimationSpeed.None)
				animationSpeed = status.animationSpeed;

			if (idleAnimation == AnimationManager.AnimationIdleType.None && status.animationIdleType != AnimationManager.AnimationIdleType.None)
				idleAnimation = status.animationIdleType;

			if (FoMGUID.IsEmpty(materialEffectID) && !FoMGUID.IsEmpty(status.materialEffectID) )
				materialEffectID = status.materialEffectID;

			if (FoMGUID.IsEmpty(particleEffectID) && !FoMGUID.IsEmpty(status.effect) )
			{
				particleEffectID = status.effect;
				particleEffectSocket = status.socket;
				m_effectPosition = status.m_effectPosition;
				m_effectOffset = status.m_effectOffset;
			}
		}
	}

	/// <summary>
	/// Builds a fresh result on each call; the visualEffect field is not read or set here.
	/// </summary>
	public ActiveVisualEffect GetVisualEffect()
	{
		ActiveVisualEffect visualEffect = new ActiveVisualEffect();
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();
		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			visualEffect.Apply(activeStatuses[i].status);
		}

		return visualEffect;
	}

	/// <summary>
	/// Two passes: every active status reacts to the event before any end condition is ticked, so a
	/// status removed by this event still sees it. Inactive statuses are neither updated nor
	/// ticked.
	/// </summary>
	public void BattleEventUpdate(BattleCharacter character, BattleEvent battleEvent)
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			m_activeStatuses[i].BattleEventUpdate(character, battleEvent);
		}

		bool update = false;
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (m_activeStatuses[i].TickEndCondition(character, battleEvent))
			{
				update = true;
				Remove(i);
				// Stepping i back after Remove keeps the shifted next status from being skipped.
				--i;
			}
		}

		if (update)
		{
			UpdateStatusList();
		}
	}

	/// <summary>
	/// The highest priority active status that has a source and overrides the action decides the
	/// target; otherwise a default TargetOverride is returned.
	/// </summary>
	public TargetOverride GetTargetOverride(AbilityAction action)
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (m_activeStatuses[i].DoesOverrideTarget(action) )
			{
				return m_activeStatuses[i].GetTargetOverride();
			}
		}

		return new TargetOverride();
	}

	public TargetOverride GetTargetOverride(AbilityResult result)
	{
		for (int i = 0; i < m_activeStatuses.Count; ++i)
		{
			if (m_activeStatuses[i].DoesOverrideTarget(result))
			{
				return m_activeStatuses[i].GetTargetOverride();
			}
		}

		return new TargetOverride();
	}

	/// <summary>
	/// True as soon as any status in the merged list reflects the action at this order.
	/// </summary>
	public bool IsReflected(AbilityAction action, StatusReflection.ReflectOrder reflectOrder)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();
		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.m_statusReflection.IsReflected(action, reflectOrder) )
			{
				return true;
			}
		}

		return false;
	}

	public bool HasFinalAttack(FinalAttack.Timing timing)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();
		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].HasFinalAttack(timing) )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the first controller in priority order with an unused final attack for the timing,
	/// or null.
	/// </summary>
	public ActiveStatusController GetFinalAttack(FinalAttack.Timing timing)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();
		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].HasFinalAttack(timing) )
			{
				return activeStatuses[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Reads the list through gameCharacter.statuses. A speed modifier applies if the status will
	/// not end during battle, or if it will still be running after the given turns, meaning
	/// actionsLeft exceeds turns. Example: actionsLeft 3 with turns 2 gives -1 and applies; with
	/// turns 3 it gives 0 and does not.
	/// </summary>
	public int GetModifiedSpeedForTurn(int speed, int turns)
	{
		for (int i = 0; i < gameCharacter.statuses.m_activeStatuses.Count; ++i)
		{
			ActiveStatusController status = gameCharacter.statuses.m_activeStatuses[i];

			if (status != null && status.status.ModifiesStat(Stats.Ability.Speed) )
			{
				if (!status.status.endConditionSystem.WillAutoEndDuringBattle() || ( (turns - status.actionsLeft) < 0) )
				{
					speed = status.status.GetModifiedStat(Stats.Ability.Speed, speed);
				}
			}
		}

		return speed;
	}

	public bool DoesOverrideHitAnimation()
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.m_overrideGetHitAnimation )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The highest priority overriding status picks the animation; Hit_Random is returned when none
	/// overrides.
	/// </summary>
	public AnimationManager.GetHitAnimation GetHitAnimationOverride()
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.m_overrideGetHitAnimation)
			{
				return activeStatuses[i].status.m_getHitAnimationOverride;
			}
		}

		return AnimationManager.GetHitAnimation.Hit_Random;
	}

	/// <summary>
	/// The first status in priority order whose override yields a cost wins. With no match,
	/// costValue is 0 and the result is false.
	/// </summary>
	public bool GetActionCost(BattleAction.ActionCost actionCost, out float costValue)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.m_actionCostOverride.GetActionCost(actionCost, out costValue) )
			{
				return true;
			}
		}

		costValue = 0;
		return false;
	}

	public bool GetActionAbilityCost(BattleAction.ActionCost actionCost, out float costValue)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.m_actionCostOverride.GetActionAbilityCost(actionCost, out costValue) )
			{
				return true;
			}
		}

		costValue = 0;
		return false;
	}

	public bool GetActionUtilityCost(BattleAction.ActionCost actionCost, out float costValue)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.m_actionCostOverride.GetActionUtilityCost(actionCost, out costValue) )
			{
				return true;
			}
		}

		costValue = 0;
		return false;
	}

	/// <summary>
	/// With no override, actionCost is Non and the result is false, so callers keep their normal
	/// cost.
	/// </summary>
	public bool GetUtilityCost(AbilityManager.UtilityAction utilityAction, out BattleAction.ActionCost actionCost)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.m_actionCostOverride.GetCost(utilityAction, out actionCost) )
			{
				return true;
			}
		}

		actionCost = BattleAction.ActionCost.Non;
		return false;
	}

	public bool GetAbilityCost(int abilityID, out BattleAction.ActionCost actionCost)
	{
		List<ActiveStatusController> activeStatuses = CreateAllStatusList();

		for (int i = 0; i < activeStatuses.Count; ++i)
		{
			if (activeStatuses[i].status.m_actionCostOverride.GetCost(abilityID, out actionCost) )
			{
				return true;
			}
		}

		actionCost = BattleAction.ActionCost.Non;
		return false;
	}

}
