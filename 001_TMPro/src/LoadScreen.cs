/*
 * Loading-screen overlay that fades a canvas in and out around loads. It can show a random hint
 * whose requirements are met, over either a black image or a random background texture loaded from
 * Resources. Opening, open and closing flags track the transitions. A call made while the same
 * transition runs adds its callback to the pending one, and a call made when already in that state
 * runs the callback at once. An open during a close, or a close during an open, starts the new
 * fade instead. Open callbacks run when the fade-in ends; close callbacks run after the fade-out
 * and canvas deactivation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadScreen : MonoBehaviour
{
	[Serializable]
	public class Hint
	{
		public ActionRequirement m_requirements = new ActionRequirement();
		public LocalizationSelection m_hintText = new LocalizationSelection();
	}
	
	public CanvasGroup canvas;

	public GUITemplate m_template;

	public RawImage m_insertImage;

	public RawImage m_blackImage;

	public List<Hint> m_hints = new List<Hint>();

	public string m_insertsPath = "GameContent/GUI/LoadingScreens/";
	public List<string> m_inserts = new List<string>();

	private bool m_open;
	private bool m_opening;
	private bool m_closing;
	private Action m_loadAction;
	private bool m_loading;
	private bool m_didPauseLoading;

	public bool m_dynamicLoadScreen = true;

	void Start()
	{
		if (m_dynamicLoadScreen)
			StartCoroutine(SetRandomInsert());
	}

	public void OpenLoadingCanvas(float fadeTime, Action openingComplete = null, bool showTips = false, bool black = false)
	{
		if ((!m_open && !m_opening) || m_closing)
		{
			canvas.FadeIn(fadeTime, OpeningComplete);
			canvas.gameObject.SetActive(true);
			m_blackImage.enabled = black;
			m_insertImage.enabled = !black;
			// Replaces any pending callback, including one queued for an interrupted close.
			m_loadAction = openingComplete;

			if (m_dynamicLoadScreen)
			{
				if (showTips)
				{
					StartRandomHints();
				}
				else
				{
					DisableHints();
				}
			}

			m_opening = true;

			// The social manager is notified only when a GameManager instance exists.
			if (GameManager.Instance)
			{
				m_didPauseLoading = true;
				GameManager.SocialManager.Loading();
			}
		}
		else if (m_opening)
		{
			m_loadAction += openingComplete;
		}
		else if (openingComplete != null)
		{
			openingComplete();
		}
	}

	private IEnumerator SetRandomInsert()
	{
		m_loading = true;

		// The int overload of Random.Range excludes its maximum, so the index stays inside the
		// insert list.
		int randomIndex = UnityEngine.Random.Range(0, m_inserts.Count);
		var path = m_insertsPath + m_inserts[randomIndex];
		var request = Resources.LoadAsync<Texture2D>(path);

		yield return request;

		var texture = request.asset as Texture2D;
		if (texture)
		{
			// The previous texture is unloaded only when it differs from the new one.
			if (m_insertImage.texture && m_insertImage.texture != texture)
			{
				Resources.UnloadAsset(m_insertImage.texture);
			}

			m_insertImage.texture = texture;
		}

		m_loading = false;
	}

	private void StartRandomHints()
	{
		if (m_hints.Count > 0)
		{
			var validHints = GetValidHints();

			if (validHints.Count > 0)
			{
				// One hint is picked at random from those whose requirements are met now; with
				// none, the hint text is hidden.
				var hint = validHints[UnityEngine.Random.Range(0, validHints.Count)];

				var text = new LocalizationInfo(hint.m_hintText);
				m_template.OnUpdateGUI(GUIStrings.HintText, new ViewData(ViewData.Action.SetActive, true, text));
			}
			else
			{
				DisableHints();
			}
		}
		else
		{
			DisableHints();
		}
	}

	private List<Hint> GetValidHints()
	{
		var validHints = new List<Hint>();

		for (int i = 0; i < m_hints.Count; ++i)
		{
			if (m_hints[i].m_requirements.IsRequirementMet())
			{
				validHints.Add(m_hints[i]);
			}
		}

		return validHints;
	}

	private void DisableHints()
	{
		m_template.OnUpdateGUI(GUIStrings.HintText, new ViewData(ViewData.Action.SetActive, false));
	}

	private void OpeningComplete()
	{
		m_opening = false;
		m_open = true;

		if (m_loadAction != null)
		{
			m_loadAction();
		}
    }

	public void CloseLoadingCanvas(float fadeTime, Action closingComplete = null)
	{
		if ((m_open && !m_closing) || m_opening)
		{
			canvas.FadeOut(fadeTime, ClosingComplete);
			m_loadAction = closingComplete;

			m_open = false;
			m_closing = true;
		}
		else if (m_closing)
		{
			m_loadAction += closingComplete;
		}
		else if (closingComplete != null)
		{
			closingComplete();
		}
	}

	private void ClosingComplete()
	{
		m_closing = false;

		// Preloads a new insert for the next opening, but not when the black image was showing or
		// a load is still running.
		if (m_dynamicLoadScreen && m_insertImage.enabled && !m_loading)
		{
			StartCoroutine(SetRandomInsert());
		}

		canvas.gameObject.SetActive(false);

		if (GameManager.Instance)
		{
			m_didPauseLoading = false;
			GameManager.SocialManager.LoadingComplete();
		}

		// Runs the queued close callbacks only after the canvas is deactivated.
		if (m_loadAction != null)
		{
			m_loadAction();
		}
	}
}
