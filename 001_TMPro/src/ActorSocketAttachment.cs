/*
 * Spawns an instance of an attachment prefab, parents it under one socket of an actor's visual
 * character, and keeps the prefab, the instance and the socket type so the owning actor can find
 * it again. Every path through New ends in Init, which stores these and deactivates the instance,
 * so attachments start hidden. Visibility then changes either at once through SetVisibility or
 * through scale tweens on the instance, and DestroyAttachment removes the instance.
 */
using UnityEngine;

public class ActorSocketAttachment : MonoBehaviour {

	private BaseActor m_parent;
	/// <summary>
	/// Serialized so that a prefab carrying this component can choose its own socket; the New
	/// overloads read it back from the prefab.
	/// </summary>
	[SerializeField] private CharacterSocketInfo.Socket m_socketType;
	private Transform m_socket;
	private Transform m_attachmentPrefab;
	private Transform m_attachment;
	bool m_visible = false;

	public CharacterSocketInfo.Socket SocketType {
		get { return m_socketType; }
	}

	public Transform Socket {
		get { return m_socket; }
	}

	public Transform AttachmentPrefab {
		get { return m_attachmentPrefab; }
	}

	public Transform Attachment {
		get { return m_attachment; }
	}

	public bool Visible {
		get { return m_visible; }
	}

	/// <summary>
	/// When the prefab already carries this component, creation goes to the private overload, which
	/// uses the socket stored on the prefab; otherwise the component is added to a plain instance
	/// and the given socket is used.
	/// </summary>
	public static ActorSocketAttachment New(BaseActor parent, Transform attachmentPrefab, CharacterSocketInfo.Socket socketType) {
		ActorSocketAttachment foundAttachment = attachmentPrefab.GetComponent<ActorSocketAttachment>();
		if (foundAttachment) {
			return New(parent, foundAttachment, socketType);
		} else {
			Transform socketAttachment = GameObject.Instantiate(attachmentPrefab) as Transform;
			ActorSocketAttachment returnValue = socketAttachment.gameObject.AddComponent<ActorSocketAttachment>();
			FoMUtility.SetParent(socketAttachment, parent.VisualCharacter.Sockets.GetSocket(socketType), true);
			returnValue.Init(parent, socketType, attachmentPrefab, socketAttachment);

			return returnValue;
		}
	}
	/// <summary>
	/// Without a socket argument, a prefab lacking this component is attached to the Root socket.
	/// </summary>
	public static ActorSocketAttachment New(BaseActor parent, Transform attachmentPrefab) {
		ActorSocketAttachment foundAttachment = attachmentPrefab.GetComponent<ActorSocketAttachment>();
		if (foundAttachment) {
			return New(parent, foundAttachment, foundAttachment.SocketType);
		} else {
			return New(parent, attachmentPrefab, CharacterSocketInfo.Socket.Root);
		}
	}
	/// <summary>
	/// The instance copies the prefab's component, so its SocketType is the prefab's and the socket
	/// argument plays no part in parenting or Init.
	/// </summary>
	private static ActorSocketAttachment New(BaseActor parent, ActorSocketAttachment socketAttachmentPrefab, CharacterSocketInfo.Socket socket) {
		ActorSocketAttachment socketAttachment = Instantiator.Instantiate<ActorSocketAttachment>(socketAttachmentPrefab.transform);
		FoMUtility.SetParent(socketAttachment.transform, parent.VisualCharacter.Sockets.GetSocket(socketAttachment.SocketType), true);
		socketAttachment.Init(parent, socketAttachment.SocketType, socketAttachmentPrefab.transform, socketAttachment.transform);

		return socketAttachment;
	}

	public void Init(BaseActor parent, CharacterSocketInfo.Socket socketType, Transform attachmentPrefab, Transform attachment) {
		m_parent = parent;
		m_socketType = socketType;
		m_attachmentPrefab = attachmentPrefab;
		m_attachment = attachment;
		// The instance starts inactive; a caller must use SetVisibility or ScaleVisibility to show
		// it.
		m_attachment.gameObject.SetActive(false);
	}

	/// <summary>
	/// Showing activates first, then grows from zero to full scale over scaleTime; hiding shrinks
	/// from full scale to zero and hands the tween the name of TurnOff. The tweened object is
	/// always the one carrying this component.
	/// </summary>
	public void ScaleVisibility(bool visible, float scaleTime=1f) {
		if (visible) {
			SetVisibility(true);
			m_attachment.localScale = Vector3.zero;
			iTweenExtensions.ScaleTo(m_attachment.gameObject, Vector3.one, scaleTime, 0f);
		} else {
			m_attachment.localScale = Vector3.one;
			iTweenExtensions.ScaleTo(m_attachment.gameObject, Vector3.zero, scaleTime, "TurnOff");
		}
	}

	public void TurnOff() {
		SetVisibility(false);
	}

	public void SetVisibility(bool visible) {
		m_visible = visible;
		m_attachment.gameObject.SetActive(visible);
	}

	/// <summary>
	/// With doScale the instance shrinks over one second and the tween is given the name
	/// DestroyAttachment; otherwise the instance is destroyed at once.
	/// </summary>
	public void Destroy(bool doScale) {
		if (doScale) {
			iTweenExtensions.ScaleTo(m_attachment.gameObject, Vector3.zero, 1f, "DestroyAttachment");
		} else {
			DestroyAttachment();
		}
	}
	public void DestroyAttachment() {
		Object.Destroy(m_attachment.gameObject);
	}
}
