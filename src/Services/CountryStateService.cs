/*
 * Fetches a list of countries, each with nested states, from the countryStateList endpoint and
 * turns the JSON reply into a two-level Region tree. A caller builds the request dictionary with
 * BuildParameter and passes it to GetCountryInfo, which sets Path and hands off to the inherited
 * Execuse. The reply is read by OnParse, which overrides the base class. Besides returning the
 * list, OnParse overwrites the public map camera fields, so callers read those fields after a
 * successful parse.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services
{
    public class CountryStateService : ServiceBase
    {
        private const string CON_PATH_COUNTRY_STATE = "countryStateList";

        /// <summary>
        /// These defaults stay in place until a parsed OK reply carries mapIdo, mapKeido or
        /// mapScaleSize. A reply without one of those keys leaves that field at its previous value.
        /// </summary>
        public double CameraInitLatitude = 19.313737;
        public double CameraInitLongitude = -86.036385;
        public double InitScaleMap = 2.3;

        public override object OnParse(string jsonString)
        {
            try
            {
                List<Region> list = new List<Region>();
                // Parse to Json object
                JObject json = JObject.Parse(jsonString);
                int statusCode = (int)json["statusCode"].Value<int>();
                // Any status other than OK stops parsing before the map fields or the list are
                // touched, stores the code in LastErrorCode and returns null.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                // Info in map
                if (json["mapIdo"] != null)
                    CameraInitLatitude = json["mapIdo"].Value<double>();
                if (json["mapKeido"] != null)
                    CameraInitLongitude = json["mapKeido"].Value<double>();
                if (json["mapScaleSize"] != null)
                    InitScaleMap = json["mapScaleSize"].Value<double>();

                //Init Region
                JArray jsonCountry = (JArray)json["countryList"];
                // A missing countryList gives an empty list rather than null. So null from this
                // method only means an error status or a failed parse.
                if (jsonCountry != null)
                {
                    foreach (JObject jsContry in jsonCountry)
                    {
                        Region region = new Region();
                        if (jsContry["countryShortCd"] != null)
                            region.ShortCd = jsContry["countryShortCd"].Value<string>();
                        if (jsContry["countryName"] != null)
                            region.Name = jsContry["countryName"].Value<string>();
                        if (jsContry["countryIdo"] != null)
                            region.Latitude = jsContry["countryIdo"].Value<double>();
                        if (jsContry["countryKeido"] != null)
                            region.Longitude = jsContry["countryKeido"].Value<double>();
                        if (jsContry["countryMapScaleSize"] != null)
                            region.RegionMapScaleSize =(double?) jsContry["countryMapScaleSize"].Value<double>();

                        // Each country has its own optional stateList. States become child Regions
                        // with a code, a name and coordinates but no map scale. A country without
                        // a stateList is still added, with no children appended.
                        JArray jsonRegion = (JArray)jsContry["stateList"];
                        if (jsonRegion != null) {
                            foreach(JObject jsRegion in jsonRegion)
                            {
                                Region subRegion = new Region();
                                if (jsRegion["stateCd"] != null)
                                    subRegion.ShortCd = jsRegion["stateCd"].Value<string>();
                                if (jsRegion["stateName"] != null)
                                    subRegion.Name = jsRegion["stateName"].Value<string>();
                                if (jsRegion["stateIdo"] != null)
                                    subRegion.Latitude = jsRegion["stateIdo"].Value<double>();
                                if (jsRegion["stateKeido"] != null)
                                    subRegion.Longitude = jsRegion["stateKeido"].Value<double>();

                                region.SubRegion.Add(subRegion);
                            }
                        }

                        list.Add(region);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                // Malformed JSON, a missing statusCode, or a countryList or stateList that is not
                // an array all end here: the error is recorded as JSONInvalid, logged, and null is
                // returned.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Both keys are always present. With the defaults the result is userId null and
        /// deviceLanguage "0".
        /// </summary>
        public Dictionary<string, string> BuildParameter(string userId = null, int deviceLanguage = 0)
        {
            var parames = new Dictionary<string, string>
            {
                { "userId", userId },
                { "deviceLanguage", deviceLanguage.ToString() }
            };
            return parames;
        }
        public void GetCountryInfo(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            Path = CON_PATH_COUNTRY_STATE;
            Execuse(paramenters, callback, true);
        }
    }
}
