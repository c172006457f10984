/*
 * Builds the controls screen: on enable and on every controller connection it either shows the
 * platform controls and refreshes per-platform maps, or hides them and hands off to the generic
 * controls mapper. ControlsMenu keeps the selected mode tab as an int. Each ControlsMenuMap
 * activates only for the current platform and picks which ControllersMaps child to show, falling
 * back to a default or the first map. Each ControllersMaps then shows the ControlsMenuMapMode
 * panels for that mode.
 */
using UnityEngine;

public class ControlsMenu : MonoBehaviour
{
    [SerializeField]
    GameObject m_platformControls;

    ControlsMenuMap[] m_controlsMap;

    [SerializeField]
    GUITemplate m_tabHeader;

    int m_currentMode;

    void Awake()
    {
        m_controlsMap = GetComponentsInChildren<ControlsMenuMap>(true);
    }

    void OnEnable()
    {
        // Subscribing before the immediate call keeps the screen in step with later connections,
        // and OnDisable removes the handler so a hidden menu is not updated.
        GameManager.InputManager.m_onControllerConnected += OnControllerConnected;
        OnControllerConnected();
    }

    void OnControllerConnected()
    {
        //Either open platform controls or normal controller mapper.
        if (GameManager.SocialManager.IsConsolePlatform())
        {
            m_platformControls.SetActive(true);
            m_currentMode = 0;
            UpdateControlsMap();
        }
        else
        {
            m_platformControls.SetActive(false);
            GameManager.GUIManager.OpenControlsMapper();
        }
    }

    void OnDisable()
    {
        GameManager.InputManager.m_onControllerConnected -= OnControllerConnected;
    }

	public void HandleAction(MenuAction action)
    {
        if (GameManager.SocialManager.IsConsolePlatform())
        {
            // The tab header is given three entries, mode indices 0 to 2, which GetCurrentMode
            // casts to InputManager.Mode; only when it returns true do the move sound and the map
            // refresh happen.
            if(PartyMenu.HandleTabHeader(action, ref m_currentMode, 3))
            {
                GameManager.GUIManager.guiAudio.PlayAudio(GUIAudio.AudioType.Selection_Move);
                UpdateControlsMap();
            }
        }
    }

    void UpdateControlsMap()
    {
        m_tabHeader.OnUpdateGUI(FoMViews.ToggleStripView(m_currentMode, 3));

        FoMPlatformSettings.Platforms platform = GameManager.Instance.CurrentPlatform;
        for (int i = 0; i < m_controlsMap.Length; ++i)
        {
            m_controlsMap[i].UpdateMap(platform, GetCurrentMode());
        }
    }

    InputManager.Mode GetCurrentMode()
    {
        return (InputManager.Mode)m_currentMode;
    }

}

public class ControlsMenuMap : MonoBehaviour
{
    [SerializeField]
    FoMPlatformSettings.Platforms m_platform;

    ControllersMaps[] m_controllerMaps;

    [SerializeField]
    ControllersMaps m_defaultMap;

    void Awake()
    {
        m_controllerMaps = GetComponentsInChildren<ControllersMaps>(true);
    }

    public void UpdateMap(FoMPlatformSettings.Platforms platform, InputManager.Mode mode)
    {
        if(platform == m_platform)
        {
            bool hasMap = false;
            gameObject.SetActive(true);
            // Every child is asked rather than stopping at the first match, because UpdateMap also
            // deactivates each child that does not match.
            for (int i = 0; i < m_controllerMaps.Length; ++i)
            {
                if (m_controllerMaps[i].UpdateMap(GameManager.InputManager.GetJoystickGUID(), mode))
                {
                    hasMap = true;
                }
            }

            if(!hasMap)
            {
                //Try to set default.
                if(m_defaultMap)
                {
                    m_defaultMap.SetActive(true, mode);
                }
                //Or fall back to first.
                else if(m_controllerMaps.Length > 0)
                {
                    m_controllerMaps[0].SetActive(true, mode);
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}

public class ControlsMenuMapMode : MonoBehaviour
{
    [SerializeField]
    InputManager.Mode m_mode;

    public void UpdateMap(InputManager.Mode mode)
    {
        gameObject.SetActive(m_mode == mode);
    }
}
