/*
 * Drives a character's head look toward a transform or point, fading the look animator's weight in
 * and out. A LookAt request applies at once or waits in a single pending slot until its delay runs
 * out; each frame Update first releases any due request, then advances the state machine. Pause,
 * Resume and End set a fade state plus the state to enter when that fade finishes, and
 * UpdateLooking eases the look point toward the target in every state except Non. Pauses for
 * gestures end through animation events subscribed in Init and PauseForGesture.
 */
using UnityEngine;

public class CharacterLookAtSystem : MonoBehaviour
{
	private CharacterLookAtSystem.MainState m_mainState;

	private CharacterLookAtSystem.LookingState m_lookingState;

	[SerializeField]
	private VisualCharacter m_character;

	[SerializeField]
	private HeadLookAnimator m_lookAnimator;

	private Vector3 m_currentLookPosition;

	private float m_delayTimer;

	private CharacterLookAtSystem.LookData m_currentLookData;

	private CharacterLookAtSystem.LookData m_delayedLookData;

	private float m_currentWeight;

	/// <summary>
	/// State entered once the weight fade in BeginLook or EndLook settles: Looking after Resume,
	/// Paused after Pause, Non after End.
	/// </summary>
	private CharacterLookAtSystem.LookingState m_nextLookingState;

	public void Init(VisualCharacter character)
	{
		if (!this.m_character)
		{
			this.m_character = character;
		}
		this.m_character.VisualPart.AnimationMain.SubscribeToResumeLookAtEvent(new CharacterAnimation.AnimationEvent(this.ResumeAfterGesturePause));
		if (!this.m_lookAnimator)
		{
			this.m_lookAnimator = this.m_character.HeadLook;
		}
	}

	public void LookAt(BaseActor actor)
	{
		Transform headSocket = actor.VisualCharacter.HeadSocket;
		if (headSocket)
		{
			this.LookAt(headSocket);
		}
	}

	public void LookAt(BaseActor actor, CharacterSocketInfo.Socket socketType, float delay, float speed)
	{
		Transform socket = actor.VisualCharacter.Sockets.GetSocket(socketType);
		if (socket)
		{
			this.LookAt(socket, delay, speed);
		}
	}

	public void LookAt(Transform lookAt)
	{
		this.LookAt(lookAt, 0f, 3f);
	}

	/// <summary>
	/// A delayed request replaces any earlier pending one and restarts the timer; an immediate
	/// request leaves a pending one in place, so that one can still take over later.
	/// </summary>
	public void LookAt(Transform lookAt, float delay, float speed)
	{
		CharacterLookAtSystem.LookData lookData = new CharacterLookAtSystem.LookData(lookAt, speed, delay);
		if (delay > 0f)
		{
			this.m_delayedLookData = new CharacterLookAtSystem.LookData(lookAt, speed, delay);
			this.m_delayTimer = 0f;
		}
		else
		{
			this.ApplyLookData(lookData);
		}
	}

	private void Update()
	{
		this.UpdateDelayedLookData();
		this.UpdateMainState();
	}

	private void UpdateDelayedLookData()
	{
		if (this.m_delayedLookData != null)
		{
			this.m_delayTimer += Time.deltaTime;
			if (this.m_delayTimer >= this.m_delayedLookData.Delay)
			{
				this.ApplyLookData(this.m_delayedLookData);
				this.m_delayedLookData = null;
			}
		}
	}

	/// <summary>
	/// From Non the look point is seeded 3 units ahead of the head so the eased point starts from
	/// the current facing. From EndLook the fade is reversed. In BeginLook, Looking or Paused only
	/// the target changes, so a paused look stays paused.
	/// </summary>
	private void ApplyLookData(CharacterLookAtSystem.LookData lookData)
	{
		this.m_currentLookData = lookData;
		if (this.m_lookingState == CharacterLookAtSystem.LookingState.Non)
		{
			this.m_currentLookPosition = this.m_character.HeadSocket.position + this.m_character.HeadSocket.forward * 3f;
			this.Resume();
		}
		else if (this.m_lookingState == CharacterLookAtSystem.LookingState.EndLook)
		{
			this.Resume();
		}
	}

	private void UpdateMainState()
	{
		if (this.m_lookingState != CharacterLookAtSystem.LookingState.Non)
		{
			this.UpdateLookingState();
		}
	}

	private void UpdateLookingState()
	{
		switch (this.m_lookingState)
		{
		case CharacterLookAtSystem.LookingState.BeginLook:
			this.UpdateBeginLook();
			break;
		case CharacterLookAtSystem.LookingState.EndLook:
			this.UpdateEndLook();
			break;
		}
		// Runs in every state but Non, Paused included, so the look point keeps tracking while the
		// weight is faded out.
		this.UpdateLooking();
	}

