/*
 * Exposes a serialized box size and its half, and caches the Transform in Awake; transform is null
 * before Awake.
 */
using UnityEngine;

public class ScrollObject : MonoBehaviour {

	[SerializeField]
	Vector3 m_size;

	public Vector3 Size 
	{
		get
		{
			return m_size;
		}
	}

	public Vector3 HalfSize 
	{
		get
		{
			return m_size * 0.5f;
		}
	}

	Transform m_transform;

	public new Transform transform
	{
		get
		{
			return m_transform;
		}
	}

	void Awake ()
	{
		m_transform = base.transform;
	}
}
