/*
 * Plays an animation state on an animation object that GetActionObject resolves from
 * m_actionObject and animationID. The object is registered with the action manager so that
 * EndAction runs when the manager calls back.
 */
using UnityEngine;

[ActionAttribute("Graphic/Animation")]
public class ActionAnimation : ActionBase
{
    public ActionAnimationObject m_actionObject;
    public int animationID = -1;
    public int animationStateIndex = -1;

    protected override void Activate()
    {
        ActionAnimationObject animationObject = this.GetActionObject<ActionAnimationObject>(m_actionObject, animationID);

        // The object is registered with EndAction before the animation is started.
        GameManager.ActionManager.ActivateAction(animationObject, EndAction);
        animationObject.ActivateAnimation(animationStateIndex);
    }

    public override bool CanInherit()
    {
        return true;
    }

    /// <summary>
    /// Returns null when no object resolves, so callers must allow for that.
    /// </summary>
    public override GameObject GetInheritedObject()
    {
        ActionAnimationObject animationObject = this.GetActionObject<ActionAnimationObject>(m_actionObject, animationID);

        if (animationObject)
        {
            return animationObject.gameObject;
        }
        return null;
    }
}
