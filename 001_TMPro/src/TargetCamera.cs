/*
 * Follows the player's target by combining its position with a smoothed character offset and a
 * speed-scaled look-ahead, then hands the result to subclass overrides. While Active, LateUpdate
 * refreshes the target from GameManager.PlayerManager, eases both offsets, and calls UpdateChild
 * if a target exists. Subclasses call SetTarget, which passes LookPosition to Target, or
 * Vector3.zero when there is no target. EnableChild and ActivateChild snap the character offset in
 * place instead of easing it, and EnableChild also places the camera at once with smoothing off.
 */
using UnityEngine;

public abstract class TargetCamera : BaseCamera
{
    public bool m_useDynamicLookTarget;
    public float m_dynamicLookSpeed = 2f;
    public float m_returnDynamicSpeed = .1f;
    public float m_dynamicLookRange = 2f;
	/// <summary>
	/// Scales only the look-ahead term in LookPosition; at 1 the full look-ahead is used.
	/// </summary>
	protected float m_dynamicLookScale = 1f;
    public bool m_useCharacterCameraOffset;

    protected Vector3 m_dynamicTarget;
    public bool m_debugLookTarget;
    protected Transform target;
    protected Vector3 m_lookPosition;
    private Vector3 m_currentCharacterOffset;

    protected Vector3 LookPosition
    {
        get
        {
            return target.position + CharacterOffset + (m_dynamicTarget * m_dynamicLookScale);
        }
    }

    protected Vector3 CharacterOffset
    {
        get
        {
            return m_currentCharacterOffset;
        }
    }

    private Vector3 InternalCharacterOffset
    {
        get
        {
            if(m_useCharacterCameraOffset)
            {
                return GameManager.PlayerManager.GetCameraOffset();
            }

            return Vector3.zero;
        }
    }

    private void LateUpdate()
    {
        if(Active)
        {
            UpdateTarget();
            UpdateCharacterOffset();
            UpdateLookTarget();

            if (target)
            {
                UpdateChild();
            }
        }
    }

    private void UpdateCharacterOffset()
    {
        // Closes about 2·deltaTime of the remaining gap each frame, roughly 3% per frame at 60
        // fps.
        m_currentCharacterOffset = Vector3.Lerp( m_currentCharacterOffset, InternalCharacterOffset, Time.deltaTime * 2f );
    }

    protected void UpdateTarget()
    {
        target = GameManager.PlayerManager.GetTarget();
    }

	private void UpdateLookTarget()
	{
        if(m_useDynamicLookTarget)
        {
            float scale = 1;
            // With no run speed the scale stays 1, so the look-ahead eases at m_dynamicLookSpeed.
            if (GameManager.PlayerManager.GetRunSpeed() > 0)
            {
                // Once running, this should always be 1, unless the player is running into a wall, in which case it will be 0
                scale = GameManager.PlayerManager.GetEffectiveSpeed() / GameManager.PlayerManager.GetRunSpeed();
            }
            scale = Mathf.Clamp01(scale);

            // For run speed 6 and effective speed 3, scale is 0.5 and speed lands midway, 1.05
            // with the default speeds.
            float speed = Mathf.Lerp(m_returnDynamicSpeed, m_dynamicLookSpeed, scale);

		    // Eases toward the player's look target scaled by m_dynamicLookRange; Lerp clamps its
		    // factor at 1, so a long frame snaps to the target instead of overshooting.
		    m_dynamicTarget = Vector3.Lerp( m_dynamicTarget, GameManager.PlayerManager.GetLookTarget() * m_dynamicLookRange, Time.deltaTime * speed );
        }
	}

    protected virtual void Target(Vector3 position, bool smoothing)
    {
    }

	protected void SetTarget(bool smoothing)
	{
        if (target)
        {
            Target(LookPosition, smoothing);
		}
		else
		{
            Target(Vector3.zero, smoothing);
        }
    }

    protected override void EnableChild()
    {
        base.EnableChild();

        UpdateSetPosition();
    }

    public void UpdateSetPosition()
    {
        UpdateTarget();

        //Snap the offset in
        m_currentCharacterOffset = InternalCharacterOffset;

        UpdateLookTarget();

        //Tell the camera we want it to snap into position
        SetTarget(false);  
    }

    protected override void ActivateChild()
    {
        base.ActivateChild();

        // Unlike UpdateSetPosition, activation does not call SetTarget.
        UpdateTarget();

        //Snap the offset in
        m_currentCharacterOffset = InternalCharacterOffset;

        UpdateLookTarget();
    }

    protected virtual void UpdateChild()
    {
    }

    private void OnDrawGizmosSelected()
    {
        if(m_debugLookTarget && Application.isPlaying)
        {
            Gizmos.DrawSphere( LookPosition, 0.5f );
        }
    }
}
