using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A puzzle grid of cells (the children of m_cellRoot, laid out m_columns wide) that moves between
/// height states. AnimateState raises or lowers every cell to the chosen state's height over the
/// given time; a transition map staggers the cells, each starting after the delay scaled by the
/// map's brightness at the cell's place in the grid (black first, white last).
/// </summary>
public class GridController : ActionBaseObject
{
	public enum GridEaseType
	{
		linear,
		easeIn,
		easeOut,
		easeInOut,
		bounce
	}

	[System.Serializable]
	public class GridState
	{
		/// <summary>
		/// Local height of each cell, in the cells' order; missing entries are 0.
		/// </summary>
		public float[] m_heights = new float[0];
	}

	public Transform m_cellRoot;
	public int m_columns = 1;
	public List<GridState> m_states = new List<GridState>();

	private class CellMove
	{
		public Transform cell;
		public float from;
		public float to;
		public float delay;
	}

	private List<CellMove> m_moves = new List<CellMove>();
	private GridEaseType m_easeType;
	private float m_time;
	private float m_timer;
	private bool m_animating;

	/// <summary>
	/// Unknown state indexes are ignored.
	/// </summary>
	public void AnimateState(int stateIndex, GridEaseType easeType, float time, float delay, Texture2D transitionMap)
	{
		if (stateIndex < 0 || stateIndex >= m_states.Count)
		{
			return;
		}

		Transform root = m_cellRoot != null ? m_cellRoot : transform;
		GridState state = m_states[stateIndex];
		int columns = Mathf.Max(1, m_columns);
		int rows = Mathf.Max(1, Mathf.CeilToInt(root.childCount / (float)columns));

		m_moves.Clear();
		for (int i = 0; i < root.childCount; i++)
		{
			CellMove move = new CellMove();
			move.cell = root.GetChild(i);
			move.from = move.cell.localPosition.y;
			move.to = i < state.m_heights.Length ? state.m_heights[i] : 0f;
			move.delay = 0f;

			if (transitionMap != null)
			{
				float u = ((i % columns) + 0.5f) / columns;
				float v = ((i / columns) + 0.5f) / rows;
				move.delay = delay * transitionMap.GetPixelBilinear(u, v).grayscale;
			}

			m_moves.Add(move);
		}

		m_easeType = easeType;
		m_time = Mathf.Max(0.0001f, time);
		m_timer = 0f;
		m_animating = true;
	}

	void Update()
	{
		if (!m_animating)
		{
			return;
		}

		m_timer += Time.deltaTime;

		bool done = true;
		for (int i = 0; i < m_moves.Count; i++)
		{
			CellMove move = m_moves[i];
			if (move.cell == null)
			{
				continue;
			}

			float t = Mathf.Clamp01((m_timer - move.delay) / m_time);
			if (t < 1f)
			{
				done = false;
			}

			Vector3 position = move.cell.localPosition;
			position.y = Mathf.LerpUnclamped(move.from, move.to, Ease(m_easeType, t));
			move.cell.localPosition = position;
		}

		if (done)
		{
			m_animating = false;
			Completed();
		}
	}

	static float Ease(GridEaseType easeType, float t)
	{
		switch (easeType)
		{
			case GridEaseType.easeIn:
				return t * t;
			case GridEaseType.easeOut:
				return 1f - (1f - t) * (1f - t);
			case GridEaseType.easeInOut:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case GridEaseType.bounce:
				return Bounce(t);
			default:
				return t;
		}
	}

	/// <summary>
	/// The usual bounce-out curve: reaches 1 and settles with three smaller bounces.
	/// </summary>
	static float Bounce(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
