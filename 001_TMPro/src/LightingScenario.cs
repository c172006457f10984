/*
 * Stores one baked lighting setup and swaps it into Unity's global LightmapSettings when loaded.
 * The setup is made of lightmaps, per-renderer lightmap placement and light-probe data. Its active
 * flag is persisted through the SaveStateObject base: LoadScenario and Unload both save, and
 * LoadState replays the saved flag. The scenario also owns the directional lights beneath it, so a
 * level manager can switch them along with it.
 */
using UnityEngine;

public class LightingScenario : SaveStateObject
{
    /// <summary>
    /// Records where one renderer samples its lightmap: the lightmap index and the scale-offset
    /// within it.
    /// </summary>
    [System.Serializable]
    public class RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }

    /// <summary>
    /// Holds 27 floats laid out as 3 colour channels of 9 coefficients each, read back at index c *
    /// 9 + j. For example, channel 1, coefficient 4 is index 13.
    /// </summary>
    [System.Serializable]
    public class SphericalHarmonics
    {
        public float[] coefficients = new float[27];
    }

    [SerializeField]
    private RendererInfo[] m_rendererInfos;
    [SerializeField]
    private Texture2D[] m_lightmaps;
    [SerializeField]
    private Texture2D[] m_lightmapsDir;
    [SerializeField]
    private LightmapsMode m_lightmapsMode;
    [SerializeField]
    private SphericalHarmonics[] m_lightProbes;
    [SerializeField]
    private bool m_verbose = false;
    [SerializeField]
    private Light m_mainDirectionalLight;
    private Light[] m_directionalLights;

    private bool m_active;

    public bool Active
    {
        get { return m_active; }
    }

    protected override void AwakeChild()
    {
        base.AwakeChild();
        InitDirectionalLights();
    }

    /// <summary>
    /// Method which collects all directional lights within this lighting scenario.
    /// </summary>
    private void InitDirectionalLights()
    {
        // Inactive children are included, so lights that are switched off are still found.
        System.Collections.Generic.List<Light> directionalLights = new System.Collections.Generic.List<Light>();
        Light[] lights = GetComponentsInChildren<Light>(true);

        for (int i = 0; i < lights.Length; i++)
        {
            if (lights[i].type == LightType.Directional)
            {
                directionalLights.Add(lights[i]);
            }
        }

        m_directionalLights = directionalLights.ToArray();
    }

    /// <summary>
    /// Gets the main direction of lighting in this lighting scenario.
    /// </summary>
    /// <returns>The Transform where the light is pointing at.</returns>
    public Transform GetLightDirection()
    {
        if (m_mainDirectionalLight)
        {
            return m_mainDirectionalLight.transform;
        }

        return null;
    }

    /// <summary>
    /// Enable all directuonal lights in this lighting scenario.
    /// </summary>
    public void EnableDirectionalLights()
    {
        // Re-collects the lights on every call, so lights added under this scenario after Awake
        // are also covered.
        InitDirectionalLights();
        for (int i = 0; i < m_directionalLights.Length; i++)
        {
            m_directionalLights[i].enabled = true;
        }
    }

    /// <summary>
    /// Disable all directional lights in this lighting scenario.
    /// </summary>
    public void DisableDirectionalLights()
    {
        InitDirectionalLights();
        for (int i = 0; i < m_directionalLights.Length; i++)
        {
            m_directionalLights[i].enabled = false;
        }
    }

    /// <summary>
    /// Load Scenario
    /// </summary>
    public void LoadScenario()
    {
        m_active = true;
        LightmapSettings.lightmapsMode = m_lightmapsMode;
        // Builds one LightmapData per colour lightmap. Directional maps come from the parallel
        // array at the same index, so that array needs at least as many entries whenever the mode
        // is not NonDirectional.
        LightmapData[] data = new LightmapData[m_lightmaps.Length];

        for (int i = 0; i < data.Length; i++)
        {
            data[i] = new LightmapData();
            data[i].lightmapColor = m_lightmaps[i];
            if (m_lightmapsMode != LightmapsMode.NonDirectional)
            {
                data[i].lightmapDir = m_lightmapsDir[i];
            }
        }

        // Probes and renderer placement are applied before the lightmap array is swapped in, and
        // the active flag is saved last.
        LoadLightProbes();
        ApplyRendererInfo(m_rendererInfos);

        LightmapSettings.lightmaps = data;
        SaveState();
    }

    /// <summary>
    /// Method for unloading this scenario.
    /// </summary>
    public void Unload()
    {
        // Only clears and saves the flag; the global lightmaps stay as the last loaded scenario
        // set them.
        m_active = false;
        SaveState();
    }

    /// <summary>
    /// Usefull method for saving this state to the scriptable save data.
    /// </summary>
    /// <returns>TRUE if this scenario is active.</returns>
    protected override bool GetEnabled()
    {
        return m_active;
    }

    public override void LoadState()
    {
        // A null result means nothing was saved, and the scenario is left as it is.
        bool? isActive = GetSavedActivation();
        if (isActive != null)
        {
            if (isActive.Value)
            {
                LoadScenario();
            }
            else
            {
                Unload();
            }
        }
    }

    public void ApplyRendererInfo(RendererInfo[] infos)
    {
        // Any exception, such as from an entry with no renderer, skips the remaining entries and
        // is logged by type name only.
        try
        {
            for (int i = 0; i < infos.Length; i++)
            {
                RendererInfo info = infos[i];
                info.renderer.lightmapIndex = infos[i].lightmapIndex;
                // Static-batched renderers keep their current scale-offset; only their index is
                // changed.
                if (!info.renderer.isPartOfStaticBatch)
                {
                    info.renderer.lightmapScaleOffset = infos[i].lightmapOffsetScale;
                }

                if (info.renderer.isPartOfStaticBatch && m_verbose)
                {
                    Debug.Log("Object " + info.renderer.gameObject.name + " is part of static batch, skipping lightmap offset and scale.");
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error in ApplyRendererInfo:" + e.GetType().ToString());
        }
    }

    private void LoadLightProbes()
    {
        // Creates one SphericalHarmonicsL2 per stored probe, unpacked channel by channel.
        var bakedProbes = new UnityEngine.Rendering.SphericalHarmonicsL2[m_lightProbes.Length];
        for (int i = 0; i < m_lightProbes.Length; i++)
        {
            var sh = new UnityEngine.Rendering.SphericalHarmonicsL2();
            for (int c = 0; c < 3; c++)
            {
                for (int j = 0; j < 9; j++)
                {
                    sh[c, j] = m_lightProbes[i].coefficients[c * 9 + j];
                }
            }

            bakedProbes[i] = sh;
        }

        // A failure assigning the probes becomes a warning naming this scenario's object, so the
        // rest of LoadScenario still runs.
        try
        {
            LightmapSettings.lightProbes.bakedProbes = bakedProbes;
        }
        catch
        {
            Debug.LogWarning("Warning, error when trying to load lightprobes for scenario: " + name);
        }
    }
}
