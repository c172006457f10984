using UnityEngine;
/// <summary>
/// GUIAudioEvent is a wrapper for the GUIAudio script. Any script that calls GUIAudio will be deprecated and must be wrapped with GUIAudioEvent.
/// </summary>
public class GUIAudioEvent : MonoBehaviour
{
    public GUIAudio.AudioType audioType;
    /// <summary>
    /// The default OnActivate plays only when GUIMenuController calls Activate.
    /// </summary>
    public Activation activation = Activation.OnActivate;
    public enum Activation
    {
        OnStart,
        OnDestroy,
        OnActivate,
        OnClose
    }

    void Start()
    {
        if (activation == Activation.OnStart)
        {
            Play();
        }
    }

    /// <summary>
    /// This is called by the GUIMenuController
    /// </summary>
    public void Activate()
    {
        if (activation == Activation.OnActivate)
        {
            Play();
        }
    }

    /// <summary>
    /// Also fires when the object is destroyed by a scene unload.
    /// </summary>
    void OnDestroy()
    {
        if(activation == Activation.OnDestroy)
        {
            Play();
        }
    }

    private void Close()
    {
        if(activation == Activation.OnClose)
        {
            Play();
        }
    }

    private void Play()
    {
        // A type with no configured entry plays nothing.
        GameManager.GUIManager.guiAudio.PlayAudio(audioType);
    }
}
