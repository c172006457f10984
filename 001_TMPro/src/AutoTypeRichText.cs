/*
 * Reveals a rich-text string one character at a time on a UI Text, a callback or both. The whole
 * string stays in place, and the part not yet shown sits inside a fully transparent color tag. A
 * static AutoTypeText call adds the component and stores its settings. Unity's Start then finds
 * every <...> tag, strips the color tags and runs a coroutine that calls Next once per step. Next
 * puts color tags back as it passes them, keeps a stack of open style tags and rebuilds the shown
 * string so each tag is balanced around the transparent span. Finish shows the original text,
 * destroys the component and fires the finished callback.
 */
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using StringComparison = System.StringComparison;

/// <summary>
/// Working features:
/// Color Tag
/// Size Tag
/// Italics Tag
/// Bold Tag
/// </summary>
public class AutoTypeRichText : MonoBehaviour {
	public delegate void OnUpdateText(string text);
	public delegate void OnFinished();

	private class TagInfo {
		public enum Tag {
			Color,
			Bold,
			Italics,
			Size
		}
		
		public enum TagType {
			Start,
			End
		}
		
		public Tag m_tag;
		public TagType m_tagType;
		public int m_index;
		public string m_value;

		/// <summary>
		/// Sorts one matched tag by prefix. Color and size match by prefix only, so attributes such
		/// as =value are allowed, and only color ignores case. A tag matching none of the prefixes
		/// keeps the enum defaults, Color and Start.
		/// </summary>
		public TagInfo(int index, string value) {
			m_index = index;
			m_value = value;

			if (m_value.StartsWith(m_colorStart, StringComparison.CurrentCultureIgnoreCase)) {
				m_tag = Tag.Color;
				m_tagType = TagType.Start;
			} else if (m_value.StartsWith(m_colorEnd, StringComparison.CurrentCultureIgnoreCase)) {
				m_tag = Tag.Color;
				m_tagType = TagType.End;
			} else if (m_value.StartsWith(m_boldStart)) {
				m_tag = Tag.Bold;
				m_tagType = TagType.Start;
			} else if (m_value.StartsWith(m_boldEnd)) {
				m_tag = Tag.Bold;
				m_tagType = TagType.End;
			} else if (m_value.StartsWith(m_italicsStart)) {
				m_tag = Tag.Italics;
				m_tagType = TagType.Start;
			} else if (m_value.StartsWith(m_italicsEnd)) {
				m_tag = Tag.Italics;
				m_tagType = TagType.End;
			} else if (m_value.StartsWith(m_sizeStart)) {
				m_tag = Tag.Size;
				m_tagType = TagType.Start;
			} else if (m_value.StartsWith(m_sizeEnd)) {
				m_tag = Tag.Size;
				m_tagType = TagType.End;
			}
		}
		
		/// <summary>
		/// Next inserts this to close the tag just before the transparent span.
		/// </summary>
		public string GetEndTag() {
			switch (m_tag) {
				case Tag.Color: 
					return m_colorEnd;
				case Tag.Bold:
					return m_boldEnd;
				case Tag.Italics:
					return m_italicsEnd;
				case Tag.Size:
					return m_sizeEnd;
			}

			return string.Empty;
		}
	}

	/// <summary>
	/// Everything after this tag draws with zero alpha; Next always appends a single &lt;/color&gt;
	/// to close it.
	/// </summary>
	private const string m_alphaZeroTag = "<color=#00000000>";
	/// <summary>
	/// Matches a '&lt;' up to the next '&gt;' with no other '&lt;' between, so each tag, known or
	/// not, becomes one TagInfo.
	/// </summary>
	private const string m_tagSearch = @"(<[^<]*>)";
	private const string m_colorStart = "<color";
	private const string m_colorEnd = "</color>";
	private const string m_boldStart = "<b>";
	private const string m_boldEnd = "</b>";
	private const string m_italicsStart = "<i>";
	private const string m_italicsEnd = "</i>";
	private const string m_sizeStart = "<size";
	private const string m_sizeEnd = "</size>";

