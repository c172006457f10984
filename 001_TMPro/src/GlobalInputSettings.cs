using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

[System.Serializable]
[CreateAssetMenu(menuName="FoM/Settings/Input Settings", fileName="InputSettings")]
public class GlobalInputSettings : BaseAsset
{
	public Rewired.Data.Mapping.HardwareJoystickTemplateMap	m_joystickTemplate;		// What template does the game use as source
	public InputGlyphSet[]									m_inputGlyphSets;		// Uses template as reference

	public GenericButton									m_genericKeyboardIcon;
	public GenericButton									m_genericKeyboardIconStroked;
	public GenericButton									m_genericGamepadIcon;
	public GenericButton									m_genericGamepadIconStroked;

	public InputManager.InputModes							m_inputModes = new InputManager.InputModes();

	public GenericGlyphSet									m_genericGlyphSet = new GenericGlyphSet();

	public GUIInputIcon GetGenericGlyph(Rewired.ActionElementMap action)
	{
		return m_genericGlyphSet.GetGenericGylph(action);
	}

	/// <summary>
	/// Lookup order is the given device, then the platform default joystick, then the first glyph
	/// set; an empty m_inputGlyphSets throws on the last step.
	/// </summary>
	public int GetGlyphID(string hardwareGUID, InputManager.ButtonType action)
	{
		int glyphId = FindGlyphID(hardwareGUID, action);
		// If no glyph was found, revert to default joystick
		if (glyphId == -1)
			glyphId = FindGlyphID(GameManager.Instance.PlatformSettings.m_defaultJoystickGUID, action);
		// Still no glyph found? Revert to first element
		if (glyphId == -1)
			glyphId = m_inputGlyphSets[0].GetGlyphID(action);
		return glyphId;
	}

