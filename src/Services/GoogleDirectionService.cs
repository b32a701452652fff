/*
 * Requests directions between two coordinates through the service base and turns the reply into
 * car and walking route lists. SearchRoute builds the query parameters and starts the request. The
 * reply text then reaches OnParse, which checks the wrapper status code, base64/gzip-decodes each
 * embedded directions document when compression is on, and hands it to ParseRouter. ParseRouter
 * walks the first route's legs and steps, and Decode expands each step's encoded polyline into
 * positions for both the step and a map polyline. IsComppressd is read both when asking for
 * compression and when deciding whether to decompress.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace CyvoBex.Services
{
    public class GoogleDirectionService : ServiceBase
    {
        private const String CON_GOOGLE_MAP_API_LOG = "googleDirectionService";
        /// <summary>
        /// Once the current polyline holds more than this many positions, ParseRouter starts a new
        /// one for the next step.
        /// </summary>
        private const int CON_MAX_POSITION_INLINE = 20000;

        /// <summary>
        /// Filled by OnParse with one RouteData per leg of the first route in the car document, or
        /// null when ParseRouter finds no usable route.
        /// </summary>
        public List<RouteData> CarRoutes;
        public List<RouteData> WalkRoutes;

        /// <summary>
        /// The flag passed to the base depends only on LastErrorCode: a NoRoute result is passed on
        /// with error display off, and every other code with it on.
        /// </summary>
        public override void OnPostSendRequest(bool showIfError = true)
        {
            if (LastErrorCode != ErrorCode.NoRoute)
            {
                base.OnPostSendRequest(true);
            }
            else
            {
                base.OnPostSendRequest(false);
            }
        }

        public override object OnParse(string jsonString)
        {
            base.OnParse(jsonString);
            try
            {
                var obj = JObject.Parse(jsonString);
                var statusCode = obj["statusCode"].Value<int>();
                // A non-OK wrapper code is stored and null is returned before CarRoutes or
                // WalkRoutes are touched.
                if (statusCode != (int)ErrorCode.OK)
                {
                    this.LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                string routerData = obj["carRouterData"].Value<string>();
                // Each payload is a base64 gzip string when compression was requested. ParseRouter
                // may return null, which is stored as is while the result still counts as OK.
                if (IsComppressd)
                {
                    this.CarRoutes = ParseRouter(UnCompress(routerData));
                }
                else
                {
                    this.CarRoutes = ParseRouter(routerData);
                }
                routerData = obj["walkRouterData"].Value<string>();
                if (IsComppressd)
                {
                    this.WalkRoutes = ParseRouter(UnCompress(routerData));
                }
                else
                {
                    this.WalkRoutes = ParseRouter(routerData);
                }

                this.LastErrorCode = ErrorCode.OK;
                return true;
            }
            catch (Exception ex)
            {
                // A missing field, bad base64, bad gzip or malformed inner JSON all end here, so
                // CarRoutes may already have been assigned when the walk data fails.
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Changing this between SearchRoute and OnParse makes the reply be decoded differently
        /// from how it was requested.
        /// </summary>
        public Boolean IsComppressd = true;

        /// <summary>
        /// Reverses the server encoding: base64 text becomes bytes, gzip inflates them into a
        /// memory buffer, and the buffer is read as UTF-8 text.
        /// </summary>
        private string UnCompress(string comppressData)
        {
            using (var rawStream = new MemoryStream(Convert.FromBase64String(comppressData)))
            {
                using (var toStream = new MemoryStream())
                {
                    using (var gZipStream = new GZipStream(rawStream, CompressionMode.Decompress))
                    {
                        // Inflating finishes inside the inner using block, and the buffer is read
                        // only after that.
                        gZipStream.CopyTo(toStream);
                    }

                    return Encoding.UTF8.GetString(toStream.ToArray(), 0, (int)toStream.Length);
                }
            }
        }

        // Search Route from origin to destination
        public void SearchRoute(ServiceCallback callback, double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, RouteMode mode)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The neutral English culture fixes the decimal point, so 35.5 is sent as "35.5" and
            // not "35,5" on a device with a comma locale.
            var localeUS = new System.Globalization.CultureInfo("en");
            parameters.Add("origin", string.Format("{0},{1}", latitudeStart.ToString(localeUS), longitudeStart.ToString(localeUS)));
            parameters.Add("destination", string.Format("{0},{1}", latitudeEnd.ToString(localeUS), longitudeEnd.ToString(localeUS)));
            parameters.Add("units", "metric");
            // Only transit requests add these vehicle types joined by pipes; driving and walking
            // add nothing here.
            if (mode == RouteMode.transit)
            {
                parameters.Add("transit_mode", "bus|train|tram|subway|rail");
            }

            if (IsComppressd)
            {
                parameters.Add("compress", "yes");
            }
            // Only four device languages map to their own code, and any other falls back to
            // English.
            switch (GlobalData.DeviceLanguage)
            {
                case GlobalData.DeviceLanguages.en:
                    parameters.Add("language", "en");
                    break;

                case GlobalData.DeviceLanguages.ja:
                    parameters.Add("language", "ja");
                    break;

                case GlobalData.DeviceLanguages.id:
                    parameters.Add("language", "id");
                    break;

                case GlobalData.DeviceLanguages.tr:
                    parameters.Add("language", "tr");
                    break;
                default:
                    parameters.Add("language", "en");
                    break;
            }

            this.Path = CON_GOOGLE_MAP_API_LOG;
            parameters.Add("key", "YOUR_GOOGLE_MAPS_API_KEY");
            this.Execuse(parameters, callback, true);
        }

        /// <summary>
        /// Describes one leg: the readable distance and duration texts, their numeric values, the
        /// steps, and the map polylines drawn for it.
        /// </summary>
        public class RouteData
        {
            public List<RouteStepData> Steps;
            public string DistanceDesc;
            public string DurationDesc;
            public double TotalDistance;
            public double TotalDuration;
            /// <summary>
            /// Holds several polylines when one line would pass CON_MAX_POSITION_INLINE positions.
            /// </summary>
            public List<Polyline> Line;
        }

        public class RouteStepData
        {
            public string Instructions;   // Instructions for each step

            public string Maneuver;     // Name of Steering-left, Steering-righteki. , Roundabout-left, Roundabout-right
                                        //       , Uturn, Merge, Fork-left, Fork-right, Ferryetc

            public double Disctance;         // Distance(meter)
            public double Duration;          // Time Required (second)
            public RouteMode TravelMode;   // Transport
            public List<Position> Positions;
            public List<RouteStepData> SubSteps;

        }

        public enum RouteMode
        {
            driving,
            walking,
            transit
        }

        /// <summary>
        /// Returns one RouteData per leg of the first route. The whole result is null when the
        /// status is not "OK", there are no routes, a leg has no steps, or a step's polyline
        /// decodes to fewer than two positions.
        /// </summary>
        private List<RouteData> ParseRouter(string RouteJson)
        {
            List<RouteData> routerData = null;

            JObject obj = JObject.Parse(RouteJson);

            string status = obj["status"].Value<string>();

            if (status != "OK")
            {
                return null;
            }

            JArray arrRoutes = (JArray)obj["routes"];

            if (arrRoutes == null || arrRoutes.Count == 0)
            {
                return null;
            }

            // Only the first route is read; any later alternatives in the array are ignored.
            JObject firstRoute = (JObject)(arrRoutes[0]);

            routerData = new List<RouteData>();

            foreach (JObject routeLeg in firstRoute["legs"])
            {
                RouteData newRoute = new RouteData();
                newRoute.Line = new List<Polyline>();

                newRoute.DistanceDesc = ((JObject)routeLeg["distance"])["text"].Value<string>();
                newRoute.DurationDesc = ((JObject)routeLeg["duration"])["text"].Value<string>();
                // The numeric values are metres and seconds, while the text fields carry the
                // server's formatted versions.
                newRoute.TotalDistance = ((JObject)routeLeg["distance"])["value"].Value<double>();
                newRoute.TotalDuration = ((JObject)routeLeg["duration"])["value"].Value<double>();

                newRoute.Steps = new List<RouteStepData>();

                JArray arrSteps = (JArray)(routeLeg["steps"]);
                if (arrSteps == null || arrSteps.Count <= 0)
                {
                    return null;
                }
                foreach (JObject step in arrSteps)
                {
                    RouteStepData newRouteStep = new RouteStepData();

                    newRouteStep.Disctance = ((JObject)step["distance"])["value"].Value<double>();
                    newRouteStep.Duration = ((JObject)step["duration"])["value"].Value<double>();
                    newRouteStep.Instructions = step["html_instructions"].Value<string>();
                    string travelMode = step["travel_mode"].Value<string>();

                    // Modes are compared case-insensitively, and any mode other than driving or
                    // walking, such as TRANSIT, becomes transit.
                    if (travelMode.ToLower() == "DRIVING".ToLower())
                    {
                        newRouteStep.TravelMode = RouteMode.driving;
                    }
                    else if (travelMode.ToLower() == "WALKING".ToLower())
                    {
                        newRouteStep.TravelMode = RouteMode.walking;
                    }
                    else
                    {
                        newRouteStep.TravelMode = RouteMode.transit;
                    }

                    // maneuver may be missing, so fall back to an empty value
                    if (step["maneuver"] != null)
                    {
                        string maneuver = step["maneuver"].Value<string>();
                        // Hyphens become underscores, so "turn-left" is stored as "turn_left".
                        newRouteStep.Maneuver = maneuver.Replace("-", "_");
                    }
                    else
                    {
                        newRouteStep.Maneuver = "";
                    }

                    newRouteStep.Positions = new List<Position>();

                    // A new blue polyline starts for the first step of the leg, or when the last
                    // one already holds more than 20000 points, for example 20001. Otherwise this
                    // step's points are appended to the last polyline, so one line runs across
                    // steps.
                    if (newRoute.Line.Count <= 0 || newRoute.Line[newRoute.Line.Count - 1].Positions.Count > CON_MAX_POSITION_INLINE)
                    {
                        Polyline newPolyline = new Polyline();
                        newPolyline.StrokeWidth = 10;
                        newPolyline.StrokeColor = Color.Blue;
                        newRoute.Line.Add(newPolyline);
                    }
                    Decode(newRoute.Line[newRoute.Line.Count - 1], newRouteStep.Positions, (string)((JObject)step["polyline"])["points"]);
                    newRoute.Steps.Add(newRouteStep);

                    // This is checked after the step is added, so one short step aborts the whole
                    // parse instead of being skipped.
                    if (newRouteStep.Positions == null || newRouteStep.Positions.Count < 2)
                    {
                        return null;
                    }

                }
                routerData.Add(newRoute);
            }
            return routerData;
        }

        /// <summary>
        /// Decodes an encoded path string into a sequence of LatLngs.
        /// </summary>
        public static bool Decode(Polyline polyline, List<Position> positions, string encodedPoints)
        {
            // Returns false without decoding when any argument is missing or the string is empty.
            // Otherwise each decoded point goes to both the polyline and the list, and true is
            // returned.
            if (string.IsNullOrEmpty(encodedPoints) || polyline == null || positions == null)
            {
                return false;
            }

            char[] polylinechars = encodedPoints.ToCharArray();
            int index = 0;

            int currentLat = 0;
            int currentLng = 0;
            int next5bits;
            int sum;
            int shifter;

            while (index < polylinechars.Length)
            {
                // calculate next latitude
                sum = 0;
                shifter = 0;
                do
                {
                    // Each character minus 63 gives five data bits plus a continuation bit worth
                    // 32, and chunks are joined low bits first. For example 'A' (65) gives 2 with
                    // no continuation, so the sum is 2.
                    next5bits = (int)polylinechars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylinechars.Length);

                // A latitude that ends at the last character has no longitude after it, so no
                // point is produced.
                if (index >= polylinechars.Length)
                    break;

                // The low bit marks a negative value: a sum of 2 gives +1, while '@' (64) gives a
                // sum of 1 and ~0 = -1. The result is a delta added to the running total.
                currentLat += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                //calculate next longitude
                sum = 0;
                shifter = 0;
                do
                {
                    next5bits = (int)polylinechars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                }
                while (next5bits >= 32 && index < polylinechars.Length);

                // Stops only when the longitude was cut off mid-value; a longitude ending exactly
                // at the last character still yields a point.
                if (index >= polylinechars.Length && next5bits >= 32)
                    break;

                currentLng += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                // Totals are in units of 1e-5 degrees, so a total of 3550000 becomes 35.5.
                polyline.Positions.Add(new Position(Convert.ToDouble(currentLat) / 100000.0, Convert.ToDouble(currentLng) / 100000.0));
                positions.Add(new Position(Convert.ToDouble(currentLat) / 100000.0, Convert.ToDouble(currentLng) / 100000.0));
            }

            return true;
        }
    }
}
