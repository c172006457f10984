/*
 * Fades out a character's enabled renderers over time by moving a dissolve shader's power value
 * from its maximum down to its minimum. It starts the dissolve audio and a particle effect, hides
 * the renderers and destroys itself when done, then raises an optional finished callback. Init
 * must run before the first Update, since the dissolver list is created there.
 */
using UnityEngine;
using System.Collections.Generic;

public class DissolveCharacter : MonoBehaviour
{
    public class MeshDissolver
    {
        const string dissolveShaderName = "LANBEVIA/Dissolve/DissolveNormalDiffuse";
        /// <summary>
        /// Cached in a static after the first Shader.Find, so the lookup by name runs once for all
        /// instances.
        /// </summary>
        static Shader dissolveShader;
        static Shader DissolveShader
        {
            get
            {
                if(!dissolveShader)
                {
                    dissolveShader = Shader.Find(dissolveShaderName);
                }

                return dissolveShader;
            }
        }

        Renderer renderer;
        Material[] materials;
        public MeshDissolver(Renderer renderer, Color dissolveColor, Texture2D dissolvePattern, float maxPower)
        {
            this.renderer = renderer;

            // Renderer.materials returns instanced copies, so the shader swap affects only this
            // renderer and not shared assets.
            materials = renderer.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i].shader = DissolveShader;
                materials[i].color = Color.white;
                materials[i].SetColor("_DissolveEmissionColor", dissolveColor);
                materials[i].SetFloat("_DissolveEmissionThickness", -.05f);
                materials[i].SetTexture("_DissolveTex",dissolvePattern);
                // A random offset between 1 and 10 on each axis gives each material a different
                // part of the pattern.
                materials[i].SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f,10f), Random.Range(1f, 10f)));
                materials[i].SetFloat("_DissolvePower", maxPower);
            } 
        }

        public void Update(float dissolvePower)
        {
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i].SetFloat("_DissolvePower", dissolvePower);
            }
            
        }

        public void Complete()
        {
            renderer.enabled = false;
        }
    }


    /// <summary>
    /// Holds only the renderers that were enabled when Init ran.
    /// </summary>
    List<MeshDissolver> m_dissolvers;

    /// <summary>
    /// Progress from 0 to 1. At the default speed of 0.2 per second a dissolve takes 5 seconds.
    /// </summary>
    float m_sliceAmount;
    float m_dissolveSpeed = .2f;

    /// <summary>
    /// The power at full dissolve. Power goes from m_maxPower down to this value.
    /// </summary>
    const float m_minPower = -0.06f;
    const float m_maxPower = .3f;

    public delegate void Finished();
    Finished OnFinishedEvent;
    /// <summary>
    /// Stores the callback before setup so Complete can raise it.
    /// </summary>
    public void Init(List<Renderer> meshes, DissolveSettings settings, Finished finishedHandler)
    {
        OnFinishedEvent = finishedHandler;
        Init(meshes, settings);
    }

    void Init(List<Renderer> meshes, DissolveSettings settings)
    {
        m_dissolvers = new List<MeshDissolver>();

        m_dissolveSpeed = settings.m_dissolveSpeed;

        for (int i = 0; i < meshes.Count; i++)
        {
            if(meshes[i].enabled)
            m_dissolvers.Add(new MeshDissolver(meshes[i], settings.m_dissolveColor, settings.m_dissolvePattern, m_maxPower));
        }

        // Audio and the visual effect are started once at setup, not per frame.
        settings.m_dissolveAudio.Activate(gameObject);

        VisualEffect.PlayActionEffect(settings.m_dissolveEffect, transform.position, transform.rotation);
    }

    void Update()
    {
        m_sliceAmount += Time.deltaTime * m_dissolveSpeed;
        // Clamping makes the exact comparison with 1 below reliable, since progress stops at 1.
        m_sliceAmount = Mathf.Clamp01(m_sliceAmount);

        // Halfway through (0.5), power is 0.3 + (−0.06 − 0.3) × 0.5 = 0.12.
        float dissolvePower  = Mathf.Lerp(m_maxPower,m_minPower,m_sliceAmount);
        for (int i = 0; i < m_dissolvers.Count; i++)
        {
            m_dissolvers[i].Update(dissolvePower);
        }

        if(m_sliceAmount == 1)
        {
            Complete();         
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the renderers are still hidden and the
    /// callback is still raised after this call.
    /// </summary>
    void Complete()
    {
        enabled = false;
        Destroy(this);

        for (int i = 0; i < m_dissolvers.Count; i++)
        {
            m_dissolvers[i].Complete();
        }

        if (OnFinishedEvent != null)
        {
            OnFinishedEvent();
        }

    }

    void OnDestroy()
    {
      
    }
}
