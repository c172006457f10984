using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tree of nested battle tasks. A task ends only when it has called TaskComplete and all of its
/// children have finished. Then it fires climax (if it has not already), its end actions, complete,
/// and finish, in that order.
/// </summary>
public abstract class BaseBattleTask
{
	List<BaseBattleTask> childrenTasks;

	// these are signals back to the task's parent
	public delegate void TaskEvent(BaseBattleTask task);
	public delegate void SimpleTaskEvent();

	// always fires once upon finish
	TaskEvent OnTaskFinishedEvent;

	//fires when a task has completed with itself and all sub tasks
	TaskEvent OnTaskCompleteEvent;

	// Fires when ever a task triggers some sort of final result, ex: a combination of database updates, visual event changes, UI changes, etc...
	TaskEvent OnTaskClimaxEvent;

	// Fires when a continue happens
	TaskEvent OnTaskContinueEvent;

	//This simulates putting a TaskComplete in the ExecuteTask;
	protected bool completeIfNoSubTasks;

	// this shows that the task has processed itself (sometimes before it's completed)
	protected bool m_taskContinued;

	// this shows that the task has fiored it's climax event
	protected bool m_taskClimaxed;

	// this is set when the task actually ends (removed from BattleManager tasks)
	protected bool m_taskCompleted;

	// this is set when task gets to this point
	protected bool m_taskEnded;

	// Sometimes the continue should finish before the children. Ex. Aim/Focus messages needs to finish before the ability trigger tasks complete.
	protected bool m_mustContinue;

	
	public BaseBattleTask()
	{
		childrenTasks = new List<BaseBattleTask>();
		// Finish is left unset, so a task run on its own without a parent that registers it will
		// hit a null delegate when it ends.
		OnTaskCompleteEvent = delegate { };
		OnTaskClimaxEvent = delegate { };
		OnTaskContinueEvent = delegate { };
	}
	
	public BaseBattleTask(TaskEvent taskCompleteHandler)
	{
		childrenTasks = new List<BaseBattleTask>();
		OnTaskCompleteEvent = delegate { };
		OnTaskClimaxEvent = delegate { };
		OnTaskContinueEvent = delegate { };
		RegisterCompleteHandler(taskCompleteHandler);
	}
	
	/// <summary>
	/// Assigns rather than adds, so only the parent can hold this slot.
	/// </summary>
	public void RegisterFinishHandler(TaskEvent taskFinishHandler)
	{
		OnTaskFinishedEvent = taskFinishHandler;
	}

	public void RegisterCompleteHandler(TaskEvent taskCompleteHandler)
	{
		OnTaskCompleteEvent += taskCompleteHandler;
	}
	
	public void RegisterClimaxHandler(TaskEvent taskClimaxHandler)
	{
		OnTaskClimaxEvent += taskClimaxHandler;
	}

	public void RegisterContinueHandler(TaskEvent taskContinueHandler)
	{
		OnTaskContinueEvent += taskContinueHandler;
	}

	public void Execute()
	{
		ExecuteTask();

		// With completeIfNoSubTasks set, a task that adds no children completes right after it
		// executes.
		if(completeIfNoSubTasks && childrenTasks.Count == 0)
		{
			TaskComplete();
		}
	}

	protected virtual void ExecuteTask()
	{

	}

	protected void NewSubTask(BaseBattleTask task)
	{
		// Children added after the task has ended are dropped silently.
		if(!m_taskEnded)
		{			
			task.RegisterContinueHandler(SubTaskContinued);
			task.RegisterFinishHandler(SubTaskComplete);
			childrenTasks.Add(task);
			// The child runs at once and can finish inside this call, before NewSubTask returns.
			task.Execute();
		}
	}

	private void SubTaskContinued(BaseBattleTask task)
	{
		TaskContinue();
	}

	private void SubTaskComplete(BaseBattleTask task)
	{		
		// A child finishing only ends this task if it has already called TaskComplete and no other
		// children remain.
		childrenTasks.Remove(task);
		EndTask();
	}

	protected void TaskClimax()
	{
		if(!m_taskClimaxed)
		{
			m_taskClimaxed = true;
			OnTaskClimaxEvent(this);
		}
	}

	protected void TaskContinue()
	{
		// Continue fires once, and is held back while any child still needs to continue. It can
		// still fire before the task completes.
		if(!m_taskContinued && !HasSubTasksNeedingContinue())
		{
			m_taskContinued = true;	
			OnTaskContinueEvent(this);
		}
	}

	public bool NeedToContinue()
	{
		if(m_mustContinue && !m_taskContinued)
		{
			return true;
		}

		if(HasSubTasksNeedingContinue())
		{
			return true;
		}

		return false;
	}

	private bool HasSubTasksNeedingContinue()
	{
		for(int i = 0; i < childrenTasks.Count; i++)
		{
			if(childrenTasks[i].NeedToContinue())
			{
				return true;
			}
		}

		return false;
	}

	protected void TaskComplete()
	{
		if(!m_taskCompleted)
		{
			m_taskCompleted = true;
			EndTask();
		}
	}

	protected virtual void DoEndActions()
	{

	}

	private void EndTask()
	{

		if(childrenTasks.Count == 0 && m_taskCompleted && !m_taskEnded)
		{
			m_taskEnded = true;
			TaskClimax();
			DoEndActions();
			OnTaskCompleteEvent(this);
			OnTaskFinishedEvent(this);
		}
	}

	/// <summary>
	/// Times out the children first, from the deepest level up, so the parent's completion sees
	/// them gone.
	/// </summary>
	public void TimeOut()
	{
		BaseBattleTask[] children = childrenTasks.ToArray();
		for(int i = 0; i < children.Length; i++)
		{
			children[i].TimeOut();
		}

		TimeOutTask();
		TaskComplete();
	}

	protected virtual void TimeOutTask()
	{

	}

	public void Update()
	{
		UpdateChild();

		for(int i = 0; i < childrenTasks.Count; i++)
		{
			// Uses a live count, because a child that ends can remove itself from the list during
			// the loop.
			childrenTasks[i].Update();
		}
	}

	// would basically have all children.Update() before, case by case basis
	protected virtual void UpdateChild()
	{
		
	}

	//DEBUG
	public void OnDebugGUI(int index)
	{
		GUILayout.Label(string.Format("Task {0}: {1}", index, GetType().Name));
		for(int i = 0; i < childrenTasks.Count; i++)
		{
			childrenTasks[i].OnDebugGUI(i);
		}
	}

}
