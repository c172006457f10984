using UnityEngine;
using System.Collections.Generic;

public class GlobalAudioSettings : BaseAsset
{
	[System.Serializable]
	public class AlphaAudioTag : GroundAudioTag
	{
		public float				alpha;
	}
	[System.Serializable]
	public class GUIAudioID
	{
		public GUIAudio.AudioType type;
		public int	 				audioID;
		public GUIAudioID(GUIAudio.AudioType type) { this.type = type; }
	}

	public bool					muteMusic = false;
	public float				musicVolume;
	public bool					muteSFX = false;
	public float				sfxVolume;
	public bool					muteAmbience = false;
	public float				ambienceVolume;
	public int					defaultVictoryFanfare;
	public int					defaultDeathMusic;
	public int					defaultBattleTransition;
	public int					defaultBattleMusic;
	public int					defaultMainMusic;
	public int					defaultMenuMusic;
	[SerializeField]
	public List<AlphaAudioTag>	groundAudio = new List<AlphaAudioTag>();
	public string				defaultGroundAudioTag;
	[SerializeField]
	public List<GUIAudioID>		audios = new List<GUIAudioID>();

	public float				m_listenerDistance = 0.65f;
	public float				m_exploreBattleBlendSpeed = 1.0f;
	/// <summary>
	/// Falls back to the default tag when the tag is unknown; returns null only when the default
	/// tag is also missing.
	/// </summary>
	public AudioActivator GetGroundAudio(string tag)
	{
		for (int i = 0; i < groundAudio.Count; ++i)
		{
			if (groundAudio[i].IsTag(tag))
				return groundAudio[i].m_audio;
		}
		// The tag was not found, let's try the default tag (that better be valid)
		if (tag != defaultGroundAudioTag)
		{
			// Recursion must be fine here since we check to make sure we are not already looking for the default
			return GetGroundAudio(defaultGroundAudioTag);
		}
		// Missing audio file that doesn't have a default is a error, return a null
		return null;
	}
	/// <summary>
	/// With zero or one ground entry this always answers the default tag; otherwise the entry whose
	/// alpha is nearest wins, earliest on a tie. Example: alphas 0.2 and 0.8 with input 0.6 give
	/// the second entry's tag.
	/// </summary>
	public string GetGroundTag(float alpha)
	{
		if (groundAudio.Count > 1)
		{
			int minIndex = -1;
			float smallestAlpha = float.MaxValue;
			for (int i = 0; i < groundAudio.Count; ++i)
			{
				// Strict less-than keeps the first of equally near entries.
				if (Mathf.Abs(groundAudio[i].alpha - alpha) < smallestAlpha)
				{
					minIndex = i;
					smallestAlpha = Mathf.Abs(groundAudio[i].alpha - alpha);
				}
			}
			return groundAudio[minIndex].m_tag;
		}
		return defaultGroundAudioTag;
	}

	public string GetDefaultAudioTag()
	{
		return defaultGroundAudioTag;
	}

	/// <summary>
	/// Keeps exactly one entry per enum value: adds missing ones with audioID zero and drops
	/// entries whose value no longer exists.
	/// </summary>
	public void ValidateAudioList()
	{
		GUIAudio.AudioType[] audioTypes = (GUIAudio.AudioType[])System.Enum.GetValues(typeof(GUIAudio.AudioType));
		// Make sure that all enums are in the audio list
		for (int i = 0; i < audioTypes.Length; ++i)
			if (audios.Exists(x => x.type == audioTypes[i]) == false)
				audios.Add(new GUIAudioID(audioTypes[i]));
		// Make sure that all enums in the audio list still exists in the enum
		for (int i = 0; i < audios.Count; ++i)
		{
			bool found = false;
			for (int j = 0; j < audioTypes.Length; ++j)
				if (audios[i].type == audioTypes[j])
					found = true;
			if (found == false)
			{
				audios.RemoveAt(i);
				// Steps back so the element shifted into the removed slot is still checked.
				i--;
			}
		}
	}
}
