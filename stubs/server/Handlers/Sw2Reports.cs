// Stand-in for the app's server: the Sw2 report calls (src/Services/Sw2/ReportMenuListService.cs,
// Sw2ReportHistoryListService.cs, ReportWorkListService.cs, ApplyDateInformationService.cs, ReportDetailService.cs,
// ReportRegistorService.cs, ReportFinishRegistorService.cs, ReportDeleteService.cs).
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

public static class Sw2Reports
{
    /// <summary>
    /// reportMenuList: sw2UserId, deviceLanguage, machineId, machineNumber, sw2Token -> reportFlgNNN, defCdNNN,
    /// reportNameNNN for each report type. A machine without reports offers none, campaign work needs an open
    /// campaign, and ATR (050) is blocked while the machine has an ATR not yet approved.
    /// </summary>
    public static object MenuList(Req r)
    {
        if (Sw2.Refused(r, true, out _, out var user) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("machineId"));
        if (m == null)
            return Codes.Reply(Sw2.DataNotFound);

        var reply = Codes.Reply(Codes.OK);
        reply["newSw2Token"] = user.Sw2Token;
        foreach (var t in d.ReportTypes)
        {
            reply["reportFlg" + t.ReportType] = Sw2.Flag(m.ReportFlg == 1 && (t.ReportType != "060" || d.OpenCampaigns(m).Count > 0));
            reply["defCd" + t.ReportType] = t.DefCd;
            reply["reportName" + t.ReportType] = t.ReportName;
        }
        reply["block050Flg"] = d.Reports.Any(x => x.MachineId == m.MachineId && x.ReportType == "050" && x.Status != "99") ? 1 : 0;
        reply["surveyFlg"] = Sw2.Flag(m.SurveyFlg == 1);
        if (m.SurveyId != null)
            reply["surveyId"] = m.SurveyId;
        if (r.Store.Surveys.FinalResultOf(m.MachineId) is { } answer)
        {
            reply["surveyResultId"] = answer.SurveyResultId;
            reply["SurveyName"] = r.Store.Surveys.Find(answer.SurveyId)?.SurveyName;
        }
        return reply;
    }

    /// <summary>
    /// reportHistoryList: sw2UserId, sortFlg, startRecord, deviceLanguage, serialNumber (the machine ID), sw2Token.
    /// sortFlg 0/1 apply date, 2/3 document number, 4/5 hours, 6/7 report type, 8/9 drafter, 10/11 subject.
    /// </summary>
    public static object HistoryList(Req r)
    {
        if (Sw2.Refused(r, true, out var who, out var user) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("serialNumber"));
        if (m == null)
            return Codes.Reply(Sw2.DataNotFound);

        var list = Sw2.Sort(d.Reports.Where(x => x.MachineId == m.MachineId && Sw2Data.Visible(x, who)), r,
            new Dictionary<int, (Func<Sw2Report, IComparable>, bool)>
            {
                [0] = (x => x.ApplyVoteDate, false), [1] = (x => x.ApplyVoteDate, true),
                [2] = (x => x.DocumentNo, false), [3] = (x => x.DocumentNo, true),
                [4] = (x => Hours(x), false), [5] = (x => Hours(x), true),
                [6] = (x => x.ReportType, false), [7] = (x => x.ReportType, true),
                [8] = (x => d.UserName(x.Drafter), false), [9] = (x => d.UserName(x.Drafter), true),
                [10] = (x => (string)x.Fields["matterName"], false), [11] = (x => (string)x.Fields["matterName"], true),
            }, x => x.DocumentNo).ToList();

        var reply = Codes.Reply(Codes.OK);
        reply["newSw2Token"] = user.Sw2Token;
        reply["surveyResultCount"] = list.Count;
        reply["surveyResultList"] = Sw2.Array(Sw2.Page(list, r), x => Row(d, x, who));
        return reply;
    }

