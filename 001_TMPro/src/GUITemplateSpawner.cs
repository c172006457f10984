using UnityEngine;

/// <summary>
/// This simple class is used by TemplateSpawnObjects work within a generic template system.
/// </summary>
public class GUITemplateSpawner : MonoBehaviour
{
	public GUITemplate parentTemplate;

	public bool m_spawnOnAwake = true;
	private bool m_hasSpawned;

	public GameObject prefab;

	private GameObject m_instantiatedPrefab;

	private void Awake()
	{
		// m_hasSpawned makes sure Awake spawns at most once, even if this component is
		// re-awakened.
		if (m_spawnOnAwake && !m_hasSpawned)
		{
			m_hasSpawned = true;
			Spawn();
		}
	}

	public void Spawn(GameObject prefab)
	{
		this.prefab = prefab;
		Spawn();
	}

	private void Spawn()
	{
		// Re-spawning replaces the previous instance instead of stacking copies.
		GameObject previousInstance = m_instantiatedPrefab;
		if (m_instantiatedPrefab)
		{
			Destroy(m_instantiatedPrefab);
		}

		if (prefab)
		{
			m_instantiatedPrefab = Instantiate(prefab, transform.position, transform.rotation) as GameObject;

			var prefabTransform = m_instantiatedPrefab.GetComponent<RectTransform>();
			var parent = this.GetComponent<RectTransform>();

			m_instantiatedPrefab.name = gameObject.name;
			prefabTransform.SetParent(parent);
			// Reset after reparenting so the instance sits at the spawner's origin at unit scale.
			prefabTransform.localScale = Vector3.one;
			prefabTransform.anchoredPosition3D = Vector3.zero;

			if (parentTemplate)
			{
				parentTemplate.AddBinding(m_instantiatedPrefab.transform);

				var menu = parentTemplate.GetComponent<GUIMenuController>();
				if (menu != null)
				{
					// The spawner's own slot (or the previous instance's slot) in the parent menu's
					// buttons is swapped for the spawned instance; if neither is listed, nothing changes.
					int indexInParent = menu.buttons.FindIndex(x => x.gameObject == gameObject || (previousInstance != null && x.gameObject == previousInstance));

					if (indexInParent >= 0)
					{
						menu.buttons[indexInParent] = prefabTransform;
					}
				}
			}
		}
	}
}
