// Stand-in for the app's server: the Sw2 machine calls (src/Services/Sw2/Sw2MachineSearchInfoService.cs,
// Sw2MachineDetailService.cs, Sw2ManagementStateRegisterService.cs, Sw2ReportMachineListServices.cs, and
// MachineFavoriteListService / MachineFavoriteRegisterService in Sw2 mode).
using System.Globalization;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

public static class Sw2Machines
{
    /// <summary>sw2MachineSearchInfo: sw2UserId, sw2Token, deviceLanguage -> the advanced search's lists.</summary>
    public static object SearchInfo(Req r)
    {
        if (Sw2.Refused(r, true, out _, out var user) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var reply = Codes.Reply(Codes.OK);
        reply["newSw2Token"] = user.Sw2Token;
        reply["machineTypeList"] = Sw2.Array(d.Machines.GroupBy(m => m.MachineType), type => new JsonObject
        {
            ["machineType"] = type.Key,
            ["modelList"] = Sw2.Array(type.GroupBy(m => m.Model), model => new JsonObject
            {
                ["model"] = model.Key,
                ["summaryModelList"] = Sw2.Array(model.Select(m => m.SummaryModel).Distinct(), s => JsonValue.Create(s)),
            }),
        });
        reply["orgLv1List"] = d.Choices["orgLv1List"].DeepClone();
        reply["managementStateList"] = d.Choices["managementStateList"].DeepClone();
        // grouped: the app writes a group's header when the group changes
        reply["reportClassificationList"] = Sw2.Array(d.ReportTypes.GroupBy(t => t.GroupName).SelectMany(g => g), t => new JsonObject
        {
            ["reportClassificationCode"] = t.ReportType,
            ["reportClassificationName"] = t.ReportName,
            ["groupName"] = t.GroupName,
        });
        reply["reportStatusList"] = d.Choices["reportStatusList"].DeepClone();
        return reply;
    }

    /// <summary>sw2MachineDetail: sw2UserId, machineId, deviceLanguage.</summary>
    public static object Detail(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("machineId"));
        if (m == null)
            return Codes.Reply(Sw2.DataNotFound);

        var reply = Codes.Reply(Codes.OK);
        reply["favoriteDelFlg"] = m.FavoriteOf.Contains(who.Sw2UserId) ? 0 : 1;
        reply["scmManagementState"] = d.StateName(m.ManagementStateCode);
        reply["machineNumber"] = m.MachineNumber;
        reply["scmMachineNumber"] = m.ScmMachineNumber;
        reply["pinMachineNumber"] = m.PinMachineNumber;
        // each count: the machine's reports of the type that names it
        var reports = d.Reports.Where(x => x.MachineId == m.MachineId && Sw2Data.Visible(x, who)).ToList();
        foreach (var key in new[] { "deliveryCnt", "technicalCnt", "warrantyCnt", "inspectionCnt", "freePatrolCnt" })
            reply[key] = reports.Count(x => d.Type(x.ReportType)?.CountKey == key);
        reply["notExeNumber"] = d.OpenCampaigns(m).Count;
        reply["deliveryDate"] = m.DeliveryDate;
        reply["clientName"] = d.CustomerName(m.CustomerCode);
        reply["serviceOrgName"] = d.Orgs().FirstOrDefault(o => o.Code == m.OrgId).Name;
        reply["surveyFlg"] = Sw2.Flag(m.SurveyFlg == 1);
        reply["reportFlg"] = Sw2.Flag(m.ReportFlg == 1);
        reply["lastUpdateDate"] = Sw2.Format(m.LastUpdateDate, Sw2.F6);
        reply["managementStateList"] = d.Choices["managementStateList"].DeepClone();
        return reply;
    }

    /// <summary>
    /// managementStateRegister: sw2UserId, machineId, managementStateCode, lastUpdateDate (F6, as sw2MachineDetail
    /// sent it), deviceLanguage, sw2Token. 1705 when the machine changed since. No code clears the state; the state is
    /// not a change of the machine's data, so its last-update date stays (the detail page sends the one it loaded again).
    /// </summary>
    public static object ManagementStateRegister(Req r)
    {
        if (Sw2.Refused(r, true, out _, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("machineId"));
        if (m == null)
            return Codes.Reply(Sw2.DataNotFound);
        var code = r.Get("managementStateCode");
        if (!string.IsNullOrEmpty(code) && d.StateName(code) == null)
            return Codes.Reply(Codes.ServerError);
        if (r.Get("lastUpdateDate") != Sw2.Format(m.LastUpdateDate, Sw2.F6))
            return Codes.Reply(Sw2.DataChanged);
        m.ManagementStateCode = string.IsNullOrEmpty(code) ? null : code;
        return Codes.Reply(Codes.OK);
    }

