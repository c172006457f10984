using UnityEngine;

/// <summary>
/// Builds the arena out of its pieces: holds the height range the pieces move in and the time a
/// move takes, and runs the tween that raises the pieces into place once the arena is built.
/// </summary>
public class ArenaBuilder : MonoBehaviour
{
	public float moveTime = 2f;
	public int heights = 10;

	private float m_tweenStartTime;

	void Start()
	{
		m_tweenStartTime = Time.time;
	}

	/// <summary>
	/// How far the build tween has run, 0 at its start to 1 when done.
	/// </summary>
	public float GetTweenPosition()
	{
		if (moveTime <= 0f)
		{
			return 1f;
		}
		return Mathf.Clamp01((Time.time - m_tweenStartTime) / moveTime);
	}

	public bool TweenDone()
	{
		return GetTweenPosition() >= 1f;
	}
}
