/*
 * Asset holding an ordered list of states, each with progress, journal, achievement and reference
 * data. Lookups by ID match through FoMGUID.IsID rather than plain equality. Index lookups are
 * bounds-checked and give null outside the list. GetProgressAtState walks back from a state's
 * position to the nearest state with positive progress. StateReference entries record which assets
 * or scene objects set or read a state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StateChain : BaseAsset
{
	public enum StateChainType
	{
		Normal,
		Journal_Main,
		Journal_Side,
	}

	public float m_gameProgress = 0.0f;
	public StateChainType m_stateChainType;
	public StateList stateList = new StateList();

	public int GetStateIndex( int id )
	{
		return stateList.GetStateIndex( id );
	}

	public StateList.State GetState( int id )
	{
		return stateList.GetState( id );
	}

	public StateList.State GetStateFromIndex( int index )
	{
		return stateList.GetStateFromIndex( index );
	}

	/// <summary>
	/// Scans from the state's index toward 0 and returns the first positive m_stateChainProgress.
	/// For example, progress values [0, 0.2, 0, 0] with the ID at index 3 give 0.2. An unknown ID
	/// yields index -1, so the loop never runs and the result is 0, as it also is when no earlier
	/// state has positive progress.
	/// </summary>
	public float GetProgressAtState( int stateID )
	{
		int stateIndex = GetStateIndex( stateID );
		for( int i = stateIndex; i >= 0; --i )
		{
			StateList.State state = GetStateFromIndex( i );
			if( state != null && state.m_stateChainProgress > 0 )
			{
				return state.m_stateChainProgress;
			}
		}
		return 0;
	}

	/// <summary>
	/// Stops at the first state with a progress or story achievement; an empty list gives false.
	/// </summary>
	public bool HasAchievemnts()
	{
		for( int i = 0; i < stateList.states.Count; ++i )
		{
			if( stateList.states[i].HasAchievements() )
			{
				return true;
			}
		}
		return false;
	}

}

[Serializable]
public class StateList 
{
	public List<State> states = new List<State>();
	
	#region State
	[Serializable]
	public class State : IDIndieObject
	{
		public string description;

		/// <summary>
		/// A value above zero acts as a checkpoint. GetProgressAtState reports it for this state
		/// and for later ones until the next positive value.
		/// </summary>
		public float m_stateChainProgress = 0;

		public bool m_isJournalState = false;
		public int m_localizationID;
		public Sprite m_journalImage = null;
		public bool m_completesJournalChain;

		public AchievementsManager.StoryAchievement   m_unlockStoryAchievement	= AchievementsManager.StoryAchievement.NONE;
		public AchievementsManager.ProgressAchievement m_achievementProgress     = AchievementsManager.ProgressAchievement.None;
		public float m_achievementProgressValue = 0.0f;

		public bool m_permanentlyPersistent = false;
		public List<StateReference> m_references = new List<StateReference>();
		public bool m_showIndirectStates = true;

		public State(string name, int id) : base(name, id)
		{
		}

		public LocalizationInfo LocalizedName{ get{ return new LocalizationInfo( LocalizationManager.UtilityType.Journal, m_localizationID, UtilityLocalizationData.BaseLocalization.Info.Name );} }
		public LocalizationInfo LocalizedDescription{ get{ return new LocalizationInfo( LocalizationManager.UtilityType.Journal, m_localizationID, UtilityLocalizationData.BaseLocalization.Info.Text );} }

		public void ClearReferences()
		{
			m_references.Clear();
		}

		/// <summary>
		/// An asset takes priority. sourceLevel and sourceObject are read only when asset is null,
		/// and then both must be non-null, since their ID and name are used.
		/// </summary>
		public void AddReference( LevelInfo sourceLevel, GameObject sourceObject, BaseAsset asset, StateReference.Action action )
		{
			if( asset != null )
			{
				m_references.Add( new StateReference( asset, action ));
			}
			else
			{
				m_references.Add( new StateReference( sourceLevel.ID, sourceObject, action ));
			}
		}

		/// <summary>
		/// True when either achievement field differs from its none value.
		/// </summary>
		public bool HasAchievements()
		{
			if( m_achievementProgress != AchievementsManager.ProgressAchievement.None )
			{
				return true;
			}
			if( m_unlockStoryAchievement != AchievementsManager.StoryAchievement.NONE )
			{
				return true;
			}
			return false;
		}

		[Serializable]
		public class StateReference
		{
			public enum Action
			{
				Set,
				Get,
				Get_Indirect
			}
			public enum Type
			{
				Asset,
				Object
			}

			public Action m_action;
			public Type m_type;
			public int m_levelID;
			public string m_name;
			public BaseAsset m_asset;

			/// <summary>
			/// Stores the object's name and level ID, not the GameObject itself.
			/// </summary>
			public StateReference( int levelID, GameObject sourceObject, Action action )
			{
				m_type = Type.Object;
				m_levelID = levelID;
				m_name = sourceObject.name;
				m_action = action;
			}

			public StateReference( BaseAsset asset, Action action )
			{
				m_type = Type.Asset;
				m_asset = asset;
				m_action = action;
			}
		}
	}
	#endregion

	/// <summary>
	/// Position of the first state matching id under FoMGUID.IsID, or -1 when none matches or the
	/// list is empty.
	/// </summary>
	public int GetStateIndex( int id )
	{
		for( int i = 0; i < states.Count; ++i )
		{
			if( FoMGUID.IsID( states[i].ID, id ))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same match rule as GetStateIndex, but returns the state, or null when nothing matches.
	/// </summary>
	public State GetState( int id )
	{
		for( int i = 0; i < states.Count; ++i )
		{
			if( FoMGUID.IsID( states[i].ID, id ))
			{
				return states[i];
			}
		}
		return null;
	}

	public State GetStateFromIndex( int index )
	{ 
		// Out-of-range indexes, including the -1 from a failed GetStateIndex, give null instead of
		// throwing.
		if( index >= 0 && index < states.Count )
		{
			return states[index];
		}
		return null;
	}
}
