using UnityEngine;

[System.Serializable]
public class MenuSettings
{
    public MenuID ID;
    public GUIWindow prefab;              // The GUIWindow prefab associated with this menuID
    public bool spawnBackground;          // Do we want a background image? If not, we can leave scene unobstructed for scene that require visuals.
    public Sprite backgroundTexture;      // The background image, can be null as well if spawnBackground is true but we don't want a texture.

    /// <summary>
    /// Hidden from the inspector. These hold the spawned window and background.
    /// </summary>
    [HideInInspector]
    public Transform instance;

    [HideInInspector]
    public Transform bgInstance;
}
