/*
 * Looks up a customer address. BuildParameters sends userId and an optional customerName,
 * GetCustomerAddress sets Path and calls the inherited Execuse, and OnParse returns a
 * CustomerAreaModel holding the name and address. On a non-complete status or any exception,
 * OnParse returns null with LastErrorCode set.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class ReturnMachineCustomerAddressService: ServiceBase
    {
        /// <summary>
        /// Serves as both the endpoint path and the JSON key the address is read from, so changing
        /// it changes both.
        /// </summary>
        private const string CON_PATH = "customerAddress";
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

                // Reads the customerAddress key through CON_PATH. Both fields are optional and
                // stay at their defaults when absent.
                if(obj[CON_PATH] != null)
                {
                    customerArea.CustomerAddress = obj[CON_PATH].Value<string>();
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

        public Dictionary<string, string> BuildParameters(string customerNameArea = null)
        {
            var param = new Dictionary<string, string>();
            param.Add("userId", GlobalData.UserID);

            // An empty name is omitted rather than sent blank.
            if(!string.IsNullOrEmpty(customerNameArea))
            {
                param.Add("customerName", customerNameArea);
            }

            return param;
        }


        /// <summary>
        /// Gets the customer address
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="paramenters">Paramenters.</param>
        public void GetCustomerAddress(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            this.Path = CON_PATH;
            this.Execuse(paramenters, callback, true);
        }
    }
}
