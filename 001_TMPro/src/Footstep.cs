/*
 * Pooled footprint decal that despawns m_lifeTime seconds after being enabled and fades its alpha
 * linearly over the final m_fadeTime seconds. OnEnable resets the timer, so an instance reused
 * from the pool starts over.
 */
using DarkTonic.PoolBoss;
using UnityEngine;

public class Footstep : MonoBehaviour
{
    [SerializeField]
    Renderer m_footstepSprite;

    float m_startTime;

    [Range(0, 100)]
    [SerializeField]
    float m_lifeTime = 5;

    [SerializeField]
    bool m_doFadeOut = true;
    [Range(0, 100)]
    [SerializeField]
    float m_fadeTime = 2;

    void OnEnable()
    {
        m_startTime = Time.time;
    }

    void Update()
    {
        // Despawn does not return, so the fade code below still runs this frame.
        if(m_startTime + m_lifeTime <= Time.time)
        {
            Instantiator.Despawn(transform);
        }

        if (m_footstepSprite && m_doFadeOut)
        {
            // With lifeTime 5 and fadeTime 2, fading starts 3 seconds in; at 4 seconds the value
            // is 0.5, so alpha is 0.5.
            if (m_startTime + (m_lifeTime - m_fadeTime) <= Time.time)
            {
                SetFade((Time.time - (m_startTime + (m_lifeTime - m_fadeTime))) / m_fadeTime);
            }
        }
    }

    void SetFade(float value)
    {
        // Renderer.material gives this renderer its own material instance, so fading one footprint
        // leaves the others alone.
        Color color = m_footstepSprite.material.color;
        color.a = 1 - value;
        m_footstepSprite.material.color = color;
    }
}
