/*
 * Finishes every requested video at once by calling VideoFinished, with no output.
 */
using UnityEngine;

public class VideoPlayer_EDITOR : BaseVideoPlayer
{
    protected override void PlayVideo(QueuedVideo video)
    {
        VideoFinished();
    }

    public override void StopVideo()
    {
        
    }
}
