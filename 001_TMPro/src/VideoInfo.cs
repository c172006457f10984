/*
 * Serializable video description with width, height, a path string and an audio clip, each exposed
 * through a getter only.
 */
using UnityEngine;

[System.Serializable]
public class VideoInfo
{
    [SerializeField]
    private int m_width;

    [SerializeField]
    private int m_height;

    [SerializeField]
    private string m_path;

    [SerializeField]
    private AudioClip m_audio;

    public int Width
    {
        get { return m_width; }
    }

    public int Height
    {
        get { return m_height; }
    }

    public string Path
    {
        get { return m_path; }
    }

    public AudioClip Audio
    {
        get { return m_audio; }
    }
}
