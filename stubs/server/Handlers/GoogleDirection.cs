// Stand-in for the app's server: googleDirectionService (src/Services/GoogleDirectionService.cs), which passes the
// app's route search to Google's Directions API. Here the routes are worked out from the two points alone.
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// Fields: origin and destination ("lat,lng"), units, compress ("yes"), language, key.
/// Reply: carRouterData and walkRouterData, each a Directions API answer (status, routes[0].legs[] with distance,
/// duration and steps[]: distance, duration, html_instructions, travel_mode, maneuver, polyline.points), as gzip and
/// base64 when compress is "yes" (the app's protocol), as plain JSON text otherwise.
/// The car goes north or south to the destination's latitude, then turns east or west to it; the walker goes
/// straight there. Distances come from the coordinates (haversine), times from 40 km/h by car and 5 km/h on foot.
/// </summary>
public static class GoogleDirection
{
    public const int NoRoute = 501;
    private const double CarMetersPerSecond = 40 / 3.6;
    private const double WalkMetersPerSecond = 5 / 3.6;
    private const double EarthRadius = 6371000;

    private static readonly string[] CompassEn = { "north", "northeast", "east", "southeast", "south", "southwest", "west", "northwest" };
    private static readonly string[] CompassJa = { "北", "北東", "東", "南東", "南", "南西", "西", "北西" };

    public static object Handle(Req r)
    {
        if (!TryParse(r.Get("origin"), out var origin) || !TryParse(r.Get("destination"), out var destination))
            return Codes.Reply(NoRoute);
        var ja = r.Get("language") == "ja";

        // The car's corner: the destination's latitude on the origin's meridian
        var corner = (destination.Lat, origin.Lng);
        var car = new List<(double Lat, double Lng)> { origin, corner, destination };
        var walk = new List<(double Lat, double Lng)> { origin, destination };

        var reply = Codes.Reply(Codes.OK);
        var compress = r.Get("compress") == "yes";
        reply["carRouterData"] = Pack(Directions(car, "DRIVING", CarMetersPerSecond, ja), compress);
        reply["walkRouterData"] = Pack(Directions(walk, "WALKING", WalkMetersPerSecond, ja), compress);
        return reply;
    }

    private static bool TryParse(string latLng, out (double Lat, double Lng) point)
    {
        point = default;
        var parts = latLng?.Split(',');
        if (parts == null || parts.Length != 2
            || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
            || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)
            || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
            return false;
        point = (lat, lng);
        return true;
    }

    /// <summary>One route of one leg through the points, a step per stretch; stretches under a metre are dropped.</summary>
    private static JsonObject Directions(List<(double Lat, double Lng)> points, string travelMode, double metersPerSecond, bool ja)
    {
        var stretches = new List<((double Lat, double Lng) From, (double Lat, double Lng) To)>();
        for (var i = 0; i + 1 < points.Count; i++)
            if (Meters(points[i], points[i + 1]) >= 1)
                stretches.Add((points[i], points[i + 1]));
        // Origin and destination in the same place: one step that stays there
        if (stretches.Count == 0)
            stretches.Add((points[0], points[^1]));

        var steps = new JsonArray();
        int legMeters = 0, legSeconds = 0;
        double? lastBearing = null;
        foreach (var (from, to) in stretches)
        {
            var meters = (int)Math.Round(Meters(from, to));
            var seconds = (int)Math.Round(meters / metersPerSecond);
            var bearing = Bearing(from, to);
            var step = new JsonObject
            {
                ["distance"] = Value(meters, DistanceText(meters)),
                ["duration"] = Value(seconds, DurationText(seconds, ja)),
                ["travel_mode"] = travelMode,
                ["polyline"] = new JsonObject { ["points"] = Encode(new[] { from, to }) },
            };
            if (lastBearing == null)
            {
                var compass = (int)Math.Round(bearing / 45) % 8;
                step["html_instructions"] = ja ? $"<b>{CompassJa[compass]}</b>に進む" : $"Head <b>{CompassEn[compass]}</b>";
            }
            else
            {
                // A turn clockwise from the way the car was going is a right turn
                var right = (bearing - lastBearing.Value + 360) % 360 < 180;
                step["html_instructions"] = ja ? (right ? "<b>右</b>折する" : "<b>左</b>折する") : (right ? "Turn <b>right</b>" : "Turn <b>left</b>");
                step["maneuver"] = right ? "turn-right" : "turn-left";
            }
            steps.Add(step);
            legMeters += meters;
            legSeconds += seconds;
            lastBearing = bearing;
        }

        var leg = new JsonObject
        {
            ["distance"] = Value(legMeters, DistanceText(legMeters)),
            ["duration"] = Value(legSeconds, DurationText(legSeconds, ja)),
            ["steps"] = steps,
        };
        return new JsonObject
        {
            ["status"] = "OK",
            ["routes"] = new JsonArray(new JsonObject { ["legs"] = new JsonArray(leg) }),
        };
    }

