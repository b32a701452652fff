/*
 * Fetches returned-machine alerts. BuildParameters builds the request dictionary,
 * GetReturnMachineAlert sets Path and passes that dictionary with a callback to the inherited
 * Execuse, and OnParse turns the JSON response into a List<Machine> with return details filled in.
 * OnParse stores returnAlertCount in AlertCount as a side effect. On a non-complete status or any
 * exception it returns null and sets LastErrorCode.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Models;
using System.Diagnostics.CodeAnalysis;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using System.Globalization;


namespace CyvoBex.Services
{
    /// <summary>
    /// Return machine alert services.
    /// </summary>
    [SuppressMessage("ReSharper", "CheckNamespace")]
    public class ReturnMachineAlertServices : ServiceBase
    {
        private const string CON_PATH = "returnMachineAlertList";
        /// <summary>
        /// Copied from returnAlertCount on each successful parse. It is unchanged when the status
        /// check fails.
        /// </summary>
        public int AlertCount;

        /// <summary>
        /// Parses the response data into the returned machine alert list.
        /// </summary>
        /// <param name="jsonString">The response data.</param>
        /// <returns>The returned machines.</returns>
        public override object OnParse(string jsonString)
        {
            // Any exception discards the whole list and is reported as JSONInvalid. Examples are a
            // missing required field or a returnDate that does not match DATETIME_FORMAT.
            try
            {
                List<Machine> listReturnAlert = new List<Machine>();

                var obj = JObject.Parse(jsonString);
                var cd = obj["statusCode"].Value<int>();
                if (cd != (int)ErrorCode.TransactionComplete)
                {
                    this.LastErrorCode = (ErrorCode)cd;
                    return null;
                }

                // Read without a presence check, so a response lacking returnAlertCount fails to
                // parse.
                AlertCount = obj["returnAlertCount"].Value<int>();

                // A missing returnMachineList yields an empty list, not null.
                var objArrayReturnList = (JArray)obj["returnMachineList"];
                if(objArrayReturnList != null)
                {
                    foreach(JObject objMachine in objArrayReturnList)
                    {
                        var machine = new Machine();
                        // serialNumber, returnDate and returnMachineIconType are required for
                        // every entry, while the other fields are copied only when present.
                        machine.SerialNumber = objMachine["serialNumber"].Value<Double>();

                        var dataManufacturerSerialNumber = objMachine["manufacturerSerialNumber"];
                        if (dataManufacturerSerialNumber != null)
                        {
                            machine.ManufacturerSerialNumber = dataManufacturerSerialNumber.Value<string>();
                        }

                        var dataCustomerManegementNo = objMachine["customerManagementNo"];
                        if (dataCustomerManegementNo != null)
                        {
                            machine.CustomerManegementNo = dataCustomerManegementNo.Value<string>();
                        }

                        // returnDate is parsed exactly with DATETIME_FORMAT under the invariant
                        // culture. The date filters in BuildParameters use DATE_FORMAT instead.
                        machine.ReturnDate = DateTime.ParseExact(objMachine["returnDate"].Value<string>(), ReturnMachineAlertServices.DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);

                        machine.ReturnMachineIconType = objMachine["returnMachineIconType"].Value<int>();

                        var dataCustomerName = objMachine["customerName"];
                        if (dataCustomerName != null)
                        {
                            // The response key customerName is stored in Machine.CompanyName.
                            machine.CompanyName = dataCustomerName.Value<string>();
                        }

                        listReturnAlert.Add(machine);
                    }
                }

                return listReturnAlert;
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
        /// <param name="DateFrom">Date from.</param>
        /// <param name="DateTo">Date to.</param>
        /// <param name="customerNameArea">Customer name area.</param>
        /// <param name="sortFlg">sort flag.</param>
        /// <param name="startRecord">Start record.</param>
        public Dictionary<string,string> BuildParameters(DateTime? DateFrom = null, DateTime? DateTo = null, 
                            string customerNameArea = null, int sortFlg = 3, int startRecord = 0)
        {
            // userId, kibanSelect, sortFlg and startRecord are always sent. kibanSelect comes from
            // GlobalData.SearchSetting rather than from a parameter, so it follows whatever that
            // setting holds at call time.
            var param = new Dictionary<string,string>();
            param.Add("userId", GlobalData.UserID);
            param.Add("kibanSelect", ((int)GlobalData.SearchSetting).ToString());
            param.Add("sortFlg", sortFlg.ToString());
            param.Add("startRecord", startRecord.ToString());

            // Each date bound is sent only when given, formatted with DATE_FORMAT under the
            // invariant culture, so either end of the range can be left open.
            if (DateFrom != null)
            {
                param.Add("returnDateFrom", DateFrom.Value.ToString(ReturnMachineAlertServices.DATE_FORMAT, CultureInfo.InvariantCulture));
            }

            if (DateTo != null)
            {
                param.Add("returnDateTo", DateTo.Value.ToString(ReturnMachineAlertServices.DATE_FORMAT, CultureInfo.InvariantCulture));
            }

            // A null or empty name is omitted entirely rather than sent blank.
            if(!string.IsNullOrEmpty(customerNameArea))
            {
                param.Add("customerName", customerNameArea);
            }
           
            return param;
        }


        /// <summary>
        /// Gets the return alert list
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="paramenters">Paramenters.</param>
        public void GetReturnMachineAlert(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is set on every call just before Execuse, so it holds this service's endpoint
            // name when Execuse runs.
            this.Path = CON_PATH;
            this.Execuse(paramenters,callback,true);
        }
    }
}
