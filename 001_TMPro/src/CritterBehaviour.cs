/*
 * Base class for critter behaviours. It caches the sibling BaseCritter on Awake, and subclasses
 * decide when to activate and how to switch on and off.
 */
using UnityEngine;

public abstract class CritterBehaviour : MonoBehaviour
{
	protected BaseCritter critter;

	public bool m_doUpdate = true;

	private void Awake()
	{
		critter = GetComponent<BaseCritter>();
	}

	public abstract bool ShouldActivate();

	public abstract void ActivateBehaviour();

	public abstract void DeactivateBehaviour();

	public virtual void Init(Transform parent)
	{
	}

	public virtual void Spawn()
	{
	}

	public virtual void DeSpawn()
	{
	}
}
