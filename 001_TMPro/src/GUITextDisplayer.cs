/*
 * Shows a localized message using the base class's fade-in, hold and fade-out display.
 */
using UnityEngine;

public class GUITextDisplayer : GUISimpleDisplayer
{
	[SerializeField]
	private TextLocalizer m_localizer;

	public void Display(float fadeInTime, float showTime, float fadeOutTime, LocalizationSelection selection, Vector2 anchor, Completed completedHandler)
	{
		// Set first, so the text is already localized when the display fades in.
		m_localizer.SetLocalization(selection);
		base.Display(fadeInTime, showTime, fadeOutTime, anchor, completedHandler);
	}
}
