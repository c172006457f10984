/*
 * Wraps one visual character for an actor and forwards emote, gesture, idle, look-at, show and
 * hide requests to it. InitVisual must run before most members, since they dereference the stored
 * VisualCharacter; it also subscribes to attachment events and then calls the virtual Init.
 * Turning combines a turn gesture chosen from the angle to the target with a rotation of this
 * transform that Update interpolates frame by frame. Attachments are kept in a list keyed by
 * prefab and socket, so each pair is instantiated once until removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BaseLookSettings {

	public enum Action { LookAtPlayer, LookAtObject, StopLookAt, PauseForGesture };

	/// <summary>
	/// m_socket, m_delay and m_speed are read only when m_advanced is set and the action is
	/// LookAtPlayer.
	/// </summary>
	public Action m_action;
	public bool m_advanced = false;
	public CharacterSocketInfo.Socket m_socket = CharacterSocketInfo.Socket.Head;
	public float m_delay = 0.0f;
	public float m_speed = 3.0f;
}

public class BaseActor : MonoBehaviour {

	private VisualCharacter visualCharacter;

	[SerializeField] private Transform visualCharacterSocket;
	public VisualCharacter VisualCharacter {
		get { return visualCharacter; }
	}
	[SerializeField] private Transform m_root;

	public bool HasValidVisuals {
		get { return visualCharacter != null; }
	}
	/// <summary>
	/// Gestures are played only when this holds; otherwise PlayActorAction skips the animation.
	/// </summary>
	public bool HasValidAnimations {
		get { return HasValidVisuals && visualCharacter.HasValidAnimators; }
	}

	// Turning
	bool m_isAligning = false;
	/// <summary>
	/// Rotation state driven by Update: the start and target rotations, the duration, and the
	/// elapsed time.
	/// </summary>
	Quaternion m_alignFrom;
	Quaternion m_alignTo;
	float m_turnTime = 0;
	float m_turnTimer = 0;

	/// <summary>
	/// Holds at most one entry per prefab and socket pair, which Attach enforces.
	/// </summary>
	private List<ActorSocketAttachment> m_attachments = new List<ActorSocketAttachment>();
	
	/// <summary>
	/// Lazily falls back to this actor's own transform, so headings are measured from it when no
	/// socket is assigned.
	/// </summary>
	public Transform VisualCharacterSocket {
		get {
			if (!visualCharacterSocket) {
				visualCharacterSocket = transform;
			}
			return visualCharacterSocket;
		}
	}

	/// <summary>
	/// Same fallback to this transform as VisualCharacterSocket.
	/// </summary>
	public Transform Root {
		get {
			if (!m_root) {
				m_root = transform;
			}
			return m_root;
		}
	}
	
	public virtual void Init() {
	}
	
	/// <summary>
	/// Must come before Show, Hide, Pause, Resume and most forwarding methods, which use the stored
	/// character without a null check.
	/// </summary>
	public void InitVisual(VisualCharacter visualCharacter) {
		this.visualCharacter = visualCharacter;

		// Set Up Callbacks -	callbacks are required because VisualCharacter is not guaranteed to be instantiated
		// 						at the time of BaseActor creation
		visualCharacter.CharacterAnimators.SubscribeToAttachmentEvent(OnAttachment);

		Init ();
	}	

	public void PlayActorEmote(EmoteSystem.EmoteType mood) {
		this.VisualCharacter.PlayActorEmote(mood);
	}

	public void FinishActorEmote() {
		this.VisualCharacter.FinishActorEmote ();
	}

	public void PlayActorAction(CutsceneActor.Gestures action) {
		if (HasValidAnimations && action != CutsceneActor.Gestures.Non) {
			this.VisualCharacter.CharacterAnimators.PlayAnimation(action);
		}
	}

	/// <summary>
	/// When no animation can play, or the gesture is Non, the handler runs immediately so the
	/// caller's continuation still happens; otherwise it is subscribed to the animators' completion
	/// event after the animation starts.
	/// </summary>
	public void PlayActorAction(CutsceneActor.Gestures action, CharacterAnimation.AnimationEvent completeHandler) {
		if (HasValidAnimations && action != CutsceneActor.Gestures.Non) {
			this.VisualCharacter.CharacterAnimators.PlayAnimation(action);
			this.VisualCharacter.CharacterAnimators.SubscribeToAnimationCompleteEvent(completeHandler);
		} else if (completeHandler != null) {
			completeHandler();
		}
	}

	public void AlignCharacter(Vector3 lookPosition, CharacterAnimation.AnimationEvent completeHandler) {
		Vector3 heading = lookPosition - VisualCharacterSocket.position;
		AlignCharacterToHeading(heading, completeHandler);
	}

	/// <summary>
	/// The heading is flattened to the horizontal plane before LookRotation, so the actor turns
	/// only about the vertical axis. The turn kind sets the rotation length: 0.7 seconds for a
	/// quarter turn, 1 second for a half turn or when no gesture is chosen.
	/// </summary>
	public void AlignCharacterToHeading(Vector3 heading, CharacterAnimation.AnimationEvent completeHandler) {
		heading.y = 0.0f;
		Vector3 fwd = VisualCharacterSocket.forward; fwd.y = 0.0f;
		FoMUtility.AlignType alignType = FoMUtility.GetAlignmentType(VisualCharacterSocket.forward, heading);
		float turnTime = 1;

		switch (alignType) {
		case FoMUtility.AlignType.Left90:
			PlayActorAction(CutsceneActor.Gestures.Turn90Left, completeHandler);
			turnTime = 0.7f;
			break;
			
		case FoMUtility.AlignType.Right90:
			PlayActorAction(CutsceneActor.Gestures.Turn90Right, completeHandler);
			turnTime = 0.7f;
			break;

		case FoMUtility.AlignType.Left180:
			PlayActorAction(CutsceneActor.Gestures.Turn180Left, completeHandler);
			turnTime = 1.0f;
			break;
			
		case FoMUtility.AlignType.Right180:
			PlayActorAction(CutsceneActor.Gestures.Turn180Right, completeHandler);
			turnTime = 1.0f;
			break;
		
		// Small turns and unclassified headings play no gesture; the handler fires right away
		// while the rotation still runs over the default 1 second.
		case FoMUtility.AlignType.Lerp:
		case FoMUtility.AlignType.Invalid:
		default:
			if (completeHandler != null) {
				completeHandler();
			}
			break;
		}
		// The rotation starts in every case, alongside any turn gesture.
		Quaternion rotation = Quaternion.LookRotation(heading);
		DoRotation(rotation, turnTime);
	}

	/// <summary>
	/// Starts from the current rotation and replaces any turn still in progress.
	/// </summary>
	void DoRotation(Quaternion rotation, float turnTime) {
		m_isAligning = true;
		m_alignFrom = transform.rotation;
		m_alignTo = rotation;
		m_turnTime = turnTime;
		m_turnTimer = 0;
	}

	/// <summary>
	/// Example: with turnTime 0.7, after 0.35 seconds the rotation is halfway between start and
	/// target; once the timer passes 0.7 it snaps to the target and stops.
	/// </summary>
	protected virtual void Update() {
		if (m_isAligning) {
			m_turnTimer += Time.deltaTime;
			if (m_turnTimer > m_turnTime) {
				m_turnTimer = m_turnTime;
				transform.rotation = m_alignTo;
				m_isAligning = false;
			} else {
				transform.rotation = Quaternion.Lerp(m_alignFrom, m_alignTo, m_turnTimer / m_turnTime);
			}

		}
	}

	/// <summary>
	/// A turn interrupted by disabling stays at its partial rotation and does not resume when the
	/// actor is enabled again.
	/// </summary>
	void OnDisable() {
		m_isAligning = false;
	}

	/// <summary>
	/// Checks CharacterAnimators but not VisualCharacter itself, so InitVisual must already have
	/// run.
	/// </summary>
	public void ExitBlendNode(CutsceneActor.Gestures action) {
		if (this.VisualCharacter.CharacterAnimators && action != CutsceneActor.Gestures.Non) {
			this.VisualCharacter.CharacterAnimators.TriggerExit(action);
		}
	}

	public void SetActorIdle(CutsceneActor.Idles idle) {
		if (idle != CutsceneActor.Idles.Non && this.VisualCharacter.CharacterAnimators) {
			this.VisualCharacter.CharacterAnimators.SetActorIdle(idle);
		}
	}

	/// <summary>
	/// Unlike SetActorIdle, this plays the idle as an animation.
	/// </summary>
	public void GoToActorIdle(CutsceneActor.Idles idle) {
		if (idle != CutsceneActor.Idles.Non && this.VisualCharacter.CharacterAnimators) {
			this.VisualCharacter.CharacterAnimators.PlayAnimation(idle);
		}
	}

	public void GoToActorIdle() {
		if (this.VisualCharacter.CharacterAnimators) {
			this.VisualCharacter.CharacterAnimators.GoToIdle();
		}
	}

	/// <summary>
	/// Attachment event handler subscribed in InitVisual. Only prefabs carrying an
	/// ActorSocketAttachment are handled, using the socket stored on the prefab; they are attached
	/// if needed and then shown or hidden with scaling.
	/// </summary>
	void OnAttachment(Transform attachmentPrefab, bool show) {
		ActorSocketAttachment socketAttachment = attachmentPrefab.GetComponent<ActorSocketAttachment>();
		if (socketAttachment != null) {
			Attach(attachmentPrefab, socketAttachment.SocketType);
			SetAttachmentVisibility(attachmentPrefab, socketAttachment.SocketType, show, true);
		}
	}

	/// <summary>
	/// Linear search on prefab and socket; returns null when the pair is not attached.
	/// </summary>
	ActorSocketAttachment GetAttachment(Transform attachmentPrefab, CharacterSocketInfo.Socket socketType) {
		for (int i = 0; i < m_attachments.Count; ++i) {
			if (m_attachments[i].AttachmentPrefab == attachmentPrefab && m_attachments[i].SocketType == socketType) {
				return m_attachments[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Repeated calls for the same pair do nothing after the first.
	/// </summary>
	public void Attach(Transform attachmentPrefab, CharacterSocketInfo.Socket socketType) {
		ActorSocketAttachment foundAttachment = GetAttachment(attachmentPrefab, socketType);
		if (foundAttachment == null) {
			m_attachments.Add(ActorSocketAttachment.New(this, attachmentPrefab, socketType));
		}
	}

	/// <summary>
	/// Does nothing for a pair that has not been attached.
	/// </summary>
	public void SetAttachmentVisibility(Transform attachmentPrefab, CharacterSocketInfo.Socket socketType, bool visible, bool doScale, float scaleSpeed=1f) {
		ActorSocketAttachment attachment = GetAttachment(attachmentPrefab, socketType);
		if (attachment != null) {
			if (doScale) {
				attachment.ScaleVisibility(visible, scaleSpeed);
			} else {
				attachment.SetVisibility(visible);
			}
		}
	}

	public void RemoveAttachment(Transform attachmentPrefab, CharacterSocketInfo.Socket socketType, bool doScale) {
		ActorSocketAttachment attachment = GetAttachment(attachmentPrefab, socketType);
		if (attachment != null) {
			attachment.Destroy(doScale);
			// The entry leaves the list at once, even while a scaled destroy is still shrinking
			// the instance, so a new Attach for the same pair creates a fresh instance.
			m_attachments.Remove(attachment);
		}
	}

	/// <summary>
	/// Only LookAtPlayer with a non-null target starts a look; advanced settings pass socket, delay
	/// and speed, otherwise the single-argument LookAt is used.
	/// </summary>
	public void LookAt(BaseLookSettings settings, BaseActor target) {
		switch (settings.m_action) {
		case BaseLookSettings.Action.LookAtPlayer:
			if (target) {
				if (settings.m_advanced) {
					VisualCharacter.LookAtSystem.LookAt(target, settings.m_socket, settings.m_delay, settings.m_speed);
				} else {
					VisualCharacter.LookAtSystem.LookAt(target);
				}
			}

			break;
		case BaseLookSettings.Action.LookAtObject:
			break;
		case BaseLookSettings.Action.StopLookAt:
			this.VisualCharacter.LookAtSystem.End();
			break;
		case BaseLookSettings.Action.PauseForGesture:
			this.VisualCharacter.LookAtSystem.PauseForGesture();
			break;
		}
	}

	public void LookAt(Transform target, float speed, float delay) {
		if (this.VisualCharacter) {
			this.VisualCharacter.LookAt(target, delay, speed);
		}
	}

	/// <summary>
	/// Show resumes the animators after showing the character; Hide pauses them after hiding it.
	/// </summary>
	public virtual void Show() {
		visualCharacter.Show();

		Resume();
	}

	public virtual void Hide() {
		visualCharacter.Hide();

		Pause();
	}

	public virtual void Pause() {
		visualCharacter.CharacterAnimators.Pause();
	}

	public virtual void Resume() {
		visualCharacter.CharacterAnimators.Resume();
	}
}
