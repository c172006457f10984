/*
 * Shows one controller layout when its stored joystick GUID matches the connected one, or when no
 * GUID is stored so it matches any joystick, and then shows only the child mode panels for the
 * given input mode.
 */
using UnityEngine;

public class ControllersMaps : MonoBehaviour
{
    [SerializeField]
    string m_joystickGUID;

    ControlsMenuMapMode[] m_mapModes;

    void Awake()
    {
        m_mapModes = GetComponentsInChildren<ControlsMenuMapMode>(true);
    }

	public bool UpdateMap(string joystickGUID, InputManager.Mode mode)
    {
        if (m_joystickGUID == joystickGUID || string.IsNullOrEmpty(m_joystickGUID))
        {
            SetActive(true, mode);
            return true;
        }
        else
        {
            SetActive(false, mode);
            return false;
        }
    }

    public void SetActive(bool active, InputManager.Mode mode)
    {
        gameObject.SetActive(active);
        if (active)
        {
            //Highlight for modes.
            for (int i = 0; i < m_mapModes.Length; ++i)
            {
                m_mapModes[i].UpdateMap(mode);
            }
        }
    }
}
