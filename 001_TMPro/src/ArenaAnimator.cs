using UnityEngine;

/// <summary>
/// The one easing the arena pieces share when they tween between heights.
/// </summary>
public class ArenaAnimator : MonoBehaviour
{
	private static ArenaAnimator s_instance;

	[SerializeField]
	private FoMPathAnimator.EaseType m_easeType = FoMPathAnimator.EaseType.easeInOutQuad;

	private FoMPathAnimator.EasingFunction m_easingFunction;

	/// <summary>
	/// The scene's arena animator, looked up on first use.
	/// </summary>
	public static ArenaAnimator Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<ArenaAnimator>();
			}
			return s_instance;
		}
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// The eased value between start and end at t (0..1).
	/// </summary>
	public float Ease(float start, float end, float t)
	{
		if (m_easingFunction == null)
		{
			m_easingFunction = FoMPathAnimator.GetEasingFunction(m_easeType);
		}
		return m_easingFunction(start, end, t);
	}
}
