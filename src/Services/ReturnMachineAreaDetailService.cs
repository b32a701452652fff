/*
 * Loads the detail of one registered area. BuildParameters sends userId and an area number,
 * GetDetailRegisterArea sets Path and calls the inherited Execuse, and OnParse maps the JSON
 * response onto a single CustomerAreaModel. Every response field is optional. On a non-complete
 * status or any exception, OnParse returns null and sets LastErrorCode.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class ReturnMachineAreaDetailService: ServiceBase
    {
        private const string CON_PATH = "returnMachineAreaDetail";
        /// <summary>
        /// Returns one CustomerAreaModel rather than a list. Fields absent from the response keep
        /// the model's default values.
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

                CustomerAreaModel customerArea = new CustomerAreaModel();

                if (obj["customerName"] != null)
                {
                    customerArea.CustomerAreaName = obj["customerName"].Value<string>();
                }

                if (obj["searchRangeDistance"] != null)
                { 
                    // searchRangeDistance and hourMeter are read as strings, while the two search
                    // range values are read as doubles.
                    customerArea.SearchRangeDistance = obj["searchRangeDistance"].Value<string>();
                }

                if (obj["searchRangeFromIdo"] != null)
                {
                    customerArea.SearchRangeFromIdo = obj["searchRangeFromIdo"].Value<double>();
                }

                if(obj["searchRangeFromKeido"] != null)
                {
                    customerArea.SearchRangeFromKeido = obj["searchRangeFromKeido"].Value<double>();
                }

                if(obj["areaName"] != null)
                {
                    customerArea.AreaName = obj["areaName"].Value<string>();
                }

                if(obj["areaNumber"] != null)
                {
                    customerArea.AreaNo = obj["areaNumber"].Value<int>();
                }

                if (obj["warningCurrentlyInProgressFlg"] != null)
                {
                    // Each flag is true only for the value 1; 0, 2 or any other number gives
                    // false. An absent flag keeps the model default.
                    customerArea.WarningCurrentlyInProgressFlg = (obj["warningCurrentlyInProgressFlg"].Value<int>() == 1);
                }

                if (obj["periodicServiceNoticeFlg"] != null)
                {
                    customerArea.PeriodicServiceNoticeFlg = (obj["periodicServiceNoticeFlg"].Value<int>() == 1);
                }

                if (obj["periodicServiceNowDueFlg"] != null)
                {
                    customerArea.PeriodicServiceNowDueFlg = (obj["periodicServiceNowDueFlg"].Value<int>() == 1);
                }

                if (obj["hourMeterFlg"]!=null)
                {
                    customerArea.HourMeterFlg = (obj["hourMeterFlg"].Value<int>() == 1);
                }

                if (obj["hourMeter"] != null)
                {
                    customerArea.HourMeter = obj["hourMeter"].Value<string>();
                }

                return customerArea;
            }
            catch (Exception e)
            {
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }

        }

        /// <summary>
        /// Both keys are always present, and areaNumber is sent as "0" when not given.
        /// </summary>
        public Dictionary<string, string> BuildParameters(int areaNumber = 0)
        {
            return new Dictionary<string, string>()
            {
                {"userId",GlobalData.UserID },
                { "areaNumber", areaNumber.ToString() }
            };
        }


        /// <summary>
        /// Gets the detail of a registered area
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="paramenters">Paramenters.</param>
        public void GetDetailRegisterArea(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is set on every call just before Execuse, so it holds this service's endpoint
            // name when Execuse runs.
            this.Path = CON_PATH;
            this.Execuse(paramenters, callback, true);
        }
    }
}
