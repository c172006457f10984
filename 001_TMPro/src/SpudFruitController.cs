/*
 * Wraps one fruit object on a plant, handling scale, visibility and particles for each growth
 * stage, and passes settings to an optional SpudFruitBehaviour critter. Init must run first: it
 * caches the transform that SetSize uses and starts the fruit hidden at size zero. With
 * HideUntilRipe set, the fruit stays hidden while growing and appears full size at EndGrowing;
 * otherwise it grows visibly from zero. EndGrowing starts a critter on the tree, while SetGrown
 * lets it roll for starting on the ground.
 */
using UnityEngine;

public class SpudFruitController : MonoBehaviour
{
    public ParticleSystem fruitParticle;

    /// <summary>
    /// Assigned in Init, not Awake, so SetSize works only after Init.
    /// </summary>
    private SpudFruit m_fruitInfo;
    private Transform m_transform;
    private SpudFruitBehaviour m_behaviour;

    private void Awake()
    {
        m_behaviour = GetComponent<SpudFruitBehaviour>();
    }

    public void Init(SpudFruit fruitInfo, PlantBehaviourSettings settings, Transform fruitSocket)
    {
        m_fruitInfo = fruitInfo;
        m_transform = transform;
        m_transform.localPosition = Vector3.zero;
        m_transform.localRotation = Quaternion.identity;
        ParticlesOff();
        SetSize(0.0f);
        Hide();

        // Non critter fruit?
        if (m_behaviour != null)
        {
            m_behaviour.SetSettings(settings, fruitSocket);
        }
    }

    public void SetSize(float size)
    {
        m_transform.localScale = Vector3.one * size;
    }

    public void ParticlesOn()
    {
        if (fruitParticle)
        {
            fruitParticle.Play();
        }
    }

    public void ParticlesOff()
    {
        if (fruitParticle)
        {
            fruitParticle.Stop();
        }
    }

    private void Hide()
    {
        ParticlesOff();
        this.gameObject.SetActive(false);
    }

    private void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void SetGrowingFruit()
    {
        ParticlesOff();

        if (m_fruitInfo.HideUntilRipe == false)
        {
            Show();
            SetSize(0.0f);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Scale is applied only when the fruit is visible while growing.
    /// </summary>
    public void UpdateGrowing(float scale)
    {
        if (m_fruitInfo.HideUntilRipe == false)
        {
            SetSize(scale);
        }
    }

    public void EndGrowing()
    {
        ParticlesOn();

        if (m_fruitInfo.HideUntilRipe == true)
        {
            Show();
            SetSize(1.0f);
        }

        // Non critter fruit?
        if (m_behaviour != null)
        {
            m_behaviour.ActivateBehaviour(true);
        }
    }

    private void ActivateBehaviour()
    {
    }

    public void SetGrown()
    {
        ParticlesOn();
        Show();
        SetSize(1.0f);

        // Non critter fruit?
        if (m_behaviour != null)
        {
            m_behaviour.ActivateBehaviour(false);
        }
    }

    public void SetEmpty()
    {
        Hide();
    }

    public void SetFull()
    {
        Show();
        SetSize(1.0f);
        ParticlesOn();
    }

    public void SetGrowingPlant()
    {
        Hide();
    }

    public void Harvest()
    {
        Hide();
    }
}
