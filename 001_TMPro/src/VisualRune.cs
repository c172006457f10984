/*
 * A rune model with a body mesh, an icon mesh and its own highlighter; activation changes only the
 * icon's colour tint.
 */
using UnityEngine;

public class VisualRune : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer m_runeMesh;

	[SerializeField]
	private MeshRenderer m_runeIconMesh;

	[SerializeField]
	private RuneHighlighter m_highlighter;

	private static readonly Color m_activeColor = Color.white;

	/// <summary>
	/// Half-brightness grey at 80% alpha, used for inactive runes.
	/// </summary>
	private static readonly Color m_deactiveColor = new Color(0.5f, 0.5f, 0.5f, 0.8f);

	public void SetIconTexture(Texture texture)
	{
		m_runeIconMesh.material.mainTexture = texture;
	}

	public void SetRuneTexture(Texture texture)
	{
		m_runeMesh.material.mainTexture = texture;
	}

	public void Select()
	{
		m_highlighter.Activate();
	}

	public void UnSelect()
	{
		m_highlighter.Deactivate();
	}

	public void Activate()
	{
		// Reading .material gives this renderer its own material instance, so the tint does not
		// spread to other runes.
		m_runeIconMesh.material.color = m_activeColor;
	}

	public void DeActivate()
	{
		m_runeIconMesh.material.color = m_deactiveColor;
	}
}
