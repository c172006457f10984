/*
 * Abstract base for a battle step that runs BaseBattleTask objects and raises two events, continue
 * and complete, each at most once. Subclasses add tasks in Execute. Each task's continue callback
 * tries to raise continue, and each finish callback removes the task and completes the action once
 * none remain. Update ticks the tasks and times the action out 10 seconds of Time.time after
 * Execute, unless m_doTimeout is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BattleAction
{
	public enum ActionCost
	{
		Non,
		Tiny,
		Low,
		Normal,
		High,
		Mega
	}

	public delegate void BattleActionEvent(BattleAction action);

	private bool hasContinued;
	private bool hasCompleted;
	private float timer;
	private const float timeout = 10;
	private bool m_requiredBeforeEnd;

	public BattleActionEvent onActionContinueEvent;
	public BattleActionEvent onActionCompleteEvent;
	private List<BaseBattleTask> battleTasks = new List<BaseBattleTask>();

	public float fitness = -1;
	protected bool m_doTimeout = true;

	public BattleAction()
	{
		hasContinued = false;
		hasCompleted = false;
	}

	public bool RequiredBeforeEnd
	{
		get
		{
			return m_requiredBeforeEnd;
		}
	}

	/// <summary>
	/// Handlers are stored before the subclass Execute runs, so tasks that finish synchronously
	/// inside AddNewTask can already raise them. An action that adds no tasks completes at once.
	/// </summary>
	public void Execute(BattleActionEvent actionContinueHandler, BattleActionEvent actionCompleteHandler)
	{
		timer = Time.time;
		onActionContinueEvent = actionContinueHandler;
		onActionCompleteEvent = actionCompleteHandler;
		Execute();
		if (battleTasks.Count == 0)
		{
			// close if no tasks
			Complete();
		}
	}

	protected abstract void Execute();

	protected void AddNewTask(BaseBattleTask task)
	{
		task.RegisterContinueHandler(TaskContinued);
		task.RegisterFinishHandler(TaskCompleted);
		battleTasks.Add(task);
		task.Execute();
	}

	private void TaskContinued(BaseBattleTask task)
	{
		Continue();
	}

	private void TaskCompleted(BaseBattleTask task)
	{
		battleTasks.Remove(task);
		if (battleTasks.Count == 0)
		{
			Complete();
		}
	}

	protected void Continue()
	{
		// Raises continue once, never after completion, and only while no task still answers
		// NeedToContinue. A later task continue call retries.
		if (!hasCompleted && !hasContinued && !HasTasksNeedingContinue())
		{
			hasContinued = true;
			Continued();
			onActionContinueEvent(this);
		}
	}

	private bool HasTasksNeedingContinue()
	{
		for (int i = 0; i < battleTasks.Count; i++)
		{
			if (battleTasks[i].NeedToContinue())
			{
				return true;
			}
		}
		return false;
	}

	protected virtual void Continued()
	{

	}

	private void Complete()
	{
		if (!hasCompleted)
		{
			// Forcing Continue first keeps the continue event ahead of the complete event.
			if (!hasContinued)
			{
				Continue();
			}
			hasCompleted = true;
			Completed();
			onActionCompleteEvent(this);
		}
	}

	protected virtual void Completed()
	{

	}

	public virtual bool IsValid()
	{
		return true;
	}

	public void Update()
	{
		for (int i = 0; i < battleTasks.Count; i++)
		{
			battleTasks[i].Update();
		}

		// For example, an Execute at Time.time 3 times out once Time.time reaches 13.
		if (m_doTimeout && timer + timeout <= Time.time)
		{
			TimeOut();
		}

	}

	public void TimeOut()
	{
		// A timed-out task finishes and removes itself from battleTasks, so a copy is walked.
		BaseBattleTask[] tasks = battleTasks.ToArray();
		for (int i = 0; i < tasks.Length; i++)
		{
			tasks[i].TimeOut();
		}
		Complete();
	}

	/// <summary>
	/// A one-way flag: nothing in this class clears it.
	/// </summary>
	public void SetRequired()
	{
		m_requiredBeforeEnd = true;
	}

	/// <summary>
	/// GUILayout calls are valid only inside Unity's OnGUI, so this must be called from there.
	/// </summary>
	public void OnDebugGUI()
	{
		OnDebugGUILight();
		for (int i = 0; i < battleTasks.Count; i++)
		{
			battleTasks[i].OnDebugGUI(i);
		}

	}

	public virtual void OnDebugGUILight()
	{
		GUILayout.Label(string.Format("{0}", GetType().Name));
	}
}
