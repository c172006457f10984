/*
 * Drives an NPC through a queue of behaviours, each of which runs its own ordered list of tasks
 * one after another. Each frame the component's Update ticks the current behaviour, which ticks
 * its current task. A task ends by calling TaskFinished on its behaviour; when the behaviour's
 * last task ends, it calls back into the NPC, which clears the current behaviour so the next
 * Update pulls the front of the queue. When the queue runs dry, the NPC asks the interaction-node
 * manager for a node and queues a walk there followed by an interaction, or an idle behaviour if
 * no node is granted. Talking and forced interactions are injected by inserting behaviours into
 * the queue and interrupting the current one, which stops only when its current task allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPCBehaviour : MonoBehaviour
{
    public enum MainState
    {
        Idle = 0,
        Walking,
        Interacting,
        Talking
    }

    /// <summary>
    /// Per-NPC configuration that Init reads from the NPC data: the interaction categories handed
    /// to the node manager when asking for a node, and the per-animation interaction settings
    /// searched by GetInteractionSettings.
    /// </summary>
    [Serializable]
    public class NPCBehaviourSettings
    {
        [SerializeField]
        private int[] m_interactionCategories;

        public int[] InteractionCategories
        {
            get { return m_interactionCategories; }
        }

        [SerializeField]
        private NPCInteractionSettings[] m_interactionSettings;

        public NPCInteractionSettings[] InteractionSettings
        {
            get { return m_interactionSettings; }
        }

        /// <summary>
        /// Linear scan that returns true on the first equal entry, and false for an empty array.
        /// </summary>
        public bool HasCategory(int category)
        {
            for (int i = 0; i < m_interactionCategories.Length; ++i)
            {
                if (m_interactionCategories[i] == category)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Base for one behaviour. BuildTaskSchedule fills the task list once, through Init, and each
    /// Enter replays that list from the first task. Tasks advance at most one per frame, because
    /// TaskFinished only clears the current task and the following Update starts the next one.
    /// </summary>
    public abstract class StateBehaviour
    {
        protected abstract void BuildTaskSchedule();

        // --------------------------------------------------

        private StateTask m_currentTask;

        /// <summary>
        /// Built once and kept across re-entries, so a behaviour put back in the queue after an
        /// interruption runs the same task objects again from the start.
        /// </summary>
        private List<StateTask> m_taskQueue;

        /// <summary>
        /// Enter sets this to -1 so that the first NextTask lands on index 0.
        /// </summary>
        private int m_currentTaskIndex;

        protected NPCBehaviour m_npc;

        /// <summary>
        /// Set by Interrupt and cleared only by Enter; while it is set, NextTask skips every
        /// interruptable task instead of entering it.
        /// </summary>
        private bool m_interrupted;

        private bool m_tempInterrupted;

        /// <summary>
        /// The handlers run once when the behaviour exits and are then dropped, so a re-entered
        /// behaviour does not fire them a second time.
        /// </summary>
        private ActionManager.ActionCompleted m_onStateComplete;

        // --------------------------------------------------

        protected StateBehaviour(NPCBehaviour npc)
        {
            m_npc = npc;
            m_taskQueue = new List<StateTask>();
        }

        public NPCBehaviour NPC
        {
            get { return m_npc; }
        }

        public bool Interrupted
        {
            get { return m_interrupted; }
        }

        public bool TempInterrupted
        {
            get { return m_tempInterrupted; }
        }

        /// <summary>
        /// Must run before Enter: NextTask reads the task list at index 0, and an empty list would
        /// throw.
        /// </summary>
        public void Init()
        {
            BuildTaskSchedule();
        }

        /// <summary>
        /// Resetting the flags lets a behaviour that was requeued after an interruption run
        /// normally. The first task then starts synchronously; a task whose Enter completes at once
        /// calls TaskFinished inside this call.
        /// </summary>
        public virtual void Enter()
        {
            m_interrupted = false;
            m_tempInterrupted = false;

            m_currentTaskIndex = -1;

            NextTask();
        }

        public void RegisterToStateComplete(ActionManager.ActionCompleted completedHandler)
        {
            m_onStateComplete += completedHandler;
        }

        protected void AddTask(StateTask task)
        {
            m_taskQueue.Add(task);
        }

        protected void ResetTasks()
        {
            m_taskQueue.Clear();
        }

        /// <summary>
        /// A null current task means the previous one finished; the next task starts here rather
        /// than in TaskFinished, which delays each handover to the next frame.
        /// </summary>
        public virtual void Update()
        {
            if(m_currentTask != null)
            {
                m_currentTask.Update();
            }
            else
            {
                NextTask();
            }
        }

        protected virtual void Finish()
        { }

        /// <summary>
        /// The order of these calls matters. BehaviourFinishing plans new work only when the queue
        /// is empty. Finish lets the subclass release its node. The completion handlers run next.
        /// Only then does BehaviourFinished clear the NPC's current behaviour, so its next Update
        /// picks up the queue.
        /// </summary>
        protected void Exit()
        {
            m_npc.BehaviourFinishing();

            Finish();

            if(m_onStateComplete != null)
            {
                m_onStateComplete.Invoke();
                m_onStateComplete = null;
            }

            m_npc.BehaviourFinished();
        }

        /// <summary>
        /// Only the current task's own Interrupt decides whether it ends now; a non-interruptable
        /// task runs on, and the flag then makes NextTask skip later interruptable tasks. Example:
        /// interrupting an interaction during its alignment lets alignment and the begin animation
        /// finish, skips the timed InteractTask, and still plays the end animation.
        /// </summary>
        public void Interrupt(bool temporary = false)
        {
            m_interrupted = true;
            m_tempInterrupted = temporary;

            if(m_currentTask != null)
            {
                m_currentTask.Interrupt();
            }
        }

        /// <summary>
        /// With four tasks, finishing index 0, 1 or 2 clears the current task so the next Update
        /// advances; finishing index 3 exits the behaviour.
        /// </summary>
        public void TaskFinished()
        {
            if(m_currentTaskIndex < m_taskQueue.Count - 1)
            {
                m_currentTask = null;
            }
            else
            {
                Exit();
            }
        }

        protected void NextTask()
        {
            ++m_currentTaskIndex;
            m_currentTask = m_taskQueue[m_currentTaskIndex];

            // A skipped task goes straight to TaskFinished without its Enter running, so it has no
            // side effects.
            if(m_currentTask.Interruptable && m_interrupted)
            {
                TaskFinished();
            }
            else
            {
                m_currentTask.Enter();
            }
        }
    }

    /// <summary>
    /// Holds a single idle task; because that task is interruptable, it ends as soon as the
    /// behaviour is interrupted.
    /// </summary>
    private class IdleStateBehaviour : StateBehaviour
    {
        public IdleStateBehaviour(NPCBehaviour npc) : base(npc)
        { }

        protected override void BuildTaskSchedule()
        {
            AddTask(new IdleTask(this, true));
        }
    }

    private class WalkingStateBehaviour : StateBehaviour
    {
        private NPCInteractNode m_interactNode;

        private bool m_startAtRandomPointOnPath;

        public WalkingStateBehaviour(NPCBehaviour npc, NPCInteractNode interactNode, bool randomBeginning = false) : base(npc)
        {
            m_interactNode = interactNode;
            m_startAtRandomPointOnPath = randomBeginning;
        }

        protected override void BuildTaskSchedule()
        {
            // The node's forward is the heading to face on arrival. The node's m_UseNodeHeading
            // flag decides whether the walk aligns at the end at all, or simply exits on arrival.
            AddTask(new WalkTask(m_interactNode.transform.position, m_interactNode.transform.forward, this, true, m_startAtRandomPointOnPath, m_interactNode.m_UseNodeHeading));
        }
    }

    private class InteractingStateBehaviour : StateBehaviour
    {
        private NPCInteractNode m_interactNode;

        public InteractingStateBehaviour(NPCBehaviour npc, NPCInteractNode interactNode) : base(npc)
        {
            m_interactNode = interactNode;
        }

        /// <summary>
        /// Any earlier schedule is cleared first, because Enter may call this again. An animation
        /// interaction with settings gets align (only when the node heading is used), begin, timed
        /// interaction and end tasks. An exit-scene interaction gets an exiting task. Missing
        /// settings, an idling interaction, a null interaction or an unready node all end up with
        /// one idle task.
        /// </summary>
        protected override void BuildTaskSchedule()
        {
            ResetTasks();

            if(m_interactNode.ReadyForInteraction)
            {
                NPCInteractNode.NPCInteraction interaction = m_interactNode.RequestInteraction();

                if(interaction != null)
                {
                    switch(interaction.GetType)
                    {
                        case NPCInteractNode.NPCInteraction.Type.Animation:
                        {
                            NPCInteractionSettings settings = NPC.GetInteractionSettings(interaction.AnimationBehaviourType);

                            if(settings != null)
                            {
                                if(m_interactNode.m_UseNodeHeading)
                                {
                                    AddTask(new AlignToInteractTask(m_interactNode, this));
                                }
                                AddTask(new BeginInteractTask(m_interactNode, interaction.AnimationBehaviourType, this));
                                AddTask(new InteractTask(settings, this, true));
                                AddTask(new EndInteractTask(this));
                            }
                            else
                            {
                                // With no settings for the animation type, a single idle task is
                                // added instead.
                                AddTask(new IdleTask(this, true));
                            }

                            break;
                        }

                        case NPCInteractNode.NPCInteraction.Type.Idling:
                        {
                            AddTask(new IdleTask(this, true));

                            break;
                        }

                        case NPCInteractNode.NPCInteraction.Type.Exit_Scene:
                        {
                            AddTask(new ExitingTask(this));
                            break;
                        }
                    }

                    // Returning here keeps the fallback idle task below from being added once an
                    // interaction was granted.
                    return;
                }
            }

            AddTask(new IdleTask(this, true));
        }

        /// <summary>
        /// The schedule built at Init may be stale by now. After StartInteraction, a node that
        /// reports not ready causes a rebuild; because BuildTaskSchedule checks the same readiness,
        /// the rebuilt list then normally holds just the idle fallback.
        /// </summary>
        public override void Enter()
        {
            m_interactNode.StartInteraction(m_npc);

            if(!m_interactNode.ReadyForInteraction)
            {
                BuildTaskSchedule();
            }
            
            base.Enter();
        }

        /// <summary>
        /// StopInteraction is called only when the behaviour was interrupted; a behaviour that runs
        /// to completion does not call it here.
        /// </summary>
        protected override void Finish()
        {
            if(Interrupted)
            {
                m_interactNode.StopInteraction(m_npc);
            }
        }
    }

    private class TalkingStateBehaviour : StateBehaviour
    {
        private int m_conversationID;
        private Transform m_talkTarget;
        private DatabaseNPC.NPCDialog.Type m_type;

        /// <summary>
        /// The caller's completion handler is tied to this behaviour's exit, so it runs after the
        /// talking task and before the wait behaviour queued behind it starts.
        /// </summary>
        public TalkingStateBehaviour(NPCBehaviour npc, int conversationID, Transform talkTarget, DatabaseNPC.NPCDialog.Type type, ActionManager.ActionCompleted actionCompletedHandler) : base(npc)
        {
            RegisterToStateComplete(actionCompletedHandler);
            m_conversationID = conversationID;
            m_talkTarget = talkTarget;
            m_type = type;
        }

        protected override void BuildTaskSchedule()
        {
            // Both tasks are non-interruptable, so an interrupt during the turn or the
            // conversation does not cut either of them short.
            AddTask(new AlignToTalkTask(m_talkTarget.position, this));
            AddTask(new TalkingTask(m_conversationID, m_type, this, false));
        }
    }

    private class WaitAfterTalkStateBehaviour : StateBehaviour
    {
        public WaitAfterTalkStateBehaviour(NPCBehaviour npc) : base(npc)
        { }

        protected override void BuildTaskSchedule()
        {
            // A fixed five-second pause after talking; it is interruptable, so an interrupt ends
            // it at once.
            AddTask(new WaitAfterTalkTask(5.0f, this, true));
        }
    }

    private class ExitingStateBehaviour : StateBehaviour
    {
        public ExitingStateBehaviour(NPCBehaviour npc) : base(npc)
        {
        }

        protected override void BuildTaskSchedule()
        {
            // ExitingTask despawns the NPC in its Enter and finishes on the next Update.
            AddTask(new ExitingTask(this));
        }
    }

    private class EnterSceneStateBehaviour : StateBehaviour
    {
        private NPCInteractNode m_interactNode;

        public EnterSceneStateBehaviour(NPCBehaviour npc, NPCInteractNode interactNode) : base(npc)
        {
            m_interactNode = interactNode;
        }

        protected override void BuildTaskSchedule()
        {
            // Only places the NPC at the node. Because nothing else is queued afterwards,
            // BehaviourFinishing plans the next behaviour when this one ends.
            AddTask(new EnteringTask(m_interactNode.transform.position, this));
        }
    }

    /// <summary>
    /// Base task. Exit reports to the parent behaviour, and Interrupt ends the task only while it
    /// is marked interruptable.
    /// </summary>
    public class StateTask
    {
        private bool m_interruptable;

        public bool Interruptable
        {
            get { return m_interruptable; }
            // Subclasses can clear this mid-task, as WalkTask does during its final approach, so
            // that later interrupts no longer end the task.
            protected set { m_interruptable = value; }
        }

        protected StateBehaviour m_parentBehaviour;

        public StateTask(StateBehaviour parentBehaviour, bool interruptable = false)
        {
            m_parentBehaviour = parentBehaviour;
            m_interruptable = interruptable;
        }

        public virtual void Enter()
        { }

        public virtual void Update()
        { }

        /// <summary>
        /// Subclasses pass Exit as a completion callback to asynchronous work, so it can run
        /// outside Update.
        /// </summary>
        protected virtual void Exit()
        {
            m_parentBehaviour.TaskFinished();
        }

        public virtual void Interrupt()
        {
            if(Interruptable)
            {
                Exit();
            }
        }
    }

    public class IdleTask : StateTask
    {
        private float m_idleTime;
        private float m_idleTimer;

        public IdleTask(StateBehaviour parentBehaviour, bool interruptable = false) : base(parentBehaviour, interruptable)
        {
            // The integer overload of Random.Range excludes the upper bound, so the idle lasts a
            // whole number of seconds from 5 to 19.
            m_idleTime = UnityEngine.Random.Range(5, 20);
        }

        public override void Update()
        {
            base.Update();

            m_idleTimer += Time.deltaTime;

            if(m_idleTimer >= m_idleTime)
            {
                Exit();
            }
        }
    }

    /// <summary>
    /// Walks to a destination and can end facing a heading. Enter starts the move and Update
    /// dispatches on m_state. Callbacks from the alignment calls act only when the state still
    /// matches, and Exit sets Exiting so that late callbacks do nothing.
    /// </summary>
    protected class WalkTask : StateTask
    {
        private enum AlignType
        {
            Lerp = 0,
            Left90,
            Right90,
            Left180,
            Right180,
            Invalid
        }

        private enum State
        {
            Pathing = 0,
            Pre_Alignment,
            Walking,
            Walk_PrepareTurn,
            Walk_Aligning,
            Aligning,
            Exiting,
            Stopped
        }

        private State m_state;

        private Vector3 m_destination;

        private Vector3 m_heading;

        private bool m_startAtRandomPointOnPath;

        /// <summary>
        /// Captured at construction so that Exit can restore it after Walk_Aligning sets the
        /// angular speed to zero.
        /// </summary>
        private float m_initialAngularSpeed;

        private bool m_doRotate;

        private float m_initialAngle;

        private Transform m_moveTarget;

        /// <summary>
        /// Records an interrupt that arrived while turning; PreAlignComplete reads it to exit
        /// instead of walking on.
        /// </summary>
        private bool m_shouldInterrupt;

        /// <summary>
        /// Seconds the player may block the path before the whole plan is aborted and rebuilt.
        /// </summary>
        private const float m_maxStoppedTime = 5.0f;

        private float m_stoppedTimer;

        private bool m_alignAtEnd;

        public WalkTask(Vector3 destination, Vector3 heading, StateBehaviour parentBehaviour, bool interruptable = false, bool randomBeginning = false, bool alignAtEnd = true) : base(parentBehaviour, interruptable)
        {
            m_destination = destination;
            m_startAtRandomPointOnPath = randomBeginning;
            m_initialAngularSpeed = parentBehaviour.NPC.Movement.AngularSpeed;
            m_heading = heading;
            m_moveTarget = m_parentBehaviour.NPC.m_entity.Root;
            m_alignAtEnd = alignAtEnd;
        }

        public override void Enter()
        {
            base.Enter();

            m_shouldInterrupt = false;

            m_stoppedTimer = 0.0f;

            m_parentBehaviour.NPC.SetNormalAnimationBehaviour();

            m_parentBehaviour.NPC.Movement.Resume();

            // A true result means the move started at once; false means the path is still being
            // computed, and UpdatePathing waits for it.
            if(m_parentBehaviour.NPC.Movement.MoveTo(m_destination, m_startAtRandomPointOnPath))
            {
                m_state = State.Walking;
            }
            else
            {
                m_state = State.Pathing;
            }

            // The random start applies to the first Enter only, so a walk re-entered after an
            // interruption starts from where the NPC stands.
            m_startAtRandomPointOnPath = false;
        }

        public override void Update()
        {
            base.Update();

            switch(m_state)
            {
                case State.Pathing:
                {
                    UpdatePathing();
                    break;
                }
                case State.Walking:
                {
                    UpdateWalking();
                    break;
                }
                case State.Walk_Aligning:
                {
                    UpdateWalkAligning();
                    break;
                }
                case State.Walk_PrepareTurn:
                {
                    UpdateWalkPrepareTurn();
                    break;
                }
                case State.Aligning:
                {
                    UpdateAligning();
                    break;
                }
                case State.Stopped:
                {
                    UpdateStopped();
                    break;
                }
            }
        }

        /// <summary>
        /// Sorts a signed angle in degrees into buckets: from -45 to 45 it blends, up to ±135 it is
        /// a quarter turn, and beyond that a half turn. A boundary value goes to the first check
        /// that matches, so 45 is Lerp and 135 is Right90. Every finite value lands in a bucket;
        /// only NaN, which fails all comparisons, reaches Invalid.
        /// </summary>
        private AlignType AnalyzeAngle(float angle)
        {
            if(angle >= -45.0f && angle <= 45.0f)
            {
                return AlignType.Lerp;
            }
            else if(angle <= -45.0f && angle >= -135.0f)
            {
                return AlignType.Left90;
            }
            else if(angle >= 45.0f && angle <= 135.0f)
            {
                return AlignType.Right90;
            }
            else if(angle <= -135.0f)
            {
                return AlignType.Left180;
            }
            else if(angle >= 135.0f)
            {
                return AlignType.Right180;
            }

            return AlignType.Invalid;
        }

        private float GetAngleToDestination()
        {
            return FoMUtility.AngleBetween(m_moveTarget.forward, m_heading, Vector3.up);
        }

        /// <summary>
        /// When AlignToPath returns false no pre-turn is run, so walking resumes immediately
        /// without waiting for PreAlignComplete.
        /// </summary>
        private void UpdatePathing()
        {
            if(m_parentBehaviour.NPC.Movement.IsPathReady())
            {
                m_state = State.Pre_Alignment;

                if(!m_parentBehaviour.NPC.Movement.AlignToPath(PreAlignComplete))
                {
                    Resume();
                }
            }
        }

        private void PreAlignComplete()
        {
            if(m_state == State.Pre_Alignment)
            {
                if(m_shouldInterrupt)
                {
                    Exit();
                }
                else
                {
                    GoToWalking();
                }
            }
        }

        private void StopForPlayer()
        {
            m_stoppedTimer = 0.0f;
            m_parentBehaviour.NPC.Movement.Stop();
            m_state = State.Stopped;
        }

        private void Resume()
        {
            m_parentBehaviour.NPC.Movement.Resume();
            m_state = State.Walking;
        }

        private void GoToWalking()
        {
            if(CheckPlayerCollision())
            {
                StopForPlayer();
            }
            else
            {
                Resume();
            }
        }

        private void UpdateWalking()
        {
            if(m_alignAtEnd)
            {
                // The final approach begins when less than 0.5 remains beyond the stopping
                // distance. For example, 1.2 remaining with a stopping distance of 0.8 gives 0.4,
                // which starts the alignment.
                if(m_parentBehaviour.NPC.Movement.GetRemainingDistance() - m_parentBehaviour.NPC.Movement.GetStoppingDistance() < 0.5f)
                {
                    float angle = GetAngleToDestination();
                    if(AnalyzeAngle(angle) == AlignType.Lerp)
                    {
                        m_state = State.Walk_Aligning;
                        // Angular speed is zeroed so the movement component stops turning the NPC
                        // while UpdateWalkAligning drives the yaw itself.
                        m_parentBehaviour.NPC.Movement.SetAngularSpeed(0.0f);
                        m_initialAngle = m_parentBehaviour.NPC.m_entity.Root.eulerAngles.y;
                        m_doRotate = true;
                    }
                    else
                    {
                        m_state = State.Walk_PrepareTurn;
                    }

                    // From here on interrupts no longer end the task, and the return skips the
                    // player check so the final approach is not paused.
                    Interruptable = false;
                    return;
                }
            }
            else if(m_parentBehaviour.NPC.Movement.HasArrived())
            {
                Exit();
            }

            if(CheckPlayerCollision())
            {
                StopForPlayer();
            }
        }

        private bool CheckPlayerCollision()
        {
            Vector3 position = m_parentBehaviour.NPC.m_entity.Root.position;
            position.y += 1.0f;
            // Casts a sphere of radius 0.5 forward, up to 1 unit, starting one unit above the
            // root. It tests only the player mask and ignores triggers, so it reports a player
            // standing close ahead.
            return Physics.SphereCast(new Ray(position, m_parentBehaviour.NPC.m_entity.Root.forward), 0.5f, 1.0f, Ground.PlayerMask, QueryTriggerInteraction.Ignore);
        }

        private void UpdateStopped()
        {
            if(!CheckPlayerCollision())
            {
                m_parentBehaviour.NPC.Movement.Resume();
                m_state = State.Walking;
            }
            else
            {
                m_stoppedTimer += Time.deltaTime;

                // After five seconds blocked in a row, the queue is discarded and replanned. The
                // timer restarts from zero each time StopForPlayer runs.
                if(m_stoppedTimer >= m_maxStoppedTime)
                {
                    // Restart pathing as if player performed teleportation, and we think they might be stuck.
                    m_parentBehaviour.NPC.AbortCurrentBehaviour();
                }
            }
        }

        /// <summary>
        /// Large turns wait for full arrival and then hand the turn to the entity. TurnComplete
        /// exits once the turn is done, which is why UpdateAligning has nothing to do.
        /// </summary>
        private void UpdateWalkPrepareTurn()
        {
            if(m_parentBehaviour.NPC.Movement.HasArrived())
            {
                m_state = State.Aligning;
                Interruptable = false;
                m_parentBehaviour.NPC.m_entity.AlignCharacterToHeading(m_heading, TurnComplete);
            }
        }

        private void UpdateWalkAligning()
        {
            // t = 1 - (remaining - stopping) / 0.5, clamped by Mathf.Lerp: with 0.5 left t is 0,
            // giving the starting yaw, and on arrival t is 1, giving the heading's yaw. Example: a
            // start yaw of 30, a heading yaw of 60 and 0.25 left give t 0.5 and a yaw of 45.
            float angle = Mathf.Lerp(m_initialAngle, Quaternion.LookRotation(m_heading).eulerAngles.y, 1.0f - ((m_parentBehaviour.NPC.Movement.GetRemainingDistance() - m_parentBehaviour.NPC.Movement.GetStoppingDistance()) / 0.5f));
            // Writes only the yaw, setting pitch and roll of the root to zero.
            m_parentBehaviour.NPC.m_entity.Root.eulerAngles = new Vector3(0, angle, 0);

            if(m_parentBehaviour.NPC.Movement.HasArrived())
            {
                Exit();
            }
        }

        private void TurnComplete()
        {
            if(m_state == State.Aligning)
            {
                Exit();
            }
        }

        private void UpdateAligning()
        { }

        /// <summary>
        /// Restores the angular speed that Walk_Aligning zeroed, before reporting completion to the
        /// behaviour.
        /// </summary>
        protected override void Exit()
        {
            m_state = State.Exiting;
            m_parentBehaviour.NPC.Movement.SetAngularSpeed(m_initialAngularSpeed);
            base.Exit();
        }

        public override void Interrupt()
        {
            m_shouldInterrupt = true;

            // During the alignment states and the turn preparation, an interrupt is only recorded
            // and the turn is allowed to complete. During Pre_Alignment, PreAlignComplete honours
            // the flag by exiting.
            if(m_state != State.Pre_Alignment && m_state != State.Walk_Aligning && m_state != State.Aligning && m_state != State.Walk_PrepareTurn)
            {
                // In the Pathing, Walking and Stopped states, the base exits only if the task is
                // still interruptable, but movement is stopped either way.
                base.Interrupt();
                m_parentBehaviour.NPC.Movement.Stop();
            }
        }
    }

    protected class AlignToInteractTask : StateTask
    {
        private NPCInteractNode m_interactNode;
        private int m_interactionBehaviour;

        private bool m_turnComplete;

        public AlignToInteractTask(NPCInteractNode node, StateBehaviour parentBehaviour, bool interruptable = false) : base(parentBehaviour, interruptable)
        {
            m_interactNode = node;
        }

        /// <summary>
        /// Snaps the NPC onto the node position before turning it to the node's forward.
        /// </summary>
        public override void Enter()
        {
            base.Enter();
            m_turnComplete = false;
            m_parentBehaviour.NPC.PutOnPosition(m_interactNode.transform.position);
            m_parentBehaviour.NPC.m_entity.AlignCharacterToHeading(m_interactNode.transform.forward, TurnComplete);
        }

        /// <summary>
        /// The callback only sets a flag; Exit then runs from the next Update, inside the normal
        /// task update.
        /// </summary>
        private void TurnComplete()
        {
            m_turnComplete = true;
        }

        public override void Update()
        {
            base.Update();
            
            if(m_turnComplete)
            {
                Exit();
            }
        }
    }

    protected class BeginInteractTask : StateTask
    {
        private NPCInteractNode m_interactNode;
        private int m_interactionBehaviour;

        public BeginInteractTask(NPCInteractNode node, int interactionBehaviour, StateBehaviour parentBehaviour, bool interruptable = false) : base(parentBehaviour, interruptable)
        {
            m_interactNode = node;
            m_interactionBehaviour = interactionBehaviour;
        }

        public override void Enter()
        {
            base.Enter();
            m_parentBehaviour.NPC.PutOnPosition(m_interactNode.transform.position);
            // Exit is the completion callback, so the task ends when the begin animation finishes.
            // Without valid animations, BeginAnimationBehaviour calls it straight away, inside
            // this Enter.
            m_parentBehaviour.NPC.BeginAnimationBehaviour(m_interactionBehaviour, Exit);
        }

    }

    protected class InteractTask : StateTask
    {
        private NPCInteractionSettings m_interactionSettings;

        private float m_interactTime;

        private float m_interactionTimer;

        public InteractTask(NPCInteractionSettings settings, StateBehaviour parentBehaviour, bool interruptable = false) : base(parentBehaviour, interruptable)
        {
            m_interactionSettings = settings;

            // The duration is drawn once, in the constructor, from the settings' range.
            m_interactTime = m_interactionSettings.RandomDuration;

            m_interactionTimer = 0.0f;
        }

        public override void Update()
        {
            base.Update();

            m_interactionTimer += Time.deltaTime;

            if(m_interactionTimer >= m_interactTime)
            {
                Exit();
            }
        }
    }

    protected class EndInteractTask : StateTask
    {
        public EndInteractTask(StateBehaviour parentBehaviour, bool interruptable = false) : base(parentBehaviour, interruptable)
        { }

        public override void Enter()
        {
            base.Enter();
            // Ends when the end animation reports completion, or immediately if the entity has no
            // valid animations.
            m_parentBehaviour.NPC.EndAnimationBehaviour(Exit);
        }
    }

    protected class AlignToTalkTask : StateTask
    {
        private Vector3 m_lookPosition;

        public AlignToTalkTask(Vector3 lookPosition, StateBehaviour parentBehaviour, bool interruptable = false) : base(parentBehaviour, interruptable)
        {
            m_lookPosition = lookPosition;
        }

        public override void Enter()
        {
            base.Enter();
            // The look target is moved to the socket's height, so only a horizontal turn is asked
            // for.
            m_lookPosition.y = m_parentBehaviour.NPC.m_entity.VisualCharacterSocket.position.y;
            AlignCharacter();
        }

        private void AlignCharacter()
        {
            m_parentBehaviour.NPC.m_entity.AlignCharacter(m_lookPosition, TurnComplete);
        }

        private void TurnComplete()
        {
            Exit();
        }
    }

    protected class TalkingTask : StateTask
    {
        private int m_conversationID;
        private DatabaseNPC.NPCDialog.Type m_type;

        public TalkingTask(int conversationID, DatabaseNPC.NPCDialog.Type type, StateBehaviour parentBehaviour, bool interruptable) : base(parentBehaviour, interruptable)
        {
            m_conversationID = conversationID;
            m_type = type;
        }

        public override void Enter()
        {
            base.Enter();
            List<BaseActor> actors = new List<BaseActor>();
            actors.Add(m_parentBehaviour.NPC.m_entity);
            // The NPC's entity is set as the only specified actor before the dialog or activator
            // starts.
            GameManager.ActorManager.SetSpecifiedActors(actors);

            // Exit is passed as the completion callback, so the task lasts as long as the
            // conversation or activator; any other dialog type exits at once.
            if(m_type == DatabaseNPC.NPCDialog.Type.Conversation)
            {
                GameManager.DialogManager.ActivateSequenceConversation(m_conversationID, Exit, -1, -1, false, true);
            }
            else if(m_type == DatabaseNPC.NPCDialog.Type.Activator)
            {
                GameManager.ActionManager.ActivateActivator(m_conversationID, Exit);
            }
            else
            {
                Exit();
            }
        }

    }

    protected class WaitAfterTalkTask : StateTask
    {
        private int m_conversationID;
        private DatabaseNPC.NPCDialog.Type m_type;

        private float m_timer;

        private float m_waitTime;

        public WaitAfterTalkTask(float waitTime, StateBehaviour parentBehaviour, bool interruptable) : base(parentBehaviour, interruptable)
        {
            m_waitTime = waitTime;
            m_timer = 0.0f;
        }

        public override void Enter()
        {
            base.Enter();
        }

        public override void Update()
        {
            base.Update();

            m_timer += Time.deltaTime;

            if(m_timer >= m_waitTime)
            {
                Exit();
            }
        }

    }

    protected class ExitingTask : StateTask
    {
        public ExitingTask(StateBehaviour parentBehaviour, bool interruptable = false) : base(parentBehaviour, interruptable)
        { }

        public override void Enter()
        {
            base.Enter();
            // Despawns in Enter; the Update that follows finishes the task.
            m_parentBehaviour.NPC.ExitScene();
        }

        public override void Update()
        {
            base.Update();
            Exit();
        }
    }

    protected class EnteringTask : StateTask
    {
        private Vector3 m_position;

        public EnteringTask(Vector3 position, StateBehaviour parentBehaviour, bool interruptable = false) : base(parentBehaviour, interruptable)
        {
            m_position = position;
        }

        public override void Enter()
        {
            base.Enter();
            // Places the NPC at the position; the next Update finishes the task.
            m_parentBehaviour.NPC.PutOnPosition(m_position);
        }

        public override void Update()
        {
            base.Update();
            Exit();
        }
    }

    [Serializable]
    public class NPCInteractionSettings
    {
        [SerializeField]
        private int m_animationBehaviour;

        /// <summary>
        /// The default range is 10 to 50 seconds; InteractTask reads RandomDuration once per task
        /// it builds.
        /// </summary>
        [SerializeField, MinMaxRange(1.0f, 600.0f)]
        private MinMaxRange m_duration = new MinMaxRange(10.0f, 50.0f);

        public int AnimationBehaviour
        {
            get { return m_animationBehaviour; }
        }

        public float RandomDuration
        {
            get { return m_duration.RandomValue; }
        }
    }

    /// <summary>
    /// Forwards to the entity's movement. m_entity is set in Awake, so this is usable only after
    /// Awake.
    /// </summary>
    public NPCMovement Movement
    {
        get { return m_entity.Movement; }
    }

    /// <summary>
    /// Null between behaviours; Update then pulls the next behaviour from the queue.
    /// </summary>
    private StateBehaviour m_currentBehaviour;

    // --------------------------------------------------

    private List<StateBehaviour> m_behaviourQueue;

    // --------------------------------------------------

    private NPCBehaviourSettings m_behaviourSettings;

    [SerializeField]
    private bool m_debug = false;

    // --------------------------------------------------

    private NPCEntity m_entity;

    /// <summary>
    /// The node most recently assigned by planning; it is left when the next plan is made and when
    /// the component is destroyed.
    /// </summary>
    private NPCInteractNode m_currentNode;

    // --------------------------------------------------
	public bool m_shouldOverrideMoveSpeed = false;
	/// <summary>
	/// Passed with m_shouldOverrideMoveSpeed to UpdateMoveSpeed on every frame a behaviour runs.
	/// </summary>
	public float m_moveSpeedTweak = 1.0f;
    // --------------------------------------------------

    private bool m_paused = false;

    // --------------------------------------------------

    private void Awake()
    {
        // The entity is fetched from the same GameObject here, before Init reads its data.
        m_behaviourQueue = new List<StateBehaviour>();
        m_entity = GetComponent<NPCEntity>();
    }

    public void Init(bool sceneInit)
    {
        // Planning reads m_behaviourSettings, so no behaviour can be planned before this
        // assignment.
        m_behaviourSettings = m_entity.npcData.BehaviourSettings;

        // Passes a distance of 10 for this first placement, instead of the default of 1 used
        // later.
        PutOnPosition(transform.position, 10.0f);
        SetInitialBehaviour(sceneInit);
    }

    private void PutOnPosition(Vector3 position, float distance = 1.0f)
    {
        Movement.PutOnPosition(position, distance);
    }

    private void SetInitialBehaviour(bool sceneInit)
    {
        if(sceneInit)
        {
            PlanInitialInteractBehaviour();
        }
        else
        {
            PlanEnterSceneBehaviour();
        }

        // Starts the first queued behaviour now rather than waiting for the next Update.
        UpdateBehaviourQueue();
    }

    private void AddBehaviourToQueue(StateBehaviour behaviour)
    {
        m_behaviourQueue.Add(behaviour);
    }

    private void Update()
    {
        // While paused, tasks are not updated, so their timers also stop, because they add
        // Time.deltaTime only in Update.
        if(!m_paused)
        {
            if(m_currentBehaviour != null)
            {
                m_currentBehaviour.Update();
				
				Movement.UpdateMoveSpeed(m_shouldOverrideMoveSpeed,m_moveSpeedTweak);
            }
            else
            {
                NextBehaviour();
            }
        }
    }

    public void SetNormalAnimationBehaviour()
    {
        if(m_entity.HasValidAnimations)
        {
            m_entity.VisualCharacter.CharacterAnimators.GoToIdle();
        }
    }

    public void BeginAnimationBehaviour(int animationBehaviour, CharacterAnimation.AnimationEvent beginCompleteHandler)
    {
        // The state name is built from the behaviour number; for 3 it is "Behaviours/Behaviour_3",
        // which is then hashed for the animator.
        int hash = Animator.StringToHash(string.Format("Behaviours/Behaviour_{0}", animationBehaviour));
        if(m_entity.HasValidAnimations)
        {
            m_entity.VisualCharacter.CharacterAnimators.BeginAnimationBehaviour(hash, beginCompleteHandler);
        }
        else
        {
            // With no animations to play, the handler runs synchronously, so callers that wait on
            // it still advance.
            if(beginCompleteHandler != null)
            {
                beginCompleteHandler.Invoke();
            }
        }
    }

	public void DoGestureAnimation(CutsceneActor.Gestures gesture, CharacterAnimation.AnimationEvent completeHandler)
	{
		m_entity.PlayActorAction(gesture, completeHandler);
	}

    public void EndAnimationBehaviour(CharacterAnimation.AnimationEvent endCompleteHandler)
    {
        if(m_entity.HasValidAnimations)
        {
            m_entity.VisualCharacter.CharacterAnimators.EndAnimationBehaviour(endCompleteHandler);
        }
        else
        {
            if(endCompleteHandler != null)
            {
                endCompleteHandler.Invoke();
            }
        }
    }

    private void BehaviourFinishing()
    {
        // Plans only when nothing is queued, so queued work runs first, such as the interaction
        // after a walk or a behaviour resumed after talking.
        if(m_behaviourQueue.Count == 0)
        {
            PlanNextBehaviour();
        }
    }

    public void BehaviourFinished()
    { 
        m_currentBehaviour = null;
    }

    private void NextBehaviour()
    {
        // Without movement nothing is planned; the check repeats every frame until movement
        // exists.
        if(Movement != null)
        {
            if(m_behaviourQueue.Count > 0)
            {
                UpdateBehaviourQueue();
            }
            else
            {
                PlanNextBehaviour();
            }
        }
    }

    private void PlanNextBehaviour()
    {
        // The new node is requested before the current one is left, so this NPC still holds the
        // old node during the request.
        NPCInteractNode newNode = NPCIneractionNodesManager.Instance.RequestInteraction(this, m_behaviourSettings.InteractionCategories);

        if(m_currentNode != null)
        {
            m_currentNode.Leave(this);
            m_currentNode = null;
        }

        // A granted node produces two entries, a walk to it and then the interaction there.
        // Otherwise an idle behaviour is queued, and planning is tried again after it ends.
        if(newNode != null)
        {
            m_currentNode = newNode;
            AddBehaviourToQueue(CreateBehaviour(new WalkingStateBehaviour(this, newNode)));
            DoNodeInteraction(newNode);
        }
        else
        {
            AddBehaviourToQueue(CreateBehaviour(new IdleStateBehaviour(this)));
        }
    }

    private void PlanEnterSceneBehaviour()
    {
        // Falls back to normal planning when no entry node is granted.
        NPCInteractNode newNode = NPCIneractionNodesManager.Instance.RequestEnterSceneInteraction(this);

        if(newNode != null)
        {
            m_currentNode = newNode;
            AddBehaviourToQueue(CreateBehaviour(new EnterSceneStateBehaviour(this, newNode)));
        }
        else
        {
            PlanNextBehaviour();
        }
    }

    private void PlanInitialInteractBehaviour()
    {
        NPCInteractNode newNode = NPCIneractionNodesManager.Instance.RequestInteraction(this, m_behaviourSettings.InteractionCategories);

        // Both branches queue the interaction. The first also walks there from a random point on
        // the path; the second puts the NPC straight onto the node.
        if(newNode != null)
        {
            m_currentNode = newNode;

            int choice = UnityEngine.Random.Range(0, 20);

            if(choice < 33)
            {
                AddBehaviourToQueue(CreateBehaviour(new WalkingStateBehaviour(this, newNode, true)));
                DoNodeInteraction(newNode);
            }
            else
            {
                DoNodeInteraction(newNode, true);
            }
        }
        else
        {
            AddBehaviourToQueue(CreateBehaviour(new IdleStateBehaviour(this)));
        }
    }

    /// <summary>
    /// Appends to the end of the queue, so anything already queued runs first.
    /// </summary>
    private void DoNodeInteraction(NPCInteractNode interactNode, bool immediate = false)
    {
        if(immediate)
        {
            PutOnPosition(interactNode.transform.position);
        }

        AddBehaviourToQueue(CreateBehaviour(new InteractingStateBehaviour(this, interactNode)));
    }

    /// <summary>
    /// Takes the front of the queue and enters it at once; with an empty queue the current
    /// behaviour is left as it is.
    /// </summary>
    private void UpdateBehaviourQueue()
    {
        if(m_behaviourQueue.Count > 0)
        {
            m_currentBehaviour = m_behaviourQueue[0];
            m_behaviourQueue.RemoveAt(0);

            m_currentBehaviour.Enter();
        }
    }

    /// <summary>
    /// Builds the task schedule so the behaviour can be entered; every behaviour placed in the
    /// queue passes through here.
    /// </summary>
    private StateBehaviour CreateBehaviour(StateBehaviour stateBehaviour)
    {
        stateBehaviour.Init();
        return stateBehaviour;
    }

    /// <summary>
    /// Puts talk, then the wait, then the interrupted behaviour at the front of the queue. Example:
    /// a current walk with an interaction queued gives talk, wait, walk, interaction; the walk is
    /// interrupted and, once it exits, the talk starts on the next Update. A current wait behaviour
    /// is not requeued, so a new talk during it drops the rest of the wait.
    /// </summary>
    public void InterruptToTalk(int conversationID, Transform talkTarget, DatabaseNPC.NPCDialog.Type type, ActionManager.ActionCompleted actionCompletedHandler)
    {
        StateBehaviour behaviour = CreateBehaviour(new TalkingStateBehaviour(this, conversationID, talkTarget, type, actionCompletedHandler));
        StateBehaviour waitBehaviour = CreateBehaviour(new WaitAfterTalkStateBehaviour(this));

        if(m_currentBehaviour != null && !(m_currentBehaviour is WaitAfterTalkStateBehaviour))
        {
            m_behaviourQueue.Insert(0, m_currentBehaviour);
        }

        m_behaviourQueue.Insert(0, waitBehaviour);
        m_behaviourQueue.Insert(0, behaviour);

        // The interruption is marked temporary. If nothing is running, the talk is started
        // immediately instead.
        if(m_currentBehaviour != null)
        {
            m_currentBehaviour.Interrupt(true);
        }
        else
        {
            UpdateBehaviourQueue();
        }
    }

    public void InterruptToInteract(NPCInteractNode node)
    {
        if(m_currentBehaviour != null)
        {
            // The interaction is appended before the interrupt so that, when the current behaviour
            // exits, BehaviourFinishing finds a non-empty queue and does not plan over it.
            DoNodeInteraction(node);
            m_currentBehaviour.Interrupt();
        }
    }

    /// <summary>
    /// A non-temporary interrupt; the behaviour ends only when its current task allows it.
    /// </summary>
    public void Cancel()
    {
        if(m_currentBehaviour != null)
        {
            m_currentBehaviour.Interrupt();
        }
    }

    /// <summary>
    /// Returns the first settings entry whose animation behaviour matches, or null, which makes the
    /// interaction fall back to idling.
    /// </summary>
    protected NPCInteractionSettings GetInteractionSettings(int behaviourType)
    {
        for(int i = 0; i < m_behaviourSettings.InteractionSettings.Length; ++i)
        {
            if(m_behaviourSettings.InteractionSettings[i].AnimationBehaviour == behaviourType)
            {
                return m_behaviourSettings.InteractionSettings[i];
            }
        }

        return null;
    }

    public void AbortCurrentBehaviour()
    {
        m_behaviourQueue.Clear();
        // Planning comes before the interrupt so that the exiting behaviour finds the queue
        // already filled and does not plan a second time.
        PlanNextBehaviour();
        Cancel();
    }

    protected void ExitScene()
    {
        m_entity.DeSpawn();
    }

    public void Pause()
    {
        m_paused = true;
    }

    public void Resume()
    {
        m_paused = false;
    }

    // --------------------------------------------------

    private void OnDestroy()
    {
        // Releases the node assigned by planning so that a destroyed NPC does not keep holding it.
        if(m_currentNode != null)
        {
            m_currentNode.Leave(this);
        }
    }
}
