/*
 * Loads and unloads what an ability effect needs: its effect prefab, the audio event in
 * effectAudioID and, once the prefab is present, the prefab's own audio event.
 */
using UnityEngine;

public class AbilityEffect : BaseAsset
{
    public EffectPrefab resourcePrefab = new EffectPrefab();
    [IndieObjectList("Audio/AudioEvents")]
    public int effectAudioID = -1;
    public CameraEffectsManager.CameraEffectAction effectAction = new CameraEffectsManager.CameraEffectAction();

    protected override void LoadChild()
    {
        resourcePrefab.Load();
        GameManager.AudioManager.LoadAudioEvent(effectAudioID);
        // The prefab's audio ID can only be read after resourcePrefab.Load has run, so this check
        // must stay below that call.
        if(resourcePrefab.Prefab)
        {
            GameManager.AudioManager.LoadAudioEvent(resourcePrefab.Prefab.effectAudioID);
        }
    }

    protected override void UnLoadChild()
    {
        GameManager.AudioManager.UnLoadAudioEvent(effectAudioID);
        if (resourcePrefab.Prefab)
        {
            GameManager.AudioManager.UnLoadAudioEvent(resourcePrefab.Prefab.effectAudioID);
        }
        // Last, as Prefab loads the prefab again once it is unloaded.
        resourcePrefab.UnLoad();
    }
}
