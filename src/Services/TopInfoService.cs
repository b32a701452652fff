/*
 * Fetches the topInfo response and splits it into news items, DTC notices, documents and
 * returned-machine notices, each with its counts. OnParse returns only the DTC notices as a list
 * of Machine. News, documents, return-machine notices and all counts stay in public fields for the
 * caller to read after the callback. A Sw2AppUseError status is not treated as failure: parsing
 * continues, GlobalData.Sw2DisableFlg is set, and OnPostSendRequest passes false as showIfError
 * for that code. A missing required field or a bad date fails the whole response with JSONInvalid
 * and null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class TopInfoService : ServiceBase
    {
        private const string CON_PATH_TOPINFO = "topInfo";
        public int NewsCount;
        public int DtcCount;
        /// <summary>
        /// Replaced with a new list at the start of each OnParse, before the status check, so a
        /// failed parse leaves it empty or partly filled.
        /// </summary>
        public List<NewsList> lstNewsList;
        public int DocumentCount;
        public List<Document> lstDocument;
        public int dtcBadgeCount;
        /// <summary>
        /// Replaced only once parsing reaches the return-machine section, so a failure before that
        /// point leaves the previous list in place.
        /// </summary>
        public List<Machine> lstReturnMachineNotices;
        public int returnMachineCount;
        public int returnMachineBadgeCount;
        /// <summary>
        /// For Sw2AppUseError the base is called with false whatever the caller passed; every other
        /// code passes showIfError through unchanged.
        /// </summary>
        public override void OnPostSendRequest(bool showIfError = true)
        {
            if (LastErrorCode == ErrorCode.Sw2AppUseError)
            {
                base.OnPostSendRequest(false);
                return;
            }
            
            base.OnPostSendRequest(showIfError);
        }

        public override object OnParse(string jsonString)
        {
            try
            {
                var lstMachineError = new List<Machine>();
                lstNewsList = new List<NewsList>();
                lstDocument = new List<Document>();
                var jsonResponse = JObject.Parse(jsonString);
                var statusCode = jsonResponse["statusCode"].Value<Int32>();
                // Sw2AppUseError is the one non-OK status that falls through, so its payload is
                // still parsed.
                if (statusCode != (Int32) ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode) statusCode;
                    if (LastErrorCode != ErrorCode.Sw2AppUseError)
                        return null;
                }

                // True only when the status handling above left LastErrorCode at Sw2AppUseError.
                GlobalData.Sw2DisableFlg = LastErrorCode == ErrorCode.Sw2AppUseError;

                NewsCount = jsonResponse["newsCount"].Value<Int32>();
                var _newsList = (JArray) jsonResponse["newsList"];
                if (_newsList != null)
                    foreach (JObject obj in _newsList)
                    {
                        var _newsList_1 = new NewsList();
                        // The date is optional per item; an empty string is treated like a missing
                        // key and leaves NewsDate at its default.
                        if (obj["newsDate"] != null && !string.IsNullOrEmpty(obj["newsDate"].Value<string>()))
                        {
                            _newsList_1.NewsDate = DateTime.ParseExact(obj["newsDate"].Value<string>(), DATE_FORMAT,
                                CultureInfo.InvariantCulture);
                        }

                        if (obj["newsContents"] != null)
                        {
                            _newsList_1.NewsContents = obj["newsContents"].Value<string>();
                        }

                        lstNewsList.Add(_newsList_1);
                    }

                DtcCount = jsonResponse["dtcCount"].Value<Int32>();
                // Each DTC entry must carry serialNumber, hasseiDate, warnHistoryContent, alertLv
                // and readFlg; these are read without presence checks, so a missing one throws and
                // the catch discards the whole response.
                var _dtcNoticesList = (JArray) jsonResponse["dtcNoticesList"];
                if (_dtcNoticesList != null)
                    foreach (JObject obj in _dtcNoticesList)
                    {
                        var machine = new Machine();
                        machine.SerialNumber = obj["serialNumber"].Value<double>();
                        if (obj["machineModelCategory"] != null)
                        {
                            machine.MachineModelCategory = obj["machineModelCategory"].Value<int>();
                        }

                        if (obj["manufacturerSerialNumber"] != null)
                        {
                            machine.ManufacturerSerialNumber = obj["manufacturerSerialNumber"].Value<string>();
                        }

                        if (obj["customerManagementNo"] != null)
                        {
                            machine.CustomerManegementNo = obj["customerManagementNo"].Value<string>();
                        }

                        machine.HasseiDate =
                            DateTime.ParseExact(obj["hasseiDate"].Value<string>(), DATETIME_FORMAT,
                                CultureInfo.InvariantCulture);
                        machine.WarnHistoryContent = obj["warnHistoryContent"].Value<string>();
                        machine.AlertLevel = obj["alertLv"].Value<string>();
                        // ReadFlg is true when the server sends 0: readFlg 0 gives true, and 1
                        // gives false.
                        machine.ReadFlg = obj["readFlg"].Value<Int32>() == 0;

                        lstMachineError.Add(machine);
                    }

                // The counts are taken as sent and are not compared with the lengths of the lists
                // parsed here.
                dtcBadgeCount = jsonResponse["dtcBadgeCount"].Value<int>();
                DocumentCount = jsonResponse["documentCount"].Value<Int32>();
                var _documentList = (JArray) jsonResponse["documentList"];
                if (_documentList != null)
                    foreach (JObject obj in _documentList)
                    {
                        var _document = new Document();

                        // Only presence is checked here; the value must match DATE_FORMAT or
                        // ParseExact throws.
                        if (obj["documentDate"] != null)
                        {
                            _document.DocumentDate = DateTime.ParseExact(obj["documentDate"].Value<string>(),
                                DATE_FORMAT,
                                CultureInfo.InvariantCulture);
                        }

                        if (obj["documentName"] != null)
                        {
                            _document.DocumentName = obj["documentName"].Value<string>();
                        }

                        if (obj["documentUrl"] != null)
                        {
                            _document.DocumentUrl = obj["documentUrl"].Value<string>();
                        }

                        lstDocument.Add(_document);
                    }

                returnMachineCount = jsonResponse["returnMachineCount"].Value<int>();
                returnMachineBadgeCount = jsonResponse["returnMachineBadgeCount"].Value<int>();
                lstReturnMachineNotices = new List<Machine>();
                // Each entry needs serialNumber, returnDate, returnMachineIconType and readFlg,
                // all read without presence checks.
                var _returnMachineNoticeList = (JArray) jsonResponse["returnMachineNoticeList"];
                if (_returnMachineNoticeList != null)
                    foreach (JObject obj in _returnMachineNoticeList)
                    {
                        var machine = new Machine();
                        machine.SerialNumber = obj["serialNumber"].Value<double>();
                        if (obj["manufacturerSerialNumber"] != null)
                        {
                            machine.ManufacturerSerialNumber = obj["manufacturerSerialNumber"].Value<string>();
                        }

                        if (obj["customerManagementNo"] != null)
                        {
                            machine.CustomerManegementNo = obj["customerManagementNo"].Value<string>();
                        }

                        machine.ReturnDate = DateTime.ParseExact(obj["returnDate"].Value<string>(), DATETIME_FORMAT, CultureInfo.InvariantCulture);
                        machine.ReturnMachineIconType = obj["returnMachineIconType"].Value<int>();

                        if (obj["kigyouName"] != null)
                        {
                            // kigyouName is stored as CompanyName.
                            machine.CompanyName = obj["kigyouName"].Value<string>();
                        }

                        machine.ReadFlg = obj["readFlg"].Value<Int32>() == 0;
                        // Only return-machine notices set this flag; the DTC notices above are
                        // built from the same Machine type without it.
                        machine.IsReturnMachine = true;
                        lstReturnMachineNotices.Add(machine);
                    }

                // Only the DTC list is returned; the caller reads the other lists and the counts
                // from this instance's fields.
                return lstMachineError;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        public Dictionary<string, string> BuildParameter(string userId = null, int startRecord = 0, int deviceLanguage = 0)
        {
            // userId defaults to null and is then sent as a null value rather than left out.
            return new Dictionary<string, string>()
            {
                {"userId", userId},
                {"startRecord", startRecord.ToString()},
                {"deviceLanguage", deviceLanguage.ToString()}
            };
        }

        public void GetTopInfo(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is instance state, so it is set before Execuse runs.
            Path = CON_PATH_TOPINFO;
            Execuse(paramenters, callback, false);
        }
    }
}
