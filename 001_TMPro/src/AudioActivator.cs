/*
 * Plays configured sounds through GameManager.AudioManager. An activator uses its single
 * audioEventID when audioEvents is empty; otherwise it picks from the AudioEvent list by Mode,
 * with optional chance, probability and weight rolls. Each AudioEvent builds a Fabric.Event from
 * the audio database on first use and keeps it, then rewrites the action, delay, volume and
 * parameter on every call. Stop, Load and UnLoad follow the same rule as Activate: the list
 * entries' IDs when the list has any, otherwise audioEventID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fabric;

[Serializable]
public class AudioActivator
{
	[Serializable]
	public class AudioEvent
	{
		public int audioEventID;
		public float delay;
		/// <summary>
		/// Compared against a roll from 0 to 99 in ShouldPlay; the default 100 always passes.
		/// Mode.Random does not use it.
		/// </summary>
		public int m_probability = 100;
        /// <summary>
        /// Share of the total weight in Mode.Random; other modes ignore it.
        /// </summary>
        public int m_weight = 100;       

        /// <summary>
        /// Copied to the Fabric initialise parameters as their multiplier flag.
        /// </summary>
        public bool m_isMultiplier;

        public bool m_advancedSettings;

        /// <summary>
        /// Action used when the caller passes EventAction.None.
        /// </summary>
        public EventAction m_eventAction;
        /// <summary>
        /// Value sent for DSP parameter actions and for the Set actions.
        /// </summary>
        public float m_eventParameter;
        /// <summary>
        /// Parameter name for DSP actions; for StartTrigger its hash code is sent instead of the
        /// text.
        /// </summary>
        public string m_eventParameterName;

        #region Instance Parameters
        public DSPType m_dspType;  // DSPType used for a parameter of the DSPParameter type.

        public float m_timeToTarget; // Time to target value for DSPParameters like lowpass and highpass.
        public float m_curve; // Curve value 0-1. 0 is linear, 1 is instantaneous.

        public SwitchPresetData m_switchPresetData;    // Data used when applying a preset.
        public TransitionToSnapshotData m_transitionToSnapshotData; // Data used when transitioning to a snapshot.

        /// <summary>
        /// Returned as the parameter for any action without its own case in GetParameter.
        /// </summary>
        public string m_eventValue;

        #endregion

        #region InitializeParameters
        /// <summary>
        /// Each value is written to the event only when its m_use flag is set; the rest keep the
        /// InitialiseParameters defaults.
        /// </summary>
        public UseFloatValue m_dopplerLevel = new UseFloatValue();
        public UseFloatValue m_fadeInCurve = new UseFloatValue();
        public UseFloatValue m_fadeInTime = new UseFloatValue();
        public UseFloatValue m_fadeOutCurve = new UseFloatValue();
        public UseFloatValue m_fadeOutTime = new UseFloatValue();
        public UseFloatValue m_maxDistance = new UseFloatValue();
        public UseFloatValue m_minDistance = new UseFloatValue();
        public UseFloatValue m_pan2D = new UseFloatValue();
        public UseFloatValue m_panLevel = new UseFloatValue();
        public UseFloatValue m_pitch = new UseFloatValue();
        public UseFloatValue m_pitchRandomization = new UseFloatValue();
        public UseFloatValue m_spreadLevel = new UseFloatValue();
        public UseFloatValue m_volume = new UseFloatValue();
        public UseFloatValue m_volumeRandomization = new UseFloatValue();
		#endregion

		/// <summary>
		/// Built once by GetEvent and reused; m_isEventCached, not a null check, marks it as built.
		/// </summary>
		private Fabric.Event m_cachedEvent;
		private bool m_isEventCached;
        
		/// <summary>
		/// An ID of 0 plays nothing. Without a parent the event is played with no GameObject
		/// attached.
		/// </summary>
		public void Activate(UnityEngine.GameObject parent, float strength, float parameterValue, EventAction eventAction)
		{
			if (audioEventID != 0)
			{
				if (parent)
                {
					GameManager.AudioManager.PlayAudioEvent(GetEvent(strength, parameterValue, eventAction), parent);
                }
				else
                {
					GameManager.AudioManager.PlayAudioEvent(GetEvent(strength, parameterValue, eventAction));
                }
			}
		}

		/// <summary>
		/// The first call reads the database and the initialise values and caches the result even
		/// when the asset is missing, leaving name and ID unset; later edits to audioEventID or the
		/// other initialise values do not reach it. Action, delay, volume and parameter are
		/// rewritten on every call, so the returned object reflects the latest call only.
		/// </summary>
		Fabric.Event GetEvent(float strength, float parameterValue, EventAction eventAction)
		{

            if (m_isEventCached == false)
            {
                m_cachedEvent = new Fabric.Event();

                global::AudioEvent audioEvent = DatabaseLoader.AudioEvents.GetAsset(audioEventID);

                if (audioEvent != null)
                {
                    m_cachedEvent._eventName = audioEvent.Name;
                    m_cachedEvent._eventID = audioEvent.AudioID;  
                }
                
                m_cachedEvent._initialiseParameters = new InitialiseParameters();
                m_cachedEvent._initialiseParameters._dopplerLevel = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._dopplerLevel, m_dopplerLevel);
                m_cachedEvent._initialiseParameters._fadeInCurve  = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._fadeInCurve, m_fadeInCurve);
                m_cachedEvent._initialiseParameters._fadeInTime = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._fadeInTime, m_fadeInTime);
                m_cachedEvent._initialiseParameters._fadeOutCurve = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._fadeOutCurve, m_fadeOutCurve);
                m_cachedEvent._initialiseParameters._fadeOutTime = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._fadeOutTime, m_fadeOutTime);
                m_cachedEvent._initialiseParameters._maxDistance = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._maxDistance, m_maxDistance);
                m_cachedEvent._initialiseParameters._minDistance = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._minDistance, m_minDistance);
                m_cachedEvent._initialiseParameters._pan2D = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._pan2D, m_pan2D);
                m_cachedEvent._initialiseParameters._panLevel = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._panLevel, m_panLevel);
                m_cachedEvent._initialiseParameters._pitch = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._pitch, m_pitch);
                m_cachedEvent._initialiseParameters._pitchRandomization = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._pitchRandomization, m_pitchRandomization);
                m_cachedEvent._initialiseParameters._spreadLevel = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._spreadLevel, m_spreadLevel);
                m_cachedEvent._initialiseParameters._volume = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._volume, m_volume);
                m_cachedEvent._initialiseParameters._volumeRandomization = AddFloatValueToParameter(m_cachedEvent._initialiseParameters._volumeRandomization, m_volumeRandomization);

                m_cachedEvent._initialiseParameters._isMutliplier = this.m_isMultiplier;
                
                m_isEventCached = true;
            }

            // None means the caller has no override, so the entry's own m_eventAction is used.
            if(eventAction == EventAction.None)
                m_cachedEvent.EventAction = m_eventAction;
            else
                m_cachedEvent.EventAction = eventAction;
            m_cachedEvent._delay = delay;

            // A strength below 1 scales the configured volume, or replaces it when no volume is
            // set. For example, volume 0.8 with strength 0.5 gives 0.4. A later call with strength
            // 1 puts the configured volume back in the cached event.
            if(strength < 1.0f)
            {
                if(m_volume.m_use)
                    m_cachedEvent._initialiseParameters._volume.Value = m_volume.m_value * strength;
                else
                    m_cachedEvent._initialiseParameters._volume.Value = strength;
            }
            else
                m_cachedEvent._initialiseParameters._volume = AddFloatValueToParameter(new InitialiseParameter<float>(), m_volume);

            // Uses the action just chosen, so an override from the caller also selects the
            // parameter kind.
            m_cachedEvent._parameter = GetParameter(m_cachedEvent.EventAction, parameterValue);
			return m_cachedEvent;
		}

        /// <summary>
        /// DSP actions get a fresh DSPParameterData built from the fields; StartTrigger pairs the
        /// name hash with the caller's parameterValue rather than m_eventParameter; preset and
        /// snapshot actions return their data, or null when unset; the Set actions all return the
        /// float m_eventParameter; any other action returns the m_eventValue string.
        /// </summary>
        object GetParameter(EventAction eventAction, float parameterValue = 0.0f)
        {
            switch (eventAction)
            {
                case EventAction.StartDSPParameter:
				DSPParameterData parameter = new DSPParameterData();

                    parameter._dspType = m_dspType;
                    parameter._parameter = m_eventParameterName;
                    parameter._value = m_eventParameter;
                    parameter._time = m_timeToTarget;
                    parameter._curve = m_curve;

				return parameter;


				case EventAction.StartTrigger:
				ParameterData parameterData = new ParameterData();

				parameterData._parameter = m_eventParameterName.GetHashCode();
				parameterData._value = parameterValue;

				return parameterData;

                case EventAction.SwitchPreset:
                    if (m_switchPresetData != null)
                        return m_switchPresetData;
                break;

                case EventAction.TransitionToSnapshot:
                    if (m_transitionToSnapshotData != null)
                        return m_transitionToSnapshotData;
                break;

				case EventAction.SetBool:
				case EventAction.SetFloat:
				case EventAction.SetInteger:
				case EventAction.SetString:
					return m_eventParameter;
				default:
					return m_eventValue;

            }
            return null;
        }

        /// <summary>
        /// Writes the value into the given parameter only when m_use is set and returns the same
        /// parameter, so unset values keep whatever it held.
        /// </summary>
        private InitialiseParameter<float> AddFloatValueToParameter(InitialiseParameter<float> initialiseParameter, UseFloatValue floatValue)
        {
            if(floatValue.m_use)
                initialiseParameter.Value = floatValue.m_value;

            return initialiseParameter;
        }

        public void Stop(UnityEngine.GameObject parent)
        {
            GameManager.AudioManager.StopAudio(audioEventID, parent);
        }

        /// <summary>
        /// Unity's integer Random.Range excludes its upper bound, so the roll is 0 to 99.
        /// </summary>
        public bool ShouldPlay()
        {
            return (UnityEngine.Random.Range(0, 100) <= m_probability);
        }

        /// <summary>
        /// m_value is applied only when m_use is set, and defaults to 1.
        /// </summary>
        [Serializable]
        public class UseFloatValue
        {
            public bool m_use;
            public float m_value = 1.0f;
        }
	}

	public enum Mode
	{
		All,
		Random,
		Random_Count,
		Random_Count_NoRepeat
	}

	/// <summary>
	/// Used only when audioEvents is empty; 0 plays nothing.
	/// </summary>
	public int audioEventID;

	public List<AudioEvent> audioEvents = new List<AudioEvent>();

	public Mode m_mode = Mode.All;
	/// <summary>
	/// Number of picks in the Random_Count modes; 0 plays nothing in those modes.
	/// </summary>
	public int m_randomCount = 0;
	/// <summary>
	/// Compared to a 0 to 99 roll before any list entry plays, and only when the list has two or
	/// more entries.
	/// </summary>
	public int m_activateChance = 100;

	/// <summary>
	/// Just used for the inspector view to open/close audio
	/// </summary>
	[NonSerialized]
	public bool open = true;

	/// <summary>
	/// Event for the single-ID path, created on the first successful database lookup; while the
	/// asset is missing it stays null and the lookup is retried on each call.
	/// </summary>
	Fabric.Event m_cachedEvent;

	
	/// <summary>
	/// The eventAction here overrides each list entry's own action; the single-ID path ignores it.
	/// </summary>
	public void Activate(EventAction eventAction, UnityEngine.GameObject parent = null, float strength = 1, float parameterValue = 0.0f)
	{
		Activate(parent, strength, parameterValue, eventAction);
	}
	/// <summary>
	/// Uses EventAction.None, so each entry plays its own configured action.
	/// </summary>
	public void Activate(UnityEngine.GameObject parent = null, float strength = 1, float parameterValue = 0.0f)
	{
		Activate(parent, strength, parameterValue, EventAction.None);
	}

	/// <summary>
	/// The list takes priority; when it is empty, strength, parameterValue and eventAction go
	/// unused.
	/// </summary>
	void Activate(UnityEngine.GameObject parent, float strength, float parameterValue, EventAction eventAction)
	{
		if(audioEvents.Count > 0)
        {
			ActivateAdvancedEvents(parent, strength, parameterValue, eventAction);
        }else
        {
			ActivateEvent(parent);
        }
	}
	
	void ActivateEvent(UnityEngine.GameObject parent)
	{
		if (audioEventID != 0)
		{
            if (m_cachedEvent == null)
            {
                global::AudioEvent audioEvent = DatabaseLoader.AudioEvents.GetAsset(audioEventID);
				
				if(audioEvent != null)
				{
					m_cachedEvent = new Fabric.Event();
					
					m_cachedEvent._eventID = audioEvent.AudioID;
                    m_cachedEvent._eventName = audioEvent.Name;
				}
			}

            if(m_cachedEvent != null)
            {
                GameManager.AudioManager.PlayAudioEvent( m_cachedEvent, parent );

            }
		}
	}

	/// <summary>
	/// All, or any mode with a single entry, rolls each entry's probability separately and may play
	/// several.
	/// </summary>
	void ActivateAdvancedEvents(UnityEngine.GameObject parent, float strength, float parameterValue, EventAction eventAction)
	{
		if(ShouldActivate())
		{
			if(m_mode == Mode.All || (audioEvents.Count == 1))
			{
				for (int i = 0; i < audioEvents.Count; i++)
				{
					if(audioEvents[i].ShouldPlay())
						audioEvents[i].Activate(parent, strength, parameterValue, eventAction);
				}
			}else if(m_mode == Mode.Random)
			{
				// Random picks one entry by weight and skips its probability roll. Weights 100 and
				// 100 give a roll from 0 to 199; a roll of 150 passes the running total 100,
				// reaches 200 at the second entry and plays it. If every weight is 0 the roll is 0
				// and the first entry plays.
				int totalWeight = 0;
				for (int i = 0; i < audioEvents.Count; i++) 
				{
					totalWeight += audioEvents[i].m_weight;
				}

				int randomWeight = UnityEngine.Random.Range(0, totalWeight);

				int count = 0;
				for (int i = 0; i < audioEvents.Count; i++) 
				{
					count += audioEvents[i].m_weight;

					if(count >= randomWeight)
					{
						audioEvents[i].Activate(parent, strength, parameterValue, eventAction);
						break;
					}
				}
			}else if(m_mode == Mode.Random_Count_NoRepeat)
			{
				// Works on a copy so played entries can be removed without touching audioEvents.
				// An entry that fails its roll stays in the copy but uses up one pick, so at most
				// m_randomCount distinct entries play.
				List<AudioEvent> list = new List<AudioEvent>();
					
				for (int i = 0; i < audioEvents.Count; i++) 
				{
					list.Add(audioEvents[i]);
				}
					
				for (int i = 0; i < m_randomCount; i++) 
				{			
					if(list.Count > 0)
					{
						// The probability roll uses the randomly picked entry.
						int index = UnityEngine.Random.Range(0, list.Count);
						if(list[index].ShouldPlay())
						{
							list[index].Activate(parent, strength, parameterValue, eventAction);
							
							list.RemoveAt(index);
						}
					}else
					{
						break;
					}
				}
			}
			else if(m_mode == Mode.Random_Count)
			{
				for (int i = 0; i < m_randomCount;i++)
				{
					// Picks may repeat the same entry. The probability roll uses the picked entry.
					int index = UnityEngine.Random.Range(0, audioEvents.Count);
					if(audioEvents[index].ShouldPlay())
					{
						audioEvents[index].Activate(parent, strength, parameterValue, eventAction);
					}
				}
			}
		}
	}

	/// <summary>
	/// Lists of zero or one entry skip the chance roll.
	/// </summary>
	bool ShouldActivate()
	{
		return ((audioEvents.Count <= 1) || (UnityEngine.Random.Range(0,100) <= m_activateChance));
	}
	
	/// <summary>
	/// Stops every list entry's ID, or audioEventID when the list is empty.
	/// </summary>
	public void Stop(UnityEngine.GameObject parent)
	{
		if(audioEvents.Count > 0)
		{
			for (int i = 0; i < audioEvents.Count; i++)
			{
				audioEvents[i].Stop(parent);
			}
		} else
		{
			GameManager.AudioManager.StopAudio(audioEventID, parent);
		}
	}
	
	/// <summary>
	/// Loads every list ID, or the single ID when the list is empty; UnLoad below follows the same
	/// rule.
	/// </summary>
	public void Load()
	{
		if(audioEvents.Count > 0)
		{
			for (int i = 0; i < audioEvents.Count; i++)
			{
				GameManager.AudioManager.LoadAudioEvent(audioEvents[i].audioEventID);
			}
		} else
		{
			GameManager.AudioManager.LoadAudioEvent(audioEventID);
		}
	}
	
	public void UnLoad()
	{
		if(audioEvents.Count > 0)
		{
			for (int i = 0; i < audioEvents.Count; i++)
			{
				GameManager.AudioManager.UnLoadAudioEvent(audioEvents[i].audioEventID);
			}
		} else
		{
			GameManager.AudioManager.UnLoadAudioEvent(audioEventID);
		}
	}
}
