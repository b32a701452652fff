/*
 * Holds the state a video view shares with its renderer: four bindable settings and two plain
 * values, Status and Duration. Stop only marks the player paused and moves Position back to zero.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// Plays a VideoSource; the platform's renderer draws it and reports Status and Duration.
    /// </summary>
    public class VideoPlayer : View, IVideoPlayerController
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoPlayer), true);

        public static readonly BindableProperty AreTransportControlsEnabledProperty =
            BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(VideoPlayer), true);

        /// <summary>
        /// Position is bindable, so moving it, as Stop does, raises PropertyChanged that bindings
        /// and handlers can react to.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(VideoPlayer), TimeSpan.Zero);

        public VideoSource Source { get { return (VideoSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }

        public bool AutoPlay { get { return (bool)GetValue(AutoPlayProperty); } set { SetValue(AutoPlayProperty, value); } }

        public bool AreTransportControlsEnabled
        {
            get { return (bool)GetValue(AreTransportControlsEnabledProperty); }
            set { SetValue(AreTransportControlsEnabledProperty, value); }
        }

        public TimeSpan Position { get { return (TimeSpan)GetValue(PositionProperty); } set { SetValue(PositionProperty, value); } }

        /// <summary>
        /// Status and Duration are plain properties: setting them raises no PropertyChanged, so
        /// bindings to them don't refresh.
        /// </summary>
        public VideoStatus Status { get; set; }

        public TimeSpan Duration { get; set; }

        public void Stop()
        {
            // Status changes without notice while Position notifies; if Position is already zero,
            // nothing is raised at all.
            Status = VideoStatus.Paused;
            Position = TimeSpan.Zero;
        }
    }
}
