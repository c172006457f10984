/*
 * Settings for a dissolve: material look and speed, audio and a particle effect ID, each group
 * with an override flag. A second settings object can be merged over these group by group, and the
 * effect asset can be loaded and unloaded.
 */
using UnityEngine;
using System;
[Serializable]
public class DissolveSettings
{
    public bool m_overrideMaterialEffect;
    public Color m_dissolveColor = Color.red;
    public float m_dissolveSpeed = .2f;
    public Texture2D m_dissolvePattern;

    public bool m_overrideAudio;
    public AudioActivator m_dissolveAudio = new AudioActivator();

    public bool m_overrideParticleEffect;
    public int m_dissolveEffect;
    /// <summary>
    /// Looked up in DatabaseLoader on every access. The effect's ID is not cached.
    /// </summary>
    public AbilityEffect DissolveEffect
    {
        get
        {
            return DatabaseLoader.AbilityEffects.GetAsset(m_dissolveEffect);
        }
    }

    /// <summary>
    /// The argument's values win for each group whose override flag is set. Otherwise this object's
    /// values are used. The result's own override flags stay false, and the audio activator is
    /// assigned, not duplicated.
    /// </summary>
    public DissolveSettings GetCombinedSettings(DissolveSettings settings)
    {
        DissolveSettings newSettings = new DissolveSettings();

        if (settings.m_overrideMaterialEffect)
        {
            newSettings.m_dissolveColor =  settings.m_dissolveColor;
            newSettings.m_dissolveSpeed = settings.m_dissolveSpeed;
            newSettings.m_dissolvePattern = settings.m_dissolvePattern;
        }
        else 
        {
            newSettings.m_dissolveColor = this.m_dissolveColor;
            newSettings.m_dissolveSpeed = this.m_dissolveSpeed;
            newSettings.m_dissolvePattern = this.m_dissolvePattern;
        }

        if (settings.m_overrideAudio)
        {
            newSettings.m_dissolveAudio = settings.m_dissolveAudio;
        }
        else
        {
            newSettings.m_dissolveAudio = this.m_dissolveAudio;
        }


        if (settings.m_overrideParticleEffect)
        {
            newSettings.m_dissolveEffect = settings.m_dissolveEffect;
        }
        else
        {
            newSettings.m_dissolveEffect = this.m_dissolveEffect;
        }

        return newSettings;

    }

    public void Load()
    {
        // Unity's object bool check skips loading when no asset is found for the ID.
        if(DissolveEffect)
        {
            DissolveEffect.Load();
        }
    }

    public void UnLoad()
    {
        if (DissolveEffect)
        {
            DissolveEffect.UnLoad();
        }
    }

}
