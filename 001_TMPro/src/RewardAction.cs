/// <summary>
/// What a critter group gives when its critters despawn (CritterGroup.m_rewardOnDespawn). The
/// code sets and reads nothing on it.
/// </summary>
[System.Serializable]
public class RewardAction
{
}
