/*
 * Changes a character's face texture to match an emote. Init must supply the character before
 * SetEmote is called. SetEmote looks up the texture for the emote in the character's emote info
 * and assigns it to the face material.
 */
using UnityEngine;

public class EmoteSystem : MonoBehaviour {

	public enum EmoteType
	{
		Normal,
		Smile,
		Serious,
		Excited,
		Amused,
		Alert,
		Calm,
		Pain,
		Dead,
		Thinking,
		Angry,
		Disgusted,
		Afraid,
		Sad,
		Suprised,
		NUM_EMOTE_TYPES
	}

	private DatabaseCharacter m_character;

	public void Init(DatabaseCharacter character)
	{
		m_character = character;
	}

	public enum Emoting
	{
		None = 0,
		Animation = 1,
		Texture = 2
	}

	[System.Serializable]
	public class EmoteTexture
	{
		public Texture2D texture;
	}

	[System.Serializable]
	public class EmoteTexturesDictionary : EnumDictionary<EmoteType, EmoteTexture>
	{
		
	}


	private EmoteType m_currentEmote;

	/// <summary>
	/// Skips the call when the emote is already current. The emote is recorded only if the swap
	/// succeeded, so a failed swap is tried again on the next call. m_currentEmote starts as
	/// Normal, so an initial SetEmote(Normal) does nothing.
	/// </summary>
	public void SetEmote(EmoteType type)
	{
		if (type != m_currentEmote)
		{
			if (SetEmote(m_character.m_emoteInfo.m_emoteTextures[type].texture))
			{
				m_currentEmote = type;
			}
		}
	}

	/// <summary>
	/// Fails without changing anything when either the texture or the face material is missing.
	/// </summary>
	private bool SetEmote(Texture2D texture)
	{
		if (texture && m_character.m_emoteInfo.m_faceMaterial)
        {
			m_character.m_emoteInfo.m_faceMaterial.mainTexture = texture;
			return true;
        }
		
		return false;
	}
}
