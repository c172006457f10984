/*
 * Animates one plant branch and relays state changes from the plant grower to the single fruit
 * controller that Init creates under fruitSocket. The grow clip is started frozen so the grower
 * can scrub it by normalized time, and SetGrowingFruit later lets it run and switches to idle.
 * Every method that uses m_spudFruitController needs Init to have run first.
 */
using UnityEngine;

public class SpudPlantBranch : MonoBehaviour {	

	public Animation[] animations;
	public AnimationClip idleClip;
	public AnimationClip growClip;
	public AnimationClip ripeClip;
	public AnimationClip harvestedClip;
	public Transform fruitSocket;
	
	/// <summary>
	/// Created once by Init. SetGrowingBranch, SetFull, Harvest, the fruit methods and SetEmpty all
	/// dereference it.
	/// </summary>
	private SpudFruitController m_spudFruitController;


	public void Init(SpudFruit fruitInfo, PlantBehaviourSettings settings){		
		// A second Init keeps the existing fruit and ignores the new fruitInfo and settings.
		if(!m_spudFruitController){
				m_spudFruitController = (SpudFruitController)Instantiate(fruitInfo.resourcePrefab.Prefab, fruitSocket.transform.position, fruitSocket.transform.rotation);
				m_spudFruitController.transform.parent = fruitSocket.transform;
				m_spudFruitController.Init(fruitInfo, settings, fruitSocket);
		}	
	}

	public void SetGrowingBranch(){				
		m_spudFruitController.SetGrowingPlant();
	
		foreach(Animation anim in animations)
		{
			anim.Play(growClip.name);
			// Speed 0 holds the grow clip still so SetGrowBranchTime can scrub it. The idle
			// crossfade is queued behind it.
			anim[growClip.name].speed = 0f;
			
			if(idleClip)
				anim.CrossFadeQueued(idleClip.name);
		}
	}

	/// <summary>
	/// The grower passes a value already clamped to 0..1.
	/// </summary>
	public void SetGrowBranchTime(float time){					
		foreach(Animation anim in animations)			
			anim[growClip.name].normalizedTime = time;				
	}

	public void Idle(){
		if(idleClip){
			foreach(Animation anim in animations)
			{
				anim.Play(idleClip.name);			
			}
		}
	}

	public void Ripe(){
		if(ripeClip){
			foreach(Animation anim in animations)
			{
				anim.Play(ripeClip.name);			
			}
		}
	}

	public void SetRipe(){
		if(ripeClip){
			foreach(Animation anim in animations)
			{
				anim.Play(ripeClip.name);
				// Jumps to the last frame so the ripe pose shows at once. Ripe plays the clip from
				// its start instead.
				anim[ripeClip.name].normalizedTime = 1f;
			}
		}
		else{
			Idle();
		}
	}

	public void SetFull(){
		m_spudFruitController.SetFull();
		
		if(ripeClip){
			foreach(Animation anim in animations)
			{				
				// Blends from whatever clip is playing instead of cutting to the ripe clip.
				anim.CrossFade(ripeClip.name);			
			}
		}
		else{
			Idle();
		}
	}

	public void Harvest()
	{		
		m_spudFruitController.Harvest();		

		if(harvestedClip)		
			foreach(Animation anim in animations)					
				anim.CrossFade(harvestedClip.name);		
	}

	public void SetGrowingFruit(){		
		m_spudFruitController.SetGrowingFruit();
		// Undoes the speed 0 set in SetGrowingBranch before Idle replaces the grow clip.
		foreach(Animation anim in animations)
			anim[growClip.name].speed = 1f;
		
		Idle();
	}

	/// <summary>
	/// scale is the elapsed fruit grow time over its target, as computed by the grower.
	/// </summary>
	public void UpdateGrowingFruit(float scale){
		m_spudFruitController.UpdateGrowing(scale);
	}

	public void SetGrowingFruitDone(){		
		m_spudFruitController.EndGrowing();
		Ripe();
	}

	public void SetFruitGrown(){
		m_spudFruitController.SetGrown();
		SetRipe();
	}

	public void SetEmpty()
	{		
		m_spudFruitController.SetEmpty();
		
		//set material to grey
		SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer renderer in renderers)			
			renderer.material.SetColor("_Color", Color.gray);
		
		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer renderer in meshRenderers)		
			renderer.material.SetColor("_Color", Color.gray);
				
		//stop any play animations
		if(idleClip)
		{
			foreach(Animation a in animations)
			{
				a.Play(idleClip.name);
				// Parks idle on its last frame at speed 0, leaving the dead branch still.
				a[idleClip.name].normalizedTime = 1f;
				a[idleClip.name].speed = 0f;
			}
		}
	}
}
