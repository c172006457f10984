/*
 * Battle task that switches the battle camera manager to its ability camera for the given ability
 * and camera state. It then completes at once, without waiting on the camera.
 */
using System.Xml.Serialization;

public class BattleTaskAbilityCamera : BaseBattleTask
{
    BaseAbility ability;
    BattleCameraManager.CameraControlSettings.State state;

    public BattleTaskAbilityCamera( BaseAbility ability, BattleCameraManager.CameraControlSettings.State state )
    {
        this.ability = ability;
        this.state = state;
    }

    protected override void ExecuteTask()
    {        
        GameManager.BattleManager.cameraManager.ActivateAbilityCamera( ability, state );
        TaskComplete();
    }
}
