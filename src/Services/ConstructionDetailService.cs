/*
 * Requests one construction report from the server and turns the JSON reply into a
 * ConstructionDetail model, filling three shared option lists along the way. A caller builds the
 * query with BuildParameter, which always sends userId and deviceLanguage and adds the serial
 * number or result id when given. SearchConstructionDetailService sets the base class Path to the
 * constructionDetail endpoint and hands the query and callback to Execuse. OnParse, the override
 * of the base parser, reads the reply: a non-OK status or any exception returns null and leaves
 * the reason in LastErrorCode, while a missing or empty researchDate defaults to DateTime.Now.
 * Because the option lists are instance fields that are only ever appended to, parsing twice on
 * one instance repeats their entries.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CyvoBex.Services
{
    /// <summary>
    /// Holds the report country, material type and work type options as public fields on the
    /// service instead of on the returned model, so callers must read them from the same instance
    /// that ran OnParse.
    /// </summary>
    public class ConstructionDetailService : ServiceBase
    {
        // Path for Request API
        private const string CON_PATH_SURVEY_SERVICES_DETAIL = "constructionDetail";

        /// <summary>
        /// List report country
        /// </summary>
        public List<ComboboxModel> ReportCountryList = new List<ComboboxModel>();

        /// <summary>
        /// List Material Type
        /// </summary>
        public List<ComboboxModel> MaterialTypeList = new List<ComboboxModel>();

        /// <summary>
        /// List Work Type
        /// </summary>
        public List<ComboboxModel> WorkTypeList = new List<ComboboxModel>();

        /// <summary>
        /// Customized parsing for Construction Detail Service
        /// </summary>
        /// <param name="jsonString">json string</param>
        /// <returns></returns>
        public override object OnParse(string jsonString)
        {
            // Everything sits in one try block, so any single bad value ends the whole parse and
            // no partial model is returned: malformed JSON, a value of the wrong type, a non-array
            // list or a date that does not match DATE_FORMAT.
            try
            {
                // Properties whose keys are absent keep whatever the ConstructionDetail
                // constructor gave them. The code below adds to A3TroubleShootList and
                // ReportPhotoList and loops over PavementTroubleList, so the constructor must
                // create all three lists.
                ConstructionDetail result = new ConstructionDetail();

                // Convert JSON string to JObject
                JObject rss = JObject.Parse(jsonString);

                // Status code
                int statusCode = (int)rss["statusCode"];
                // A missing statusCode cannot be cast to int, so it throws and the catch reports
                // JSONInvalid rather than a server status.
                if (statusCode != (int)ErrorCode.OK)
                {
                    // The raw number is cast straight to ErrorCode, so a status with no matching
                    // enum member is still stored as that number. Returning here, before the lists
                    // are filled, leaves the option fields untouched on a server error.
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                // 編集可能フラグ
                if (rss["editableFlg"] != null)
                {
                    // This flag is inverted compared with the other flags in this method: 0 means
                    // editable (true) and any other value, for example 1, gives false.
                    result.EditableFlg = (int)rss["editableFlg"] == 0 ? true : false;
                }

                // Scmモデル
                if (rss["scmModel"] != null)
                {
                    result.ScmModel = (string)rss["scmModel"];
                }

                // 製造番号
                if (rss["serialNumber"] != null)
                {
                    result.ManufacturerSerialNumber = (string)rss["serialNumber"];
                }

                // アワーメータ
                if (rss["hourMeter"] != null)
                {
                    // The null check only tests whether the key exists. A key present with a JSON
                    // null value passes the check, and the double cast then throws, which fails
                    // the whole parse. The same applies to every numeric and int field below.
                    result.HourMeter = (double)rss["hourMeter"];
                }

                // 実施者
                if (rss["researchUser"] != null)
                {
                    result.ResearchUser = (string)rss["researchUser"];
                }

                // 顧客管理名
                if (rss["customerManagementName"] != null)
                {
                    result.CustomerManagementName = (string)rss["customerManagementName"];
                }

                // Report country
                JArray reportCountryList = (JArray)rss["countryList"];
                // The cast on the line above throws if countryList is present but is not an array.
                // When it is absent, ReportCountryList simply keeps its earlier entries.
                if (reportCountryList != null)
                {
                    foreach (JToken jtoken in reportCountryList)
                    {
                        ComboboxModel reportCountry = new ComboboxModel();

                        // Each missing key becomes null instead of failing the parse. The
                        // country's unit text is kept in ConstructionUnit on the same option.
                        reportCountry.InfoId = (jtoken["countryId"] != null) ? (string)jtoken["countryId"] : null;
                        reportCountry.InfoName = (jtoken["country"] != null) ? (string)jtoken["country"] : null;
                        reportCountry.ConstructionUnit = (jtoken["unit"] != null) ? (string)jtoken["unit"] : null;

                        // Appends to the instance field and never clears it, so entries from an
                        // earlier OnParse call on this service stay in the list.
                        ReportCountryList.Add(reportCountry);
                    }
                }

                // Material Type
                JArray materialTypeList = (JArray)rss["materialTypeList"];
                if (materialTypeList != null)
                {
                    foreach (JToken jtoken in materialTypeList)
                    {
                        ComboboxModel materialType = new ComboboxModel();

                        // Material and work type entries have the same shape: their own id and
                        // name plus the country id they were listed under. The country list has a
                        // unit in place of that country id.
                        materialType.InfoReportCountryId = (jtoken["materialTypeCountryId"] != null) ? (string)jtoken["materialTypeCountryId"] : null;
                        materialType.InfoId = (jtoken["materialTypeId"] != null) ? (string)jtoken["materialTypeId"] : null;
                        materialType.InfoName = (jtoken["materialType"] != null) ? (string)jtoken["materialType"] : null;

                        MaterialTypeList.Add(materialType);
                    }
                }

                // Work Type
                JArray workTypeList = (JArray)rss["workTypeList"];
                if (workTypeList != null)
                {
                    foreach (JToken jtoken in workTypeList)
                    {
                        ComboboxModel workType = new ComboboxModel();

                        // Mirrors the material type mapping, using the workType-prefixed keys.
                        workType.InfoReportCountryId = (jtoken["workTypeCountryId"] != null) ? (string)jtoken["workTypeCountryId"] : null;
                        workType.InfoId = (jtoken["workTypeId"] != null) ? (string)jtoken["workTypeId"] : null;
                        workType.InfoName = (jtoken["workType"] != null) ? (string)jtoken["workType"] : null;

                        WorkTypeList.Add(workType);
                    }
                }

                // A3トラブル対処法
                JArray a3TroubleShootList = (JArray)rss["pdfList"];
                // Flattens the nested pdfList into one flat list. Each outer entry holds a
                // choiceId and a linkList, and every link becomes its own A3TroubleShoot. For
                // example, an entry with choiceId "3" and two links yields two items that both
                // have ChoiceId "3". An entry without linkList adds nothing.
                if (a3TroubleShootList != null)
                {
                    foreach (JToken jtoken in a3TroubleShootList)
                    {
                        JArray linkList = (JArray)jtoken["linkList"];

                        if (linkList != null)
                        {
                            foreach (JToken innerToken in linkList)
                            {
                                A3TroubleShoot a3TroubleShoot = new A3TroubleShoot();

                                // The choice id comes from the outer token, not the link, so it
                                // repeats for every link under the same choice.
                                a3TroubleShoot.ChoiceId = (jtoken["choiceId"] != null) ? (string)jtoken["choiceId"] : null;
                                a3TroubleShoot.TroubleName = (innerToken["troubleName"] != null) ? (string)innerToken["troubleName"] : null;
                                a3TroubleShoot.PdfLink = (innerToken["pdfLink"] != null) ? (string)innerToken["pdfLink"] : null;

                                result.A3TroubleShootList.Add(a3TroubleShoot);
                            }
                        }
                    }
                }

                // 実施日
                if (rss["researchDate"] != null && !string.IsNullOrEmpty((string)rss["researchDate"]))
                {
                    // Convert string to datetime
                    result.ResearchDate = DateTime.ParseExact((string)rss["researchDate"], DATE_FORMAT, CultureInfo.InvariantCulture);
                }
                else
                {
                    // Init date time for day now.
                    result.ResearchDate = DateTime.Now;
                }

                // 実施場所
                if (rss["researchLocation"] != null)
                {
                    // Plain text fields such as this one are copied as-is. A key that is present
                    // but null gives a null string and does not throw.
                    result.ResearchLocation = (string)rss["researchLocation"];
                }

                // 工事量
                if (rss["workVolume"] != null)
                {
                    // The number is turned back into text with the current culture. For example,
                    // 12.5 becomes "12.5" or "12,5" depending on the device culture, and a JSON
                    // integer 10 becomes "10".
                    result.WorkVolume = ((double)rss["workVolume"]).ToString();
                }

                // 単位
                if (rss["workVolumeUnit"] != null)
                {
                    // Unit selectors stay as raw integers. The model, not this parser, decides
                    // what each code means.
                    result.WorkVolumeUnit = (int)rss["workVolumeUnit"];
                }

                // Report country
                if (rss["reportCountry"] != null)
                {
                    result.ReportCountry = (string)rss["reportCountry"];
                }

                // 施工材料の種類
                if (rss["materialType"] != null)
                {
                    result.MaterialType = (string)rss["materialType"];
                }

                // 施工材料の温度使用区分
                if (rss["materialTemperatureUse"] != null)
                {
                    // Use flags are true only for 1. Both 0 and 2 give false.
                    result.MaterialTemperatureUse = (int)rss["materialTemperatureUse"] == 1 ? true : false;
                }

                // 施工材料の温度
                if (rss["materialTemperature"] != null)
                {
                    result.MaterialTemperature = ((double)rss["materialTemperature"]).ToString();
                }

                // Material Temperature Unit
                if (rss["materialTemperatureUnit"] != null)
                {
                    result.MaterialTemperatureUnit = (int)rss["materialTemperatureUnit"];
                }

                // 施工時気温
                if (rss["outsideAirTemperature"] != null)
                {
                    result.OutsideAirTemperature = ((double)rss["outsideAirTemperature"]).ToString();
                }

                // Outside Air Temperature Unit
                if (rss["outsideAirTemperatureUnit"] != null)
                {
                    result.OutsideAirTemperatureUnit = (int)rss["outsideAirTemperatureUnit"];
                }

                // 鉄板温度
                if (rss["plateTemperature"] != null)
                {
                    result.PlateTemperature = ((double)rss["plateTemperature"]).ToString();
                }

                // Plate Temperature Unit
                if (rss["plateTemperatureUnit"] != null)
                {
                    result.PlateTemperatureUnit = (int)rss["plateTemperatureUnit"];
                }

                // 工種
                if (rss["workType"] != null)
                {
                    result.WorkType = (string)rss["workType"];
                }

                // 施工箇所状況
                if (rss["spotSituation"] != null)
                {
                    result.SpotSituation = (string)rss["spotSituation"];
                }

                // 舗装距離使用
                if (rss["pavementDistanceUse"] != null)
                {
                    // Same 1-means-true rule as the other use flags, here applied to the pavement
                    // distance.
                    result.PavementDistanceUse = (int)rss["pavementDistanceUse"] == 1 ? true : false;
                }

                // 舗装距離
                if (rss["pavementDistance"] != null)
                {
                    result.PavementDistance = ((double)rss["pavementDistance"]).ToString();
                }

                // 舗装幅
                if (rss["pavementWidth"] != null)
                {
                    result.PavementWidth = ((double)rss["pavementWidth"]).ToString();
                }

                // 舗装幅（～）
                if (rss["pavementWidthTo"] != null)
                {
                    // The paired From/To width values are read separately, so either one can be
                    // present without the other.
                    result.PavementWidthTo = ((double)rss["pavementWidthTo"]).ToString();
                }

                // 舗装厚さ（レベリングL）
                if (rss["pavementThicknessLevelingL"] != null)
                {
                    result.PavementThicknessLevelingL = ((double)rss["pavementThicknessLevelingL"]).ToString();
                }

                // 舗装厚さ（レベリングC）
                if (rss["pavementThicknessLevelingC"] != null)
                {
                    result.PavementThicknessLevelingC = ((double)rss["pavementThicknessLevelingC"]).ToString();
                }

                // 舗装厚さ（レベリングR）
                if (rss["pavementThicknessLevelingR"] != null)
                {
                    result.PavementThicknessLevelingR = ((double)rss["pavementThicknessLevelingR"]).ToString();
                }

                // 施工速度
                if (rss["constructionSpeed"] != null)
                {
                    result.ConstructionSpeed = ((double)rss["constructionSpeed"]).ToString();
                }

                // 舗装ローラLEVELING CYLINDER　SCALE　L・R
                if (rss["levelingCylinderScaleL"] != null)
                {
                    result.LevelingCylinderScaleL = ((double)rss["levelingCylinderScaleL"]).ToString();
                }

                // 舗装ローラLEVELING CYLINDER　SCALE　R
                if (rss["levelingCylinderScaleR"] != null)
                {
                    result.LevelingCylinderScaleR = ((double)rss["levelingCylinderScaleR"]).ToString();
                }

                // MANUAL THICKNESS　SCALE　L
                if (rss["manualSixnessScaleL"] != null)
                {
                    // The JSON keys spell this group "manualSixness" while the model properties
                    // say Thickness. The keys must match what the server sends, so the two
                    // spellings cannot simply be aligned.
                    result.ManualThicknessScaleL = ((double)rss["manualSixnessScaleL"]).ToString();
                }

                // MANUAL THICKNESS　SCALE　R
                if (rss["manualSixnessScaleR"] != null)
                {
                    result.ManualThicknessScaleR = ((double)rss["manualSixnessScaleR"]).ToString();
                }

                // MANUAL THICKNESS　SCALE　Unit
                if (rss["manualSixnessScaleUnit"] != null)
                {
                    result.ManualThicknessScaleUnit = (int)rss["manualSixnessScaleUnit"];
                }

                // STEP ADJUSTMENT　SCALE　L
                if (rss["stepAdjustmentScaleL"] != null)
                {
                    result.StepAdjustmentScaleL = ((double)rss["stepAdjustmentScaleL"]).ToString();
                }

                // STEP ADJUSTMENT　SCALE　R
                if (rss["stepAdjustmentScaleR"] != null)
                {
                    result.StepAdjustmentScaleR = ((double)rss["stepAdjustmentScaleR"]).ToString();
                }

                // Crown
                if (rss["crown"] != null)
                {
                    result.Crown = ((double)rss["crown"]).ToString();
                }

                // スライドクラウン　L
                if (rss["slopeCrownL"] != null)
                {
                    result.SlopeCrownL = ((double)rss["slopeCrownL"]).ToString();
                }

                // スライドクラウン　R
                if (rss["slopeCrownR"] != null)
                {
                    result.SlopeCrownR = ((double)rss["slopeCrownR"]).ToString();
                }

                // ストレッチモールドボード高さ　L
                if (rss["stretchMoldBoardHeightL"] != null)
                {
                    result.StretchMoldBoardHeightL = ((double)rss["stretchMoldBoardHeightL"]).ToString();
                }

                // ストレッチモールドボード高さ　R
                if (rss["stretchMoldBoardHeightR"] != null)
                {
                    result.StretchMoldBoardHeightR = ((double)rss["stretchMoldBoardHeightR"]).ToString();
                }

                // タンパ回転　使用区分
                if (rss["tampaRotationsUse"] != null)
                {
                    result.TampaRotationsUse = (int)rss["tampaRotationsUse"] == 1 ? true : false;
                }

                // タンパ回転
                if (rss["tampaRotations"] != null)
                {
                    result.TampaRotations = ((double)rss["tampaRotations"]).ToString();
                }

                // タンパ自動機能
                if (rss["tampaAutoFunction"] != null)
                {
                    // Some fields are stored as strings rather than numbers. If the server sends a
                    // number here, the string cast gives its invariant-culture text instead of
                    // throwing.
                    result.TampaAutoFunction = (string)rss["tampaAutoFunction"];
                }

                // バイブレータ回転
                if (rss["vibratorRotations"] != null)
                {
                    result.VibratorRotations = ((double)rss["vibratorRotations"]).ToString();
                }

                // スクリュ高さ
                if (rss["screwHeight"] != null)
                {
                    // Unlike the double fields, screwHeight goes through the string cast, so a
                    // numeric value keeps invariant formatting no matter the device culture.
                    result.ScrewHeight = (string)rss["screwHeight"];
                }

                // スクリュウ速度調整ダイヤ　L
                if (rss["screwSpeedScaleL"] != null)
                {
                    result.ScrewSpeedScaleL = ((double)rss["screwSpeedScaleL"]).ToString();
                }

                // スクリュウ速度調整ダイヤ　R
                if (rss["screwSpeedScaleR"] != null)
                {
                    result.ScrewSpeedScaleR = ((double)rss["screwSpeedScaleR"]).ToString();
                }

                // コンベア速度調整ダイヤ　L
                if (rss["conveyorSpeedScaleL"] != null)
                {
                    result.ConveyorSpeedScaleL = ((double)rss["conveyorSpeedScaleL"]).ToString();
                }

                // コンベア速度調整ダイヤ　R
                if (rss["conveyorSpeedScaleR"] != null)
                {
                    result.ConveyorSpeedScaleR = ((double)rss["conveyorSpeedScaleR"]).ToString();
                }

                // スクリューフロー制御
                if (rss["screwFlowControlUse"] != null)
                {
                    // screwFlowControlUse and agcUse are kept as raw strings, while
                    // extensionScrewUse below is turned into a bool by the 1-means-true rule.
                    result.ScrewFlowControlUse = (string)rss["screwFlowControlUse"];
                }

                // AGC 使用
                if (rss["agcUse"] != null)
                {
                    result.AgcUse = (string)rss["agcUse"];
                }

                // AGC
                if (rss["agcType"] != null)
                {
                    result.AgcType = (string)rss["agcType"];
                }

                // 延長スクリュ　使用
                if (rss["extensionScrewUse"] != null)
                {
                    result.ExtensionScrewUse = (int)rss["extensionScrewUse"] == 1 ? true : false;
                }

                // 延長スクリュ
                if (rss["extensionScrew"] != null)
                {
                    result.ExtensionScrew = (string)rss["extensionScrew"];
                }

                // ペーバ処理
                foreach (PavementTrouble pavementTrouble in result.PavementTroubleList)
                {
                    // The keys are built from the model's own choices. A choice with ChoiceId "2"
                    // reads "pavementTrouble2", so only choices already in PavementTroubleList are
                    // looked up and any other pavementTrouble keys in the reply are ignored. A
                    // choice with no matching key keeps its current Checked value.
                    if (rss["pavementTrouble" + pavementTrouble.ChoiceId] != null)
                    {
                        pavementTrouble.Checked = (int)rss["pavementTrouble" + pavementTrouble.ChoiceId] == 1 ? true : false;
                    }
                }

                // 混合材料使用量(ｔ)
                if (rss["tonnageMixedMaterials"] != null)
                {
                    // The tonnage of mixed material follows the same double-to-text conversion as
                    // the other measurements.
                    result.TonnageMixedMaterials = ((double)rss["tonnageMixedMaterials"]).ToString();
                }

                // お客様評価
                if (rss["customerEvaluation"] != null)
                {
                    result.CustomerEvaluation = (string)rss["customerEvaluation"];
                }

                // Report photos
                string[] reportPhotoTitles = { "Paint",
                                                AppResources.Construction_Photo1_title, AppResources.Construction_Photo2_title,
                                                AppResources.Construction_Photo3_title, AppResources.Construction_Photo4_title,
                                                AppResources.Construction_Photo5_title, AppResources.Construction_Photo6_title,
                                                AppResources.Construction_Photo7_title, AppResources.Construction_Photo8_title,
                                                AppResources.Construction_Photo9_title, AppResources.Construction_Photo10_title,
                                                AppResources.Construction_Photo11_title, AppResources.Construction_Photo12_title };

                // Builds all 13 photo slots first so that each reply entry can be placed by
                // indexing with its photoNo. Slot 0 gets the literal title "Paint" and slots 1 to
                // 12 get their resource titles, so the title array must keep exactly 13 items in
                // this order.
                for (int index = 0; index < 13; index++)
                {
                    ReportPhoto reportPhoto = new ReportPhoto();

                    reportPhoto.PhotoNo = index;
                    // For example, index 0 is false, 1 and 8 are true, and 9 to 12 are false.
                    reportPhoto.IsRequired = index > 0 && index < 9;   // Photo 01-8 in Surface Layer Photo
                    reportPhoto.Title = reportPhotoTitles[index];

                    result.ReportPhotoList.Add(reportPhoto);
                }

                // Surface Layer Photo
                JArray reportPhotoList = (JArray)rss["reportPhotoList"];

                if (reportPhotoList != null)
                {
                    foreach (JToken jtoken in reportPhotoList)
                    {
                        // A missing photoNo becomes -1, and the range check below then drops the
                        // entry.
                        int photoNo = (jtoken["photoNo"] != null) ? (int)jtoken["photoNo"] : -1;

                        // Entries numbered 13 or higher, or below 0, are skipped without error. If
                        // two entries share a photoNo, the later one overwrites the path.
                        if (photoNo >= 0 && photoNo < 13)
                        {
                            // The path is set even when the key is absent, so a later duplicate
                            // entry without sekoPhotoPath clears a path set by an earlier one.
                            result.ReportPhotoList[photoNo].SekoPhotoPath = (jtoken["sekoPhotoPath"] != null) ? (string)jtoken["sekoPhotoPath"] : null;

                            if (jtoken["photoDate"] != null)
                            {
                                // Convert string to datetime
                                string photoDate = (string)jtoken["photoDate"];
                                // An empty or missing photoDate leaves the slot's date unset
                                // instead of failing. A non-empty date must match DATE_FORMAT
                                // exactly, or the exception fails the whole parse.
                                if (!string.IsNullOrEmpty(photoDate))
                                {
                                    result.ReportPhotoList[photoNo].PhotoDate = DateTime.ParseExact(photoDate, DATE_FORMAT, CultureInfo.InvariantCulture);
                                }
                            }
                        }
                    }
                }

                // 後スロープ
                // 後スロープＬ
                if (rss["rearSlopeL"] != null)
                {
                    // The rear slope and rear attack values come last and use the same
                    // double-to-text conversion as the earlier settings.
                    result.RearSlopeL = ((double)rss["rearSlopeL"]).ToString();
                }

                // 後スロープＲ
                if (rss["rearSlopeR"] != null)
                {
                    result.RearSlopeR = ((double)rss["rearSlopeR"]).ToString();
                }

                // 後アタック縮み L
                if (rss["rearAttackShrinkL"] != null)
                {
                    result.RearAttackShrinkL = ((double)rss["rearAttackShrinkL"]).ToString();
                }

                // 後アタック縮み R
                if (rss["rearAttackShrinkR"] != null)
                {
                    result.RearAttackShrinkR = ((double)rss["rearAttackShrinkR"]).ToString();
                }

                // 後アタック真ん中 L
                if (rss["rearAttackMiddleL"] != null)
                {
                    result.RearAttackMiddleL = ((double)rss["rearAttackMiddleL"]).ToString();
                }

                // 後アタック真ん中 R
                if (rss["rearAttackMiddleR"] != null)
                {
                    result.RearAttackMiddleR = ((double)rss["rearAttackMiddleR"]).ToString();
                }

                // 後アタック伸び L
                if (rss["rearAttackStretchL"] != null)
                {
                    result.RearAttackStretchL = ((double)rss["rearAttackStretchL"]).ToString();
                }

                // 後アタック伸び R
                if (rss["rearAttackStretchR"] != null)
                {
                    result.RearAttackStretchR = ((double)rss["rearAttackStretchR"]).ToString();
                }

                // The option lists were filled as a side effect, so callers need both this model
                // and the service's list fields.
                return result;
            }
            catch (Exception e)
            {
                // Any failure inside the try, including a date that does not match DATE_FORMAT or
                // a cast error, is reported as JSONInvalid. The option lists may already hold
                // entries from this partial parse.
                LastErrorCode = ErrorCode.JSONInvalid;

                // Write error log to storage.
                Log.WriteError(e.Message, e);

                return null;
            }
        }

        /// <summary>
        /// Build paramenter for construction detail service.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="constructionResultId"></param>
        /// <returns></returns>
        public Dictionary<string, string> BuildParameter(double? serialNumber = null, double? constructionResultId = null)
        {
            // Set paramenters for request data.
            Dictionary<string, string> paramenters = new Dictionary<string, string>()
            {
                { "userId", GlobalData.UserID },
                { "deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString() }
            };

            // Both ids are optional. With neither given, only userId and deviceLanguage are sent,
            // and the language is sent as its enum's integer value.
            if (serialNumber != null)
            {
                // The serial number travels as a double converted with the current culture. For
                // example, 12345 is sent as "12345".
                paramenters.Add("serialNumber", ((double)serialNumber).ToString());
            }

            if (constructionResultId != null)
            {
                // Calling ToString on the nullable gives the text of the underlying double. For
                // example, 7 is sent as "7".
                paramenters.Add("constructionResultId", constructionResultId.ToString());
            }
            // The dictionary is handed back for the caller to pass to
            // SearchConstructionDetailService.
            return paramenters;
        }

        /// <summary>
        /// Search Construction Detail Service
        /// </summary>
        /// <param name="paramenters">Object paramenters.</param>
        /// <param name="callback">Object callback.</param>
        public void SearchConstructionDetailService(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Set path for service request.
            Path = CON_PATH_SURVEY_SERVICES_DETAIL;

            // Execuse Service
            Execuse(paramenters, callback, true);
        }
    }
}
