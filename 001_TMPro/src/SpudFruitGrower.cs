/*
 * Minimal fruit visual that scales uniformly, toggles its particle system and shows or hides its
 * GameObject; Init starts it at zero scale.
 */
using UnityEngine;

public class SpudFruitGrower : MonoBehaviour
{
    public ParticleSystem fruitParticle;

    public void Init()
    {
        transform.localScale = Vector3.zero;
    }

    public void SetSize(float size)
    {
        transform.localScale = Vector3.one * size;
    }

    public void ParticlesOn()
    {
        // Particle calls do nothing when no system is assigned.
        if(fruitParticle)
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

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
