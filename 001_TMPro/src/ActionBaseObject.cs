/*
 * Base for scene actions driven by ActionManager. ActivateAction registers a completion handler,
 * plays the start audio, and hands off to the subclass through ActivateChild. A subclass calls
 * Completed when it finishes, which plays the end audio and fires the registered handlers.
 * Terminate drops the handlers without firing them.
 */
using UnityEngine;

public abstract class ActionBaseObject : SaveStateObject,ActionManager.IActivateAction
{
    public AudioActivator m_startAudio=new AudioActivator();
    public AudioActivator m_endAudio=new AudioActivator();
    ActionManager.ActionCompleted OnFinishedEvent;

    public virtual bool CanActivate()
    {
        return true;
    }
    
    public void Init()
    {
        InitChild();
    }
    protected virtual void InitChild()
    { }
	
	public void ActivateAction(ActionManager.ActionCompleted actionCompletedhHandler){
		// += lets repeated activations stack their handlers until the next Completed.
		OnFinishedEvent += actionCompletedhHandler;
        m_startAudio.Activate(gameObject);
		ActivateChild();
	}
	
    public void RegisterToCompletedEvent(ActionManager.ActionCompleted completedHandler)
    {
        OnFinishedEvent += completedHandler;
    }

    public virtual void Deactivate()
    {
    }

    protected virtual void ActivateChild(){}

    public virtual void TurnOn()
    {
    }

    public virtual void TurnOff()
    {
    }
	
	protected void Completed(){
        m_endAudio.Activate(gameObject);
		
		if (OnFinishedEvent != null){
			OnFinishedEvent();
			// Clearing after the invoke means each handler fires for one completion only, so later
			// completions need new registrations.
			OnFinishedEvent = null;
		}
	}

    public virtual void Terminate()
    {
        OnFinishedEvent = null;
    }
	


}
