/*
 * Calls the returnMachineRegister API to add and remove machines in one request. BuildParameters
 * takes a map from serial number to its current state. Keys marked false go into a comma-separated
 * addSerialNumber list and keys marked true go into removeSerialNumber. ReturnMachineRegister
 * sends the dictionary through the inherited Execuse. OnParse returns the success status code, or
 * null with LastErrorCode set.
 */
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services
{
    public class ReturnMachineRegisterService : ServiceBase
    {
        #region メンバ変数
        /// <summary>
        /// 返却機械登録API用パス
        /// </summary>
        private const String CON_PATH = "returnMachineRegister";

        #endregion

        #region メソッド
        #region OnParse

        /// <summary>
        /// json文字列パース処理（実装メソッド）
        /// </summary>
        /// <param name="jsonString">json文字列</param>
        /// <returns>オブジェクト</returns>
        ///
        public override object OnParse(String jsonString)
        {
            try
            {
                var json = JObject.Parse(jsonString);
                //ステータス取得
                int status = json["statusCode"].Value<int>();

                ///ステータスが1000（成功）でない場合はエラー
                if (status != (int)ErrorCode.Success)
                {
                    this.LastErrorCode = (ErrorCode)status;
                    return null;
                }

                // On success the boxed status integer is returned, since the reply carries no
                // other data. A non-null result is the success signal.
                return status;
            }
            catch (Exception e)
            {
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// 返却機械登録API用パラメータ設定をDictionary化する
        /// </summary>
        /// <param name="favoriteDic">登録・解除対象情報</param>
        /// <param name="deviceLanguage">端末の言語設定</param>
        /// <returns>Dictionaryインスタンス</returns>
        public Dictionary<String, String> BuildParameters(
            Dictionary<string, bool> favoriteDic = null,
            int deviceLanguage = (int)SmrDefConstant.LanguageType.Japanese)
        {
            var dic = new Dictionary<string, string>
            {
                {"userId", GlobalData.UserID},
            };

            // With a null map, only userId and deviceLanguage are sent.
            if (favoriteDic != null)
            {
                var addFav = new List<String>();
                var removeFav = new List<String>();

                // 登録・解除対象の振り分け
                foreach (var fav in favoriteDic)
                {
                    // Each value says whether the serial is currently registered, so the request
                    // flips it. For example, {"101": false, "102": true} gives addSerialNumber
                    // "101" and removeSerialNumber "102".
                    if (!fav.Value)
                    {
                        // 未登録を登録対象にする
                        addFav.Add(fav.Key);
                    }
                    else
                    {
                        // 登録済みを解除対象にする
                        removeFav.Add(fav.Key);
                    }
                }

                // 登録する対象がある場合は、追加
                if (addFav.Count > 0)
                {
                    // The keys are joined with commas in the dictionary's enumeration order. An
                    // empty group leaves its key out entirely.
                    dic.Add("addSerialNumber", string.Join(",", addFav));
                }
                // 解除する対象がある場合は、追加
                if (removeFav.Count > 0)
                {
                    dic.Add("removeSerialNumber", string.Join(",", removeFav));
                }

            }

            // deviceLanguage is always sent and defaults to Japanese.
            dic.Add("deviceLanguage", deviceLanguage.ToString());
            return dic;
        }

        /// <summary>
        /// 返却機械登録処理
        /// </summary>
        /// <param name="callback">コールバック</param>
        /// <param name="parameters">返却機械登録API用パラメータDictionaryインスタンス</param>
        public void ReturnMachineRegister(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            this.Path = CON_PATH;
            this.Execuse(parameters, callback, true);
        }

        #endregion
    }


}
