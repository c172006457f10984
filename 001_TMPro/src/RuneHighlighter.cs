/*
 * Shows or hides a highlight by switching its whole GameObject on or off; nothing else happens
 * here.
 */
using UnityEngine;

public class RuneHighlighter : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer m_renderer;

	[SerializeField]
	private MaterialEffectManager m_materialEffectManager;

	private MaterialEffect m_effect;

	private void Awake()
	{
	}

	public void Activate()
	{
		base.gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		base.gameObject.SetActive(false);
	}
}
