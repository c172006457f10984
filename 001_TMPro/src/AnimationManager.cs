/*
 * Builds lookup tables that turn animation enums into Animator hashes, and maps gameplay action
 * and hit descriptions onto battle animation names. The static constructor runs
 * InitAnimationSystem before any member is used. It hashes each enum name with
 * Animator.StringToHash under a fixed prefix for each table: none for battle clips, then
 * "Gesture/", "Idle/", "Idle_", "From_" and "To_". Each result is stored as an AnimatorHash
 * holding a trigger hash, a state hash and the enum name. Callers read these tables through
 * GetAnimation and the other getters, or first convert an ActionAnimation or hit description to a
 * BattleAnimation and then look that up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnimationManager
{
	/// <summary>
	/// Each name here is both the Animator trigger name and the state name for its clip. Hit_Random
	/// adds an offset to the first hit reaction of each sign, so HitReaction_1..3 must stay
	/// adjacent: values 5 to 7 are negative and 9 to 11 are positive.
	/// </summary>
	public enum BattleAnimation
	{
		Action_1,
		Action_2,
		Action_3,
		Action_Support,
		Action_Special,

		HitReaction_1_Negative,
		HitReaction_2_Negative,
		HitReaction_3_Negative,
		HitReaction_Critical_Negative,

		HitReaction_1_Positive,
		HitReaction_2_Positive,
		HitReaction_3_Positive,
		HitReaction_Critical_Positive,

		HitReaction_Fall,
		HitReaction_StandUp,

		Victory,
		Dodge,
		Idle,

		Transition_To,
		Transition_From,
		Flee,
		Spawn,
		Action_4,
		Action_5,
		Action_6,
	}

	// ORDER IS IMPORTANT!
	public enum ActionAnimation
	{
		Action_1,
		Action_2,
		Action_3,
		Action_Support,
		Action_Special,
		/// <summary>
		/// None sits between the base actions and Action_4, so the numeric values split from
		/// BattleAnimation from Action_4 onward (6 here, 22 there). For that reason
		/// ActionAnimationToBattleAnimation maps by name instead of casting.
		/// </summary>
		None,
		Action_4,
		Action_5,
		Action_6,
	}

	public enum GetHitAnimation
	{
		None,
		Hit_1,
		Hit_2,
		Hit_3,
		Hit_Random,
		Critical_Hit,
		Death_Fall
	}

	public enum GetHitType
	{
		Positive,
		Negative,
		None
	}

	/// <summary>
	/// Values are partly explicit: None is -1, Weak 0, Normal 1, Dead 3 and Victory 4, with 2
	/// unassigned. None gets no entry in the idle table.
	/// </summary>
	public enum AnimationIdleType
	{
		None = -1,
		Weak,
		Normal,
		Dead = 3,
		Victory,
	}

	public enum AnimationSpeed
	{
		None,
		Normal,
		SpeedUp,
		SlowDown,
		Freeze
	}

	/// <summary>
	/// Pairs the hash of an Animator trigger parameter with the hash of a state, plus the enum name
	/// as id. Both idle tables store 0 as the state hash.
	/// </summary>
	public struct AnimatorHash
	{
		public int triggerHash;
		public int stateHash;
		public string id;

		public AnimatorHash(int triggerHash, int stateHash, string id)
		{
			this.triggerHash = triggerHash;
			this.stateHash = stateHash;
			this.id = id;
		}
	}

	/// <summary>
	/// Filled once by InitAnimationSystem and indexed directly by the getters below, so any key
	/// skipped during setup throws KeyNotFoundException on lookup.
	/// </summary>
	private static Dictionary<BattleAnimation, AnimatorHash> battleAnimationDictionary;
	public static Dictionary<AnimationIdleType, AnimatorHash> idleAnimationDictionary;
	private static Dictionary<BaseWeapon.WeaponType, AnimatorHash> weaponTransitionFromDictionary;
	private static Dictionary<BaseWeapon.WeaponType, AnimatorHash> weaponTransitionToDictionary;
	private static Dictionary<CutsceneActor.Gestures, AnimatorHash> m_actorGesturesDictionary;
	public static Dictionary<CutsceneActor.Idles, AnimatorHash> m_actorIdlesDictionary;

	private static int m_actorMode;
	private static int moveSpeedHash;
	private static int m_tailWagHash;
	private static int m_idleTrigger;
	private static AnimatorHash transitionFromHash;
	private static AnimatorHash transitionToHash;
	private static int m_endBehaviourTriggerHash;

	private static BaseWeapon.WeaponType[] weaponTypeValues;
	private static BattleAnimation[] battleAnimationValues;
	private static AnimationIdleType[] idleAnimationValues;
	private static CutsceneActor.Gestures[] m_actorGesturesValues;
	private static CutsceneActor.Idles[] m_actorIdlesValues;

	/// <summary>
	/// Runs once, before the first static member access, so every table exists before any getter is
	/// called. An exception thrown here surfaces as TypeInitializationException on every later use
	/// of the class.
	/// </summary>
	static AnimationManager()
	{
		InitAnimationSystem();
	}

	private static void InitAnimationSystem()
	{
		battleAnimationDictionary = new Dictionary<BattleAnimation, AnimatorHash>();

		battleAnimationValues = (BattleAnimation[])Enum.GetValues(typeof(BattleAnimation));

		// Add throws on a repeated key, because GetValues lists each name of an aliased value.
		// Trigger and state hash match because both come from the bare name: Action_1 gives
		// StringToHash("Action_1") for both.
		for (int i = 0; i < battleAnimationValues.Length; ++i)
		{
			int triggerHash = GetTriggerHash(battleAnimationValues[i]);
			int stateHash = GetStateHash(battleAnimationValues[i]);
			AnimatorHash hash = new AnimatorHash(triggerHash, stateHash, battleAnimationValues[i].ToString());

			battleAnimationDictionary.Add(battleAnimationValues[i], hash);
		}

		// ACTOR ANIMS
		m_actorGesturesDictionary = new Dictionary<CutsceneActor.Gestures, AnimatorHash>();
		m_actorGesturesValues = (CutsceneActor.Gestures[])Enum.GetValues(typeof(CutsceneActor.Gestures));
		for (int i = 0; i < m_actorGesturesValues.Length; ++i)
		{
			// None has no entry, and GetAnimation(CutsceneActor.Gestures.Non) throws
			// KeyNotFoundException.
			if (m_actorGesturesValues[i] == CutsceneActor.Gestures.Non)
				continue;

			int triggerHash = GetGestureTriggerhash(m_actorGesturesValues[i]);
			int stateHash = GetGestureStateHash(m_actorGesturesValues[i]);
			AnimatorHash hash = new AnimatorHash(triggerHash, stateHash, m_actorGesturesValues[i].ToString());

			m_actorGesturesDictionary.Add(m_actorGesturesValues[i], hash);
		}

		m_actorIdlesDictionary = new Dictionary<CutsceneActor.Idles, AnimatorHash>();
		m_actorIdlesValues = (CutsceneActor.Idles[])Enum.GetValues(typeof(CutsceneActor.Idles));
		for (int i = 0; i < m_actorIdlesValues.Length; ++i)
		{
			if (m_actorIdlesValues[i] == CutsceneActor.Idles.Non)
				continue;

			// Actor idles use a slash prefix, so Idles.X becomes "Idle/X", and they carry no state
			// hash.
			int triggerHash = Animator.StringToHash("Idle/"+ m_actorIdlesValues[i].ToString());
			int stateHash = 0;
			AnimatorHash hash = new AnimatorHash(triggerHash, stateHash, m_actorIdlesValues[i].ToString());

			m_actorIdlesDictionary.Add(m_actorIdlesValues[i], hash);
		}

		// IDLES
		idleAnimationDictionary = new Dictionary<AnimationManager.AnimationIdleType, AnimatorHash>();
		idleAnimationValues = (AnimationIdleType[])Enum.GetValues(typeof(AnimationIdleType));

		for (int i = 0; i < idleAnimationValues.Length; ++i)
		{
			if (idleAnimationValues[i] == AnimationIdleType.None)
				continue;

			// Battle idles use an underscore instead, so Weak becomes "Idle_Weak" and Victory
			// becomes "Idle_Victory".
			int triggerHash = Animator.StringToHash("Idle_" + idleAnimationValues[i].ToString());
			int stateHash = 0;
			AnimatorHash hash = new AnimatorHash(triggerHash, stateHash, idleAnimationValues[i].ToString());

			idleAnimationDictionary.Add(idleAnimationValues[i], hash);
		}

		// WEAPONS
		weaponTransitionFromDictionary = new Dictionary<BaseWeapon.WeaponType, AnimatorHash>();
		weaponTransitionToDictionary = new Dictionary<BaseWeapon.WeaponType, AnimatorHash>();

		weaponTypeValues = (BaseWeapon.WeaponType[])Enum.GetValues(typeof(BaseWeapon.WeaponType));
		for (int i = 0; i < weaponTypeValues.Length; ++i)
		{
			// Assigning through the indexer overwrites instead of throwing, so an aliased
			// WeaponType keeps the last entry written. Trigger and state share one hash: a type
			// named X gives StringToHash("From_X") for both.
			weaponTransitionFromDictionary[weaponTypeValues[i]] = new AnimatorHash(
				Animator.StringToHash("From_" + weaponTypeValues[i]),
				Animator.StringToHash("From_" + weaponTypeValues[i]),
				weaponTypeValues[i].ToString());

			weaponTransitionToDictionary[weaponTypeValues[i]]=new AnimatorHash(
				Animator.StringToHash("To_" + weaponTypeValues[i]),
				Animator.StringToHash("To_" + weaponTypeValues[i]),
				weaponTypeValues[i].ToString());
		}

		moveSpeedHash = Animator.StringToHash("MoveSpeed");
		m_tailWagHash = Animator.StringToHash("TailWag");
		m_idleTrigger = Animator.StringToHash("Idle");
		// Both transitions fire the same "Transition" trigger and differ only in their target
		// state hash. Their ids drop the underscore found in the BattleAnimation names
		// Transition_To and Transition_From.
		transitionToHash = new AnimatorHash(Animator.StringToHash("Transition"), Animator.StringToHash("Transition_To"), "TransitionTo");
		transitionFromHash = new AnimatorHash(Animator.StringToHash("Transition"), Animator.StringToHash("Transition_From"), "TransitionFrom");

		m_actorMode = Animator.StringToHash("Actor_Mode");

		m_endBehaviourTriggerHash = Animator.StringToHash("Behaviours/End");
	}

	/// <summary>
	/// Formatting with "{0}" yields the same text as ToString, so this method and GetTriggerHash
	/// return equal values for any input.
	/// </summary>
	private static int GetStateHash(BattleAnimation battleAnimation)
	{
		return Animator.StringToHash(string.Format("{0}", battleAnimation.ToString()));
	}

	private static int GetTriggerHash(BattleAnimation battleAnimation)
	{
		return Animator.StringToHash(string.Format("{0}", battleAnimation.ToString()));
	}

	private static int GetGestureTriggerhash(CutsceneActor.Gestures action)
	{
		return Animator.StringToHash(string.Format("Gesture/{0}", action.ToString()));
	}

	private static int GetGestureStateHash(CutsceneActor.Gestures action)
	{
		// KO and Victory point at "To_" states instead of the gesture name. KO maps to "To_Ko"
		// with a lowercase o, so the state name must match that spelling exactly.
		if (action == CutsceneActor.Gestures.KO)
		{
			return Animator.StringToHash(string.Format("To_{0}", "Ko"));
		}
		else if (action == CutsceneActor.Gestures.Victory)
		{
			return Animator.StringToHash(string.Format("To_{0}", "Victory"));
		}

		return Animator.StringToHash(string.Format("{0}", action.ToString()));
	}

	private static int GetActorIdleBoolHash(CutsceneActor.Idles action)
	{
		return Animator.StringToHash(string.Format("Idle/{0}", action.ToString()));
	}

	/// <summary>
	/// Throws KeyNotFoundException for a value outside the declared BattleAnimation names, such as
	/// an out-of-range cast.
	/// </summary>
	public static AnimatorHash GetAnimation(BattleAnimation clip)
	{
		return battleAnimationDictionary[clip];
	}

	public static AnimatorHash GetAnimation(CutsceneActor.Gestures gesture)
	{
		return m_actorGesturesDictionary[gesture];
	}

	/// <summary>
	/// Idles.Non has no entry and throws, the same way the gesture overload does.
	/// </summary>
	public static AnimatorHash GetAnimation(CutsceneActor.Idles idle)
	{
		return m_actorIdlesDictionary[idle];
	}

	public static int GetTrigger(BattleAnimation animation)
	{
		return GetAnimation(animation).triggerHash;
	}

	public static int GetState(BattleAnimation animation)
	{
		return GetAnimation(animation).stateHash;
	}

	public static int GetMoveSpeed()
	{
		return moveSpeedHash;
	}

	public static int GetTailWag()
	{
		return m_tailWagHash;
	}

	public static int GetIdleTrigger()
	{
		return m_idleTrigger;
	}

	public static AnimatorHash GetTransitionFrom()
	{
		return transitionFromHash;
	}

	public static AnimatorHash GetTransitionTo()
	{
		return transitionToHash;
	}

	public static int GetActorMode()
	{
		return m_actorMode;
	}

	public static int GetEndBehaviourTrigger()
	{
		return m_endBehaviourTriggerHash;
	}

	/// <summary>
	/// Every declared WeaponType has an entry in both weapon tables, so only undeclared values
	/// throw.
	/// </summary>
	public static AnimatorHash GetWeaponTransitionFrom(BaseWeapon.WeaponType weaponType)
	{
		return weaponTransitionFromDictionary[weaponType];
	}

	public static AnimatorHash GetWeaponTransitionTo(BaseWeapon.WeaponType weaponType)
	{
		return weaponTransitionToDictionary[weaponType];
	}

	/// <summary>
	/// Any value without a case, ActionAnimation.None included, falls through to Action_1.
	/// </summary>
	public static BattleAnimation ActionAnimationToBattleAnimation(ActionAnimation action)
	{
		switch (action)
		{
			case ActionAnimation.Action_1:
				return BattleAnimation.Action_1;
			case ActionAnimation.Action_2:
				return BattleAnimation.Action_2;
			case ActionAnimation.Action_3:
				return BattleAnimation.Action_3;
			case ActionAnimation.Action_Special:
				return BattleAnimation.Action_Special;
			case ActionAnimation.Action_Support:
				return BattleAnimation.Action_Support;
			case ActionAnimation.Action_4:
				return BattleAnimation.Action_4;
			case ActionAnimation.Action_5:
				return BattleAnimation.Action_5;
			case ActionAnimation.Action_6:
				return BattleAnimation.Action_6;
		}

		return BattleAnimation.Action_1;
	}

	/// <summary>
	/// GetHitType.None ignores hitAnimation and yields Dodge. Within each sign,
	/// GetHitAnimation.None and any value without a case fall back to HitReaction_1.
	/// </summary>
	public static BattleAnimation HitAnimationToBattleAnimation(GetHitAnimation hitAnimation, GetHitType hitType)
	{
		if (hitType == GetHitType.Positive)
		{
			switch (hitAnimation)
			{
				case GetHitAnimation.Hit_1:
					return BattleAnimation.HitReaction_1_Positive;
				case GetHitAnimation.Hit_2:
					return BattleAnimation.HitReaction_2_Positive;
				case GetHitAnimation.Hit_3:
					return BattleAnimation.HitReaction_3_Positive;
				case GetHitAnimation.Hit_Random:
					// The integer Random.Range excludes its upper bound, so the offset is 0, 1 or
					// 2. Starting from 9, that selects HitReaction_1_Positive through
					// HitReaction_3_Positive.
					return (BattleAnimation)((int)BattleAnimation.HitReaction_1_Positive + UnityEngine.Random.Range(0, 3));
				case GetHitAnimation.Critical_Hit:
					return BattleAnimation.HitReaction_Critical_Positive;
				case GetHitAnimation.Death_Fall:
					// A positive Death_Fall yields StandUp, while the negative branch yields Fall.
					return BattleAnimation.HitReaction_StandUp;
			}

			return BattleAnimation.HitReaction_1_Positive;
		}
		else if (hitType == GetHitType.Negative)
		{
			switch (hitAnimation)
			{
				case GetHitAnimation.Hit_1:
					return BattleAnimation.HitReaction_1_Negative;
				case GetHitAnimation.Hit_2:
					return BattleAnimation.HitReaction_2_Negative;
				case GetHitAnimation.Hit_3:
					return BattleAnimation.HitReaction_3_Negative;
				case GetHitAnimation.Hit_Random:
					// Uses the same offset scheme starting from value 5, giving
					// HitReaction_1_Negative through HitReaction_3_Negative.
					return (BattleAnimation)((int)BattleAnimation.HitReaction_1_Negative + UnityEngine.Random.Range(0, 3));
				case GetHitAnimation.Critical_Hit:
					return BattleAnimation.HitReaction_Critical_Negative;
				case GetHitAnimation.Death_Fall:
					return BattleAnimation.HitReaction_Fall;
			}

			return BattleAnimation.HitReaction_1_Negative;
		}

		return BattleAnimation.Dodge;
	}
}
