/*
 * Video playback states, with NotReady as zero, plus a controller contract exposing status and
 * duration.
 */
using System;

namespace Zenvilix.Libs.Controllers
{
    public enum VideoStatus
    {
        NotReady = 0,
        Playing,
        Paused
    }

    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }
        TimeSpan Duration { get; set; }
    }
}
