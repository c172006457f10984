/*
 * Dissolves a character's skinned mesh on death and then reports back. PlayDeathEffect swaps the
 * mesh material's shader for a dissolve shader, configures it from the global battle dissolve
 * settings with a random pattern offset, and starts a timer. Update then lowers _DissolvePower
 * from 0.65 to 0.2 over the configured speed in seconds and invokes the callback once.
 */
using UnityEngine;

public class CharacterDeathEffect : MonoBehaviour
{
    private const string dissolveShaderName = "LANBEVIA/Dissolve/DissolveNormalDiffuse";

    private float startTime;

    private float speed;

    private float value;

    private bool dissolving;

    private CharacterAnimation.AnimationEvent effectDoneCallBack;

    private SkinnedMeshRenderer renderer;

    public void PlayDeathEffect(CharacterAnimation.AnimationEvent doneCallBack)
    {
        DissolveSettings dissolveSettings = DatabaseLoader.GlobalSettings.battle.m_defaultDissolveSettings;
        effectDoneCallBack = doneCallBack;
        // Uses the first SkinnedMeshRenderer found in this object or its children. Accessing
        // .material gives this renderer its own material instance, so the shader swap does not
        // affect other characters.
        renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        renderer.material.shader = Shader.Find("LANBEVIA/Dissolve/DissolveNormalDiffuse");
        renderer.material.SetColor("_DissolveEmissionColor", dissolveSettings.m_dissolveColor);
        renderer.material.SetFloat("_DissolveEmissionThickness", -0.05f);
        renderer.material.SetTexture("_DissolveTex", dissolveSettings.m_dissolvePattern);
        // A random offset between 1 and 10 on each axis makes the dissolve pattern differ from one
        // character to the next.
        renderer.material.SetTextureOffset("_DissolveTex", new Vector2(UnityEngine.Random.Range(1f, 10f), UnityEngine.Random.Range(1f, 10f)));
        speed = dissolveSettings.m_dissolveSpeed;
        renderer.material.SetFloat("_DissolvePower", 0.65f);
        dissolving = true;
        startTime = Time.time;
    }

    private void Update()
    {
        if (dissolving)
        {
            // For example, with speed 2 and 1 second elapsed, t is 0.5 and the power becomes
            // 0.425. Mathf.Lerp clamps t, so any later frame holds 0.2.
            float t = (Time.time - startTime) / speed;
            value = Mathf.Lerp(0.65f, 0.2f, t);
            renderer.material.SetFloat("_DissolvePower", value);
            if (t >= 1f)
            {
                // dissolving is cleared before the callback, so the callback runs only once even
                // if it takes a frame or more to finish.
                dissolving = false;
                effectDoneCallBack?.Invoke();
            }
        }
    }
}
