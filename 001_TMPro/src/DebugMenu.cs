using UnityEngine;

public class DebugMenu 
{
    protected Rect m_debugWindow = new Rect(50, 50, 250, 800);
    Color m_savedColor;
    
    bool m_focused;
    string m_title;
    Rect m_dragWindow;
    // Menu window ids start above the manager debug windows' ids (8 to 524288), so an open menu
    // never shares an id with them.
    const int FirstWindowId = 1 << 20;
    static int s_nextWindowId = FirstWindowId;
    int m_windowId;

    public DebugMenu()
    {
        // The window title is the type name with every "Debug" and "Menu" removed, so
        // DebugMenuAudio is titled "Audio" and DebugTurnMenu "Turn".
        m_title = GetType().Name.Replace("Debug", string.Empty).Replace("Menu", string.Empty);
        m_windowId = s_nextWindowId++;
        // Runs in the base constructor, so GetSize and Init overrides execute before any derived
        // field initialisers or constructor body; they must not rely on derived state set there.
        m_debugWindow = GetSize();   
        Init();
    }

    /// <summary>
    /// Allows us to set up the window before rendering
    /// </summary>
    protected virtual void Init() { }

    /// <summary>
    /// Handles the window for this particular menu,
    /// Can overload to ignore this window for alternative windows
    /// </summary>
    public virtual void OnWindowGUI()
    {
        // Every menu uses its own window id.
        m_debugWindow = GUI.Window(m_windowId, m_debugWindow, OnDebugGUIHandler, m_title);

        // The drag strip is the top 20 pixels of the window, rebuilt after GUI.Window so it
        // follows any resize.
        m_dragWindow = new Rect(0, 0, m_debugWindow.width, 20);
    }

    /// <summary>
    /// Draws the contents of the window for this particular menu
    /// </summary>
    void OnDebugGUIHandler(int id)
    {
        GUI.DragWindow(m_dragWindow);
        // The close button is tinted red while this menu holds focus; ActiveOn and ActiveOff must
        // be called in pairs with the same flag so the saved colour is restored.
        ActiveOn(m_focused);
        
        // Title
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("X", GUILayout.Width(25)))
        {
            GameManager.DebugManager.ToggleDebugMenu(GetType());
        }
        GUILayout.EndHorizontal();

        ActiveOff(m_focused);

        OnGUI();        
    }

    /// <summary>
    /// Can be overloaded to alter the window initial window position
    /// </summary>
    public virtual Rect GetSize()
    {
        return new Rect(50, 50, 250, 800);
    }

    /// <summary>
    /// Called when gui has focus
    /// </summary>
    public virtual void OnInput() { }


    /// <summary>
    /// GUI calls when gui is on
    /// </summary>
    public virtual void OnGUI() { }

    /// <summary>
    /// Active on
    /// </summary>
    protected void ActiveOn(bool active)
    {
        if (active)
        {
            // Only one colour is saved, so nested ActiveOn calls with true would overwrite the
            // first saved colour.
            m_savedColor = GUI.color;
            GUI.color = Color.red;
        }
    }

    /// <summary>
    /// Active off
    /// </summary>
    protected void ActiveOff(bool active)
    {
        if (active)
        {
            GUI.color = m_savedColor;
        }
    }

    public void SetFocus(bool focus)
    {
        m_focused = focus;
    }
}
