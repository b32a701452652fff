// Stands in for Xamarin.Forms.GoogleMaps.Internals.MoveToRegionMessage: a request to show a region (Map.MoveToRegion).
namespace Xamarin.Forms.GoogleMaps.Internals
{
    public sealed class MoveToRegionMessage
    {
        public MoveToRegionMessage(MapSpan span, bool animate = true)
        {
            Span = span;
            Animate = animate;
        }

        public MapSpan Span { get; }

        public bool Animate { get; }
    }
}
