/*
 * Sequencer event that drives one cutscene actor: when fired in play it checks triggerRequirement,
 * then dispatches on type to play a gesture or emote, set idles, spawn or despawn, handle weapons,
 * leave a blend node, align, or look. The base class resolves actorNode by ID before
 * FireActorEvent runs. Only the fields belonging to the chosen type are read; for example, Weapon
 * reads m_weaponAction, m_weaponID, m_projectileID, m_fireTarget and m_weaponIndex. In the editor
 * only Spawning has any effect.
 */
using UnityEngine;
using WellFired;

[USequencerFriendlyName("Actor Action")]
[USequencerEvent("FoM/Actor Action")]
public class FoMCutsceneActorAction : FoMCutsceneActorEvent
{
    /// <summary>
    /// Look settings extended with the node whose actor becomes the look target; read only by
    /// DoLook.
    /// </summary>
    [System.Serializable]
    public class LookSettings : BaseLookSettings
    {
        public CutsceneActorNode m_targetActorNode;
    }
    
    /// <summary>
    /// Selects which branch of FireActorEvent runs, and so which of the fields below are used.
    /// </summary>
    public enum Type
    {
        Gesture,
        Emote,
        Idle,
        Spawning,
        Gesture_To_Idle,
        Weapon,
        BlendNode,
        Align,
        Look,
    }

    public enum IdleAction
    {
        Set,
        GoTo,
    }

    public Type type;
    public IdleAction m_idleAction;
    public CutsceneActor.Idles m_idle;
    public CutsceneActor.Gestures action;
    public EmoteSystem.EmoteType emote;
    public Transform m_alignNode;
    public LookSettings m_lookSettings = new LookSettings();

    public enum WeaponAction
    {
        Set,
        Spawn,
        Fire,
        Despawn,
    }

    public WeaponAction m_weaponAction;
    /// <summary>
    /// Both start at -1 and are passed unchanged to SetWeapon or FireAt.
    /// </summary>
    public int m_weaponID = -1;
    public int m_projectileID = -1;
    public Transform m_fireTarget;

    /// <summary>
    /// Passed to FireAt together with the projectile ID; read only by WeaponAction.Fire.
    /// </summary>
    public int m_weaponIndex;

    public enum SpawnType
    {
        Spawn,
        Despawn,
    }
    public SpawnType spawnType;

    /// <summary>
    /// Checked before anything else; if it is unmet, the event does nothing, not even spawning.
    /// </summary>
    public ActionRequirement triggerRequirement = new ActionRequirement();

    protected override void FireActorEvent()
    {
        if (triggerRequirement.IsRequirementMet())
        {
            // Every type except Spawning needs a current actor; without one only Spawning still
            // runs, so a Spawn event can create the actor that later events act on.
            if (actorNode.currentActor)
            {
                switch (type)
                {
                    case Type.Gesture:
                        actorNode.currentActor.PlayActorAction(action);
                        break;
                    case Type.Emote:
                        actorNode.currentActor.PlayActorEmote(emote);
                        break;
                    case Type.Idle:
                        DoIdle();
                        break;
                    case Type.Spawning:
                        DoSpawning();
                        break;
                    // Sets the idle first and then plays the gesture, the same calls as an Idle
                    // Set followed by a Gesture.
                    case Type.Gesture_To_Idle:
                        actorNode.currentActor.SetActorIdle(m_idle);
                        actorNode.currentActor.PlayActorAction(action);
                        break;
                    case Type.Weapon:
                        DoWeaponAction();
                        break;
                    // The gesture field action doubles as the argument to ExitBlendNode.
                    case Type.BlendNode:
                        actorNode.currentActor.ExitBlendNode(action);
                        break;
                    // m_alignNode must be assigned, because its position is read directly.
                    case Type.Align:
                        actorNode.currentActor.AlignCharacter(m_alignNode.position, null);
                        break;
                    case Type.Look:
                        DoLook();
                        break;
                }
            }
            else if (type == Type.Spawning)
            {
                DoSpawning();
            }
        }
    }

    /// <summary>
    /// Set only records the idle; GoTo records it and then calls GoToActorIdle with the same value.
    /// Called only when a current actor exists.
    /// </summary>
    void DoIdle()
    {
        switch (m_idleAction)
        {
            case IdleAction.Set:
                actorNode.currentActor.SetActorIdle(m_idle);
                break;
            case IdleAction.GoTo:
                actorNode.currentActor.SetActorIdle(m_idle);
                actorNode.currentActor.GoToActorIdle(m_idle);
                break;
        }
    }

    /// <summary>
    /// Runs when not playing; only Spawning acts, so the other types do nothing in editor preview.
    /// </summary>
    protected override void FireEditorEvent()
    {
        if (type == Type.Spawning)
        {
            DoSpawning();
        }
    }

    /// <summary>
    /// Works from the node alone rather than currentActor, which is why FireActorEvent can call it
    /// before any actor exists.
    /// </summary>
    void DoSpawning()
    {
        if (actorNode)
        {
            if (spawnType == SpawnType.Spawn)
            {
                actorNode.Spawn(false);
            }
            else if (spawnType == SpawnType.Despawn)
            {
                actorNode.DeSpawn();
            }
        }
    }

    /// <summary>
    /// Set and Spawn both pass m_weaponID to SetWeapon and differ only in the flag, false for Set
    /// and true for Spawn. Fire reuses the gesture field action.
    /// </summary>
    void DoWeaponAction()
    {
        switch (m_weaponAction)
        {
            case WeaponAction.Set:
                actorNode.currentActor.SetWeapon(m_weaponID, false);
                break;
            case WeaponAction.Spawn:
                actorNode.currentActor.SetWeapon(m_weaponID, true);
                break;
            case WeaponAction.Fire:
                actorNode.currentActor.FireAt(m_fireTarget, m_projectileID, action, m_weaponIndex);

                break;
            case WeaponAction.Despawn:
                actorNode.currentActor.DespawnWeapon();
                break;
        }
    }

    public override void ProcessEvent(float runningTime)
    {
    }

    /// <summary>
    /// Uses actorNode.Actor, not currentActor, and returns quietly if it is null. A target is
    /// looked up only for LookAtPlayer, which then requires m_targetActorNode; every other look
    /// action passes a null target.
    /// </summary>
    void DoLook()
    {
        BaseActor actor = actorNode.Actor;
        if (actor)
        {
            BaseActor target = null;
            if (m_lookSettings.m_action == BaseLookSettings.Action.LookAtPlayer)
            {
                target = m_lookSettings.m_targetActorNode.Actor;
            }
            actor.LookAt(m_lookSettings, target);
        }
    }
}