	[SerializeField]
	private string m_text;
	/// <summary>
	/// m_text with every tag classed as Color removed.
	/// </summary>
	private string m_colorlessText;
	/// <summary>
	/// Starts as m_colorlessText; color tags are put back as typing reaches them, so its text up to
	/// m_currentIndex matches m_text position for position.
	/// </summary>
	private string m_currentText;
	
	private int m_currentIndex;
	private List<TagInfo> m_tags = new List<TagInfo>();
	/// <summary>
	/// Stack of open start tags; an end tag pops the last one, so tags are expected to nest.
	/// </summary>
	private List<TagInfo> m_activeTags = new List<TagInfo>();

	[SerializeField]
	private UnityEngine.UI.Text m_uiText;
	
	[SerializeField]
	private float m_timeBetweenCharacters = 0.05f;
	
	private OnUpdateText m_onUpdateTextEvent;
	private OnFinished m_onFinishedEvent;	
	
	private bool m_paused;
	private bool m_finished;
	
	/// <summary>
	/// Start has not run yet when Init is called here, so the settings are in place before Start
	/// parses the text.
	/// </summary>
	public static AutoTypeRichText AutoTypeText(UnityEngine.UI.Text uiText, string text, float timeBetweenCharacters, OnUpdateText updateTextHandler = null, OnFinished finishedHandler = null) {
		AutoTypeRichText autoTypeRichText = uiText.gameObject.AddComponent<AutoTypeRichText>();
		autoTypeRichText.Init(uiText, text, timeBetweenCharacters, updateTextHandler, finishedHandler);
		return autoTypeRichText;
	}

	/// <summary>
	/// Without a Text, only updateTextHandler receives the typed text.
	/// </summary>
	public static AutoTypeRichText AutoTypeText(GameObject target, string text, float timeBetweenCharacters, OnUpdateText updateTextHandler, OnFinished finishedHandler = null) {
		AutoTypeRichText autoTypeRichText = target.AddComponent<AutoTypeRichText>();
		autoTypeRichText.Init(text, timeBetweenCharacters, updateTextHandler, finishedHandler);
		return autoTypeRichText;
	}
	
	private void Init(UnityEngine.UI.Text uiText, string text, float timeBetweenCharacters, OnUpdateText updateTextHandler, OnFinished finishedHandler) {
		m_uiText = uiText;
		Init(text, timeBetweenCharacters, updateTextHandler, finishedHandler);
	}
	
	private void Init(string text, float timeBetweenCharacters, OnUpdateText updateTextHandler, OnFinished finishedHandler) {
		m_text = text;
		m_timeBetweenCharacters = timeBetweenCharacters;
		m_onUpdateTextEvent = updateTextHandler;
		m_onFinishedEvent = finishedHandler;
	}
	
	private void Start () {
		m_currentIndex = 0;
		m_tags = new List<TagInfo>();
		
		MatchCollection matches = Regex.Matches(m_text, m_tagSearch, RegexOptions.IgnoreCase);
		for (int i = 0; i < matches.Count; i++) {
			TagInfo info = new TagInfo(matches[i].Index, matches[i].Value);
			m_tags.Add(info);
		}
		
		m_colorlessText = m_text;
		// Removed back to front so that each stored index, taken from m_text, still points at the
		// same tag in the shortened string. A color tag left further on would set its own color
		// inside the transparent span.
		for (int i = m_tags.Count - 1; i >= 0; --i) {
			TagInfo info = m_tags[i];
			if (info.m_tag == TagInfo.Tag.Color) {
				m_colorlessText = m_colorlessText.Remove(info.m_index, info.m_value.Length);
			}
		}
		
		m_currentText = m_colorlessText;
		StartCoroutine(AutoType());
	}
	
	public void Pause() {
		m_paused = true;
	}
	
	public void Continue() {
		m_paused = false;
	}
	
	/// <summary>
	/// The m_finished guard makes the callback fire once; the Destroy in Stop takes effect after
	/// this call, so the callback still runs.
	/// </summary>
	public void Finish() {
		if (!m_finished) {
			m_finished = true;
			UpdateText(m_text);
			Stop();

			if (m_onFinishedEvent != null) {
				m_onFinishedEvent();
			}
		}
	}
	
