/*
 * Requests a customer's address from the customerAddress endpoint and returns it as a single
 * string, also keeping the customer name from the reply in a public field.
 */
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services
{
    public class CustomerAddressService : ServiceBase
    {
        private const string CON_PATH = "customerAddress";

        public string customerName = "";

        public override object OnParse(string jsonString)
        {
            try
            {
                //parse to json object
                JObject json = JObject.Parse(jsonString);
                int statusCode = (int)json["statusCode"].Value<int>();
                // The status is stored without an early return, so every status code still goes on
                // to read customerName and the address. Callers must check LastErrorCode to tell
                // OK apart from other codes.
                LastErrorCode = (ErrorCode)statusCode;
                String rows = "";


                if (json["customerName"] != null)
                    customerName = (string)json["customerName"].Value<string>();

                // The address sits under the same key as the request path. When that key is
                // absent, an empty string is returned.
                if (json[CON_PATH] != null)
                    rows = (string)json[CON_PATH].Value<string>();

                return rows;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        public Dictionary<string, string> BuildParameter(string userId = null, string customerName = null)
        {
            var parames = new Dictionary<string, string>();
            // A null userId and a null or empty customerName are left out, so BuildParameter()
            // with no arguments gives an empty dictionary.
            if (userId != null) { parames.Add("userId", userId); }
            if (!string.IsNullOrEmpty(customerName)) { parames.Add("customerName", customerName); }
            return parames;
        }

        public void GetCustomerAddress(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            Path = CON_PATH;
            Execuse(paramenters, callback, true);
        }
    }
}
