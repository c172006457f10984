/*
 * Added at runtime to fade the MeshRenderers under the object to transparent. Awake switches their
 * materials into a fade blend mode, and Init starts a linear alpha ramp. Update then scales each
 * start colour's alpha down; at the end the component calls the callback and removes itself. Init
 * must come after Awake, since the renderer list is built there.
 */
using UnityEngine;


public class FadeOutObject : MonoBehaviour
{
    private FadingMesh[] m_renderers;

    private System.Action m_finishedAction;

    bool m_doFade = false;
    float m_time;
    float m_timer;


    void Awake()
    {
        MeshRenderer[] ren = GetComponentsInChildren<MeshRenderer>();
        m_renderers = new FadingMesh[ren.Length];
        for (int i = 0; i < ren.Length; ++i)
        {
            m_renderers[i] = new FadingMesh(ren[i]);
        }
    }

    public void Init(float time, System.Action finished = null)
    {
        m_finishedAction = finished;
        StartTween(time);
    }

    void Update()
    {
        if (m_doFade)
        {
            m_timer += Time.deltaTime;

            // Example: with a time of 2, alpha at 0.5 s is multiplied by 0.75. Once the timer
            // reaches 2 it is forced to 0 before completing. A time of 0 completes on the first
            // update.
            if (m_timer >= m_time)
            {
                UpdateFadeValue(0f);

                Completed();
            }
            else
            {
                float fadeValue = 1f - (m_timer / m_time);

                UpdateFadeValue(fadeValue);
            }
        }
    }

    void StartTween(float time)
    {
        m_doFade = true;
        m_time = time;
        m_timer = 0f;
    }

    void UpdateFadeValue(float value)
    {
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            m_renderers[i].SetFade(value);
        }
    }

    void Completed()
    {
        m_doFade = false;
        if (m_finishedAction != null)
        {
            m_finishedAction();
        }
        // Removes only this component; the game object stays unless the callback destroys it.
        Destroy(this);
    }

    private class FadingMesh
    {
        private MeshRenderer m_renderer;
        private Color m_startColor;

        public FadingMesh(MeshRenderer renderer)
        {
            m_renderer = renderer;
            // Reading material gives this renderer its own material instance. The colour captured
            // here is the reference that SetFade scales.
            m_startColor = m_renderer.material.color;
            SetFadeMode(m_renderer.material);
        }

        private void SetFadeMode(Material material)
        {
            int renderMode = material.GetInt("_Mode");
            
            if (renderMode != (int)BlendMode.Fade)
            {
                material.SetInt("_Mode", (int)BlendMode.Fade);
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.DisableKeyword("_ALPHATEST_ON");
                material.EnableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
            }

            material.SetInt("_ZWrite", 1);
        }

        public void SetFade(float value)
        {
            Color c = m_startColor;
            c.a *= value;
            m_renderer.material.color = c;
        }
    }
}
