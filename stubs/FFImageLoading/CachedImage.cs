// Stand-in for FFImageLoading.Forms.CachedImage: a Xamarin.Forms Image that raises Finish on the main thread
// once its Source is set (nothing is decoded here; the platform renderer would do that).
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingDelayProperty =
            BindableProperty.Create(nameof(LoadingDelay), typeof(int), typeof(CachedImage), 0);

        /// <summary>Milliseconds to wait before loading starts.</summary>
        public int LoadingDelay
        {
            get => (int)GetValue(LoadingDelayProperty);
            set => SetValue(LoadingDelayProperty, value);
        }

        /// <summary>Raised on the main thread when a Source has been loaded.</summary>
        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName && Source != null)
                ScheduleFinish(Source);
        }

        private void ScheduleFinish(ImageSource source)
        {
            // Posted, not raised here: a Source set in XAML is set inside InitializeComponent, before
            // the page's constructor can attach its handler.
            var delay = LoadingDelay;
            if (delay > 0)
                Task.Delay(delay).ContinueWith(_ => Device.BeginInvokeOnMainThread(() => RaiseFinish(source)));
            else
                Device.BeginInvokeOnMainThread(() => RaiseFinish(source));
        }

        private void RaiseFinish(ImageSource source)
        {
            // A source replaced before it finished loading never finishes.
            if (!ReferenceEquals(source, Source))
                return;
            OnFinish(new CachedImageEvents.FinishEventArgs(source));
        }

        protected virtual void OnFinish(CachedImageEvents.FinishEventArgs e) => Finish?.Invoke(this, e);
    }

    public static class CachedImageEvents
    {
        public class FinishEventArgs : EventArgs
        {
            public FinishEventArgs(ImageSource source)
            {
                Source = source;
            }

            /// <summary>The source that finished loading.</summary>
            public ImageSource Source { get; }
        }
    }
}
