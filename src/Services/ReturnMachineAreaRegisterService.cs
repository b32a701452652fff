/*
 * Sends area settings and reads back an area number. BuildParameters turns the optional area
 * fields into a request dictionary, RegisterArea sets Path and calls the inherited Execuse, and
 * OnParse returns the response's areaNumber as a boxed int. A non-complete status or any exception
 * gives null, with LastErrorCode set.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace CyvoBex.Services
{
    public class ReturnMachineAreaRegisterService: ServiceBase
    {
        private const string CON_PATH = "returnMachineAreaRegister";

        public int returnAreaCount;
       
        /// <summary>
        /// Both failure paths return null, so callers must check for null before unboxing the int.
        /// A missing areaNumber throws and becomes JSONInvalid.
        /// </summary>
        public override object OnParse(string jsonString)
        {
            try
            {
                JObject obj = JObject.Parse(jsonString);
                int cd = obj["statusCode"].Value<int>();
                if ((ErrorCode)cd != ErrorCode.TransactionComplete)
                {
                    this.LastErrorCode = (ErrorCode)cd;
                    return null;
                }

                return obj["areaNumber"].Value<int>();
            }
            catch (Exception e)
            {
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }

        }

        public Dictionary<string, string> BuildParameters(string customerNameArea = null, double? searchRangeDistance = null, double? searchRangeFromIdo = null, double? searchRangeFromKeido = null,string areaName = null, int? areaNumber = null, int? warningCurrentlyInProgressFlg = null, int? periodicServiceNoticeFlg = null, int? periodicServiceNowDueFlg = null, int? hourMeterFlg = null, int? hourMeter = null, int areaDelFlg = 0)
        {
            // en-US formatting keeps a dot as the decimal separator for the three double values.
            // For example, a distance of 2.5 is sent as "2.5" under any device culture.
            var csEnUS = new CultureInfo("en-US");
            var param = new Dictionary<string, string>();
            param.Add("userId", GlobalData.UserID);

            // Strings are skipped when null or empty, and nullable numbers and flags are skipped
            // when null, so only values actually given are sent.
            if(!string.IsNullOrEmpty(customerNameArea))
            {
                param.Add("customerName",customerNameArea);
            }
            if (searchRangeDistance != null)
            {
                param.Add("searchRangeDistance", searchRangeDistance.Value.ToString(csEnUS));
            }

            if (searchRangeFromIdo != null)
            {
                param.Add("searchRangeFromIdo", searchRangeFromIdo.Value.ToString(csEnUS));
            }

            if (searchRangeFromKeido != null)
            {
                param.Add("searchRangeFromKeido", searchRangeFromKeido.Value.ToString(csEnUS));
            }

            if(!string.IsNullOrEmpty(areaName))
            {
                param.Add("areaName",areaName);
            }

            if(areaNumber != null)
            {
                param.Add("areaNumber", areaNumber.ToString());
            }

            // Each flag is sent as whatever int the caller passes; for example, 1 is sent as "1".
            if(warningCurrentlyInProgressFlg != null)
            {
                param.Add("warningCurrentlyInProgressFlg",warningCurrentlyInProgressFlg.ToString());
            }

            if (periodicServiceNoticeFlg != null)
            {
                param.Add("periodicServiceNoticeFlg",periodicServiceNoticeFlg.ToString());
            }

            if (periodicServiceNowDueFlg != null)
            {
                param.Add("periodicServiceNowDueFlg",periodicServiceNowDueFlg.ToString());
            }

            if(hourMeterFlg != null)
            {
                param.Add("hourMeterFlg",hourMeterFlg.ToString());
            }

            if (hourMeter != null)
            {
                param.Add("hourMeter",hourMeter.ToString());
            }

            // areaDelFlg is the one value besides userId that is always sent, and it defaults to
            // 0.
            param.Add("areaDelFlg",areaDelFlg.ToString()); 
           
            return param;
        }


        /// <summary>
        /// Registers, updates or deletes an area
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="paramenters">Paramenters.</param>
        public void RegisterArea(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is set on every call just before Execuse, so it holds this service's endpoint
            // name when Execuse runs.
            this.Path = CON_PATH;
            this.Execuse(paramenters, callback, true);
        }
    }
}
