/*
 * Serializable database entry that pairs an ID and name with a separate audio ID, which is the one
 * posted to Fabric.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioEvent : IDIndieObject
{
    [SerializeField]
    private int audioID;

    /// <summary>
    /// Both IDs start out equal; UpdateAudioID changes only the audio ID.
    /// </summary>
    public AudioEvent(string name, int id)
        : base(name, id)
    {
        audioID = id;
    }

    public int AudioID
    {
        get
        {
            return audioID;
        }
    }

    public void UpdateAudio(int id, string name)
    {
        this.Name = name;
        this.UpdateAudioID(id);
    }

    public void UpdateAudioID(int id)
    {
        audioID = id;
    }
}
