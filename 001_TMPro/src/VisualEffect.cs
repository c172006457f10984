/*
 * Runs one pooled effect instance through play, stop and despawn, and fires optional callbacks
 * along the way. The static PlayActionEffect and PlayConstantEffect methods look up an asset by id
 * and spawn its prefab through Instantiator. They then call the instance PlayEffect, which resets
 * the flags, starts audio and, unless the effect loops, schedules the climax timers and
 * WaitForFinish. A non-looping effect then passes through Finish, StopEffect and End. A looping
 * one waits for an outside StopEffect, which halts its emitters and waits duration before End. End
 * schedules Despawn, which hands the object back to Instantiator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VisualEffect : MonoBehaviour
{
    public bool multiHits;
    public List<float> climaxHits;
    public float climax;
    public float duration = 1f;
    public bool loops;

    /// <summary>
    /// Starts true, so StopEffect and Despawn ignore an instance that has never been played; Play
    /// clears it and Despawn sets it again.
    /// </summary>
    private bool m_ended = true;
    private bool stopped;
    private bool m_despawnOnEnable;
    private bool m_waitForFinish;
    private bool m_waitForEnd;
    private bool m_waitForDestroy;

    private EffectEvent OnEffectFinishedEvent;
    private EffectEvent OnClimaxReachedEvent;
    private EffectEvent OnSimpleClimaxReachedEvent;

    /// <summary>
    /// Shared by FadeOutRenderers and WaitForFinish, and each overwrites it when it starts.
    /// </summary>
    private float startTime;
    private MeshRenderer[] renderers;

    /// <summary>
    /// Counts multi-hit timers fired since Play; the timer that brings it up to climaxHits.Count
    /// raises the full climax.
    /// </summary>
    private int climaxesReached;

    public int effectAudioID = -1;

    /// <summary>
    /// Lets live particles die out: legacy emitters stop emitting, and particle systems, children
    /// included, stop emitting without clearing what is already alive.
    /// </summary>
    private void Stop()
    {
        var particleEmitters = GetComponentsInChildren<ParticleEmitter>();
        foreach (var pe in particleEmitters)
        {
            pe.emit = false;
        }
        var particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (var s in particleSystems)
        {
            s.Stop(true);
        }
        stopped = true;
    }

    /// <summary>
    /// Alpha falls linearly from 1 to 0 over duration, once per frame; with duration 2, after 0.5 s
    /// alpha is 0.75.
    /// </summary>
    private IEnumerator FadeOutRenderers()
    {
        startTime = Time.time;
        renderers = GetComponentsInChildren<MeshRenderer>();
        float time = 0;
        while (time <= duration)
        {
            time = Time.time - startTime;
            float alpha = 1 - time / duration;
            for (int i = 0; i < renderers.Length; i++)
            {
                Color c = renderers[i].material.color;
                c.a = alpha;
                renderers[i].material.color = c;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void Play()
    {
        climaxesReached = 0;
        stopped = false;
        m_ended = false;
        m_waitForEnd = false;
        m_waitForFinish = false;
        m_waitForDestroy = false;
        m_despawnOnEnable = false;
    }

    /// <summary>
    /// Does nothing unless the effect is playing and not yet stopped, so it acts at most once per
    /// play. A looping effect holds the finished handler until WaitForEnd reaches End; a
    /// non-looping one goes straight to End.
    /// </summary>
    public void StopEffect(EffectEvent finishedHandler = null)
    {
        if (!stopped && !m_ended)
        {
            stopped = true;
            GameManager.AudioManager.StopAudio(effectAudioID, gameObject);
            OnEffectFinishedEvent = finishedHandler;
            if (loops)
            {
                Stop();
                StartCoroutine(WaitForEnd(duration));
            }
            else
            {
                End();
            }
        }
    }

    /// <summary>
    /// Handlers replace those of any earlier play. Looping effects get no climax or finish timers
    /// here and run until StopEffect.
    /// </summary>
    public void PlayEffect(EffectEvent climaxHandler = null, EffectEvent finishedHandler = null, EffectEvent simpleClimaxHandler = null)
    {
        OnClimaxReachedEvent = climaxHandler;
        OnEffectFinishedEvent = finishedHandler;
        OnSimpleClimaxReachedEvent = simpleClimaxHandler;
        Play();
        GameManager.AudioManager.PlayAudio(effectAudioID, gameObject);
        if (!loops)
        {
            StartCoroutine(WaitForFinish(duration));
            WaitForClimaxes();
        }
    }

    private IEnumerator WaitForFinish(float duration)
    {
        m_waitForFinish = true;
        startTime = Time.time;
        yield return new WaitForSeconds(duration);
        if (m_waitForFinish)
        {
            Finish();
        }
    }

    private IEnumerator WaitForEnd(float duration)
    {
        m_waitForEnd = true;
        yield return new WaitForSeconds(duration);
        if (m_waitForEnd)
        {
            End();
        }
    }

    /// <summary>
    /// The finished handler runs here only if StopEffect has not run yet; StopEffect(null) then
    /// clears it, so End calls nothing and the handler fires once.
    /// </summary>
    private void Finish()
    {
        if (!stopped)
        {
            if (OnEffectFinishedEvent != null)
            {
                OnEffectFinishedEvent();
            }
        }
        if (!loops)
        {
            StopEffect(null);
        }
    }

    private void End()
    {
        if (OnEffectFinishedEvent != null)
        {
            OnEffectFinishedEvent();
        }
        // The wait comes from GlobalSettings, not from this effect's duration.
        StartCoroutine(DelayedDestroy(GlobalSettings.Instance.battle.visualEffectLifetime));
    }

    private IEnumerator DelayedDestroy(float duration)
    {
        m_waitForDestroy = true;
        yield return new WaitForSeconds(duration);
        if (m_waitForDestroy)
        {
            Despawn();
        }
    }

    /// <summary>
    /// m_ended limits this to once per play, and stopping all coroutines cancels any pending
    /// climax, finish or destroy timer before the object goes back to Instantiator.
    /// </summary>
    public void Despawn()
    {
        if (!m_ended)
        {
            m_ended = true;

            StopAllCoroutines();
            Instantiator.Despawn(transform);
        }
    }

    /// <summary>
    /// Finishes a despawn that OnDisable put off.
    /// </summary>
    private void OnEnable()
    {
        if (m_despawnOnEnable)
        {
            m_despawnOnEnable = false;
            Despawn();
        }
    }

    /// <summary>
    /// Unity halts an object's coroutines when it is deactivated, so a pending destroy timer would
    /// never fire; the flag makes the next OnEnable despawn instead.
    /// </summary>
    private void OnDisable()
    {
        if (!m_ended)
        {
            m_despawnOnEnable = true;
        }
    }

    /// <summary>
    /// In multi-hit mode each timer bumps the shared count, and whichever fires last raises Climax
    /// while the others raise SimpleClimax. For climaxHits {0.3, 0.1, 0.6} the hits at 0.1 and 0.3
    /// are simple and the one at 0.6 is the climax.
    /// </summary>
    private IEnumerator WaitForClimax(float duration)
    {
        yield return new WaitForSeconds(duration);
        if (multiHits && climaxHits.Count >= 1)
        {
            climaxesReached++;
            if (climaxesReached == climaxHits.Count)
            {
                Climax();
            }
            else
            {
                SimpleClimax();
            }
        }
        else
        {
            Climax();
        }
    }

    /// <summary>
    /// An empty climaxHits list falls back to the single climax time even when multiHits is set.
    /// </summary>
    private void WaitForClimaxes()
    {
        if (multiHits && climaxHits.Count >= 1)
        {
            for (int i = 0; i < climaxHits.Count; i++)
            {
                StartCoroutine(WaitForClimax(climaxHits[i]));
            }
        }
        else
        {
            StartCoroutine(WaitForClimax(climax));
        }
    }

    /// <summary>
    /// Climax callbacks are dropped once the effect is stopped.
    /// </summary>
    private void SimpleClimax()
    {
        if (!stopped)
        {
            if (OnSimpleClimaxReachedEvent != null)
            {
                OnSimpleClimaxReachedEvent();
            }
        }
    }

    private void Climax()
    {
        if (!stopped)
        {
            if (OnClimaxReachedEvent != null)
            {
                OnClimaxReachedEvent();
            }
        }
    }

    public delegate void EffectEvent();

    //actions
    public static VisualEffect PlayActionEffect(int id,  Transform target, EffectEvent climaxHandler = null, EffectEvent finishedHandler = null, EffectEvent simpleClimaxHandler = null)
    {
        // Spawns at the target's pose, then parents to it so the effect follows the target.
        // Returns null if the id has no asset or the spawn fails.
        var e = PlayActionEffect(id, target.position, target.rotation, climaxHandler, finishedHandler, simpleClimaxHandler);
        if (e)
        {
            e.transform.parent = target;
        }
        return e;
    }

    public static VisualEffect PlayActionEffect(int id, Vector3 position, Quaternion rotation, EffectEvent climaxHandler = null, EffectEvent finishedHandler = null, EffectEvent simpleClimaxHandler = null)
    {
        // The camera effect starts as soon as the asset is found, before it is known whether the
        // prefab spawns. The asset's audio plays on top of the prefab's own effectAudioID.
        var effect = DatabaseLoader.AbilityEffects.GetAsset(id);
        if (effect)
        {
            GameManager.CameraEffectsManager.Activate(effect.effectAction, null, null);
            var vfx = PlayEffect(effect.resourcePrefab.Prefab, position, rotation, climaxHandler, finishedHandler, simpleClimaxHandler);
            if (vfx)
            {
                GameManager.AudioManager.PlayAudio(effect.effectAudioID, vfx.gameObject);
                return vfx;
            }
        }
        return null;
    }

    //constants
    public static VisualEffect PlayConstantEffect(int id, Transform target)
    {
        var effect = PlayConstantEffect(id, target.position, target.rotation);
        if (effect)
        {
            effect.transform.parent = target;
        }
        return effect;
    }

    public static VisualEffect PlayConstantEffect(int id, Vector3 position, Quaternion rotation)
    {
        var effect = DatabaseLoader.ConstantEffects.GetAsset(id);
        if (effect)
        {
            // Constant effects get no callbacks; whether they loop depends on the prefab.
            return PlayEffect(effect.resourcePrefab.Prefab, position, rotation, null, null, null);
        }
        return null;
    }

    //common
    private static VisualEffect PlayEffect(VisualEffect effectPrefab, Vector3 position, Quaternion rotation, EffectEvent climaxHandler = null, EffectEvent finishedHandler = null, EffectEvent simpleClimaxHandler = null)
    {
        if (effectPrefab)
        {
            var instance = Instantiator.Instantiate<VisualEffect>(effectPrefab.transform, position, rotation, false);
            if (instance)
            {
                instance.PlayEffect(climaxHandler, finishedHandler, simpleClimaxHandler);
                return instance;
            }
        }
        return null;
    }
}
