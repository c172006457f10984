/*
 * Joins an NPC's data, spawner, optional NPCBehaviour and movement wrapper into one actor. Init()
 * gathers components and adds NPCMovement. The data overload then hands placement to the behaviour
 * or snaps the agent onto the nav mesh. Activation either interrupts the behaviour to talk or
 * starts a conversation or activator directly, and pause and resume are forwarded to both the
 * behaviour and the movement component.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCEntity : ActorController, ActionManager.IActivateAction
{
	private NPCBehaviour m_behaviour;
	private NPCSpawner m_spawner;
	private NavMeshAgent m_agent;
	private NPCMovement m_movement;

	public DatabaseNPC npcData { get; private set; }

	public NavMeshAgent Agent => m_agent;
	public NPCMovement Movement => m_movement;

	public override void Init()
	{
		base.Init();

		m_agent = GetComponent<NavMeshAgent>();
		m_behaviour = GetComponent<NPCBehaviour>();
		// m_agent is assigned first because NPCMovement's Awake runs during AddComponent on an
		// active object and reads Agent to choose its mode.
		m_movement = gameObject.AddComponent<NPCMovement>();
	}

	public void Init(DatabaseNPC data, NPCSpawner spawner, bool sceneInit)
	{
		npcData = data;
		m_spawner = spawner;

		if (m_behaviour)
		{
			m_behaviour.Init(sceneInit);
		}
		else
		{
			// Without a behaviour, the NPC only moves if a nav mesh point lies within 0.5 units;
			// otherwise it keeps its spawned position.
			if (Agent && NavMesh.SamplePosition(transform.position, out NavMeshHit hitInfo, 0.5f, NavMesh.AllAreas))
			{
				Agent.Warp(hitInfo.position);
			}
		}
	}

	public bool HasDialog()
	{
		return npcData.HasValidConversation();
	}

	public void ActivateAction(ActionManager.ActionCompleted actionCompletedHandler)
	{
		DatabaseNPC.NPCDialog npcDialog = npcData.GetConversationData();

		if (npcDialog != null)
		{
			if (m_behaviour)
			{
				m_behaviour.InterruptToTalk(npcDialog.conversationID, GameManager.PlayerManager.GetTarget(), npcDialog.m_type,actionCompletedHandler);

				// Align to see the player
				GameManager.PlayerManager.fomPlayer.AlignCharacter(transform.position, null);
			}
			else
			{
				// Dialog types other than Sequence and Activator do nothing here, and the handler
				// is then called immediately.
				if (npcDialog.m_type == DatabaseNPC.NPCDialog.Type.Conversation)
				{
					GameManager.DialogManager.ActivateSequenceConversation(npcDialog.conversationID, actionCompletedHandler);
				}
				else if (npcDialog.m_type == DatabaseNPC.NPCDialog.Type.Activator)
				{
					GameManager.ActionManager.ActivateActivator(npcDialog.conversationID, actionCompletedHandler);
				}
				else if (actionCompletedHandler != null)
				{
					actionCompletedHandler();
				}
			}
		}
		else
		{
			// With no conversation data the completion handler is called straight away, so the
			// action never stalls.
			if (actionCompletedHandler != null) actionCompletedHandler();
		}
	}

	public void Deactivate()
	{

	}

	public void Activate()
	{

	}

	public void DeSpawn()
	{
		// The spawner destroys this entity's game object.
		m_spawner.DeSpawn();
	}

	public override void Pause()
	{
		base.Pause();

		if (m_behaviour)
		{
			m_behaviour.Pause();
		}

		Movement.Pause();
	}

	public override void Resume()
	{
		base.Resume();

		if (m_behaviour)
		{
			m_behaviour.Resume();
		}

		Movement.UnPause();
	}

	public void Terminate()
	{
	}
}
