/*
 * Ability that, while active, sets the engage manager's critter view range to a fixed value,
 * applies a material effect to the player's meshes and switches the controller to walking. Ending
 * the ability undoes all three changes.
 */
using UnityEngine;

public class InGameAbilityAmon : InGameAbilityController 
{
    [SerializeField] [DatabaseListAttribute("Abilities/Effects/MaterialEffects/", false, false)]
    private int m_sneakEffect;
    public float m_sneakSpeed = 4f;
    private float m_normalSpeed;
    public float m_critterViewRange = 3f;

    public override void Init()
    {
    }
    
    /// <summary>
    /// Usable only while the engage manager reports that it cannot engage. Once this returns false,
    /// the base controller ends an active ability.
    /// </summary>
    public override bool CanUse() 
    {
        if (GameManager.EngageManager.CanEngage)
            return false;
        return true;
    }

    public override void AbilityBegin() 
    {
        base.AbilityBegin();
        GameManager.EngageManager.CritterViewRangeAbsolute = m_critterViewRange;
        controller.VisualCharacter.VisualPart.MeshesSetMaterialEffect(m_sneakEffect);
        controller.ToggleWalk(true);
    }

    public override void AbilityEnd() 
    {
        base.AbilityEnd();
        GameManager.EngageManager.ResetCritterViewRangeModification();
        controller.VisualCharacter.VisualPart.MeshesStopMaterialEffect(m_sneakEffect);
        controller.ToggleWalk(false);
    }
}
