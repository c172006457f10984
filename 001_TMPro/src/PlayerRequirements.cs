/// <summary>
/// Requirement list whose entries each check which character is the player.
/// </summary>
[System.Serializable]
public class PlayerRequirements : BaseGameRequirements<PlayerRequirement>
{
    public PlayerRequirements()
    {

    }

}
