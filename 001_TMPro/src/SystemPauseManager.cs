using UnityEngine;

/// <summary>
/// Some things have to pause that are not in the scene and that are not persistant.
/// The best example is popup windows.
/// This is a manager for those popups and also will determine how to handle each type of popup.
/// </summary>
public class SystemPauseManager : BaseGameManager
{

    private bool m_paused;


    public override void PreInit()
	{
		base.PreInit();
        m_pauseLevel = PauseManager.PauseLevel.Time;
	}

    /// <summary>
    /// Time scale 0 is registered under this manager as its source, so UnPause must unregister the
    /// same object to lift it.
    /// </summary>
    protected override void Pause()
    {
        base.Pause();
        GameManager.TimeManager.RegisterTime(0f, this);
        GameManager.AudioManager.PauseAudio();
        m_paused = true;
    }

    protected override void UnPause()
    {
        base.UnPause();
        GameManager.TimeManager.UnRegister(this);
        GameManager.AudioManager.Resume();
        m_paused = false;
    }



	/// <summary>
	/// Reset always unpauses, even when not paused, so time and audio are restored after a reset.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
        UnPause();
	}
}