	public void Stop() {
		StopAllCoroutines();
		// ok die now
		Object.Destroy(this);
	}
	
	private TagInfo GetTag(int index) {
		for (int i = 0; i < m_tags.Count; i++) {
			if (index == m_tags[i].m_index) {
				return m_tags[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// While paused it checks once per frame. When Next returns false (a space, or no character
	/// left), the loop goes on at once with no wait, so a space appears together with the next
	/// character.
	/// </summary>
	private IEnumerator AutoType() {
		while (m_currentIndex < m_text.Length) {
			if (m_paused) {
				yield return new WaitForEndOfFrame();
			} else {
				if (Next()) {
					yield return new WaitForSeconds(m_timeBetweenCharacters);
				}
			}
		}
		
		Finish();
	}
	
	private bool Next() {
		// Deal with tags first, includes the entire range of the tag.
		TagInfo currentTag = GetTag(m_currentIndex);
		// Steps over every tag that starts exactly here, including several tags in a row.
		while (currentTag != null) {
			// Add back in color tags, and stylistic tags at the start
			if (currentTag.m_tag == TagInfo.Tag.Color) {
				if (currentTag.m_tagType == TagInfo.TagType.Start) {
					// Color tags were stripped from m_currentText, so putting each back at the
					// current index keeps both strings aligned.
					m_currentText = m_currentText.Insert(m_currentIndex, currentTag.m_value);
				} else if (currentTag.m_tagType == TagInfo.TagType.End) {
					m_currentText = m_currentText.Insert(m_currentIndex, currentTag.m_value);
				}
			}

			if (currentTag.m_tagType == TagInfo.TagType.Start) {
				m_activeTags.Add(currentTag);
			} else if (currentTag.m_tagType == TagInfo.TagType.End) {
				m_activeTags.RemoveAt(m_activeTags.Count - 1);
			}

			// Both strings now hold this tag here, so skipping its full length keeps the index
			// valid in each.
			m_currentIndex += currentTag.m_value.Length;
			currentTag = GetTag(m_currentIndex);
		}

		// Only tags were left, so there is no visible character to show.
		if (m_currentIndex >= m_currentText.Length) {
			return false;
		}

		string targetMessage = m_currentText;

		// Worked case: m_text "<b>ab</b>" at 'b' (index 4, active <b>) becomes
		// "<b>a</b><color=#00000000><b>b</b></color>". The styles are reopened inside the
		// transparent span and closed before it.
		if (m_currentText[m_currentIndex] != ' ') {
			// All text before currentIndex should be added, with remaining text being alphaZeroTag
			targetMessage = targetMessage.Insert(m_currentIndex, m_alphaZeroTag);

			// Apply styling tags after alpha-zero to ensure they are also invisible
			for (int i = m_activeTags.Count - 1; i >= 0; --i) {
				// The styles are inserted in reverse at one position, so they end up in their
				// original opening order; color is not reopened because the transparent color
				// replaces it.
				if (m_activeTags[i].m_tag != TagInfo.Tag.Color) {
					targetMessage = targetMessage.Insert(m_currentIndex + m_alphaZeroTag.Length, m_activeTags[i].m_value);
				}
			}

			// Close tags, and send to UI
			for (int i = 0; i < m_activeTags.Count; i++) {
				// Inserting each end tag at the same index puts the last one first, so the
				// innermost tag closes first.
				targetMessage = targetMessage.Insert(m_currentIndex, m_activeTags[i].GetEndTag());
			}
			// The end tags still ahead in the text close the reopened styles; this closes the
			// transparent color.
			targetMessage += m_colorEnd;

			UpdateText(targetMessage);
			m_currentIndex++;
			return true;
		}

		// A space gets no update and no wait.
		m_currentIndex++;
		return false;
	}
	
	/// <summary>
	/// The Unity object test skips a Text that was never set or has been destroyed.
	/// </summary>
	private void UpdateText(string text) {
		if (m_uiText) {
			m_uiText.text = text;
		}

		if (m_onUpdateTextEvent != null) {
			m_onUpdateTextEvent(text);
		}
	}
}
