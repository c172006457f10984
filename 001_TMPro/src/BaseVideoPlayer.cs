/*
 * Plays videos through one player object that is created on first use and kept across scene loads,
 * with a single-slot queue and a start delay. The static Play and Stop calls forward to that
 * instance. Play stores the request as the queued video and, when nothing is playing, timestamps
 * it so that Update starts it once its delay has passed. Subclasses do the real playback in
 * PlayVideo and StopVideo and call VideoFinished when playback ends. VideoFinished runs the
 * finished handler, then schedules any queued request, or queues the same video again if it loops.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseVideoPlayer : MonoBehaviour
{
    public delegate void PlaybackFinished();
    public delegate void PlaybackStarted();

    /// <summary>
    /// Holds one play request. It counts as valid only when its target image is set, so
    /// PlayQueuedVideo drops a request whose image is null.
    /// </summary>
    protected class QueuedVideo
    {
        private VideoInfo m_info;
        private RawImage m_image;
        private bool m_loop;
        private PlaybackFinished m_onFinished;
        private float m_delay;

        public QueuedVideo(VideoInfo info, RawImage image, bool loop, PlaybackFinished finishedHandler, float delay)
        {
            m_info = info;
            m_image = image;
            m_loop = loop;
            m_onFinished = finishedHandler;
            m_delay = delay;
        }

        public VideoInfo Info
        {
            get { return m_info; }
        }

        public RawImage Image
        {
            get { return m_image; }
        }

        public bool Loop
        {
            get { return m_loop; }
        }

        public PlaybackFinished OnFinished
        {
            get { return m_onFinished; }
        }

        public float Delay
        {
            get { return m_delay; }
        }

        public bool IsValid()
        {
            return m_image != null;
        }
    }


    protected AudioSource m_audioSource;

    private QueuedVideo m_currentPlayingVideo;
    private bool m_isPlayingVideo;

    /// <summary>
    /// Holds at most one pending request, so a newer Play call overwrites an older one that has not
    /// started yet.
    /// </summary>
    private QueuedVideo m_currentQueuedVideo;
    private bool m_videoQueued;

    /// <summary>
    /// m_queueTimer is the Time.time at which the request was scheduled, and m_queueTime is its
    /// delay in seconds.
    /// </summary>
    private float m_queueTimer;
    private float m_queueTime;

    private static BaseVideoPlayer m_instance;


    protected abstract void PlayVideo(QueuedVideo video);
    public abstract void StopVideo();

    protected QueuedVideo Video
    {
        get { return m_currentPlayingVideo; }
    }

    private static BaseVideoPlayer Instance
    {
        get
        {
            // Unity's overloaded null check treats a destroyed instance as missing, so a new
            // player is created after the old one is destroyed.
            if (!m_instance)
            {
                Initialize();
            }
            return m_instance;
        }
    }



    public static void Initialize()
    {
        if (!m_instance)
        {
            // Initialize always creates a VideoPlayer_EDITOR.
            CreatePlayer<VideoPlayer_EDITOR>();
        }
    }

    private static void CreatePlayer<T>() where T : BaseVideoPlayer
    {
        GameObject player = new GameObject(typeof(T).Name);

        m_instance = player.AddComponent<T>();
        m_instance.SetAudio(player.AddComponent<AudioSource>());

        DontDestroyOnLoad(player);
    }

    public void SetAudio(AudioSource source)
    {
        m_audioSource = source;
    }

    protected virtual void Awake()
    {

    }

    public static void Play(VideoInfo video, RawImage image, bool loop = false, PlaybackFinished finishedHandler = null, PlaybackStarted startedHandler = null, float delay = 1f)
    {
        Instance.PlayVideo(video, image, loop, finishedHandler, startedHandler, delay);
    }

    private void PlayVideo(VideoInfo video, RawImage image, bool loop = false, PlaybackFinished finishedHandler = null, PlaybackStarted startedHandler = null, float delay = 1f)
    {
        m_currentQueuedVideo = new QueuedVideo(video, image, loop, finishedHandler, delay);

        // While a video is playing, the new request waits in the queue slot. It is scheduled only
        // when a later VideoFinished call reaches UpdateQueuedVideo.
        if (m_isPlayingVideo)
        {
            m_isPlayingVideo = false;
            StopVideo();
        }
        else
        {
            UpdateQueuedVideo();
        }
    }

    protected virtual void Update()
    {
        // For example, a request queued at Time.time 10 with a delay of 1 starts on the first
        // Update at 11 or later. Time.time is scaled by Time.timeScale, so the queue does not
        // advance while the scale is 0.
        if (m_videoQueued && m_queueTimer + m_queueTime <= Time.time)
        {
            PlayQueuedVideo();
        }
    }

    private void PlayQueuedVideo()
    {
        m_videoQueued = false;

        if (m_currentQueuedVideo.IsValid())
        {
            m_currentPlayingVideo = m_currentQueuedVideo;
            m_currentQueuedVideo = null;

            m_isPlayingVideo = true;
            PlayVideo(m_currentPlayingVideo);
        }
        else
        {
            m_currentQueuedVideo = null;
        }
    }

    public static void Stop()
    {
        Instance.StopVideo();
    }

    protected void VideoFinished()
    {
        // The finished handler runs on every pass of a looping video, before the next pass is
        // scheduled.
        if (m_currentPlayingVideo.OnFinished != null)
        {
            m_currentPlayingVideo.OnFinished();
        }

        m_isPlayingVideo = false;

        if (m_currentPlayingVideo.Loop)
        {
            // A request queued during playback takes priority; the looping video repeats only when
            // the queue is empty.
            if (!UpdateQueuedVideo())
            {
                m_currentQueuedVideo = m_currentPlayingVideo;
                UpdateQueuedVideo();
            }
        }
        else
        {
            UpdateQueuedVideo();
        }
    }

    private bool UpdateQueuedVideo()
    {
        if (m_currentQueuedVideo != null)
        {
            // Video returns null while the next request waits out its delay.
            m_currentPlayingVideo = null;

            m_queueTimer = Time.time;
            m_queueTime = m_currentQueuedVideo.Delay;

            m_videoQueued = true;

            return true;
        }

        return false;
    }
}
