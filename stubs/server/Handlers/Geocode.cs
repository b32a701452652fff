// Stand-in for the geocoder that the map library asks for an address's position (Xamarin.Forms.GoogleMaps.Geocoder,
// stubs/GoogleMaps/Geocoder.cs), answered from the made-up addresses in data/addresses.json.
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// Field: address. Reply in Google's geocoding form: status ("OK", "ZERO_RESULTS", "INVALID_REQUEST") and
/// results[{formatted_address, geometry.location.{lat, lng}}]: each known address that holds the text sent, or that
/// the text sent holds, ignoring case.
/// </summary>
public static class Geocode
{
    public static object Handle(Req r)
    {
        var address = r.Get("address")?.Trim();
        if (string.IsNullOrEmpty(address))
            return new JsonObject { ["status"] = "INVALID_REQUEST", ["results"] = new JsonArray() };

        var results = new JsonArray();
        foreach (var known in r.Store.Load<List<KnownAddress>>("addresses.json"))
        {
            if (known.Address.Contains(address, StringComparison.OrdinalIgnoreCase) || address.Contains(known.Address, StringComparison.OrdinalIgnoreCase))
                results.Add(new JsonObject
                {
                    ["formatted_address"] = known.Address,
                    ["geometry"] = new JsonObject { ["location"] = new JsonObject { ["lat"] = known.Lat, ["lng"] = known.Lng } },
                });
        }
        return new JsonObject { ["status"] = results.Count > 0 ? "OK" : "ZERO_RESULTS", ["results"] = results };
    }

    private sealed class KnownAddress
    {
        public string Address { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}
