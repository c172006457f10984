using UnityEngine;

// New Level controller. 
// Contains all information about a level
public class Level : GameLevel 
{
	public override void Init()
	{
		base.Init();

	}
	
	public override void Activate()
	{
	// Overrides only pass through to the base class.
	base.Activate();

	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		
	}

	[ContextMenu("Remove Component")]
	void Remove()
	{
	}
}
