using UnityEngine;

/// <summary>
/// The root of a menu, prompt or pop-up window. Open shows the window and Close hides it; both only
/// switch the window's object on or off, so the menus under it receive their own OnEnable and
/// OnDisable. GUIManager sends "Close" to a menu instance through BroadcastMessage, which reaches
/// Close here too.
/// </summary>
public class GUIWindow : MonoBehaviour
{
    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
