/*
 * Looks up a user's customers through the customerInfoGetter endpoint, optionally narrowed by a
 * customer name, and maps each element of customerInfoList to a CustomerInfoModel. BuildParameters
 * prepares the query, and GetResult points the inherited Path at this endpoint and passes the
 * query and callback to Execuse. OnParse overrides the base parse step. A non-OK statusCode is
 * copied to LastErrorCode and unreadable JSON sets JSONInvalid; both cases return null.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services.Sw2
{
    public class CustomerInfoGetterService : ServiceBase
    {
        private const string CON_PATH = "customerInfoGetter";

        /**
         * データ取得
         * @param string jsonString
         * @return List<CustomerInfoModel> : データ
         */
        public override object OnParse(string jsonString)
        {
            try
            {
                JObject jo = JObject.Parse(jsonString);
                var errCode = (int)jo["statusCode"];
                if (errCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)errCode;
                    return null;
                }

                // With an OK status, a missing customerInfoList returns null without setting an
                // error, while an empty array returns an empty list.
                if (jo["customerInfoList"] != null)
                {
                    JArray jarray = (JArray)jo["customerInfoList"];
                    List<CustomerInfoModel> results = new List<CustomerInfoModel>();

                    foreach (var json in jarray)
                    {
                        results.Add(new CustomerInfoModel
                        {
                            customerCode = json["customerCode"] == null ? null : (string)json["customerCode"],
                            dealerCustomerCd = json["dealerCustomerCd"] == null ? null : (string)json["dealerCustomerCd"],
                            companyCustomerCd = json["company_customer_cd"] == null ? null : (string)json["company_customer_cd"],
                            customerName = json["customerName"] == null ? null : (string)json["customerName"],
                            phoneNumber = json["phoneNumber"] == null ? null : (string)json["phoneNumber"],
                        });
                    }
                    return results;
                }
                return null;
            }
            catch (Exception exc)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(exc.Message, exc);
                return null;
            }
        }

        /**
         * サービスに渡すパラメータ
         * @param sw2UserId : ユーザID
         * @param customerName : 顧客名
         * @return Dictionary<string, string> パラメータ
         */
        public Dictionary<string, string> BuildParameters(string sw2UserId, string customerName)
        {
            // sw2UserId is stored as given, so a null user ID becomes a null value in the
            // dictionary.
            Dictionary<string, string> parameter = new Dictionary<string, string> {
                {"sw2UserId", sw2UserId},
            };

            // A null or empty name omits the customerName key altogether.
            if (!string.IsNullOrEmpty(customerName))
            {
                parameter.Add("customerName", customerName);
            }

            return parameter;
        }

        /**
         * キー検索
         * @param callback : 呼び出し元コールバック
         * @param parameters : パラメータ
         */
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
