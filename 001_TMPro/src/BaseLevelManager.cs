/*
 * Empty virtual lifecycle hooks that BaseLevel calls on each child manager, Load before Init.
 */
using UnityEngine;

public abstract class BaseLevelManager : BaseManager 
{
	public virtual void Load()
	{
	}

	public virtual void Init()
	{

	}

	public virtual void Activate()
	{	
	
	}

	public virtual void Deactivate()
	{

	}

	public virtual void DeInit()
	{
	}
}
