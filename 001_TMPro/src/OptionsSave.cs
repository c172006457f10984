/*
 * Groups the audio, graphics, input and language save objects under one settings record. Default
 * builds the group from blank sub-saves. Save asks each GameManager subsystem to produce its own
 * current sub-save. Unlike the other records here, SettingsSave has no BaseSaveObject base.
 */
using System;
using UnityEngine;
using VoxelBusters.RuntimeSerialization;

[Serializable] [RuntimeSerializable(true, false)]
public class SettingsSave
{
    [SerializeField] [RuntimeSerializeField]
    private AudioSave m_audioSave;
    [SerializeField] [RuntimeSerializeField]
    private GraphicsSave m_graphicsSave;
    [SerializeField] [RuntimeSerializeField]
    private UserDataStoreSave m_inputSave;
    [SerializeField] [RuntimeSerializeField]
    private InputMapSave m_controlsSave;
    [SerializeField] [RuntimeSerializeField]
    private LanguageSave m_languageSave;

    public SettingsSave() { }

    public AudioSave AudioSave { get { return m_audioSave; } }
    public GraphicsSave GraphicsSave { get { return m_graphicsSave; } }
    public UserDataStoreSave InputSave { get { return m_inputSave; } }
    public InputMapSave ControlsSave { get { return m_controlsSave; } }
    public LanguageSave LanguageSave { get { return m_languageSave; } }

    /// <summary>
    /// Each sub-save is built with its parameterless constructor, so volumes are 0 and flags are
    /// false.
    /// </summary>
    public static SettingsSave Default() {
        var save = new SettingsSave();
        save.m_audioSave = new AudioSave();
        save.m_graphicsSave = new GraphicsSave();
        save.m_inputSave = new UserDataStoreSave();
        save.m_languageSave = new LanguageSave();
        return save;
    }

    /// <summary>
    /// Each manager builds its own sub-save, so the format of each part is set by that manager's
    /// Save method.
    /// </summary>
    public static SettingsSave Save() {
        var settings = new SettingsSave();
        settings.m_audioSave = GameManager.AudioManager.Save();
        settings.m_graphicsSave = GameManager.SettingsManager.SaveGraphics();
        settings.m_inputSave = GameManager.InputManager.SaveRewired();
        settings.m_languageSave = GameManager.Localization.Save();
        return settings;
    }
}

[Serializable, RuntimeSerializable(true, false)]
public class LanguageSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private SystemLanguage m_language;
    [SerializeField] [RuntimeSerializeField]
    private FoMLanguage m_fomLanguage;

    /// <summary>
    /// Only m_fomLanguage is set here, and m_language is left at its default.
    /// </summary>
    public LanguageSave() { }
    public LanguageSave(FoMLanguage language) : base(saveAttempted: true) { m_fomLanguage = language; }

    /// <summary>
    /// When the stored language is None, this falls back to converting the stored Unity
    /// SystemLanguage through LocalizationManager. Otherwise it returns the stored language
    /// directly.
    /// </summary>
    public FoMLanguage Language { get { return m_fomLanguage == FoMLanguage.None ? LocalizationManager.ConvertUnityLanguage(m_language) : m_fomLanguage; } }
}

[Serializable] [RuntimeSerializable(true, false)]
public class AudioSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private float m_musicVolume;
    [SerializeField] [RuntimeSerializeField]
    private float m_sfxVolume;
    [SerializeField] [RuntimeSerializeField]
    private float m_ambienceVolume;

    public AudioSave() { }
    /// <summary>
    /// Volumes are stored exactly as passed, with no clamping or range check.
    /// </summary>
    public AudioSave(float musicVolume, float sfxVolume, float ambienceVolume) : base(saveAttempted: true) {
        m_musicVolume = musicVolume;
        m_sfxVolume = sfxVolume;
        m_ambienceVolume = ambienceVolume;
    }

    public float MusicVolume { get { return m_musicVolume; } }
    public float SFXVolume { get { return m_sfxVolume; } }
    public float AmbienceVolume { get { return m_ambienceVolume; } }
}

[Serializable] [RuntimeSerializable(true, false)]
public class GraphicsSave : BaseSaveObject
{
    [SerializeField] [RuntimeSerializeField]
    private float m_textSpeed;
    [SerializeField] [RuntimeSerializeField]
    private bool m_instantText;
    [SerializeField] [RuntimeSerializeField]
    private bool m_hintsEnabled;
    [SerializeField] [RuntimeSerializeField]
    private bool m_vSyncOn;
    [SerializeField] [RuntimeSerializeField]
    private bool m_vibrationOn;

    public GraphicsSave() { }
    /// <summary>
    /// The argument order (textSpeed, vSyncOn, instantText, hintsOn, vibrationOn) differs from the
    /// field order, so callers must match the parameter list rather than the field layout.
    /// </summary>
    public GraphicsSave(float textSpeed, bool vSyncOn, bool instantText, bool hintsOn, bool vibrationOn) : base(saveAttempted: true) {
        m_vSyncOn = vSyncOn;
        m_textSpeed = textSpeed;
        m_instantText = instantText;
        m_hintsEnabled = hintsOn;
        m_vibrationOn = vibrationOn;
    }

    public float TextSpeed { get { return m_textSpeed; } }
    public bool InstantText { get { return m_instantText; } }
    public bool HintsEnabled { get { return m_hintsEnabled; } }
    public bool VSyncOn { get { return m_vSyncOn; } }
    public bool VibrationOn { get { return m_vibrationOn; } }
}