	int FindGlyphID(string hardwareGUID, InputManager.ButtonType action)
	{
		if (!string.IsNullOrEmpty(hardwareGUID))
		{
			// Find correct source
			for (int i = 0; i < m_inputGlyphSets.Length; ++i)
			{
				if (m_inputGlyphSets[i].IsGlypsetForHardware(hardwareGUID))
				{
					int glyphId = m_inputGlyphSets[i].GetGlyphID(action);
					if (glyphId != -1)
						return glyphId;
					// Only the first glyph set matching the hardware is consulted; a miss there
					// does not try later sets.
					break;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// A glyph ID the device's own set already contains is returned unchanged; anything else is
	/// translated through the joystick template, giving -1 when the device is not in it.
	/// </summary>
	public int GetGlyphID(string hardwareGUID, int glyphID)
	{
		// First, try to fetch the glyph ID from the hardware joystick template, don't waste effort on keyup/down presses
		for (int i = 0; i < m_inputGlyphSets.Length; ++i)
		{
			if (m_inputGlyphSets[i].IsGlypsetForHardware(hardwareGUID))
			{
				// If this glypset is for this specific device, then we don't need to do any translating
				if (m_inputGlyphSets[i].ContainsGlyphID( glyphID ))
					return glyphID;
				break;
			}
		}
		// Otherwise try to use the template
		return GetMappedTemplateElement(glyphID, hardwareGUID);
	}

	/// <summary>
	/// Same fallback order as GetGlyphID, but a set with no sprite asset is skipped and the search
	/// goes on to later sets.
	/// </summary>
	public TMPro.TMP_SpriteAsset GetGlyphIconAtlas(string hardwareGUID)
	{
		TMPro.TMP_SpriteAsset iconAtlas = FindSpriteAsset(hardwareGUID);
		if (iconAtlas == null)
			iconAtlas = FindSpriteAsset(GameManager.Instance.PlatformSettings.m_defaultJoystickGUID);
		if (iconAtlas == null)
			iconAtlas = m_inputGlyphSets[0].SpriteAsset;
		return iconAtlas;
	}

	TMPro.TMP_SpriteAsset FindSpriteAsset(string hardwareGUID)
	{
		if (!string.IsNullOrEmpty(hardwareGUID))
		{
			// Find correct source
			for (int i = 0; i < m_inputGlyphSets.Length; ++i)
			{
				if (m_inputGlyphSets[i].IsGlypsetForHardware(hardwareGUID) && m_inputGlyphSets[i].SpriteAsset)
					return m_inputGlyphSets[i].SpriteAsset;
			}
		}
		return null;
	}

	/// <summary>
	/// The device's own element ID is tried first; the fallbacks use the template element ID,
	/// because other glyph sets are keyed by template elements.
	/// </summary>
	public Sprite GetGlyph(string hardwareGUID, Rewired.ActionElementMap action, ButtonIconStyle iconStyle = ButtonIconStyle.Normal)
	{
		Sprite sprite = FindGlyphID(hardwareGUID, action.elementIdentifierId, action, iconStyle);
		// If no glyph was found, revert to default joystick
		if (sprite == null)
			sprite = FindGlyphID(GameManager.Instance.PlatformSettings.m_defaultJoystickGUID, GetMappedTemplateElement(action.elementIdentifierId, hardwareGUID), action, iconStyle);
		// Still no glyph found? Revert to first element
		if (sprite == null)
			sprite = m_inputGlyphSets[0].GetGlyph(GetMappedTemplateElement(action.elementIdentifierId, hardwareGUID), action.axisRange, action.elementType, iconStyle);

		return sprite;
	}

	/// <summary>
	/// Uses only the platform default joystick's set and returns null when no set matches it.
	/// </summary>
	public Sprite GetDefaultGlyph(InputManager.ButtonType action, ButtonIconStyle iconStyle = ButtonIconStyle.Normal)
	{
		string defaultGUID = GameManager.Instance.PlatformSettings.m_defaultJoystickGUID;
		for (int i = 0; i < m_inputGlyphSets.Length; ++i)
		{
			if (m_inputGlyphSets[i].IsGlypsetForHardware(defaultGUID))
				return m_inputGlyphSets[i].GetDefaultGlyph(action, iconStyle);
		}
		return null;
	}

	Sprite FindGlyphID(string hardwareGUID, int elementID, Rewired.ActionElementMap action, ButtonIconStyle iconStyle = ButtonIconStyle.Normal)
	{
		if (!string.IsNullOrEmpty(hardwareGUID))
		{
			// Find correct source
			for (int i = 0; i < m_inputGlyphSets.Length; ++i)
			{
				if (m_inputGlyphSets[i].IsGlypsetForHardware(hardwareGUID))
				{
					if (m_inputGlyphSets[i].ContainsGlyphID(elementID))
						return m_inputGlyphSets[i].GetGlyph(elementID, action.axisRange, action.elementType, iconStyle);
					break;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the template's non-public joysticks field by reflection, so a rename of that field
	/// inside Rewired breaks this at runtime. Returns -1 when the GUID is not listed.
	/// </summary>
	public int GetMappedTemplateElement(int joystickElementID, string joystickGUID)
	{
		// Find the joystick map in the joystick template that matches the current joystick
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		FieldInfo field = m_joystickTemplate.GetType().GetField("joysticks", flags);
		List<Rewired.Data.Mapping.HardwareJoystickTemplateMap.Entry> joysticks = (List<Rewired.Data.Mapping.HardwareJoystickTemplateMap.Entry>)field.GetValue(m_joystickTemplate);
		// Try to find a matching joystick source
		for (int i = 0; i < joysticks.Count; ++i)
			if (joysticks[i].joystickGuid == joystickGUID)
				return joysticks[i].GetTemplateElementId(joystickElementID);
		return -1;
	}

	/// <summary>
	/// Mouse and any unhandled style or input type give null.
	/// </summary>
	public GenericButton GetGenericButton(InputManager.InputType type, ButtonIconStyle iconStyle = ButtonIconStyle.Normal)
	{
		switch (type)
		{
		case InputManager.InputType.Keyboard:
		case InputManager.InputType.AltKeyboard:
			switch(iconStyle)
			{
			case ButtonIconStyle.Normal:
				return m_genericKeyboardIcon;
			case ButtonIconStyle.Stroked:
				return m_genericKeyboardIconStroked;
			}
			break;
		case InputManager.InputType.Mouse:
			return null;
		case InputManager.InputType.Gamepad:
			switch(iconStyle)
			{
			case ButtonIconStyle.Normal:
				return m_genericGamepadIcon;
			case ButtonIconStyle.Stroked:
				return m_genericGamepadIconStroked;
			}
			break;
		}
		return null;
	}
}