    /// <summary>
    /// reportWorkList: sw2UserId, sortFlg, startRecord, deviceLanguage, sw2Token; filters serialNumber (part of
    /// the machine number or SCM machine number), machineType (kinds "0,1"), reportType, reportStatus, documentNo.
    /// sortFlg 0 apply date (newest first), 1/2 report type, 3/4 apply date, 5/6 hours, 7/8 customer, 9/10 drafter,
    /// 11/12 machine number, 13/14 subject (odd ascending).
    /// </summary>
    public static object WorkList(Req r)
    {
        if (Sw2.Refused(r, true, out var who, out var user) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var rows = d.Reports.Where(x => Sw2Data.Visible(x, who))
            .Select(x => (Report: x, Machine: d.Machines.FirstOrDefault(m => m.MachineId == x.MachineId)))
            .Where(x => x.Machine != null);

        if (r.Get("documentNo") is { Length: > 0 } documentNo)
            rows = rows.Where(x => x.Report.DocumentNo == documentNo);
        if (r.Get("serialNumber") is { Length: > 0 } serial)
            rows = rows.Where(x => (x.Machine.MachineNumber?.Contains(serial, StringComparison.OrdinalIgnoreCase) ?? false)
                                   || (x.Machine.ScmMachineNumber?.Contains(serial, StringComparison.OrdinalIgnoreCase) ?? false));
        if (r.Get("machineType") is { Length: > 0 } kinds)
            rows = rows.Where(x => kinds.Split(',').Contains(x.Machine.MachineKind.ToString(CultureInfo.InvariantCulture)));
        if (r.Get("reportType") is { Length: > 0 } reportType)
            rows = rows.Where(x => x.Report.ReportType == reportType);
        if (r.Get("reportStatus") is { Length: > 0 } status)
            rows = rows.Where(x => x.Report.Status == status);

        var list = Sw2.Sort(rows, r, new Dictionary<int, (Func<(Sw2Report Report, Sw2Machine Machine), IComparable>, bool)>
        {
            [0] = (x => x.Report.ApplyVoteDate, true),
            [1] = (x => x.Report.ReportType, false), [2] = (x => x.Report.ReportType, true),
            [3] = (x => x.Report.ApplyVoteDate, false), [4] = (x => x.Report.ApplyVoteDate, true),
            [5] = (x => Hours(x.Report), false), [6] = (x => Hours(x.Report), true),
            [7] = (x => d.CustomerName(x.Machine.CustomerCode), false), [8] = (x => d.CustomerName(x.Machine.CustomerCode), true),
            [9] = (x => d.UserName(x.Report.Drafter), false), [10] = (x => d.UserName(x.Report.Drafter), true),
            [11] = (x => x.Machine.MachineNumber, false), [12] = (x => x.Machine.MachineNumber, true),
            [13] = (x => (string)x.Report.Fields["matterName"], false), [14] = (x => (string)x.Report.Fields["matterName"], true),
        }, x => x.Report.DocumentNo).ToList();

        var reply = Codes.Reply(Codes.OK);
        reply["newSw2Token"] = user.Sw2Token;
        reply["worklistResultCount"] = list.Count;
        reply["workList"] = Sw2.Array(Sw2.Page(list, r), x =>
        {
            var row = Row(d, x.Report, who);
            row["machineId"] = x.Machine.MachineId;
            row["machineNumber"] = x.Machine.MachineNumber;
            row["scmMachineNumber"] = x.Machine.ScmMachineNumber;
            row["customerName"] = d.CustomerName(x.Machine.CustomerCode);
            return row;
        });
        return reply;
    }

    /// <summary>
    /// applyDateInformation: sw2UserId, deviceLanguage, serialNumber (the machine ID), documentNo -> the report's
    /// workflow actions; without documentNo, those of every report of the machine, oldest first.
    /// </summary>
    public static object ApplyDateInformation(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("serialNumber"));
        if (m == null)
            return Codes.Reply(Sw2.DataNotFound);
        var documentNo = r.Get("documentNo");
        var reports = d.Reports.Where(x => x.MachineId == m.MachineId && Sw2Data.Visible(x, who)
                                           && (string.IsNullOrEmpty(documentNo) || x.DocumentNo == documentNo)).ToList();
        if (!string.IsNullOrEmpty(documentNo) && reports.Count == 0)
            return Codes.Reply(Sw2.DataNotFound);
        var reply = Codes.Reply(Codes.OK);
        reply["actionList"] = Sw2.Array(reports.SelectMany(x => x.ActionList).OrderBy(a => (string)a["actionExecDate"], StringComparer.Ordinal),
            a => a.DeepClone());
        return reply;
    }

    /// <summary>
    /// reportDetail: sw2UserId, deviceLanguage, serialNumber (the machine ID), documentNo, reportType, campaignFlg,
    /// campaignNo. With documentNo: the stored report; without: a new report's starting values for the machine.
    /// campaignNo: that campaign's reason and files.
    /// </summary>
    public static object Detail(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("serialNumber"));
        var type = d.Type(r.Get("reportType"));
        var documentNo = r.Get("documentNo");
        var report = string.IsNullOrEmpty(documentNo) ? null : d.Report(documentNo);
        if (m == null || type == null || (!string.IsNullOrEmpty(documentNo) && (report == null || report.MachineId != m.MachineId)))
            return Codes.Reply(Sw2.DataNotFound);

