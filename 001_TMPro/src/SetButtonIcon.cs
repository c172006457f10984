using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets an image component to the correct button icon based on the ButtonType.
/// Also manages the instantiation and tracking of GenericButton objects.
/// </summary>
public class SetButtonIcon : MonoBehaviour
{
    [SerializeField]
    InputManager.Mode   m_mode;
    public InputManager.ButtonType buttonType;
    public ButtonIconStyle m_style;

    /// <summary>
    /// Image component to receive the sprite icon.
    /// </summary>
    [SerializeField]
    Image                   m_image;  
    /// <summary>
    /// The current GenericButton for this icon.
    /// </summary>
    GenericButton           m_currentGenericButton;

    /// <summary>
    /// Optional add a SetButtonIcon component to the PlayMakerFSM and call the 
    /// PlayMakerFSM.InvokeMethod() with the method name "UpdateIcon".
    /// </summary>
    [SerializeField]
    bool                    m_updateOnAwake = true;


    public Image                            IconImage
    {
        get { return m_image; }
    }
    

    #region MonoBehaviour
    /// <summary>
    /// Clears and hides the image first so no stale sprite shows while the icon is looked up.
    /// </summary>
    void Awake()
    {
        // If no image specified, get the image component from the attached game object.
        // We enable this after checking for the available of specific icons.
        if (m_image == null)
        {
            m_image = GetComponent<Image>();
        }
        
        if (m_image)
        {
            m_image.enabled = false;
            m_image.sprite = null;
        }

        // Both events are unsubscribed in OnDestroy; a missed unsubscribe leaves a handler
        // pointing at a destroyed object.
        GameManager.Instance.OnPlatformChangedEvent += PlatformChanged;
        GameManager.InputManager.m_onInputRemapped += InputRemapped;

        if (m_updateOnAwake)
        {
            UpdateIcon();
        }
    }

    void InputRemapped()
    {
        UpdateIcon();
    }

    /// <summary>
    /// Overload for remaps that carry a mode; it refreshes only when the remapped mode is this
    /// icon's mode.
    /// </summary>
    void InputRemapped(InputManager.Mode mode, InputManager.InputType inputType, InputManager.ControlType controlType)
    {
        if (m_mode == mode)
        {
            UpdateIcon();
        }
    }

    void OnEnable()
    {
        UpdateIcon();
    }
    
    void PlatformChanged(GlobalSettings.Platform newPlatform)
    {
        UpdateIcon();
    }

    void OnDestroy()
    {
        // Sometimes this object will be destroyed during the application shutdown process.
        // Check the game manager exists before trying to reference it..
        if (GameManager.Instance)
        {
            GameManager.InputManager.m_onInputRemapped -= InputRemapped;
            GameManager.Instance.OnPlatformChangedEvent -= PlatformChanged;
        }
    }

    #endregion

    public void SetButton(InputManager.ButtonType type)
    {
        // NoButton is ignored, and the current button and icon stay as they are.
        if (type != (InputManager.ButtonType)(-1))
        {
            buttonType = type;

            UpdateIcon();
        }
    }

    GUIInputIcon GetSprite()
    {
        return GameManager.InputManager.GetIconInfoForAction(buttonType, m_style, m_mode);
    }
    
    /// <summary>
    /// Rebuilds the icon from scratch. The old generic button is destroyed first so repeated calls
    /// never stack copies.
    /// </summary>
    public void UpdateIcon()
    {
        DestroyCurrentIcon();

        GUIInputIcon iconInfo = GetSprite();

        if (iconInfo != null)
        {
            // A generic button is spawned as a child object, and the image is left hidden.
            if (iconInfo.IsGenericButton)
            {
                SpawnGenericButton(iconInfo.ButtonPrefab, iconInfo.GenericButtonText);
            }
            else if (m_image)
            {
                m_image.sprite = iconInfo.Icon;
                m_image.enabled = true;
            }
        }
        else if (m_image)
        {
            // Disable the image so it doesn't register as having no texture.
            m_image.sprite = null;
            m_image.enabled = false;
        }
    }

    /// <summary>
    /// spawns a new GenericButton.
    /// </summary>
    /// <param name="button"></param>
    /// <param name="text"></param>
    void SpawnGenericButton(GenericButton button, string text)
    {
        // The new button is parented under this object, so destroying this object destroys it too.
        m_currentGenericButton = Instantiate(button) as GenericButton;
        m_currentGenericButton.SetParent(transform);
        m_currentGenericButton.Text = text;
    }

    /// <summary>
    /// Destroys the current generic button.
    /// </summary>
    void DestroyCurrentIcon()
    {
        if (m_currentGenericButton != null)
        {
            Destroy(m_currentGenericButton.gameObject);
            m_currentGenericButton = null;
        }
    }
}
