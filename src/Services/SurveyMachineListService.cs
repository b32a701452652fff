/*
 * Searches the machines that can be surveyed through the surveyMachineList endpoint and parses the
 * reply into a list of Machine objects. BuildParameter turns the search form's many optional
 * filters into a string dictionary. SearchMachines sets the inherited Path to the endpoint and
 * calls Execuse with that dictionary and a callback. Besides returning the list, OnParse writes
 * the total MachineCount and the search origin coordinates into public fields. These fields keep
 * their earlier values when a reply fails or, for the coordinates, omits them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using CyvoBex.Models;
using Xamarin.Forms;
using CyvoBex.Commons;

namespace CyvoBex.Services
{
    /// <summary>
    /// アンケート対象機械リスト取得
    /// </summary>
    public class SurveyMachineListService : ServiceBase
    {
        private const string CON_PATH_MACHINELIST = "surveyMachineList";

        /// <summary>
        /// 機械の数格納
        /// </summary>
        public int MachineCount;

        /// <summary>
        /// 検索基準緯度
        /// </summary>
        public double? SearchRangeFromIdo = null;
        /// <summary>
        /// 検索基準経度
        /// </summary>
        public double? SearchRangeFromKeido = null;

        /// <summary>
        /// Json文字列を解析します。
        /// </summary>
        public override object OnParse(string jsonString)
        {
            // Any exception, whether a failed cast, a missing required field or a value that
            // cannot be converted, is logged and returns null with JSONInvalid. So one bad row
            // discards the whole list.
            try
            {
                List<Machine> mList = new List<Machine>();

                JObject josnObj = JObject.Parse(jsonString);

                int statuscode = josnObj["statusCode"].Value<int>();

                // Non-Normal status codes are forwarded as ErrorCode and no list is returned.
                if (statuscode != (int)ErrorCode.Normal)
                {
                    //エラー発生
                    LastErrorCode = (ErrorCode)statuscode;
                    return null;
                }
                else
                {
                    // machineCount must be present. It is stored as sent and never checked against
                    // the number of rows in machineList.
                    MachineCount = josnObj["machineCount"].Value<int>();
                        // Origin coordinates are copied only when present, so after a reply
                        // without them the fields still hold an earlier reply's values, or null.
                        if (josnObj["searchRangeFromIdo"] != null)
                        {
                            SearchRangeFromIdo = josnObj["searchRangeFromIdo"].Value<double>();
                        }
                        if (josnObj["searchRangeFromKeido"] != null)
                        {
                            SearchRangeFromKeido = josnObj["searchRangeFromKeido"].Value<double>();
                        }

                    // An absent machineList gives an empty list with a Normal status; a non-array
                    // value fails the cast and lands in the catch.
                    JArray machineObj = (JArray)josnObj["machineList"];


                    if (machineObj != null)
                    {
                        //各台数
                        foreach (JObject row in machineObj)
                        {
                            Machine Model = new Machine();
                            // serialNumber is required in every row. The remaining fields are
                            // optional and keep the Machine defaults when missing.
                            Model.SerialNumber = row["serialNumber"].Value<double>();

                            // The category read here decides which level fields are read further
                            // down, so it must be set before them.
                            if (row["machineModelCategory"] != null)
                            {
                                Model.MachineModelCategory = row["machineModelCategory"].Value<int>();
                            }
                            if (row["manufacturerSerialNumber"] != null)
                            {
                                Model.ManufacturerSerialNumber = (string)row["manufacturerSerialNumber"];
                            }

                            if (row["customerManagementNo"] != null)
                            {
                                // The key customerManagementNo is stored in the
                                // CustomerManegementNo property as spelled.
                                Model.CustomerManegementNo = (string)row["customerManagementNo"];
                            }

                            if (row["customerManagementName"] != null)
                            {
                                Model.CustomerManagementName = (string)row["customerManagementName"];
                            }

                            if (row["scmModel"] != null)
                            {
                                Model.ScmModel = (string)row["scmModel"];
                            }

                            if (row["iconType"] != null)
                            {
                                Model.IconType = row["iconType"].Value<int>();
                            }

                            if (row["alertLevelM"] != null)
                            {
                                Model.AlertLevelM = row["alertLevelM"].Value<int>();
                            }

                            if (row["latestLocation"] != null)
                            {
                                Model.LatestLocation = (string)row["latestLocation"];
                            }

                            if (row["ido"] != null)
                            {
                                Model.IDO = row["ido"].Value<double>();
                            }

                            if (row["keido"] != null)
                            {
                                Model.Keido = row["keido"].Value<double>();
                            }

                            if (row["hourMeter"] != null)
                            {
                                Model.HourMeter = row["hourMeter"].Value<double>();
                            }

                            //FuelLevel
                            if (Model.MachineModelCategory == 1 || Model.MachineModelCategory == 2)
                            {
                                // The fuel field depends on the category: category 1 gets
                                // FuelLevel, category 2 gets FuelLevel and DefLevel, and any other
                                // category gets neither, even if the reply sends them.
                                if (row["fuelLevel"] != null)
                                {
                                    Model.FuelLevel = row["fuelLevel"].Value<int>();
                                }
                            }

                            //def_level
                            if (Model.MachineModelCategory == 2)
                            {
                                // defLevel is read for category 2 only.
                                if (row["defLevel"] != null)
                                {
                                    Model.DefLevel = row["defLevel"].Value<int>();
                                }
                            }


                            // Empty or missing timestamps are skipped. Otherwise the text must
                            // match DATE_FORMAT, parsed with en-US for Thai and the invariant
                            // culture for other languages.
                            if (row["latestUtcCommonDateTime"] != null && !String.IsNullOrEmpty((string)row["latestUtcCommonDateTime"]))
                            {
								Model.LastestUtcCommonDate = DateTime.ParseExact((string)row["latestUtcCommonDateTime"], DATE_FORMAT, GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.th ? new CultureInfo("en-US") : CultureInfo.InvariantCulture);
                            }

                            // surveyFlg is required in every row; only the value 1 sets SurveyFlg,
                            // so 0 or 2 both give false.
                            Model.SurveyFlg = row["surveyFlg"].Value<int>() == 1;

                            mList.Add(Model);
                        }
                    }
                }


                // For a Normal reply the returned object is a List<Machine>, possibly empty.
                return mList;

            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// API呼び出し用のパラメーター文字列を生成します
        /// </summary>
        /// <returns>パラメーター文字列</returns>
        public Dictionary<string, string> BuildParameter(
            int searchFlg,
            int sortFlg,
            int kibanSelect,
            bool customerNamePriority = false,
            string kibanInput = null,
            double? serialNumber = null,
            string manufacturerSerialNumberFrom = null,
            string manufacturerSerialNumberTo = null,
            string customerManegementNoFrom = null,
            string customerManegementNoTo = null,
            string machineType = null,
            string scmModel = null,
            string customerName = null,
            string warningLevel = "0",
            DateTime? warningDateFrom = null,
            DateTime? warningDateTo = null,
            bool favoriteFlg = false,
            string hourMeterFrom = null,
            string hourMeterTo = null,
            string dealerCd = null,
            string fuelLevel = null,
            string defLevel = null,
            string tokatsubuCd = null,
            string kyotenCd = null,
            string serviceKoujyouCd = null,
            double? searchRangeFromIdo = null,
            double? searchRangeFromKeido = null,
            string searchKibanInput = null,
            double? searchRangeDistance = null,
            bool isSurveyFlg = false,
            DateTime? inputDateFrom = null,
            DateTime? inputDateTo = null,
			int? searchRangeUnit = null,
			int startRecord = 0, 
			int deviceLanguage = 0)
        {
            // Keys are added in a fixed order and each at most once; a reused key would make
            // Dictionary.Add throw.
            var parameter = new Dictionary<string, string>();
            // The user id comes from GlobalData.UserID rather than from an argument.
            parameter.Add("userId", GlobalData.UserID);
            parameter.Add("searchFlg", searchFlg.ToString());
            parameter.Add("sortFlg", sortFlg.ToString());
            parameter.Add("kibanSelect", kibanSelect.ToString());
            // Boolean filters are always sent, as "1" or "0".
            if (customerNamePriority)
            {
                parameter.Add("customerNamePriority", "1");
            }
            else
            {
                parameter.Add("customerNamePriority", "0");
            }
            // Most optional strings are skipped only when null, so an empty string is still sent.
            // scmModel and the hour meter bounds are also skipped when empty.
            if (kibanInput != null)
            {
                parameter.Add("kibanInput", kibanInput);
            }
            if (serialNumber != null)
            {
                parameter.Add("serialNumber", serialNumber.Value.ToString());
            }
            if (manufacturerSerialNumberFrom != null)
            {
                parameter.Add("manufacturerSerialNumberFrom", manufacturerSerialNumberFrom);
            }
            if (manufacturerSerialNumberTo != null)
            {
                parameter.Add("manufacturerSerialNumberTo", manufacturerSerialNumberTo);
            }
            if (customerManegementNoFrom != null)
            {
                // The argument spelled customerManegementNoFrom goes out under the key
                // customerManagementNoFrom, and likewise the To bound.
                parameter.Add("customerManagementNoFrom", customerManegementNoFrom);
            }
            if (customerManegementNoTo != null)
            {
                parameter.Add("customerManagementNoTo", customerManegementNoTo);
            }
            if (machineType != null)
            {
                parameter.Add("machineType", machineType);
            }
            if (!String.IsNullOrEmpty(scmModel))
            {
                parameter.Add("scmModel", scmModel);
            }
            if (customerName != null)
            {
                parameter.Add("customerName", customerName);
            }

            // warningLevel is always sent, as "0" when null or empty, matching its default.
            if (String.IsNullOrEmpty(warningLevel))
            {
                parameter.Add("warningLevel", "0");
            }
            else
            {
                parameter.Add("warningLevel", warningLevel);
            }
            if (warningDateFrom != null)
            {
                // Dates go out in DATE_FORMAT with the invariant culture, independent of the
                // device's culture settings.
                parameter.Add("warningDateFrom", warningDateFrom.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (warningDateTo != null)
            {
                parameter.Add("warningDateTo", warningDateTo.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (favoriteFlg)
            {
                parameter.Add("favoriteSearchFlg", "1");
            } 
            else 
            { 
                parameter.Add("favoriteSearchFlg", "0");
            }
            if (!String.IsNullOrEmpty(hourMeterFrom))
            {
                parameter.Add("hourMeterFrom", hourMeterFrom);
            }
            if (!String.IsNullOrEmpty(hourMeterTo))
            {
                parameter.Add("hourMeterTo", hourMeterTo);
            }
            if (dealerCd != null)
            {
                parameter.Add("dealerCd", dealerCd);
            }
            if (fuelLevel != null)
            {
                parameter.Add("fuelLevel", fuelLevel);
            }
            if (defLevel != null)
            {
                parameter.Add("defLevel", defLevel);
            }
            if (tokatsubuCd != null)
            {
                // tokatsubuCd is sent under the key toukatsubuCd.
                parameter.Add("toukatsubuCd", tokatsubuCd);
            }
            if (kyotenCd != null)
            {
                parameter.Add("kyotenCd", kyotenCd);
            }
            if (serviceKoujyouCd != null)
            {
                parameter.Add("serviceKoujyouCd", serviceKoujyouCd);
            }
            if (searchRangeFromIdo != null)
            {
	            // Coordinates are formatted with en-US so the decimal separator is a dot whatever
	            // the device culture. For example, 35.68 is sent as "35.68" even where the current
	            // culture writes a comma.
	            var culture = new CultureInfo("en-US");
	            parameter.Add("searchRangeFromIdo", searchRangeFromIdo.Value.ToString(culture));
            }
            if (searchRangeFromKeido != null)
            {
	            var culture = new CultureInfo("en-US");
	            parameter.Add("searchRangeFromKeido", searchRangeFromKeido.Value.ToString(culture));
            }
            if (searchKibanInput != null)
            {
                parameter.Add("searchKibanInput", searchKibanInput);
            }
            if (searchRangeDistance != null)
            {
                // Like the coordinates, this is written with en-US.
                parameter.Add("searchRangeDistance", searchRangeDistance.Value.ToString(new CultureInfo("en-US")));
            }
            // isSurveyFlg is always sent, under the key surveyInput.
            if (isSurveyFlg)
            {
                parameter.Add("surveyInput", "1");
            }
            else
            {
                parameter.Add("surveyInput", "0");
            }

            if (inputDateFrom != null)
            {
                parameter.Add("inputDateFrom", inputDateFrom.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }

            if (inputDateTo != null)
            {
                parameter.Add("inputDateTo", inputDateTo.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }


            if (searchRangeUnit != null)
            {
                // searchRangeUnit goes out as the plain integer text of its value.
                parameter.Add("searchRangeUnit", searchRangeUnit.ToString());
            }

			// startRecord and deviceLanguage are always appended last, whatever filters were
			// given.
			parameter.Add("startRecord", startRecord.ToString());
			parameter.Add("deviceLanguage", deviceLanguage.ToString());

			return parameter;
        }

        /// <summary>
        /// API呼び出しを行い、リストを返却します。
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="paramenters">Paramenters.</param>
        public void SearchMachines(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Sets the inherited Path to this endpoint before handing the parameters and callback
            // to Execuse.
            Path = CON_PATH_MACHINELIST;
            Execuse(paramenters, callback, true);
        }
    }
}
