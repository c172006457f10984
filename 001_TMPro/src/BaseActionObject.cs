/*
 * Base for objects that can be triggered, storing an enabled flag that is saved through
 * SaveStateObject as 0 or 1 and restored by LoadState. Subclasses extend setup, triggering and
 * activation through the virtual child methods.
 */
using UnityEngine;

//contains all action object information
public abstract class BaseActionObject : SaveStateObject
{
    public bool needsInteractionAnim = false;

    public bool usePosition = false;
    public bool oneShot = false;

    public Transform position;

    public bool enabledAtStart = true;
    public bool isEnabled = false;
    public bool activated { get; private set; }

    /// <summary>
    /// Set only by LoadState, so that a restored enabled value is not overwritten by
    /// enabledAtStart.
    /// </summary>
    bool loaded = false;

    override protected void AwakeChild()
    {
        // When LoadState has already applied a saved value, that value is kept; otherwise the
        // object starts with enabledAtStart.
        if (!loaded)
        {
            isEnabled = enabledAtStart;
        }
    }

    public bool InitInteraction()
    {
        // InitChild is called even when the object is disabled, since it is evaluated before
        // isEnabled.
        if(InitChild() && isEnabled)
        {
            return true;
        }

        return false;
    }

    //Child setup...
    protected virtual bool InitChild()
    {
        return true;
    }

    public void Trigger()
    {
        //one shot..
        if (oneShot)
        {
            // A one-shot object is disabled and saved before TriggerChild runs, so the child
            // already sees isEnabled as false.
            Disable();
        }

        TriggerChild();
    }

    //Child calls...
    protected virtual void TriggerChild()
    {

    }

    public virtual void Entered()
    {

    }

    public virtual void Exited()
    {

    }

    protected virtual void SetActiveChild()
    {

    }

    protected virtual void SetDeactiveChild()
    {

    }

    //Sequence is Completed..
    protected void Completed()
    {
        GameManager.ActionObjectManager.ActionObjectDone();
    }

    //Set Active/Deactive values...
    public void SetActive()
    {
        activated = true;
        SetActiveChild();
    }

    public void SetDeactive()
    {
        activated = false;
        SetDeactiveChild();
    }
    //****************************************

    //State Related Functions..
    public void Toggle()
    {
        if (isEnabled)
        {
            Disable();
        }
        else
        {
            Enable();
        }
    }

    public void Enable()
    {
        isEnabled = true;
        SaveState();
    }

    public void Disable()
    {
        isEnabled = false;
        SaveState();
    }

    public override void LoadState()
    {
        // With no saved value, isEnabled is left as it was and loaded stays false.
        bool? savedActivation = GetSavedActivation();
        if (savedActivation.HasValue)
        {
            isEnabled = savedActivation.Value;
            loaded = true;
        }
    }

    protected override int GetState()
    {
        //STATE TABLE
        // 0 - false
        // 1 - true

        return isEnabled == false
            ? 0
            : 1;
    }

    protected override bool GetEnabled()
    {
        return isEnabled;
    }
}
