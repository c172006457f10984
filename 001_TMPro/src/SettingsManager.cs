/*
 * Holds the player's vsync, hint and vibration settings. It restores them, together with the
 * dialog text speed and instant-text option, from the settings save and packs them back into a
 * GraphicsSave. SettingsEdited marks a change, and a later SaveSettings call writes it out.
 */
using UnityEngine;

public class SettingsManager : BaseGameManager
{
    #region SETTINGS
    private bool m_vSyncOn;
    public bool VSyncOn { get { return m_vSyncOn; } }

    private bool m_hintsOn = true;
    public bool HintsOn { get { return m_hintsOn; } set { m_hintsOn = value; } }

    private bool m_vibrationOn = true;
    public bool VibrationOn { get { return m_vibrationOn; } set { m_vibrationOn = value; } }
    #endregion

    #region INIT
    public override void InitLoadSettings()
    {
        base.InitLoadSettings();
        // Nothing is restored when no settings data exists, which leaves the field defaults with
        // hints and vibration on.
        if (GameManager.SaveGame.HasSettingsData)
        {
            InitLoad(GameManager.SaveGame.SettingsContent.GraphicsSave);
        }
    }

    public void InitLoad(GraphicsSave save)
    {
        if (save.HasContent)
        {
            // Saved vsync is applied only on platforms that expose the graphics option; elsewhere
            // the current value stays.
            if (GameManager.Instance.PlatformSettings.m_graphicOptionEnabled)
            {
                SetVSync(save.VSyncOn);
            }
            GameManager.DialogManager.TextSpeed = save.TextSpeed;
            GameManager.DialogManager.InstantText = save.InstantText;
            // Saved hints are restored here along with the other settings.
            m_hintsOn = save.HintsEnabled;
            m_vibrationOn = save.VibrationOn;
        }
    }
    #endregion

    #region SAVE GRAPHICS
    private bool m_edited;
    public void SettingsEdited()
    {
        m_edited = true;
    }

    public void SaveSettings()
    {
        if (m_edited)
        {
            // The flag is cleared first, so repeated calls without a new edit do not write again.
            m_edited = false;
            GameManager.SaveGame.SaveSettings();
        }
    }

    public GraphicsSave SaveGraphics()
    {
        return new GraphicsSave(GameManager.DialogManager.TextSpeed, VSyncOn, GameManager.DialogManager.InstantText, HintsOn, VibrationOn);
    }

    public void SetVSync(bool vSyncOn)
    {
        m_vSyncOn = vSyncOn;
        // vSyncCount 1 waits for every vertical blank; 0 turns vsync off.
        QualitySettings.vSyncCount = (vSyncOn? 1 : 0);
    }
    #endregion
}
