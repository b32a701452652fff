/*
 * Turns a JSON response into option lists for comboboxes: a machine type → model → summary model
 * tree, an organisation tree up to four levels deep, applicable uses and years. OnParse checks the
 * status code first, then fills the public lists in document order and refreshes
 * GlobalData.Sw2Token when a new token is sent. Tree rows are appended parent first, depth first,
 * and each id is the semicolon-joined path of its ancestors. BuildParameters builds the request
 * dictionary, and getModelList sets the fixed path before handing it to Execuse. The shown code
 * only appends to the lists and never clears them, so repeated parses accumulate rows.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services.SurveyStatistics
{
    public class SurveySearchInfoService : ServiceBase
    {
        public List<RComboboxModel> ApplivableUsesList = new List<RComboboxModel>();
        public List<RComboboxModel> YearList = new List<RComboboxModel>();
        /// <summary>
        /// Holds only the level-1 machine types as a flat list, while machineTypeList holds the
        /// whole tree.
        /// </summary>
        public List<RComboboxModel> machineType = new List<RComboboxModel>();
        public List<RComboboxModel> machineTypeList = new List<RComboboxModel>();
        public List<RComboboxModel> orgList = new List<RComboboxModel>();

        /// <summary>
        /// Assigned to Path on every getModelList call.
        /// </summary>
        const string CON_PATH = "sw2SurveySearchInfo";
        public SurveySearchInfoService() : base() { }

        /// <summary>
        /// Returns the YearList instance on success. Returns null with LastErrorCode set when the
        /// status is not OK or when any exception occurs.
        /// </summary>
        public override object OnParse(string jsonString)
        {
            try
            {
                JObject jObject = JObject.Parse(jsonString);
                // A missing or non-numeric statusCode throws here and ends in the catch as
                // JSONInvalid.
                int statusCode = (int)jObject["statusCode"];
                if (statusCode != (int)ErrorCode.OK)
                {
                    // Returning here leaves every list untouched.
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                #region machineTypeList
                // A key that is present but not an array makes the cast throw, so the whole parse
                // fails.
                var mJarrayMachType = (JArray)jObject["machineTypeList"];
                if (mJarrayMachType != null)
                {
                    foreach (var mTypeToken in mJarrayMachType)
                    {
                        // A type lacking either key is skipped with all its models.
                        if (mTypeToken["machineType"] != null && mTypeToken["modelList"] != null)
                        {
                            string mtype = mTypeToken["machineType"].Value<string>();
                            // With type "A", model "M1" and summary "S", the ids become "A",
                            // "A;M1" and "A;M1;S". Level 1 is the only level given isShow = true.
                            machineTypeList.Add(new RComboboxModel() { isParent = true, isShow = true, itemLevel = 1, name = mtype, id = mtype, code = mtype });
                            machineType.Add(new RComboboxModel() { isShow = true, itemLevel = 1, name = mtype, id = mtype, code = mtype });
                            //add machine  model
                            var mJarrayModelList = (JArray)mTypeToken["modelList"];
                            // A model entry is dropped unless it has both model and
                            // summaryModelList.
                            foreach (var mmToken in mJarrayModelList)
                            {
                                //add model summary
                                if (mmToken["model"] != null && mmToken["summaryModelList"] != null)
                                {
                                    string model = mmToken["model"].Value<string>();
                                    machineTypeList.Add(new RComboboxModel()
                                    {
                                        isParent = true,
                                        itemLevel = 2,
                                        name = model,
                                        id = mtype + ";" + model,
                                        code = model,
                                    });
                                    var mJarrayMsummaryModel = (JArray)mmToken["summaryModelList"];
                                    foreach (var msToken in mJarrayMsummaryModel)
                                    {
                                        // Summary entries are plain values, so their ToString text
                                        // serves as name, code and the last id segment.
                                        machineTypeList.Add(new RComboboxModel()
                                        {
                                            itemLevel = 3,
                                            name = msToken.ToString(),
                                            id = mtype + ";" + model + ";" + msToken.ToString(),
                                            code = msToken.ToString(),
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                #region org list
                var mJarrayOrg= (JArray)jObject["orgLv1List"];
                if (mJarrayOrg != null)
                {
                    foreach (var orgtoken in mJarrayOrg)
                    {
                        // A level-1 entry without lv1Name or orgLv2List is skipped entirely.
                        if (orgtoken["lv1Name"] != null && orgtoken["orgLv2List"] != null)
                        {
                            string firstname = orgtoken["lv1Name"].Value<string>();
                            orgList.Add(new RComboboxModel() { isParent = true, isShow = true, name = firstname, id = firstname, itemLevel = 1 });
                            var mJarrayOrglv2 = (JArray)orgtoken["orgLv2List"];
                            foreach (var lv2token in mJarrayOrglv2)
                            {
                                // Read before the id check, so a level-2 entry without lv2Name
                                // fails the whole parse.
                                string lv2Name = lv2token["lv2Name"].Value<string>();
                                // A level-2 entry with lv2Id becomes a leaf whose code is the bare
                                // id. Without an id it becomes a branch only if it has orgLv3List;
                                // otherwise it is dropped.
                                if (lv2token["lv2Id"] != null)
                                {
                                    orgList.Add(new RComboboxModel()
                                    {
                                        name = lv2Name,
                                        id = firstname + ";" + lv2token["lv2Id"].Value<string>(),
                                        code = lv2token["lv2Id"].Value<string>(),
                                        itemLevel = 2,
                                    }); 
                                }
                                else if (lv2token["orgLv3List"] != null)
                                {
                                    // Branch rows use the full path as both id and code. With lv1
                                    // "North" and lv2 "East", this gives "North;East", and a
                                    // level-3 leaf with id "7" gets id "North;East;7" and code
                                    // "7".
                                    string code = firstname + ";" + lv2Name;
                                    orgList.Add(new RComboboxModel() { isParent = true, name = lv2Name, id = code, code = code, itemLevel = 2 });
                                    var mJarrayOrglv3 = (JArray)lv2token["orgLv3List"];
                                    foreach (var lv3token in mJarrayOrglv3)
                                    {
                                        // As at level 2, a missing lv3Name fails the parse before
                                        // lv3Id is checked.
                                        string lv3Name = lv3token["lv3Name"].Value<string>();
                                        if (lv3token["lv3Id"] != null)
                                        {
                                            orgList.Add(new RComboboxModel()
                                            {
                                                name = lv3Name,
                                                id = code + ";" + lv3token["lv3Id"].Value<string>(),
                                                code = lv3token["lv3Id"].Value<string>(),
                                                itemLevel = 3,
                                            });
                                        }
                                        else if (lv3token["orgLv4List"] != null)
                                        {
                                            // Extends the branch path with the level-3 name, so
                                            // level-4 leaf ids carry all four segments.
                                            string code2 = code + ";" + lv3Name;
                                            orgList.Add(new RComboboxModel() { isParent = true, name = lv3Name, id = code2, code = code2, itemLevel = 3 });
                                            var mJarrayOrglv4 = (JArray)lv3token["orgLv4List"];
                                            foreach (var lv4token in mJarrayOrglv4)
                                            {
                                                // The row is added only when lv4Id is present; its
                                                // name comes from lv4Name, and the parse fails
                                                // without it.
                                                if (lv4token["lv4Id"] != null)
                                                {
                                                    orgList.Add(new RComboboxModel()
                                                    {
                                                        name = lv4token["lv4Name"].Value<string>(),
                                                        id = code2 + ";" + lv4token["lv4Id"].Value<string>(),
                                                        code = lv4token["lv4Id"].Value<string>(),
                                                        itemLevel = 4,
                                                    }); 
                                                }
                                            }
                                        }
                                    }//orgLv3List
                                }//if lv2token orgLv3List
                            }//for each lv2token
                        }//if
                    }//for each
                }
                #endregion

                #region mJarrayAppliable
                var mJarrayAppliable = (JArray)jObject["applivableUsesList"];
                if (mJarrayAppliable != null)
                {
                    foreach (var token in mJarrayAppliable)
                    {
                        // Unlike the trees, missing fields here give null name, id or code instead
                        // of a skipped row or a failed parse.
                        ApplivableUsesList.Add(new RComboboxModel()
                        {
                            isShow = true,
                            itemLevel = 1,
                            name = token["applivableUses"] == null ? null : token["applivableUses"].Value<string>(),
                            id = token["applivableUsesId"] == null ? null : token["applivableUsesId"].Value<string>(),
                            code = token["applivableUsesId"] == null ? null : token["applivableUsesId"].Value<string>(),
                        });
                    }
                }
                #endregion

                #region yearList
                var mJarrayYear = (JArray)jObject["yearList"];
                if (mJarrayYear != null)
                {
                    foreach (var token in mJarrayYear)
                    {
                        // Each value is used as text. A number's ToString gives its digits, and
                        // name, id and code are identical.
                        YearList.Add(new RComboboxModel()
                        {
                            isShow = true,
                            itemLevel = 1,
                            name = token.ToString(),
                            id = token.ToString(),
                            code = token.ToString(),
                        });
                    }
                }
                #endregion

                // The stored token changes only when the response sends one. The list parsing runs
                // first, so an exception in it skips this update.
                if (jObject["newSw2Token"] != null)
                {
                    GlobalData.Sw2Token = jObject["newSw2Token"].Value<string>();
                }
                // Returns the list instance itself rather than a copy, so callers and later parses
                // share it.
                return YearList;
            }
            catch (Exception ex)
            {
                // Every exception, including cast errors, maps to JSONInvalid. Rows added before
                // the failure stay in the lists.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// surveyId defaults to 0 and is sent as text. deviceLanguage is sent as the enum's integer
        /// value.
        /// </summary>
        public Dictionary<string, string> BuildParameters(string sw2Token, string sw2UserId, int surveyId= 0)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "sw2UserId", sw2UserId },
                { "surveyId", surveyId.ToString() },
                { "sw2Token", sw2Token },
                { "deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString() }
            };
            return parameters;
        }

        public void getModelList(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path must be set before Execuse so the request goes to this service's endpoint.
            this.Path = CON_PATH;

            this.Execuse(parameters, callback, true);
        }
    }
}
