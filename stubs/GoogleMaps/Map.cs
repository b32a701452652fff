// Stands in for Xamarin.Forms.GoogleMaps.Map (with the members of the app's fork: Machines, UsingCustomMapClickEvent,
// CameraBearingChanged, UserInteractedEvent, UpdateCameraForDirection, UpdatePinPositionWithAnimation).
// There is no renderer: nothing is drawn, pins, lines, circles and the camera are plain state, and a camera move
// ends at once. A tap on a pin selects it (SelectedPin = pin, as the renderer does); the Send* methods raise what
// the renderer raises on a tap on the map, a long press on an info window and a touch that moves the map.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms.GoogleMaps.Internals;

namespace Xamarin.Forms.GoogleMaps
{
    public class Map : View, IMapRequestDelegate
    {
        // Without a size, the region is fitted into one 256-point tile
        private const double TileSize = 256;
        private const double MaxZoom = 21;

        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), default(MapType));

        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create(nameof(SelectedPin), typeof(Pin), typeof(Map), default(Pin), BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).SelectedPinChanged?.Invoke(bindable, new SelectedPinChangedEventArgs((Pin)newValue)));

        // The library's default: Rome at zoom 10
        public static readonly BindableProperty InitialCameraUpdateProperty = BindableProperty.Create(nameof(InitialCameraUpdate), typeof(CameraUpdate), typeof(Map),
            new CameraUpdate(new CameraPosition(new Position(41.89, 12.49), 10)),
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).OnPropertyChanged(nameof(CameraPosition)));

        private CameraPosition _cameraPosition;

        public Map()
        {
            VerticalOptions = HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        public event EventHandler<SelectedPinChangedEventArgs> SelectedPinChanged;

        public event EventHandler<InfoWindowLongClickedEventArgs> InfoWindowLongClicked;

        public event EventHandler<MapClickedEventArgs> MapClicked;

        /// <summary>The camera turned (the fork's).</summary>
        public event EventHandler<CameraChangedEventArgs> CameraBearingChanged;

        /// <summary>The user moved the map by touch (the fork's).</summary>
        public event Action UserInteractedEvent;

        public MapType MapType
        {
            get { return (MapType)GetValue(MapTypeProperty); }
            set { SetValue(MapTypeProperty, value); }
        }

        public bool MyLocationEnabled
        {
            get { return (bool)GetValue(MyLocationEnabledProperty); }
            set { SetValue(MyLocationEnabledProperty, value); }
        }

        public Pin SelectedPin
        {
            get { return (Pin)GetValue(SelectedPinProperty); }
            set { SetValue(SelectedPinProperty, value); }
        }

        /// <summary>Where the camera starts; it stays there until the camera is first moved.</summary>
        public CameraUpdate InitialCameraUpdate
        {
            get { return (CameraUpdate)GetValue(InitialCameraUpdateProperty); }
            set { SetValue(InitialCameraUpdateProperty, value); }
        }

        public CameraPosition CameraPosition => _cameraPosition ?? InitialCameraUpdate.CameraPosition;

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        public IList<Circle> Circles { get; } = new ObservableCollection<Circle>();

        public UiSettings UiSettings { get; } = new UiSettings();

        /// <summary>The machines the pins stand for (the fork's, for its info windows).</summary>
        public ObservableCollection<object> Machines { get; set; }

        /// <summary>Taps on the map go to MapClicked (the fork's).</summary>
        public bool UsingCustomMapClickEvent { get; set; }

        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            if (mapSpan == null)
            {
                throw new ArgumentNullException(nameof(mapSpan));
            }
            ((IMapRequestDelegate)this).OnMoveToRegionRequest(new MoveToRegionMessage(mapSpan, animate));
        }

        public void MoveCamera(CameraUpdate cameraUpdate)
        {
            ((IMapRequestDelegate)this).OnMoveCameraRequest(new CameraUpdateMessage(cameraUpdate, null, null));
        }

        public Task<AnimationStatus> AnimateCamera(CameraUpdate cameraUpdate, TimeSpan? duration = null)
        {
            var done = new TaskCompletionSource<AnimationStatus>();
            ((IMapRequestDelegate)this).OnMoveCameraRequest(new CameraUpdateMessage(cameraUpdate, duration, new AnimationCallback(done)));
            return done.Task;
        }

        /// <summary>The camera move of route guidance (the fork's); the renderer does not wait for its end.</summary>
        public void UpdateCameraForDirection(CameraUpdate cameraUpdate, int duration)
        {
            ((IMapRequestDelegate)this).OnMoveCameraRequest(new CameraUpdateMessage(cameraUpdate, TimeSpan.FromMilliseconds(duration), null));
        }

        /// <summary>Slides the pin from one position to another over duration milliseconds (the fork's); the animation is named "pinNavigationChange".</summary>
        public void UpdatePinPositionWithAnimation(Pin pin, Position from, Position to, uint duration)
        {
            new Animation(f => pin.Position = new Position(from.Latitude + (to.Latitude - from.Latitude) * f, from.Longitude + (to.Longitude - from.Longitude) * f))
                .Commit(this, "pinNavigationChange", length: duration);
        }

        /// <summary>A tap on the map, away from the pins.</summary>
        public void SendMapClicked(Position point)
        {
            MapClicked?.Invoke(this, new MapClickedEventArgs(point));
        }

        /// <summary>A long press on a pin's info window.</summary>
        public void SendInfoWindowLongClicked(Pin pin)
        {
            InfoWindowLongClicked?.Invoke(this, new InfoWindowLongClickedEventArgs(pin));
        }

        /// <summary>A touch that pans, zooms or turns the map.</summary>
        public void SendUserInteracted()
        {
            UserInteractedEvent?.Invoke();
        }

        // The renderer's part: the requests are carried out on the map's state at once
        void IMapRequestDelegate.OnMoveToRegionRequest(MoveToRegionMessage m)
        {
            // The zoom at which the region fills the view: 360 degrees of longitude span 256 * 2^zoom points, and a
            // degree of latitude 1 / cos(latitude) times as many
            var width = Width > 0 ? Width : TileSize;
            var height = Height > 0 ? Height : TileSize;
            var zoomLongitude = Math.Log(width * 360 / (TileSize * m.Span.LongitudeDegrees), 2);
            var zoomLatitude = Math.Log(height * 360 * Math.Cos(m.Span.Center.Latitude * Math.PI / 180) / (TileSize * m.Span.LatitudeDegrees), 2);
            var zoom = Math.Min(Math.Max(Math.Min(zoomLongitude, zoomLatitude), 0), MaxZoom);
            SetCamera(new CameraPosition(m.Span.Center, zoom));
        }

        void IMapRequestDelegate.OnMoveCameraRequest(CameraUpdateMessage m)
        {
            SetCamera(m.Update.CameraPosition);
            m.Callback?.OnFinished();
        }

        private void SetCamera(CameraPosition position)
        {
            var oldBearing = CameraPosition.Bearing;
            _cameraPosition = position;
            OnPropertyChanged(nameof(CameraPosition));
            if (position.Bearing != oldBearing)
            {
                CameraBearingChanged?.Invoke(this, new CameraChangedEventArgs(position));
            }
        }

        private sealed class AnimationCallback : IAnimationCallback
        {
            private readonly TaskCompletionSource<AnimationStatus> _done;

            public AnimationCallback(TaskCompletionSource<AnimationStatus> done)
            {
                _done = done;
            }

            public void OnFinished() => _done.TrySetResult(AnimationStatus.Finished);

            public void OnCanceled() => _done.TrySetResult(AnimationStatus.Canceled);
        }
    }
}