        var reply = Codes.Reply(Codes.OK);
        var campaign = d.Campaign(r.Get("campaignNo"));
        if (report != null)
        {
            foreach (var (key, value) in report.Fields)
                reply[key] = value?.DeepClone();
            reply["lastUpdateDate"] = Sw2.Format(report.LastUpdateDate, Sw2.F6);
            reply["actionList"] = report.ActionList.DeepClone();
            reply["voteEditFlg"] = Sw2Data.Drafting(report) && report.Drafter == who.Sw2UserId ? 1 : 0;
            var onStep = d.OnUsersStep(report, who);
            var last = d.CurrentStep(report)?.Step == d.Workflow.Max(s => s.Step);
            reply["transferFlg"] = onStep && !last ? 1 : 0;
            reply["sendingBackFlg"] = onStep ? 1 : 0;
            reply["approvalFlg"] = onStep && last ? 1 : 0;
        }
        else
        {
            reply["customerCode"] = m.CustomerCode;
            reply["deliveryDate"] = Sw2.Format(Sw2.ParseDate(m.DeliveryDate) ?? DateTime.Today, Sw2.F1);
            reply["voteEditFlg"] = 1;
        }
        reply["scmMachineNumber"] = m.ScmMachineNumber;
        reply["pinMachineNumber"] = m.PinMachineNumber;
        reply["defCd"] = type.DefCd;
        reply["salesCompanyFlg"] = who.SalesCompanyFlg;
        reply["cyvobexLinkFlg"] = m.CyvobexLinkFlg;
        if (reply["customerCode"] != null)
            reply["customerName"] = d.CustomerName((string)reply["customerCode"]);
        if (campaign != null)
            reply["campaignNo"] = (string)campaign["campaignNo"];
        if (d.Campaign((string)reply["campaignNo"]) is { } done)
            reply["exeReason"] = (string)done["exeReason"];
        if (report == null || campaign != null)
            reply["appFileList"] = Slots(d, campaign?["appFiles"] as JsonArray ?? type.AppFiles ?? d.DefaultAppFiles,
                report?.Fields["appFileList"] as JsonArray);
        if (type.Inspection)
            reply["inspectionParentList"] = Inspection(d, who, type.ReportType, report);
        return reply;
    }

    /// <summary>
    /// reportRegistor (JSON body): stores a new report (documentNo absent; originalDocumentNo: the report it
    /// copies, whose files it takes) or the changes to one (1705 when lastUpdateDate is not the stored one).
    /// Values as the input page sends them: "@NULL@" clears, dates in any of the app's formats; partsList updates
    /// the stored parts lines; photoList is the report's files (those left out are emptied).
    /// -> reportId, documentNo. The workflow moves with reportFinishRegistor.
    /// </summary>
    public static object Registor(Req r)
    {
        if (Sw2.Refused(r, true, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("scmMachineNumber"));
        var type = d.Type(r.Get("reportType"));
        if (m == null || type == null)
            return Codes.Reply(Sw2.DataNotFound);

        Sw2Report report;
        if (r.Get("documentNo") is { Length: > 0 } documentNo)
        {
            report = d.Report(documentNo);
            if (report == null)
                return Codes.Reply(Sw2.DataNotFound);
            if (r.Get("lastUpdateDate") is { } sent && sent != Sw2.Format(report.LastUpdateDate, Sw2.F6))
                return Codes.Reply(Sw2.DataChanged);
        }
        else
        {
            var id = d.Reports.Select(x => x.ReportId).DefaultIfEmpty(0).Max() + 1;
            report = new Sw2Report
            {
                ReportId = id,
                DocumentNo = "D" + id.ToString("000000", CultureInfo.InvariantCulture),
                MachineId = m.MachineId,
                ReportType = type.ReportType,
                CampaignFlg = r.Get("campaignFlg") == "1" ? 1 : 0,
                // made on the phone: outside the system, as the report menu creates it (systemTargetFlg 0)
                SystemTargetFlg = 0,
                Status = "00",
                Drafter = who.Sw2UserId,
            };
            var copied = d.Report(r.Get("originalDocumentNo"))?.Fields["appFileList"] as JsonArray;
            var campaign = d.Campaign(r.Get("campaignNo"));
            report.Fields["appFileList"] = Slots(d, campaign?["appFiles"] as JsonArray ?? type.AppFiles ?? d.DefaultAppFiles, copied);
            d.Reports.Add(report);
        }

        var f = report.Fields;
        foreach (var (name, value) in r.Fields)
        {
            if (Control.Contains(name))
                continue;
            var key = Renamed.GetValueOrDefault(name, name);
            if (name == "inspectionItemId")
                Inspect(report, value == "@NULL@" ? "" : value, r.Get("inspectionResult"));
            else if (name == "inspectionResult")
                continue;
            else if (value == "@NULL@")
                f.Remove(key);
            else if (name == "partsInfoList")
                f[key] = Sw2.Array(JsonNode.Parse(value).AsArray().OfType<JsonObject>(), PartsInfo);
            else if (name == "partsList")
                UpdateParts(f, JsonNode.Parse(value).AsArray());
            else if (name == "photoList")
                Photos(d, f, JsonNode.Parse(value).AsArray());
            else if (name is "partsInfoListDeleteFlg" or "partsListDeleteFlg")
            {
                if (value == "1")
                    f.Remove(name.Replace("DeleteFlg", ""));
            }
            else
                f[key] = Value(key, value);
        }
        if (f["customerCode"] != null)
            f["customerName"] = d.CustomerName((string)f["customerCode"]);
        report.PendingComment = r.Get("wfComment");
        report.LastUpdateDate = Sw2.Now();

        var reply = Codes.Reply(Codes.OK);
        reply["reportId"] = report.ReportId;
        reply["documentNo"] = report.DocumentNo;
        return reply;
    }

    /// <summary>
    /// reportFinishRegistor: sw2UserId, reportId, saveFlg. Moves the workflow: 0 temporary save (no move),
    /// 1 draft and transfer, 2 draft, 3 transfer, 4 send back to the drafter, 5 edit and transfer, 6 approve;
    /// each move but 0 adds an action with the register's comment.
    /// </summary>
    public static object FinishRegistor(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var report = long.TryParse(r.Get("reportId"), out var id) ? d.Reports.FirstOrDefault(x => x.ReportId == id) : null;
        if (report == null)
            return Codes.Reply(Sw2.DataNotFound);
        var saveFlg = r.Get("saveFlg");
        if (!Actions.TryGetValue(saveFlg ?? "", out var action))
            return Codes.Reply(Codes.ServerError);

        void Advance()
        {
            report.CurrentPreviousStep++;
            report.SentBack = false;
            report.Status = d.CurrentStep(report)?.Status ?? "99";
        }
        if (saveFlg is "1" or "2")
        {
            report.ApplyVoteDate ??= Sw2.Format(DateTime.Today, "yyyy-MM-dd");
            report.CurrentPreviousStep = 0;
            report.SentBack = false;
            report.Status = d.Workflow[0].Status;
            if (saveFlg == "1")
                Advance();
        }
        else if (saveFlg is "3" or "5")
            Advance();
        else if (saveFlg == "4")
        {
            report.CurrentPreviousStep = 0;
            report.SentBack = true;
            report.Status = "02";
        }
        else if (saveFlg == "6")
        {
            report.CurrentPreviousStep = d.Workflow.Count;
            report.Status = "99";
        }

        if (saveFlg != "0")
        {
            report.ActionList.Add(new JsonObject
            {
                ["actionExecDate"] = Sw2.Format(DateTime.Now, Sw2.F1),
                ["actionOrgName"] = who.OrgName,
                ["actionUserName"] = who.UserName,
                ["actionStatus"] = action,
                ["note"] = report.PendingComment ?? "",
            });
        }
        report.PendingComment = null;
        report.LastUpdateDate = Sw2.Now();
        return Codes.Reply(Codes.OK);
    }

    /// <summary>reportDelete: sw2UserId, documentNo.</summary>
    public static object Delete(Req r)
    {
        if (Sw2.Refused(r, false, out _, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var report = d.Report(r.Get("documentNo"));
        if (report == null)
            return Codes.Reply(Sw2.DataNotFound);
        d.Reports.Remove(report);
        return Codes.Reply(Codes.OK);
    }

    private static readonly Dictionary<string, string> Actions = new()
    {
        ["0"] = "Temporary save", ["1"] = "Draft and transfer", ["2"] = "Draft", ["3"] = "Transfer",
        ["4"] = "Send back", ["5"] = "Edit and transfer", ["6"] = "Approve",
    };

    /// <summary>reportRegistor's fields that are not values of the report.</summary>
    private static readonly HashSet<string> Control = new()
    {
        "sw2UserId", "scmMachineNumber", "reportType", "defCd", "campaignFlg", "documentNo", "saveFlg", "deviceLanguage",
        "originalDocumentNo", "sw2Token", "wfComment", "lastUpdateDate",
    };

    /// <summary>reportRegistor's names of values that reportDetail sends under another name.</summary>
    private static readonly Dictionary<string, string> Renamed = new()
    {
        ["machineAttachmentCode"] = "machineAttachment", ["laborSiteIndustryCode"] = "laborSiteIndustry",
        ["areaCode1"] = "areacode1", ["areaCode2"] = "areacode2", ["areaCode3"] = "areacode3",
        ["changeWarrantyTypeId"] = "addWarrantyTypeId", ["resultCode"] = "result",
    };

    private static readonly HashSet<string> Dates = new()
    {
        "execDate", "deliveryDate", "machineArrivalDate", "failureOccurDate", "repairDate", "contactDate", "siteArrivalTime",
        "sendDate", "recvDateSales", "sendDateSales", "addDate", "shipmentDate", "orderDate", "arrivalDate",
    };

    private static readonly HashSet<string> Numbers = new()
    {
        "hours", "warrantyType", "inspectionTypeId", "inspectionUserId", "defectsProblemsDetailsCmid", "inspectionCommentCmid",
        "matterNameCmid", "failureContentsCmid", "repairContestsCmid", "partsInfoLineNo", "listPrice", "entryQty",
    };

    /// <summary>A sent value as reportDetail sends it back: dates F1, numbers as numbers.</summary>
    private static JsonNode Value(string key, string value)
    {
        if (Dates.Contains(key) && Sw2.ParseDate(value) is { } date)
            return Sw2.Format(date, Sw2.F1);
        if (Numbers.Contains(key) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var n))
            return n == Math.Floor(n) && Math.Abs(n) < int.MaxValue ? JsonValue.Create((int)n) : JsonValue.Create(n);
        return value;
    }

    private static JsonNode PartsInfo(JsonObject line) =>
        new JsonObject(line.Select(p => KeyValuePair.Create(p.Key, Value(p.Key, p.Value?.ToString()))));

    /// <summary>partsList: the app sends each line's partsLineNumber, shipmentAlready and receivedAlready.</summary>
    private static void UpdateParts(JsonObject fields, JsonArray sent)
    {
        var lines = fields["partsList"] as JsonArray ?? new JsonArray();
        foreach (var change in sent.OfType<JsonObject>())
        {
            var line = lines.OfType<JsonObject>().FirstOrDefault(l => l["partsLineNumber"]?.ToString() == change["partsLineNumber"]?.ToString());
            if (line == null)
                continue;
            foreach (var key in new[] { "shipmentAlready", "receivedAlready" })
                if (change[key] != null)
                    line[key] = change[key].ToString();
        }
        fields["partsList"] = lines;
    }

    /// <summary>photoList: the report's files by fileNo; a file left out or sent with fileFlg 0 loses its file.</summary>
    private static void Photos(Sw2Data d, JsonObject fields, JsonArray photos)
    {
        var files = fields["appFileList"] as JsonArray ?? new JsonArray();
        fields["appFileList"] = files;
        var sent = photos.OfType<JsonObject>().ToDictionary(p => p["fileNo"]?.ToString() ?? "");
        foreach (var slot in files.OfType<JsonObject>().Where(s => !sent.ContainsKey((string)s["fileNo"] ?? "")))
            foreach (var key in new[] { "appFilePath", "appFileName", "appFileComment", "uuid" })
                slot.Remove(key);
        foreach (var (fileNo, photo) in sent)
        {
            var slot = Slot(d, files, fileNo);
            if (photo["title"] != null)
                slot["appFileTitle"] = photo["title"].ToString();
            slot["appFileComment"] = photo["appFileComment"]?.ToString();
            if (photo["uuid"] != null)
                slot["uuid"] = photo["uuid"].ToString();
            if (photo["fileFlg"]?.ToString() == "0")
            {
                slot.Remove("appFilePath");
                slot.Remove("appFileName");
            }
        }
    }

    /// <summary>The report's file entry of fileNo, added when missing.</summary>
    public static JsonObject Slot(Sw2Data d, JsonArray files, string fileNo)
    {
        var slot = files.OfType<JsonObject>().FirstOrDefault(s => (string)s["fileNo"] == fileNo);
        if (slot == null)
        {
            slot = new JsonObject { ["attachnetId"] = NextAttachId(d, files), ["fileNo"] = fileNo, ["appRequiredFlg"] = 0 };
            files.Add(slot);
        }
        return slot;
    }

    private static int NextAttachId(Sw2Data d, JsonArray extra) =>
        d.Reports.SelectMany(x => x.Fields["appFileList"] as JsonArray ?? new JsonArray()).Concat(extra)
            .OfType<JsonObject>().Select(s => (int?)s["attachnetId"] ?? 0).DefaultIfEmpty(0).Max() + 1;

    /// <summary>The file entries a report asks for (template), holding the files of stored entries of the same fileNo.</summary>
    private static JsonArray Slots(Sw2Data d, JsonArray template, JsonArray stored)
    {
        var files = new JsonArray();
        foreach (var t in template.OfType<JsonObject>())
        {
            var slot = (JsonObject)t.DeepClone();
            var old = stored?.OfType<JsonObject>().FirstOrDefault(s => (string)s["fileNo"] == (string)t["fileNo"]);
            foreach (var key in new[] { "appFilePath", "appFileName", "appFileComment", "uuid" })
                if (old?[key] != null)
                    slot[key] = old[key].DeepClone();
            slot["attachnetId"] = (int?)old?["attachnetId"] ?? NextAttachId(d, files);
            files.Add(slot);
        }
        return files;
    }

    /// <summary>inspectionItemId and inspectionResult: parallel comma lists; without results, the items ticked.</summary>
    private static void Inspect(Sw2Report report, string ids, string results)
    {
        var idList = ids.Split(',', StringSplitOptions.RemoveEmptyEntries);
        var resultList = results?.Split(',');
        report.Inspection.Clear();
        for (var i = 0; i < idList.Length; i++)
            report.Inspection[idList[i]] = resultList == null ? "1" : i < resultList.Length ? resultList[i] : "";
    }

    /// <summary>
    /// The inspection items with the report's results: a result code (text) for a sales company's ATR and for
    /// the other companies' report types 010-050, else 1 (ticked) or 0, as the app reads them.
    /// </summary>
    private static JsonArray Inspection(Sw2Data d, Sw2Staff who, string reportType, Sw2Report report)
    {
        var asText = who.SalesCompanyFlg == 1 ? reportType == "050" : reportType is "010" or "020" or "030" or "040" or "050";
        var parents = (JsonArray)d.Choices["inspectionParentList"].DeepClone();
        foreach (var item in parents.SelectMany(p => (JsonArray)p["inspectionResultList"]).OfType<JsonObject>())
        {
            var result = report?.Inspection.GetValueOrDefault(item["inspectionItemId"].ToString());
            if (result == null)
                continue;
            item["inspectionResult"] = asText ? JsonValue.Create(result) : JsonValue.Create(result == "1" ? 1 : 0);
        }
        return parents;
    }

    private static double Hours(Sw2Report x) => x.Fields["hours"] is JsonValue v && v.TryGetValue<double>(out var h) ? h : 0;

    /// <summary>One report as the history and the work list send it (ROW).</summary>
    private static JsonObject Row(Sw2Data d, Sw2Report x, Sw2Staff who)
    {
        var row = new JsonObject();
        if (x.ApplyVoteDate != null)
            row["applyVoteDate"] = x.ApplyVoteDate;
        row["documentNo"] = x.DocumentNo;
        row["reportType"] = x.ReportType;
        row["reportName"] = d.Type(x.ReportType)?.ReportName;
        if (x.Fields["hours"] != null)
            row["hour"] = x.Fields["hours"].DeepClone();
        row["campaignFlg"] = Sw2.Flag(x.CampaignFlg == 1);
        row["reportEditFlg"] = Sw2.Flag(d.Editable(x, who));
        row["systemTargetFlg"] = x.SystemTargetFlg;
        row["reportStatus"] = x.Status;
        row["maxStepNumber"] = d.Workflow.Count;
        row["currentPreviousStep"] = x.CurrentPreviousStep;
        row["currenResponsibleOrgId"] = who.OrgId;
        row["loginWfAuthority"] = who.WfAuthority;
        row["drafter"] = d.UserName(x.Drafter);
        if (x.Fields["matterName"] != null)
            row["matterName"] = x.Fields["matterName"].DeepClone();
        row["reportStatusList"] = d.Steps(x);
        return row;
    }
}
