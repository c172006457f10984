/*
 * Halts the critter and sets dontChase whenever this behaviour is activated; deactivation leaves
 * dontChase as set.
 */
using UnityEngine;

public class IdleCritterBehaviour : CritterBehaviour {
    public override bool ShouldActivate() {
        return false;
    }

    public override void ActivateBehaviour() {
        critter.Stop();
        critter.dontChase = true;
    }

    public override void DeactivateBehaviour() {
        
    }
}
