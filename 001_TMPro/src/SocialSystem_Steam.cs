using UnityEngine;

/// <summary>
/// The social system on Steam: the player is the user signed in to the running Steam client. Only
/// an initialised Steam (SteamManager.Initialized) counts as a signed-in user; without a Steam
/// client no user is signed in and every sign-in request fails.
/// </summary>
public class SocialSystem_Steam : BaseSocialSystem
{
    /// <summary>
    /// The one local Steam user.
    /// </summary>
    private const int m_steamUserID = 1;

    public override void Init()
    {
        base.Init();

        m_userID = SteamManager.Initialized ? m_steamUserID : 0;
    }

    public override bool IsActiveUserSignedIn()
    {
        return SteamManager.Initialized;
    }

    /// <summary>
    /// Steam signs the user in before the game starts, so a request completes at once with the
    /// Steam user, or fails when Steam is not running.
    /// </summary>
    public override void RequestSignIn(bool grabFromController = false)
    {
        if (SteamManager.Initialized)
        {
            OnUserSignInRequestComplete(m_steamUserID);
        }
        else
        {
            OnUserSignInFailed(0);
        }
    }
}
