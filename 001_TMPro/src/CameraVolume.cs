using UnityEngine;

public class CameraVolume : Volume
{
	#region Variables
	
	public BaseCamera insideCamera;
	public BaseCamera outsideCamera;
	
	#endregion
	
	#region Public Methods
	
	protected override void Entered()
	{
		if (insideCamera)
		{
			GameManager.CameraManager.ActivateCamera(insideCamera);
		}
	}
	
	protected override void Exited()
	{
		if (outsideCamera)
		{
			GameManager.CameraManager.ActivateCamera(outsideCamera);
		}
	}
	
	#endregion
	
	[ContextMenu("Remove Component")]
	
	void Remove()
	
	{
#if UNITY_EDITOR
		if (GetComponents<Component>().Length == 2)
			
			DestroyImmediate(this);
		
		else
			
			DestroyImmediate(GetComponent<CameraVolume>());
#endif
	}

	[ContextMenu("Reset")]
	void Reset()
	{
#if UNITY_EDITOR
		insideCamera = null;
		outsideCamera = null;
		GetComponent<BoxCollider>().isTrigger=true;
#endif
	}
}
