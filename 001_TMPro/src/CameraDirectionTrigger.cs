using UnityEngine;

public class CameraDirectionTrigger : DirectionTrigger
{
	#region Variables

	public BaseCamera	forwardCamera;
	public BaseCamera	backCamera;

	#endregion

	#region Public Methods

	protected override void TriggerForward()
	{
		if (forwardCamera)
		{
			GameManager.CameraManager.ActivateCamera(forwardCamera);
		}
	}

	protected override void TriggerBack()
	{
		if (backCamera)
		{
			GameManager.CameraManager.ActivateCamera(backCamera);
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
			
			DestroyImmediate(GetComponent<CameraDirectionTrigger>());
#endif
	}
	[ContextMenu("Reset")]
	void Reset()
	{
#if UNITY_EDITOR
		forwardCamera = null;
		backCamera = null;
		GetComponent<BoxCollider>().isTrigger=true;
#endif
	}
}
