/*
 * Controls a level's lighting: its directional lights, a set of global render settings, and the
 * lighting scenarios among its children. Awake gathers scenarios and directional lights. Init
 * switches the lights off, snapshots render settings and selects one scenario. Activate and
 * Deactivate then turn the level's lights and the current scenario's lights on and off. Activate
 * also records the main light in a static field shared by all instances.
 */
using UnityEngine;

public class LevelLightManager : BaseLevelManager
{
    /// <summary>
    /// Per-level copy of the global RenderSettings, grouped into fog, ambient light, skybox and
    /// flare. Apply writes each group out only when its override flag is set.
    /// </summary>
    [System.Serializable]
    public class CustomRenderSettings
    {
        public bool overrideFogSettings;
        public bool overrideFlareSettings;
        public bool overrideSkyboxSettings;
        public bool overrideLightSettings = true;
        public Color ambientLight;
        public float flareFadeSpeed;
        public float flareStrength;
        public bool fog;
        public Color fogColor;
        public float fogDensity;
        public float fogEndDistance;
        public FogMode fogMode;
        public float fogStartDistance;
        public float haloStrength;
        public Material skybox;

        public void Apply()
        {
            if (overrideFogSettings)
            {
                RenderSettings.fog = fog;
                RenderSettings.fogColor = fogColor;
                RenderSettings.fogDensity = fogDensity;
                RenderSettings.fogStartDistance = fogStartDistance;
                RenderSettings.fogEndDistance = fogEndDistance;
                RenderSettings.fogMode = fogMode;
            }
            if (overrideLightSettings)
            {
                RenderSettings.ambientLight = ambientLight;
            }
            if (overrideSkyboxSettings)
            {
                RenderSettings.skybox = skybox;
            }
            if (overrideFlareSettings)
            {
                RenderSettings.flareStrength = flareStrength;
                RenderSettings.flareFadeSpeed = flareFadeSpeed;
                RenderSettings.haloStrength = haloStrength;
            }
            RenderSettings.fog = false;
        }

        /// <summary>
        /// Snapshots the current global values of each group whose override flag is off, then sets
        /// that flag. After Init, Apply therefore writes every group: authored values where an
        /// override was set, captured ones elsewhere. Ambient light starts overridden by default,
        /// so its authored colour is used.
        /// </summary>
        public void Init()
        {
            if (!overrideFogSettings)
            {
                fog = RenderSettings.fog;
                fogMode = RenderSettings.fogMode;
                fogColor = RenderSettings.fogColor;
                fogDensity = RenderSettings.fogDensity;
                fogStartDistance = RenderSettings.fogStartDistance;
                fogEndDistance = RenderSettings.fogEndDistance;
                overrideFogSettings = true;
            }

            if (!overrideLightSettings)
            {
                ambientLight = RenderSettings.ambientLight;
                overrideLightSettings = true;
            }

            if (!overrideSkyboxSettings)
            {
                skybox = RenderSettings.skybox;
                overrideSkyboxSettings = true;
            }

            if (!overrideFlareSettings)
            {
                flareStrength = RenderSettings.flareStrength;
                flareFadeSpeed = RenderSettings.flareFadeSpeed;
                haloStrength = RenderSettings.haloStrength;
                overrideFlareSettings = true;
            }
        }
    }

    private Light[] m_directionalLights;
    [SerializeField]
    private LightingScenario m_defaultScenario;
    private LightingScenario m_currentScenario;
    private LightingScenario[] m_scenarios;
    public CustomRenderSettings renderSettings = new CustomRenderSettings();
    public static Transform m_mainLight;
	/// <summary>
	/// Scenarios are found even on inactive children. The level's own directional lights are found
	/// only on active ones, because the light search omits the include-inactive flag.
	/// </summary>
	private void Awake()
    {
        m_scenarios = GetComponentsInChildren<LightingScenario>(true);

        System.Collections.Generic.List<Light> directionalLights = new System.Collections.Generic.List<Light>();
        Light[] lights = GetComponentsInChildren<Light>();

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
    /// Lights go off before render settings are captured and a scenario is chosen, so the level
    /// stays unlit until Activate.
    /// </summary>
    public override void Init()
    {
        Deactivate();
        renderSettings.Init();
        InitScenarios();
    }

    /// <summary>
    /// Each scenario restores its saved activation first, and the last one reporting Active becomes
    /// current; otherwise the serialized default is used. Example: with A and B where only B was
    /// saved active, B is loaded and A unloaded. If none is active and no default is set, every
    /// scenario is unloaded.
    /// </summary>
    private void InitScenarios()
    {
        for (int i = 0; i < m_scenarios.Length; i++)
        {
            m_scenarios[i].LoadState();

            if (m_scenarios[i].Active)
            {
                m_currentScenario = m_scenarios[i];
            }
        }

        if (!m_currentScenario)
        {
            m_currentScenario = m_defaultScenario;
        }
        SetLightingScenario(m_currentScenario);
    }

    /// <summary>
    /// Enables the level's directional lights and applies the render settings.
    /// </summary>
    public override void Activate()
    {
        for (int i = 0; i < m_directionalLights.Length; i++)
        {
            m_directionalLights[i].enabled = true;
        }
        renderSettings.Apply();

        if (m_currentScenario != null && m_currentScenario.Active)
        {
            m_currentScenario.EnableDirectionalLights();
        }

        // This field is static, so whichever level activates last overwrites it.
        m_mainLight = GetLightDirection();
    }

    /// <summary>
    /// Disables the level's directional lights.
    /// </summary>
    public override void Deactivate()
    {
        for (int i = 0; i < m_directionalLights.Length; i++)
        {
            m_directionalLights[i].enabled = false;
        }
        if (m_currentScenario != null && m_currentScenario.Active)
        {
            m_currentScenario.DisableDirectionalLights();
        }
    }

    /// <summary>
    /// Prefers the current scenario's main light, then the first of the level's own directional
    /// lights, and returns null when neither exists.
    /// </summary>
    public Transform GetLightDirection()
    {
        Transform light = null;

        if (m_currentScenario != null)
        {
            light = m_currentScenario.GetLightDirection();
        }
        if (!light && m_directionalLights.Length > 0 && m_directionalLights[0])
        {
            light = m_directionalLights[0].transform;
        }
        return light;
    }

    /// <summary>
    /// The child scenario equal to the argument is loaded and becomes current, and all others are
    /// unloaded. A scenario that is not among the children is neither loaded nor made current here.
    /// </summary>
    public void SetLightingScenario(LightingScenario scenario)
    {
        for (int i = 0; i < m_scenarios.Length; i++)
        {
            if (m_scenarios[i] == scenario)
            {
                this.m_currentScenario = scenario;
                scenario.LoadScenario();
            }
            else
            {
                m_scenarios[i].Unload();
            }
        }
    }

    [ContextMenu("Remove Component")]
    void RemoveComponent()
    {
    }
}
