/*
 * Fetches the report menu for a user and machine and turns the reply into a list of
 * Sw2ReportMenuModel entries. BuildParameters turns the user id, device language, machine id,
 * machine number and token into string parameters. GetResult sets this service's path and passes
 * those parameters with the callback to Execuse. OnParse builds the list, writes a refreshed token
 * to GlobalData.Sw2Token, and reads GlobalData.sw2UserAuthority to decide whether report entries
 * are included at all. On a non-OK status or an unreadable reply it returns null and sets
 * LastErrorCode.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// 帳票メニュー一覧取得サービス
    /// </summary>
    public class ReportMenuListService : ServiceBase
    {
        // サービスパス
        private const string CON_PATH = "reportMenuList";

        /// <summary>
        /// サービスレスポンス文字列を解析する
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>解析結果</returns>
        public override object OnParse(string jsonString)
        {
            try
            {
                var jObject = JObject.Parse(jsonString);
                // A missing statusCode key or a value that is not numeric throws here and is
                // handled by the catch.
                var statusCode = jObject["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.OK)
                {
                    // The status is cast straight to ErrorCode, so the number is kept even when it
                    // matches no named member.
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                // SW2APIトークン
                if (jObject["newSw2Token"] != null)
                {
                    // The token is stored before any menu flag is read, so it is kept even if a
                    // later read throws and the method returns null.
                    GlobalData.Sw2Token = jObject["newSw2Token"].Value<string>();
                }

                // Entries are appended in the fixed code order 010 to 090, with the survey entry,
                // if present, always last. A set reportFlg060 adds two entries that share type and
                // defCd 060, and the second one takes its name from a resource and is marked
                // campaignFlg.
                var sw2ReportMenuList = new List<Sw2ReportMenuModel>();

                // Without this authority flag no report entries are added, and the list can hold
                // at most the survey entry.
                if (GlobalData.sw2UserAuthority)
                {
                    // Each reportFlg key is read without a null check and compared with the string
                    // "1". Inside this branch a missing key throws, and the catch turns the whole
                    // reply into null with JSONInvalid. defCd and reportName are optional and
                    // become null when absent.
                    if (jObject["reportFlg010"].Value<string>() == "1")
                    {
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "010",
                            defCd = jObject["defCd010"] != null ? jObject["defCd010"].Value<string>() : null,
                            reportName = jObject["reportName010"] != null ? jObject["reportName010"].Value<string>() : null
                        });
                    }

                    if (jObject["reportFlg020"].Value<string>() == "1")
                    {
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "020",
                            defCd = jObject["defCd020"] != null ? jObject["defCd020"].Value<string>() : null,
                            reportName = jObject["reportName020"] != null ? jObject["reportName020"].Value<string>() : null
                        });
                    }

                    if (jObject["reportFlg030"].Value<string>() == "1")
                    {
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "030",
                            defCd = jObject["defCd030"] != null ? jObject["defCd030"].Value<string>() : null,
                            reportName = jObject["reportName030"] != null ? jObject["reportName030"].Value<string>() : null
                        });
                    }

                    if (jObject["reportFlg040"].Value<string>() == "1")
                    {
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "040",
                            defCd = jObject["defCd040"] != null ? jObject["defCd040"].Value<string>() : null,
                            reportName = jObject["reportName040"] != null ? jObject["reportName040"].Value<string>() : null
                        });
                    }

                    // Only type 050 carries blockFlg, which is true when block050Flg equals 1 and
                    // false when it is absent or holds any other number.
                    if (jObject["reportFlg050"].Value<string>() == "1")
                    {
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "050",
                            defCd = jObject["defCd050"] != null ? jObject["defCd050"].Value<string>() : null,
                            reportName = jObject["reportName050"] != null ? jObject["reportName050"].Value<string>() : null,
                            blockFlg = jObject["block050Flg"] != null ? (jObject["block050Flg"].Value<int>() == 1) : false
                        });
                    }

                    if (jObject["reportFlg055"].Value<string>() == "1")
                    {
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "055",
                            defCd = jObject["defCd055"] != null ? jObject["defCd055"].Value<string>() : null,
                            reportName = jObject["reportName055"] != null ? jObject["reportName055"].Value<string>() : null
                        });
                    }

                    // キャンペーン作業
                    if (jObject["reportFlg060"].Value<string>() == "1")
                    {
                        // キャンペーン
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "060",
                            defCd = jObject["defCd060"] != null ? jObject["defCd060"].Value<string>() : null,
                            reportName = jObject["reportName060"] != null ? jObject["reportName060"].Value<string>() : null
                        });

                        // サンプリング
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "060",
                            defCd = jObject["defCd060"] != null ? jObject["defCd060"].Value<string>() : null,
                            reportName = AppResources.Sw2_CMP_SWC,
                            campaignFlg = true
                        });
                    }

                    if (jObject["reportFlg080"].Value<string>() == "1")
                    {
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "080",
                            defCd = jObject["defCd080"] != null ? jObject["defCd080"].Value<string>() : null,
                            reportName = jObject["reportName080"] != null ? jObject["reportName080"].Value<string>() : null
                        });
                    }

                    if (jObject["reportFlg090"].Value<string>() == "1")
                    {
                        sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                        {
                            reportFlg = true,
                            reportType = "090",
                            defCd = jObject["defCd090"] != null ? jObject["defCd090"].Value<string>() : null,
                            reportName = jObject["reportName090"] != null ? jObject["reportName090"].Value<string>() : null
                        });
                    }
                }

                // surveyFlg is read whatever the authority, so this key must always be present or
                // the read throws into the catch.
                if (jObject["surveyFlg"].Value<string>() == "1")
                {
                    // The survey entry uses the fixed code 100 for both defCd and reportType, and
                    // its name switches to the restarting text whenever surveyResultId exists.
                    // isSurvey is evaluated before Add, so it counts only report entries. For
                    // example, with 010 and 020 added the count is 2 and isSurvey is true, while
                    // without authority the count is 0 and isSurvey is false. surveyId and
                    // surveyResultId stay null when their keys are absent.
                    sw2ReportMenuList.Add(new Sw2ReportMenuModel()
                    {
                        reportFlg = true,
                        defCd = "100",
                        reportType = "100",
                        reportName = jObject["surveyResultId"] != null ? AppResources.Sw2_Survey_Restarting : AppResources.Sw2_Survey,
                        isSurvey = sw2ReportMenuList.Count > 0,
                        surveyId = jObject["surveyId"] != null ? jObject["surveyId"].Value<int>() : (int?)null,
                        surveyResultId = jObject["surveyResultId"] != null ? jObject["surveyResultId"].Value<int>() : (int?)null,
                        SurveyName = jObject["SurveyName"] != null ? jObject["SurveyName"].Value<string>() : null
                    });
                }

                // The list is empty, not null, when nothing is flagged; null is returned only on
                // the error paths.
                return sw2ReportMenuList;
            }
            catch (Exception ex)
            {
                // Any failure while reading the reply, including a missing required flag, is
                // reported as JSONInvalid and logged rather than rethrown.
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメータ識別子取得
        /// </summary>
        /// <param name="sw2UserId">ユーザーID</param>
        /// <param name="deviceLanguage">デバイス言語</param>
        /// <param name="machineId">機番ID</param>
        /// <param name="machineNumber">機番</param>
        /// <param name="sw2Token">SW2APIトークン</param>
        public Dictionary<string, string> BuildParameters(string sw2UserId,
                                                          int deviceLanguage,
                                                          long machineId,
                                                          string machineNumber,
                                                          string sw2Token)
        {
            // Numbers are sent as their ToString text; for example, machineId 12345 becomes
            // "12345". String arguments are passed through unchanged, including null.
            return new System.Collections.Generic.Dictionary<string, string>()
            {
                { "sw2UserId", sw2UserId },
                { "deviceLanguage", deviceLanguage.ToString() },
                { "machineId", machineId.ToString() },
                { "machineNumber", machineNumber },
                { "sw2Token", sw2Token }
            };
        }

        /// <summary>
        /// サービスにてデータ取得する
        /// </summary>
        /// <param name="callback">コールバッククラス</param>
        /// <param name="parameters">パラメータ</param>
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // パス取得
            this.Path = CON_PATH;

            // サービス利用
            Execuse(parameters, callback, true);
        }
    }
}
