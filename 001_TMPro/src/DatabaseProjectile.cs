using UnityEngine;

public class DatabaseProjectile : BaseAsset
{
	public bool orientToPath; //Do we make the thing face where its moving?
	public float height = 3; //How high do we go into the air? 
	public float time = 1; //How long we try take to do the move
	public iTween.EaseType m_easeType = iTween.EaseType.linear;
	public ProjectilePrefab resourcePrefab = new ProjectilePrefab();
	public int impactAudioID = -1;

	/// <summary>
	/// Calls the base first, then loads the projectile prefab with this asset.
	/// </summary>
	protected override void LoadChild()
	{
		base.LoadChild();
		resourcePrefab.Load();
	}

	/// <summary>
	/// Unloads in the same order as LoadChild.
	/// </summary>
	protected override void UnLoadChild()
	{
		base.UnLoadChild();
		resourcePrefab.UnLoad();
	}
}
