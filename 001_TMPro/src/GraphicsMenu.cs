/*
 * Graphics settings menu. On enable it fills the v-sync and full-screen toggles and the resolution
 * slider from the current settings and screen. The click and slider callbacks only change widgets
 * or the resolution label. ApplyChanges then pushes full screen, resolution and v-sync to the
 * engine and the settings manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsMenu : MonoBehaviour
{
	public RectTransform m_resolutionObject;
	public Slider m_resolutionSlider;
	public TMPro.TMP_Text m_resolutionText;
	public Toggle m_vSyncToggle;
	public Toggle m_antiAliasingToggle;
	public Toggle m_fullScreen;

	private Resolution[] m_resolutions;

	private void OnEnable()
	{
		m_vSyncToggle.isOn = GameManager.SettingsManager.VSyncOn;
		m_fullScreen.isOn = Screen.fullScreen;

		m_resolutions = Screen.resolutions;

		// With one or no listed resolution the slider row is hidden, and ApplyChanges skips
		// setting a resolution.
		if (m_resolutions.Length <= 1)
		{
			m_resolutionObject.gameObject.SetActive(false);
		}
		else
		{
			// Falls back to index 0 if the current screen size matches none of the listed
			// resolutions.
			int resolutionIndex = 0;
			for (int i = 0; i < m_resolutions.Length; i++)
			{
				if (Screen.height == m_resolutions[i].height && Screen.width == m_resolutions[i].width)
				{
					resolutionIndex = i;
					break;
				}
            }

			// Slider values map one-to-one to array indices; for example, five resolutions give a
			// range of 0 to 4.
			m_resolutionSlider.maxValue = m_resolutions.Length - 1;
			m_resolutionSlider.value = resolutionIndex;
			m_resolutionText.text = m_resolutions[resolutionIndex].ToString();
		}
	}

	public void SetVSync(bool vSyncOn)
	{
		GameManager.SettingsManager.SetVSync(vSyncOn);
	}

	public void VSyncClicked()
	{
		m_vSyncToggle.isOn = !m_vSyncToggle.isOn;
		GameManager.SettingsManager.SettingsEdited();
	}

	public void SetAntiAliasing(bool on)
	{
	}

	public void AntiAliasingClicked()
	{
		m_antiAliasingToggle.isOn = !m_antiAliasingToggle.isOn;
	}

	public void SetFullScreen(bool on)
	{
	}

	public void FullScreenClicked()
	{
		m_fullScreen.isOn = !m_fullScreen.isOn;
	}

	public void SetResolution(float index)
	{
		// The slider's float is range-checked and then truncated to an index.
		if (index >= 0 && index < m_resolutions.Length)
		{
			m_resolutionText.text = m_resolutions[(int)index].ToString();
		}
	}

	public void ApplyChanges()
	{
		Screen.fullScreen = m_fullScreen.isOn;

		if (m_resolutions.Length > 1)
		{
			var resolution = m_resolutions[(int)m_resolutionSlider.value];

			Screen.SetResolution(resolution.width, resolution.height, m_fullScreen.isOn);
		}

		GameManager.SettingsManager.SetVSync(m_vSyncToggle.isOn);
		GameManager.SettingsManager.SettingsEdited();
	}
}
