// Stands in for Xamarin.Forms.GoogleMaps.Geocoder: the platform's geocoder, which here asks the server stand-in
// (its `geocode` path under GlobalData's server URL) for the positions of an address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CyvoBex;
using Newtonsoft.Json.Linq;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class Geocoder
    {
        public static Func<string, Task<IEnumerable<Position>>> GetPositionsForAddressAsyncFunc = GetPositionsFromServerAsync;

        /// <summary>The reply has Google's geocoding form: status, results[].geometry.location.{lat, lng}.</summary>
        private static async Task<IEnumerable<Position>> GetPositionsFromServerAsync(string address)
        {
            using (var client = new HttpClient())
            {
                var content = new FormUrlEncodedContent(new Dictionary<string, string> { ["address"] = address });
                var response = await client.PostAsync(GlobalData.ServiceBaseCyvoBexURL + "geocode", content).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                var reply = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                if (reply.Value<string>("status") != "OK")
                {
                    return Enumerable.Empty<Position>();
                }
                return reply["results"].Select(r => new Position(r["geometry"]["location"].Value<double>("lat"), r["geometry"]["location"].Value<double>("lng"))).ToList();
            }
        }
    }
}
