/*
 * Serializable list of audio database entries, handed to the base list's Init when enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioEvents : IDIndieObjectList<AudioEvent>
{
    [SerializeField]
    public List<AudioEvent> audioAssets = new List<AudioEvent>();

    void OnEnable()
    {
        Init(audioAssets);
    }

    /// <summary>
    /// Keeps the first entry of each name and removes later ones in place; i-- re-reads the element
    /// that slid into the removed slot.
    /// </summary>
    public void FindDuplicates()
    {
        var checkedAssets = new List<AudioEvent>();

        for (int i = 0; i < audioAssets.Count; i++)
        {
            var previousIndex = checkedAssets.FindIndex(x => x.Name == audioAssets[i].Name);
            if (previousIndex != -1)
            {
                audioAssets.RemoveAt(i);
                i--;
                continue;
            }

            checkedAssets.Add(audioAssets[i]);
        }
    }
}
