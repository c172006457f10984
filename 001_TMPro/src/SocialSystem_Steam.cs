using UnityEngine;

/// <summary>
/// The social system SocialManager adds on Steam. Steam signs its user in before the game starts,
/// so the base system's behaviour holds: the active user counts as signed in, and a sign-in
/// request completes at once.
/// </summary>
public class SocialSystem_Steam : BaseSocialSystem
{
}