	private void UpdateBeginLook()
	{
		// The factor Time.deltaTime * 2 closes a fixed share of the gap per frame, about 1/30 at
		// 60 fps, so getting within 0.01 of 1 from 0 takes about 136 frames, roughly 2.3 seconds.
		this.m_currentWeight = Mathf.Lerp(this.m_currentWeight, 1f, Time.deltaTime * 2f);
		if (this.Approximately(this.m_currentWeight, 1f))
		{
			this.m_currentWeight = 1f;
			this.m_lookingState = this.m_nextLookingState;
		}
		this.m_lookAnimator.UpdateWeight(this.m_currentWeight);
	}

	/// <summary>
	/// Tolerance of 0.01; the lerp alone only approaches its target, so without this check the
	/// state switch would wait on exact equality.
	/// </summary>
	private bool Approximately(float current, float target)
	{
		return Mathf.Abs(target - current) < 0.01f;
	}

	private void UpdateLooking()
	{
		this.m_currentLookPosition = Vector3.Lerp(this.m_currentLookPosition, this.m_currentLookData.LookTargetPosition, Time.deltaTime * this.m_currentLookData.LookSpeed);
		this.m_lookAnimator.UpdateLookPosition(this.m_currentLookPosition);
	}

	private void UpdateEndLook()
	{
		this.m_currentWeight = Mathf.Lerp(this.m_currentWeight, 0f, Time.deltaTime * 2f);
		if (this.Approximately(this.m_currentWeight, 0f))
		{
			this.m_currentWeight = 0f;
			this.m_lookingState = this.m_nextLookingState;
		}
		this.m_lookAnimator.UpdateWeight(this.m_currentWeight);
	}

	public void Pause()
	{
		this.m_lookingState = CharacterLookAtSystem.LookingState.EndLook;
		this.m_nextLookingState = CharacterLookAtSystem.LookingState.Paused;
	}

	public void Resume()
	{
		this.m_lookingState = CharacterLookAtSystem.LookingState.BeginLook;
		this.m_nextLookingState = CharacterLookAtSystem.LookingState.Looking;
	}

	public void End()
	{
		this.m_lookingState = CharacterLookAtSystem.LookingState.EndLook;
		this.m_nextLookingState = CharacterLookAtSystem.LookingState.Non;
	}

	/// <summary>
	/// Does nothing unless a look is active and not already paused; the resume hook is subscribed
	/// each time such a pause starts.
	/// </summary>
	public void PauseForGesture()
	{
		if (this.m_lookingState != CharacterLookAtSystem.LookingState.Non && this.m_lookingState != CharacterLookAtSystem.LookingState.Paused)
		{
			this.Pause();
			this.m_character.CharacterAnimators.SubscribeToAnimationCompleteEvent(new CharacterAnimation.AnimationEvent(this.ResumeAfterGesturePause));
		}
	}

	/// <summary>
	/// Also accepts a fade still heading toward Paused, so a gesture that ends before the fade-out
	/// completes still restores the look.
	/// </summary>
	private void ResumeAfterGesturePause()
	{
		if (this.m_lookingState == CharacterLookAtSystem.LookingState.Paused || this.m_nextLookingState == CharacterLookAtSystem.LookingState.Paused)
		{
			this.Resume();
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(this.m_currentLookPosition, 0.25f);
	}

	private class LookData
	{
		private Transform m_lookTarget;

		private Vector3 m_lookPosition;

		private float m_lookSpeed;

		private float m_delay;

		private LookData(float lookSpeed, float delay)
		{
			this.m_lookSpeed = lookSpeed;
			this.m_delay = delay;
		}

		public LookData(Transform lookTarget, float lookSpeed, float delay) : this(lookSpeed, delay)
		{
			this.m_lookTarget = lookTarget;
		}

		public LookData(Vector3 lookPosition, float lookSpeed, float delay) : this(lookSpeed, delay)
		{
			this.m_lookPosition = lookPosition;
		}

		/// <summary>
		/// A target transform takes priority and is read each frame, so a moving target is
		/// followed; otherwise the fixed position is used.
		/// </summary>
		public Vector3 LookTargetPosition
		{
			get
			{
				if (this.m_lookTarget != null)
				{
					return this.m_lookTarget.position;
				}
				return this.m_lookPosition;
			}
		}

		public Transform LookTarget
		{
			get
			{
				return this.m_lookTarget;
			}
		}

		public Vector3 LookPosition
		{
			get
			{
				return this.m_lookPosition;
			}
		}

		public float LookSpeed
		{
			get
			{
				return this.m_lookSpeed;
			}
		}

		public float Delay
		{
			get
			{
				return this.m_delay;
			}
		}
	}

	private enum LookingState
	{
		Non,
		BeginLook,
		Looking,
		EndLook,
		Paused
	}

	private enum MainState
	{
		Non,
		Looking
	}
}
