/*
 * Retrieves the user's favorite machines page by page and turns the reply into a list of Machine
 * objects. BuildParameters makes the request dictionary, with the user-ID key name chosen by
 * GlobalData.SystemFlg. getFavoriteList sets Path and calls Execuse, and OnParse reads the reply.
 * The total favorite count is kept in FavCount; the returned list holds the machines of this
 * reply. Null means a server or parse error, while an empty list means there are no favorites.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    /// <summary>
    /// 機械お気に入り一覧
    /// </summary>
    public class MachineFavoriteListService : ServiceBase
    {
        /// <summary>
        /// Set from machineFavoriteCount on each successful parse. It stays at its previous value
        /// when the status is not OK.
        /// </summary>
        public int FavCount = 0;

        /// <summary>
        /// The field initializer runs once, when the instance is created, so a later change to
        /// GlobalData.SystemFlg does not change an existing instance's path.
        /// </summary>
        private string CON_PATH_DISPLAY = (GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex) ? "machineFavoriteList" : "sw2MachineFavoriteList";

        public override object OnParse(string jsonString)
        {
            try
            {
                List<Machine> machines = new List<Machine>();

                JObject jsonObject = JObject.Parse(jsonString);

                int statusCode = (int)jsonObject["statusCode"];

                if (statusCode != (int)ErrorCode.OK)
                {
                    this.LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                // machineFavoriteCount is required. When it is 0 or negative, machineList is never
                // read and an empty list is returned.
                FavCount = (int)jsonObject["machineFavoriteCount"];

                if (FavCount > 0)
                {
                    // A missing machineList casts to null and is skipped. A value that is not an
                    // array throws InvalidCastException into the catch.
                    var machineList = (JArray)jsonObject["machineList"];

                    if (machineList != null)
                    {
                        // serialNumber is cast without a guard, so one element lacking it fails
                        // the whole parse and returns null.
                        foreach (var machine in machineList)
                        {
                            //　機械モデル
                            Machine model = new Machine();

                            //　機械Ｓ／Ｎ
                            model.SerialNumber = (double)machine["serialNumber"];

                            //　機体シリアル番号
                            if (machine["manufacturerSerialNumber"] != null)
                            {
                                model.ManufacturerSerialNumber = (string)machine["manufacturerSerialNumber"];
                            }

                            //　お客様管理№
                            if (machine["customerManagementNo"] != null)
                            {
                                model.CustomerManegementNo = (string)machine["customerManagementNo"];
                            }

                            //　得意先名
                            if (machine["customerName"] != null)
                            {
                                model.CustomerManagementName = (string)machine["customerName"];
                            }

                            //　お気に入り登録からなので、強制的に登録状態とする
                            model.FavoriteFlg = true;

                            //　機種一覧へ格納
                            machines.Add(model);
                        }
                    }
                }

                // The list keeps the order of the JSON array.
                return machines;
            }
            catch (Exception ex)
            {
                // Any exception discards the partly built list. FavCount may already hold the new
                // count.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメーターを構築する
        /// </summary>
        /// <param name="sortFlg"></param>
        /// <param name="startRecord"></param>
        public Dictionary<string, string> BuildParameters(int sortFlg ,int startRecord = 0)
        {
            // The user-ID key is "userId" for CyvoBex and "sw2UserId" otherwise, matching the path
            // choice for this service.
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // ユーザーID
            parameters.Add((GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex) ? "userId" : "sw2UserId", GlobalData.UserID);

            // 絞込み条件に従って昇順・降順で取得する場合。
            parameters.Add("sortFlg", sortFlg.ToString());

            // 取得開始位置（0がデフォルト値）。
            parameters.Add("startRecord", startRecord.ToString());

            return parameters;
        }

        /// <summary>
        /// サービス処理
        /// </summary>
        public void getFavoriteList(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path is set right before Execuse so the request goes to the system-specific path
            // chosen at construction.
            this.Path = CON_PATH_DISPLAY;
            Execuse(parameters, callback, true);
        }
    }
}
