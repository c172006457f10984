/*
 * Swaps an Animator's controller between two assets while keeping the current animation position.
 * Inspector booleans act as one-shot commands that clear themselves. A request fires the ToIdle
 * trigger and stores the target controller. Switched turns a pending request into shouldSwitch,
 * and the next Update replaces the controller and replays the same state at the same normalized
 * time.
 */
using UnityEngine;

public class AnimatorSwitcher : MonoBehaviour
{
    public RuntimeAnimatorController controller1;
    public RuntimeAnimatorController controller2;
    public bool switchTo1;
    public bool switchTo2;
    public bool toStance;
    public string stateName;
    public Animator animator;


    private RuntimeAnimatorController nextController;
    private bool isSwitching;
    private bool shouldSwitch;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (switchTo1)
        {
            SwitchTo(controller1);
            switchTo1 = false;
        }

        if (switchTo2)
        {
            SwitchTo(controller2);
            switchTo2 = false;
        }

        if (shouldSwitch)
        {
            Switch();
        }

        if (toStance)
        {
            animator.SetTrigger("ToStance");
            toStance = false;
        }
    }

    private void Switch()
    {
        // Read before the controller is replaced, so the name hash and time come from the state
        // that was playing. The new controller needs a state with the same name on layer 0.
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        float normalizedTime = info.normalizedTime;
        animator.runtimeAnimatorController = nextController;
        animator.Play(info.shortNameHash, 0, normalizedTime);
        shouldSwitch = false;
    }

    private void SwitchTo(RuntimeAnimatorController controller)
    {
        animator.SetTrigger("ToIdle");
        nextController = controller;
        // Marks a request as pending; nothing changes on the Animator until Switched converts it
        // and Update runs Switch.
        isSwitching = true;
    }

    private void Switched()
    {
        if (isSwitching)
        {
            shouldSwitch = true;
            isSwitching = false;
        }
    }
}
