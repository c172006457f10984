/*
 * One clickable cell of the rune board: it owns the rune visual sitting on it, the node texture
 * and a highlighter. Activation state is kept on the node, so a rune added later takes the same
 * state. Unity mouse callbacks are passed on through two delegates that the board subscribes to.
 */
using UnityEngine;

public class RuneNodeObject : MonoBehaviour
{
	public delegate void OnMouseAction(RuneNodeObject node);

	[SerializeField]
	private RuneGridPosition m_position;

	[SerializeField]
	private RuneHighlighter m_highlighter;

	private VisualRune m_visualRune;

	[SerializeField]
	private MeshRenderer m_renderer;

	private bool m_activated;

	public OnMouseAction m_onMouseEnter;

	public OnMouseAction m_onMouseDown;

	public RuneGridPosition Position
	{
		get
		{
			return m_position;
		}
		set
		{
			m_position = value;
		}
	}

	public VisualRune VisualRune
	{
		get
		{
			return m_visualRune;
		}
	}

	public void SetTexture(Texture texture)
	{
		m_renderer.material.mainTexture = texture;
	}

	public void Activate()
	{
		m_activated = true;
		if ((bool)m_visualRune)
		{
			m_visualRune.Activate();
		}
	}

	public void DeActivate()
	{
		m_activated = false;
		if ((bool)m_visualRune)
		{
			m_visualRune.DeActivate();
		}
	}

	/// <summary>
	/// Destroys any rune already here first, so a node never holds two. The new rune is reparented
	/// to the node and centred on it.
	/// </summary>
	public void AddRune(VisualRune visualRune)
	{
		RemoveRune();
		m_visualRune = visualRune;
		m_visualRune.transform.parent = base.transform;
		m_visualRune.transform.localPosition = Vector3.zero;
		m_visualRune.transform.localRotation = Quaternion.identity;
		if (m_activated)
		{
			m_visualRune.Activate();
		}
		else
		{
			m_visualRune.DeActivate();
		}
	}

	public void RemoveRune()
	{
		if ((bool)m_visualRune)
		{
			Object.Destroy(m_visualRune.gameObject);
			m_visualRune = null;
		}
	}

	/// <summary>
	/// Highlights the rune when one is attached, otherwise the node's own highlighter.
	/// </summary>
	public void Select()
	{
		if ((bool)m_visualRune)
		{
			m_visualRune.Select();
		}
		else
		{
			m_highlighter.Activate();
		}
	}

	/// <summary>
	/// Turns off both highlighters, whichever one Select used.
	/// </summary>
	public void UnSelect()
	{
		if ((bool)m_visualRune)
		{
			m_visualRune.UnSelect();
		}
		m_highlighter.Deactivate();
	}

	/// <summary>
	/// The effect is spawned at the node and parented to it, so it moves with the board.
	/// </summary>
	public void OnError()
	{
		GameObject errorEffectPrefab = GameManager.RuneManager.m_errorEffectPrefab;
		GameObject gameObject = Object.Instantiate(errorEffectPrefab, base.transform.position, base.transform.rotation);
		gameObject.transform.SetParent(base.transform);
	}

	private void OnMouseEnter()
	{
		if (m_onMouseEnter != null)
		{
			m_onMouseEnter(this);
		}
	}

	/// <summary>
	/// Fires when the mouse is released over the same collider it was pressed on; it is forwarded
	/// through m_onMouseDown.
	/// </summary>
	private void OnMouseUpAsButton()
	{
		if (m_onMouseDown != null)
		{
			m_onMouseDown(this);
		}
	}
}
