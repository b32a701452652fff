/*
 * Fetches the list of registered areas. BuildParameters builds the name filter, sort and paging
 * dictionary, GetReturnMachineArea sets Path and calls the inherited Execuse, and OnParse converts
 * areaList into CustomerAreaModel items while storing returnAreaCount on the instance. OnParse
 * returns null both when there are no areas and on failure. Only the failure paths set
 * LastErrorCode.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Models;
using System.Diagnostics.CodeAnalysis;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;


namespace CyvoBex.Services
{
    /// <summary>
    /// Return machine area list services.
    /// </summary>
    [SuppressMessage("ReSharper", "CheckNamespace")]
    public class ReturnMachineAreaListServices : ServiceBase
    {
        private const string CON_PATH = "returnMachineAreaList";
        /// <summary>
        /// Copied from returnAreaCount on each successful parse, before the list is read.
        /// </summary>
        public int returnAreaCount;

        /// <summary>
        /// Parses the response data into the registered area list.
        /// </summary>
        /// <param name="jsonString">The response data.</param>
        /// <returns>The registered areas, or null when there are none.</returns>
        public override object OnParse(string jsonString)
        {
            try
            {
                // Stays null unless areaList has at least one entry. For example, "areaList": []
                // or a missing areaList gives null rather than an empty list.
                List<CustomerAreaModel> list_register_area_list = null;
                JObject objectJson = JObject.Parse(jsonString);
                int cd = objectJson["statusCode"].Value<int>();
                if ((ErrorCode)cd != ErrorCode.TransactionComplete)
                {
                    this.LastErrorCode = (ErrorCode)cd;
                    return null;
                }

                // Read without a presence check, so a missing returnAreaCount throws and the
                // result is JSONInvalid.
                returnAreaCount = objectJson["returnAreaCount"].Value<int>();;
                var objArrayReturnList = (JArray)objectJson["areaList"];
                if (objArrayReturnList != null)
                {
                    if (objArrayReturnList.Count > 0){
                        list_register_area_list = new List<CustomerAreaModel>();
                        foreach (JObject objMachine in objArrayReturnList)
                        {
                            var itemCustomerArea = new CustomerAreaModel();
                            // areaNumber is required in every entry, while customerName and
                            // areaName are optional.
                            itemCustomerArea.AreaNo = objMachine["areaNumber"].Value<int>();

                            if (objMachine["customerName"] != null)
                            {
                                itemCustomerArea.CustomerAreaName = objMachine["customerName"].Value<string>();
                            }

                            if (objMachine["areaName"]!=null)
                            {
                                itemCustomerArea.AreaName = objMachine["areaName"].Value<string>();
                            }

                            list_register_area_list.Add(itemCustomerArea);
                        }
                    }
                }
                return list_register_area_list;
            }
            catch (Exception e)
            {
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Builds the parameters.
        /// </summary>
        /// <returns>The parameters.</returns>
        /// <param name="customerNameArea">Customer name area.</param>
        /// <param name="sortFlg">sort flag.</param>
        /// <param name="startRecord">Start record.</param>
        public Dictionary<string, string> BuildParameters(string customerNameArea = null,
            int sortFlg = 0, int startRecord = 0)
        {
            // userId, sortFlg and startRecord are always sent, with sortFlg defaulting to 0 here.
            // customerName is added only when non-empty.
            var param = new Dictionary<string, string>();
            param.Add("userId", GlobalData.UserID);
            param.Add("sortFlg", sortFlg.ToString());
            param.Add("startRecord", startRecord.ToString());
            
            if (!string.IsNullOrEmpty(customerNameArea))
            {
                param.Add("customerName", customerNameArea);
            }

            return param;
        }


        /// <summary>
        /// Gets the return area list
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="paramenters">Paramenters.</param>
        public void GetReturnMachineArea(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is set on every call just before Execuse, so it holds this service's endpoint
            // name when Execuse runs.
            this.Path = CON_PATH;
            this.Execuse(paramenters, callback, true);
        }
    }
}
