/*
 * Scrolls a chain of ScrollObject pieces, parented to this object, along m_direction and recycles
 * them so the strip looks endless, then comes to rest on a fixed run of closing pieces. Actions
 * arrive through ActivateScrollingState, or through the m_start and m_end flags polled in Update,
 * and they drive a small state machine. In a moving state, Update shifts every piece each frame.
 * Move drops the piece on the far side and adds a random background on the near side whenever the
 * incoming piece comes within its half size of the origin. After End, the added pieces come from
 * m_startPrefabs or m_endPrefabs in order; once the last is placed, Move waits for it to reach the
 * origin, snaps the chain into place and stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionScrollBackgroundObject : ActionBaseObject
{
	public enum State{Start, Scrolling_To_Start, Approaching_Start, Scrolling_To_End, Approaching_End, End};
	public enum Action{Activate, Scroll_To_Start, Scroll_To_End, End, Stop};
	/// <summary>
	/// The values +1 and -1 double as the sign of the offset in Add: Move_To_Start places a new
	/// piece on the +m_direction side of index 0, Move_To_End on the -m_direction side of the last
	/// piece.
	/// </summary>
	private enum ActivateType{Move_To_Start = 1, Move_To_End = -1};

	public ScrollObject[] m_startPrefabs;
	public ScrollObject[] m_backgrounds;
	public ScrollObject[] m_endPrefabs;

	/// <summary>
	/// Ordered from the piece farthest along +m_direction (index 0) to the one farthest along
	/// -m_direction (last); Add, Remove, NeedNext and SolidifyPosition all depend on this order.
	/// </summary>
	private List<ScrollObject> m_scrollObjects = new List<ScrollObject>();

	/// <summary>
	/// Next entry of m_startPrefabs or m_endPrefabs to place while approaching; ApproachFinish
	/// resets it to 0.
	/// </summary>
	private int m_currentEndingPrefabIndex = 0;

	private State m_currentState = State.Start;
	private ActivateType m_currentMotion;

	public float m_speed;
	/// <summary>
	/// Once set, no more pieces are swapped in and Move only counts down m_remainingTime. Activate
	/// sets it back to false.
	/// </summary>
	private bool m_doStop = false;
	private float m_remainingDistance;
	/// <summary>
	/// Seconds, counted from when the final closing piece is placed, before Move snaps the chain
	/// and stops; m_timer counts up toward it.
	/// </summary>
	private float m_remainingTime;
	private float m_timer = 0;

	public Vector3 m_direction = Vector3.up;

	/// <summary>
	/// Inspector triggers: Update clears each flag on the frame it sees it and forwards it as
	/// Scroll_To_End or End.
	/// </summary>
	public bool m_start = false;
	public bool m_end = false;


	protected override void AwakeChild()
	{
		base.AwakeChild ();

		Populate ();
	}

	/// <summary>
	/// Builds three random backgrounds: the first sits at the origin and each later one is inserted
	/// at index 0 on the +m_direction side, e.g. with half size 5 along y they land at y 0, 10, 20,
	/// giving the list [20, 10, 0].
	/// </summary>
	void Populate()
	{
		AddStart ();
		AddStart ();
		AddStart ();
	}

	/// <summary>
	/// Action.Activate is accepted but does nothing; each other action goes to a handler that
	/// checks the current state first.
	/// </summary>
	public void ActivateScrollingState(Action action)
	{
		switch (action) 
		{
		case Action.Activate: break;
		case Action.Scroll_To_Start:
			ScrollToStart();
			break;
		case Action.Scroll_To_End:
			ScrollToEnd();
			break;
		case Action.End:
			End();
			break;
		case Action.Stop:
			Stop();
			break;
		}
	}

	/// <summary>
	/// From Start the chain is rebuilt before scrolling; while already heading to the start the
	/// request is ignored; from the end-side states the direction just reverses without rebuilding.
	/// </summary>
	void ScrollToStart()
	{
		switch (m_currentState) 
		{
		case State.Start:
			Clean();
			Populate();
			Activate(ActivateType.Move_To_Start);
			break;
		case State.Scrolling_To_Start: break;
		case State.Approaching_Start: break;
		case State.Scrolling_To_End:
			Activate(ActivateType.Move_To_Start);
			break;
		case State.Approaching_End:
			Activate(ActivateType.Move_To_Start);
			break;
		case State.End:
			Activate(ActivateType.Move_To_Start);
			break;
		}
	}

	/// <summary>
	/// Mirrors ScrollToStart: from End the chain is rebuilt, while already heading to the end it is
	/// ignored, and from Start or the start-side states it reverses in place, reusing the current
	/// chain.
	/// </summary>
	void ScrollToEnd()
	{
		switch (m_currentState) 
		{
		case State.Start:
			Activate(ActivateType.Move_To_End);
			break;
		case State.Scrolling_To_Start:
			Activate(ActivateType.Move_To_End);
			break;
		case State.Approaching_Start:
			Activate(ActivateType.Move_To_End);
			break;
		case State.Scrolling_To_End: break;
		case State.Approaching_End: break;
		case State.End:
			Clean();
			Populate();
			Activate(ActivateType.Move_To_End);
			break;
		}
	}

	/// <summary>
	/// Only a Scrolling state can begin its approach; idle and already-approaching states ignore
	/// End.
	/// </summary>
	void End()
	{
		switch (m_currentState) 
		{
		case State.Start: break;
		case State.Scrolling_To_Start:
			ApproachFinish();
			break;
		case State.Approaching_Start: break;
		case State.Scrolling_To_End:
			ApproachFinish();
			break;
		case State.Approaching_End: break;
		case State.End: break;
		}
	}

	void Stop()
	{
		switch (m_currentState) 
		{
		case State.Start: break;
		case State.Scrolling_To_Start:
			StopImmediate();
			break;
		case State.Approaching_Start:
			StopImmediate();
			break;
		case State.Scrolling_To_End:
			StopImmediate();
			break;
		case State.Approaching_End:
			StopImmediate();
			break;
		case State.End: break;
		}
	}

	/// <summary>
	/// Sets the idle state on the current side and leaves piece positions and m_doStop as they are.
	/// </summary>
	void StopImmediate()
	{
		switch (m_currentState) 
		{
		case State.Scrolling_To_Start:
		case State.Approaching_Start:
			m_currentState = State.Start;
			break;
		case State.Scrolling_To_End:
		case State.Approaching_End:
			m_currentState = State.End;
			break;
		}
	}

	/// <summary>
	/// Empties the chain so the next Populate starts from nothing, which puts its first piece at
	/// the origin.
	/// </summary>
	void Clean()
	{
		for (int i = 0; i < m_scrollObjects.Count; i++) 
		{
			Destroy (m_scrollObjects [i].gameObject);
		}
		m_scrollObjects.Clear ();
	}

	void Activate(ActivateType activateType)
	{
		// Clearing the flag lets Move swap pieces again after an earlier approach finished.
		m_doStop = false;
		switch (activateType) 
		{
		case ActivateType.Move_To_Start:
			m_currentState = State.Scrolling_To_Start;
			break;
		case ActivateType.Move_To_End:
			m_currentState = State.Scrolling_To_End;
			break;
		}
	}

	void ApproachFinish()
	{
		switch (m_currentState) 
		{
		case State.Scrolling_To_Start:
			m_currentState = State.Approaching_Start;
			break;
		case State.Scrolling_To_End:
			m_currentState = State.Approaching_End;
			break;
		}
		// Each approach starts from the first entry of its prefab array.
		m_currentEndingPrefabIndex = 0;
	}

	void Update()
	{
		if (m_start) 
		{
			m_start = false;
			ActivateScrollingState(Action.Scroll_To_End);
		}
		if (m_end) 
		{
			m_end = false;
			ActivateScrollingState(Action.End);
		}

		// Heading to the start moves pieces along +m_direction, heading to the end along
		// -m_direction; Start and End leave them still.
		switch (m_currentState) 
		{
		case State.Scrolling_To_Start:
		case State.Approaching_Start:
			Move (1);
			break;
		case State.Scrolling_To_End:
		case State.Approaching_End:
			Move (-1);
			break;
		}
	}

	void Move(int dir)
	{
		// Frame step is speed times frame time, e.g. m_speed 5 at 0.02 s moves each piece 0.1
		// units along its own local axes.
		Vector3 jump = m_direction * dir * (Time.deltaTime * m_speed);
		for (int i = 0; i < m_scrollObjects.Count; i++) 
		{
			m_scrollObjects[i].transform.Translate( jump, Space.Self );
		}

		// Swapping and the stop countdown exclude each other: once m_doStop is set the pieces only
		// glide until m_timer reaches m_remainingTime, then the chain is snapped and Stop returns
		// the state to Start or End.
		if (NeedNext()&&!m_doStop) 
		{
			Remove ();
			Add();
		}
		else if (m_doStop) 
		{
			m_timer += Time.deltaTime;
			if (m_timer >= m_remainingTime)
			{
				SolidifyPosition();
				Stop ();
			}
		}
	}

	/// <summary>
	/// Removes drift left by frame-based movement by rebuilding the chain from the piece that
	/// should rest at the origin: the last piece on the start side, the first on the end side, each
	/// neighbour offset by both half sizes along m_direction.
	/// </summary>
	void SolidifyPosition()
	{
		State state = m_currentState;
		switch (state)
		{
		case State.Scrolling_To_Start:
		case State.Approaching_Start:
			m_scrollObjects[m_scrollObjects.Count-1].transform.localPosition = Vector3.zero;
			for (int i = m_scrollObjects.Count - 2; i >= 0; i--) 
			{
				// E.g. half sizes 5 and 3 along y with the next piece at 0 put this piece at y 8.
				Vector3 position = m_scrollObjects[i+1].transform.localPosition + (MultVec(m_direction, m_scrollObjects[i].HalfSize) + MultVec(m_direction, m_scrollObjects[i+1].HalfSize));
				m_scrollObjects[i].transform.localPosition = position;
			}
			break;
		case State.Scrolling_To_End:
		case State.Approaching_End:
			m_scrollObjects[0].transform.localPosition = Vector3.zero;
			for (int i = 1; i < m_scrollObjects.Count; i++) 
			{
				// E.g. previous piece at 0 with half sizes 5 and 3 along y puts this one at y -8.
				Vector3 position = m_scrollObjects[i-1].transform.localPosition + (MultVec(m_direction, m_scrollObjects[i].HalfSize) + MultVec(m_direction, m_scrollObjects[i-1].HalfSize)) * -1;
				m_scrollObjects[i].transform.localPosition = position;
			}
			break;
		}
	}

	void Add()
	{
		// Scrolling adds random backgrounds, approaching adds the fixed closing prefabs, so the
		// same swap in Move brings the chain to its ending.
		switch (m_currentState) 
		{
		case State.Scrolling_To_Start:
			AddEnd();
			break;
		case State.Approaching_Start:
			AddEndPiece ();
			break;
		case State.Scrolling_To_End:
			AddStart ();
			break;
		case State.Approaching_End:
			AddStartPiece ();
			break;
		}
	}

	void AddStartPiece()
	{
		ScrollObject pref = m_startPrefabs [m_currentEndingPrefabIndex];
		ScrollObject scr = Add (pref, (int)ActivateType.Move_To_Start);
		m_scrollObjects.Insert (0, scr);
		m_currentEndingPrefabIndex++;

		// E.g. a final piece 15 units from the origin at m_speed 5 leaves 3 seconds before the
		// snap.
		if (m_currentEndingPrefabIndex == m_startPrefabs.Length) 
		{
			m_doStop = true;
			// Uses the first element because, while scrolling to the end, the newly inserted piece
			// is the one that must reach the origin.
			m_remainingTime =  m_scrollObjects [0].transform.localPosition.magnitude / m_speed;
			m_timer = 0;
		}
	}

	void AddEndPiece()
	{
		ScrollObject pref = m_endPrefabs [m_currentEndingPrefabIndex];
		ScrollObject scr = Add (pref, (int)ActivateType.Move_To_End);
		m_scrollObjects.Add (scr);
		m_currentEndingPrefabIndex++;

		if (m_currentEndingPrefabIndex == m_endPrefabs.Length) 
		{
			m_doStop = true;
			// Uses the last element because, while scrolling to the start, the newly added piece
			// is the one that must reach the origin.
			m_remainingTime =  m_scrollObjects [m_scrollObjects.Count-1].transform.localPosition.magnitude / m_speed;
			m_timer = 0;
		}
	}

	void AddStart()
	{
		ScrollObject pref = GetRandomScrollPref ();
		ScrollObject scr = Add (pref, (int)ActivateType.Move_To_Start);
		m_scrollObjects.Insert (0, scr);
	}

	void AddEnd()
	{
		ScrollObject pref = GetRandomScrollPref();
		ScrollObject scr = Add(pref, (int)ActivateType.Move_To_End);
		m_scrollObjects.Add (scr);
	}

	/// <summary>
	/// Places a new instance beside the chain's edge, parented here so positions are local: dir +1
	/// goes beyond index 0, -1 beyond the last piece; e.g. last at y 0, half sizes 5 and 3, dir -1
	/// gives y -8. On an empty chain it sits at the origin. The caller inserts it into the list.
	/// </summary>
	ScrollObject Add(ScrollObject pref, int dir)
	{
		ScrollObject scr = Instantiate(pref) as ScrollObject;
		scr.transform.parent = transform;

		Vector3 position = Vector3.zero;
		if (m_scrollObjects.Count > 0)
		{
			if( dir == (int)ActivateType.Move_To_Start )
			{
				position = m_scrollObjects[0].transform.localPosition;
				position += (MultVec(m_scrollObjects[0].HalfSize, m_direction) + MultVec(scr.HalfSize, m_direction)) * dir;
			}
			else
			{
				position = m_scrollObjects[m_scrollObjects.Count-1].transform.localPosition;
				position += (MultVec(m_scrollObjects[m_scrollObjects.Count-1].HalfSize, m_direction) + MultVec(scr.HalfSize, m_direction)) * dir;
			}
		}
		scr.transform.localPosition = position;
		return scr;
	}

	Vector3 MultVec(Vector3 vector1, Vector3 vector2)
	{
		// Component-wise product, used to scale a half size by m_direction axis by axis.
		return new Vector3 ( vector1.x * vector2.x, vector1.y * vector2.y, vector1.z * vector2.z );
	}

	ScrollObject GetRandomScrollPref()
	{
		// The int overload of Random.Range excludes the upper bound, so every index of
		// m_backgrounds can be picked.
		return m_backgrounds [UnityEngine.Random.Range (0, m_backgrounds.Length)];
	}

	/// <summary>
	/// Drops the piece on the side that moved away, before Add, so the chain keeps its length.
	/// </summary>
	void Remove()
	{
		switch (m_currentState) 
		{
		case State.Scrolling_To_Start:
		case State.Approaching_Start:
			RemoveStart ();
			break;
		case State.Scrolling_To_End:
		case State.Approaching_End:
			RemoveEnd ();
			break;
		}
	}

	void RemoveEnd()
	{
		ScrollObject scr = m_scrollObjects [m_scrollObjects.Count - 1];
		m_scrollObjects.RemoveAt (m_scrollObjects.Count - 1);
		Destroy (scr.gameObject);
	}

	void RemoveStart()
	{
		ScrollObject scr = m_scrollObjects [0];
		m_scrollObjects.RemoveAt (0);
		Destroy (scr.gameObject);
	}

	/// <summary>
	/// True once the incoming piece (last when heading to the start, first when heading to the end)
	/// is nearer the origin than the length of its half size, e.g. under 5 units for half size
	/// (0,5,0).
	/// </summary>
	bool NeedNext()
	{
		State state = m_currentState;
		switch (state)
		{
		case State.Scrolling_To_Start:
		case State.Approaching_Start:
			ScrollObject scr = m_scrollObjects[ m_scrollObjects.Count-1 ];
			Vector3 position = scr.transform.localPosition;
			return position.magnitude < scr.HalfSize.magnitude;
		case State.Scrolling_To_End:
		case State.Approaching_End:
			ScrollObject scr0 = m_scrollObjects[0];
			Vector3 position0 = scr0.transform.localPosition;
			return position0.magnitude < scr0.HalfSize.magnitude;
		default:
			return false;
		}
	}
}
