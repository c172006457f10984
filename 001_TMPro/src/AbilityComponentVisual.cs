/*
 * Visual settings for an ability component: a switch for using visuals, a particle effect ID, and
 * the hit animation, hit type override and socket used on the target. Effect resolves the ID
 * through DatabaseLoader.AbilityEffects on every access.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityComponentVisual
{
	public bool m_useVisuals;
	public int m_particleEffectID;
	public AnimationManager.GetHitAnimation m_targetHitAnimation = AnimationManager.GetHitAnimation.Hit_1;
	public AnimationManager.GetHitType m_hitTypeOverride = AnimationManager.GetHitType.None;
	public CharacterSocketInfo.Socket m_targetHitSocket = CharacterSocketInfo.Socket.Hit;

	public AbilityComponentVisual()
	{
		
	}

	/// <summary>
	/// Copies all five serialized fields.
	/// </summary>
	public AbilityComponentVisual(AbilityComponentVisual abilityComponentVisual)
	{
		m_useVisuals = abilityComponentVisual.m_useVisuals;
		m_particleEffectID = abilityComponentVisual.m_particleEffectID;
		m_targetHitAnimation = abilityComponentVisual.m_targetHitAnimation;
		m_targetHitSocket = abilityComponentVisual.m_targetHitSocket;
		m_hitTypeOverride = abilityComponentVisual.m_hitTypeOverride;
	}

	public AbilityEffect Effect
	{
		get
		{
			return DatabaseLoader.AbilityEffects.GetAsset(m_particleEffectID);
		}
	}
}
