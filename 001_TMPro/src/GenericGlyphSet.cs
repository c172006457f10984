/*
 * Turns a Rewired ActionElementMap into a GUIInputIcon for controllers that have no dedicated
 * glyph set. Button elements are paired with m_button, and axis elements with m_axis. The text key
 * is the element identifier id. For axes bound to only one half of their range, the key gets a "+"
 * or "-" suffix.
 */
using System;
using UnityEngine;
using Rewired;

[Serializable]
public class GenericGlyphSet
{
    public GenericButton m_button;
    public GenericButton m_axis;

    public GUIInputIcon GetGenericGylph(ActionElementMap action)
    {
        switch(action.elementType)
        {
            case ControllerElementType.Axis:
                {
                    return GetAxisGlyph(action);
                }
            case ControllerElementType.Button:
                {
                    return GetButtonGlyph(action);
                }
        }

        // Any element type other than Axis or Button gives null, so callers must handle a missing
        // icon.
        return null;
    }

    private GUIInputIcon GetAxisGlyph(ActionElementMap action)
    {
        var elementIDString = action.elementIdentifierId.ToString();

        // Only half-axis bindings get a suffix, so id 3 on the negative half becomes "3-", and a
        // Full range leaves it as "3".
        switch (action.axisRange)
        {
            case AxisRange.Negative:
                {
                    elementIDString += "-";
                    break;
                }
            case AxisRange.Positive:
                {
                    elementIDString += "+";
                    break;
                }
        }

        return new GUIInputIcon(m_axis, elementIDString);
    }

    private GUIInputIcon GetButtonGlyph(ActionElementMap action)
    {
        return new GUIInputIcon(m_button, action.elementIdentifierId.ToString());
    }
}