    /// <summary>
    /// sw2ReportMachineList: the report search. Filters: serialNumber (part of the machine number, the PIN
    /// number or both by serialNumberType 0/1/2), machineType (kinds "0,1"), model (type, model or summary
    /// model), customerName (part), deliveryDateFrom/To, dealerId (an organisation), scmManagementState,
    /// kairyouKoujiFlg (1 open campaigns, 2 none), favoriteSearchFlg, provisionalSaveFlg (a temporarily saved
    /// report), atrUnapprovedFlg (an ATR not yet approved), surveyInput (a survey answered).
    /// sortFlg 0/1 machine number, 2/3 customer, 4/5 management state, 6/7 open campaigns (even ascending).
    /// </summary>
    public static object ReportMachineList(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        IEnumerable<Sw2Machine> rows = d.Machines;

        if (r.Get("serialNumber") is { Length: > 0 } serial)
        {
            var type = r.Get("serialNumberType") ?? "2";
            rows = rows.Where(m => (type != "1" && Has(m.MachineNumber, serial)) || (type != "0" && Has(m.PinMachineNumber, serial)));
        }
        if (r.Get("machineType") is { Length: > 0 } kinds)
            rows = rows.Where(m => kinds.Split(',').Contains(m.MachineKind.ToString(CultureInfo.InvariantCulture)));
        if (r.Get("model") is { Length: > 0 } model)
            rows = rows.Where(m => m.MachineType == model || m.Model == model || m.SummaryModel == model);
        if (r.Get("customerName") is { Length: > 0 } customer)
            rows = rows.Where(m => Has(d.CustomerName(m.CustomerCode), customer));
        if (Sw2.ParseDate(r.Get("deliveryDateFrom")) is { } from)
            rows = rows.Where(m => Sw2.ParseDate(m.DeliveryDate) >= from);
        if (Sw2.ParseDate(r.Get("deliveryDateTo")) is { } to)
            rows = rows.Where(m => Sw2.ParseDate(m.DeliveryDate) <= to);
        if (r.Get("dealerId") is { Length: > 0 } dealer)
        {
            var leaves = d.Orgs().FirstOrDefault(o => o.Code == dealer).Leaves ?? new HashSet<string>();
            rows = rows.Where(m => leaves.Contains(m.OrgId));
        }
        if (r.Get("scmManagementState") is { Length: > 0 } state)
            rows = rows.Where(m => m.ManagementStateCode == state);
        if (r.Get("kairyouKoujiFlg") == "1")
            rows = rows.Where(m => d.OpenCampaigns(m).Count > 0);
        else if (r.Get("kairyouKoujiFlg") == "2")
            rows = rows.Where(m => d.OpenCampaigns(m).Count == 0);
        if (r.Get("favoriteSearchFlg") == "1")
            rows = rows.Where(m => m.FavoriteOf.Contains(who.Sw2UserId));
        if (r.Get("provisionalSaveFlg") == "1")
            rows = rows.Where(m => d.Reports.Any(x => x.MachineId == m.MachineId && x.Status == "00" && Sw2Data.Visible(x, who)));
        if (r.Get("atrUnapprovedFlg") == "1")
            rows = rows.Where(m => d.Reports.Any(x => x.MachineId == m.MachineId && x.ReportType == "050" && x.Status != "99"));
        if (r.Get("surveyInput") == "1")
            rows = rows.Where(m => r.Store.Surveys.FinalResultOf(m.MachineId) != null);

        var list = Sw2.Sort(rows, r, new Dictionary<int, (Func<Sw2Machine, IComparable>, bool)>
        {
            [0] = (m => m.MachineNumber, false), [1] = (m => m.MachineNumber, true),
            [2] = (m => d.CustomerName(m.CustomerCode), false), [3] = (m => d.CustomerName(m.CustomerCode), true),
            [4] = (m => m.ManagementStateCode, false), [5] = (m => m.ManagementStateCode, true),
            [6] = (m => d.OpenCampaigns(m).Count, false), [7] = (m => d.OpenCampaigns(m).Count, true),
        }, m => m.MachineId).ToList();

        var reply = Codes.Reply(Codes.OK);
        reply["machineCount"] = list.Count;
        reply["machineList"] = Sw2.Array(Sw2.Page(list, r), m => new JsonObject
        {
            ["machineId"] = m.MachineId,
            ["machineNumber"] = m.MachineNumber,
            ["scmMachineNumber"] = m.ScmMachineNumber,
            ["customerName"] = d.CustomerName(m.CustomerCode),
            ["scmManagementState"] = d.StateName(m.ManagementStateCode),
            ["notExeNumber"] = d.OpenCampaigns(m).Count,
            ["surveyFlg"] = m.SurveyFlg,
            ["reportFlg"] = m.ReportFlg,
        });
        return reply;
    }

    /// <summary>sw2MachineFavoriteList: sw2UserId, sortFlg (0 machine number ascending, 1 descending), startRecord.</summary>
    public static object FavoriteList(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var list = Sw2.Sort(d.Machines.Where(m => m.FavoriteOf.Contains(who.Sw2UserId)), r,
            new Dictionary<int, (Func<Sw2Machine, IComparable>, bool)>
            {
                [0] = (m => m.MachineNumber, false), [1] = (m => m.MachineNumber, true),
            }, m => m.MachineId).ToList();
        var reply = Codes.Reply(Codes.OK);
        reply["machineFavoriteCount"] = list.Count;
        // serialNumber carries the Sw2 machine ID
        reply["machineList"] = Sw2.Array(Sw2.Page(list, r), m => new JsonObject
        {
            ["serialNumber"] = m.MachineId,
            ["manufacturerSerialNumber"] = m.MachineNumber,
            ["customerManagementNo"] = m.ScmMachineNumber,
            ["customerName"] = d.CustomerName(m.CustomerCode),
        });
        return reply;
    }

    /// <summary>sw2MachineFavoriteRegister: sw2UserId, addSerialNumber, removeSerialNumber (machine IDs, comma separated).</summary>
    public static object FavoriteRegister(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        foreach (var id in (r.Get("addSerialNumber") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            if (d.Machine(id) is { } m && !m.FavoriteOf.Contains(who.Sw2UserId))
                m.FavoriteOf.Add(who.Sw2UserId);
        foreach (var id in (r.Get("removeSerialNumber") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            d.Machine(id)?.FavoriteOf.Remove(who.Sw2UserId);
        return Codes.Reply(Codes.OK);
    }

    private static bool Has(string text, string part) =>
        text != null && text.Contains(part, StringComparison.OrdinalIgnoreCase);
}
