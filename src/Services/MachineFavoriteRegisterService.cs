/*
 * Adds and removes machines in the user's favorites in one request. BuildParameters splits a map
 * of serial number to wanted state into comma-joined add and remove lists. FavoriteRegister sets
 * Path and calls Execuse. OnParse returns the boxed status code on success or null on failure, and
 * stores the reply's badge count in dtcBadgeCount when the reply has one.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    /// <summary>
    /// 機械お気に入り登録請求。
    /// </summary>
    public class MachineFavoriteRegisterService : ServiceBase
    {
        /// <summary>
        /// Chosen once, at construction, from GlobalData.SystemFlg, like the user-ID key in
        /// BuildParameters.
        /// </summary>
        private string CON_PATH = (GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex) ? "machineFavoriteRegister" : "sw2MachineFavoriteRegister";

        /// <summary>
        /// バッジ件数
        /// </summary>
        public int dtcBadgeCount;

        public override object OnParse(string jsonString)
        {
            try
            {
                JObject jsonObject = JObject.Parse(jsonString);

                int statusCode = (int)jsonObject["statusCode"];

                if (statusCode != (int)ErrorCode.OK)
                {
                    this.LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                // バッジ件数
                if (jsonObject["totalBadgeCount"] != null)
                {
                    // When totalBadgeCount is absent, dtcBadgeCount keeps its value from any
                    // earlier parse on this instance.
                    this.dtcBadgeCount = (int)jsonObject["totalBadgeCount"];
                }

                // On success this is always the OK code as a boxed int, so a non-null result alone
                // signals success.
                return statusCode;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメーターを構築する
        /// </summary>
        /// <param name="favoriteDic"></param>
        /// <param name="deviceLanguage"></param>
        public Dictionary<string, string> BuildParameters(Dictionary<string, bool> favoriteDic = null, int deviceLanguage = 0)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // ユーザーID
            parameters.Add((GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex) ? "userId" : "sw2UserId", GlobalData.UserID);

            // With a null favoriteDic, only the user ID and deviceLanguage are sent.
            if (favoriteDic != null)
            {
                List<string> addList = new List<string>();
                List<string> rmvList = new List<string>();

                // 選択状態のリストを分けておく
                foreach (var item in favoriteDic)
                {
                    // True puts the key into the add list and false into the remove list. For
                    // example, {A:true, B:false, C:true} sends addSerialNumber "A,C" and
                    // removeSerialNumber "B".
                    if (item.Value)
                    {
                        addList.Add(item.Key);
                    }
                    else
                    {
                        rmvList.Add(item.Key);
                    }
                }

                // 選択した機械機種シリアルＮｏが1件以上場合のみ
                if (addList.Count > 0)
                {
                    // お気に入りに登録する対象の機体シリアルN/o
                    parameters.Add("addSerialNumber", string.Join(",", addList));
                }

                // お気に入りを解除したい機種シリアルＮｏが1件以上場合のみ
                if (rmvList.Count > 0)
                {
                    // お気に入りから解除する対象の機体シリアルN/o
                    parameters.Add("removeSerialNumber", string.Join(",", rmvList));
                }
            }

            // 端末言語
            parameters.Add("deviceLanguage", deviceLanguage.ToString());

            // An empty list leaves its key out. deviceLanguage comes from the argument, defaulting
            // to 0, not from GlobalData.
            return parameters;
        }

        /// <summary>
        /// サービス処理
        /// </summary>
        public void FavoriteRegister(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path is set before Execuse so the call uses the system-specific path.
            this.Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