    private static JsonObject Value(int value, string text) => new() { ["text"] = text, ["value"] = value };

    /// <summary>Google's metric form: "850 m", "1.2 km", "123 km".</summary>
    private static string DistanceText(int meters)
    {
        if (meters < 1000)
            return meters + " m";
        var km = meters / 1000.0;
        return (km < 100 ? km.ToString("0.#", CultureInfo.InvariantCulture) : km.ToString("0", CultureInfo.InvariantCulture)) + " km";
    }

    /// <summary>Google's form: "1 min", "25 mins", "1 hour 5 mins", "2 days 3 hours" (Japanese: "1 時間 5 分").</summary>
    private static string DurationText(int seconds, bool ja)
    {
        var minutes = Math.Max(1, (int)Math.Round(seconds / 60.0));
        var (days, hours, mins) = (minutes / 1440, minutes / 60 % 24, minutes % 60);
        string Part(int n, string one, string many, string jaUnit) => ja ? $"{n} {jaUnit}" : $"{n} {(n == 1 ? one : many)}";
        if (days > 0)
            return Part(days, "day", "days", "日") + (hours > 0 ? " " + Part(hours, "hour", "hours", "時間") : "");
        if (hours > 0)
            return Part(hours, "hour", "hours", "時間") + (mins > 0 ? " " + Part(mins, "min", "mins", "分") : "");
        return Part(mins, "min", "mins", "分");
    }

    private static double Meters((double Lat, double Lng) a, (double Lat, double Lng) b)
    {
        var dLat = Radians(b.Lat - a.Lat);
        var dLng = Radians(b.Lng - a.Lng);
        var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Radians(a.Lat)) * Math.Cos(Radians(b.Lat)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
        return 2 * EarthRadius * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
    }

    /// <summary>Degrees clockwise from north, 0 to 360.</summary>
    private static double Bearing((double Lat, double Lng) a, (double Lat, double Lng) b)
    {
        var dLng = Radians(b.Lng - a.Lng);
        var y = Math.Sin(dLng) * Math.Cos(Radians(b.Lat));
        var x = Math.Cos(Radians(a.Lat)) * Math.Sin(Radians(b.Lat)) - Math.Sin(Radians(a.Lat)) * Math.Cos(Radians(b.Lat)) * Math.Cos(dLng);
        return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
    }

    private static double Radians(double degrees) => degrees * Math.PI / 180;

    /// <summary>Google's encoded polyline: each coordinate in 1e-5 degrees as the change from the last, zigzag-signed, in 5-bit groups + 63.</summary>
    private static string Encode(IEnumerable<(double Lat, double Lng)> points)
    {
        var text = new StringBuilder();
        long lastLat = 0, lastLng = 0;
        foreach (var (lat, lng) in points)
        {
            long e5Lat = (long)Math.Round(lat * 1e5), e5Lng = (long)Math.Round(lng * 1e5);
            EncodeValue(e5Lat - lastLat, text);
            EncodeValue(e5Lng - lastLng, text);
            (lastLat, lastLng) = (e5Lat, e5Lng);
        }
        return text.ToString();
    }

    private static void EncodeValue(long delta, StringBuilder text)
    {
        var v = delta < 0 ? ~(delta << 1) : delta << 1;
        while (v >= 0x20)
        {
            text.Append((char)((0x20 | (v & 0x1f)) + 63));
            v >>= 5;
        }
        text.Append((char)(v + 63));
    }

    /// <summary>The Directions answer as the app unpacks it: base64 of the gzip of its UTF-8 text, or the text itself.</summary>
    private static string Pack(JsonObject directions, bool compress)
    {
        var json = directions.ToJsonString();
        if (!compress)
            return json;
        using var bytes = new MemoryStream();
        using (var gzip = new GZipStream(bytes, CompressionLevel.Optimal))
            gzip.Write(Encoding.UTF8.GetBytes(json));
        return Convert.ToBase64String(bytes.ToArray());
    }
}
