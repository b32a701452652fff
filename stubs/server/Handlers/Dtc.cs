// Stand-in for the app's server: dtcList, dtcDetailList and knavParameter
// (src/Services/DTCList.cs, DTCDetailListService.cs, KnavParameterService.cs).
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>The machines' DTC (fault) histories.</summary>
public static class Dtc
{
    public const int KnavUserNotFound = 2001;
    public const int KnavInitError = 2011;

    /// <summary>
    /// dtcList: the shared machine search (MachineSearch) over machines with a DTC event whose code
    /// holds dtcCode, at warningLevel (1-4, 99 any) and between warningDateFrom/To, each where sent.
    /// </summary>
    public static object List(Req r)
    {
        var code = MachineSearch.Text(r, "dtcCode");
        var level = MachineSearch.WarningLevel(r);
        var from = Dates.Parse(r.Get("warningDateFrom"));
        var to = Dates.Parse(r.Get("warningDateTo"));
        return MachineSearch.Answer(r, m => m.Dtc.Any(e =>
            (code == null || e.Code.Contains(code, StringComparison.OrdinalIgnoreCase))
            && (level == null || level == 99 || e.AlertLevel == level)
            && MachineSearch.OnDays(e.Occurred, from, to)));
    }

    /// <summary>
    /// dtcDetailList. Fields: serialNumber, userId, warningDateFrom/To (the days the events occurred),
    /// warningCd (part of the code), sortFlg (even ascending, odd descending: 0/1 alert level,
    /// 2/3 occurred, 4/5 recovered, 6/7 content, 8/9 hour meter), startRecord (1-based), deviceLanguage.
    /// Reply: the machine's header, dtcCount and one page of dtcDetailList; past DtcMaxHits events,
    /// 1401 with the header only. An unknown machine answers 1002.
    /// </summary>
    public static object DetailList(Req r)
    {
        var data = r.Store.Machines;
        var m = data.Find(MachineSearch.Number(r, "serialNumber"));
        if (m == null)
            return Codes.Reply(Codes.ServerError);
        var code = MachineSearch.Text(r, "warningCd");
        var from = Dates.Parse(r.Get("warningDateFrom"));
        var to = Dates.Parse(r.Get("warningDateTo"));
        var events = m.Dtc.Where(e => (code == null || e.Code.Contains(code, StringComparison.OrdinalIgnoreCase))
            && MachineSearch.OnDays(e.Occurred, from, to));

        var sortFlg = r.Int("sortFlg") ?? 2;
        Func<DtcEvent, IComparable> key = (sortFlg / 2) switch
        {
            0 => e => e.AlertLevel,
            2 => e => e.Recovered ?? DateTime.MaxValue,
            3 => e => e.HistoryContent,
            4 => e => e.HourMeter,
            _ => e => e.Occurred,
        };
        var sorted = (sortFlg % 2 == 0 ? events.OrderBy(key) : events.OrderByDescending(key))
            .ThenByDescending(e => e.Occurred).ToList();

        var reply = MachineSearch.Header(m, sorted.Count > data.DtcMaxHits ? MachineSearch.DataTooBig : Codes.OK);
        if (sorted.Count > data.DtcMaxHits)
            return reply;
        reply["dtcCount"] = sorted.Count;
        reply["dtcDetailList"] = new JsonArray(MachineSearch.Page(sorted, r.Int("startRecord")).Select(e =>
        {
            var row = new JsonObject
            {
                ["hasseiDate"] = Dates.DT(e.Occurred),
                ["warnHistoryContent"] = e.HistoryContent,
                ["alertLv"] = e.AlertLevel.ToString(),
                ["dtcEventNo"] = e.EventNo,
                ["pdfFlg"] = e.PdfFlg,
            };
            if (e.Recovered != null)
                row["fukkyuDate"] = Dates.DT(e.Recovered.Value);
            return (JsonNode)row;
        }).ToArray());
        return reply;
    }

    /// <summary>
    /// knavParameter. Fields: loginId (the CyvoBex user ID), serialNumber, dtcEventNo, deviceLanguage.
    /// 2001 when the user has no K-Nav account, 2011 when the machine has no such event.
    /// </summary>
    public static object KnavParameter(Req r)
    {
        var data = r.Store.Machines;
        if (r.Get("loginId") is not { } loginId || !data.KnavUsers.TryGetValue(loginId, out var knavUser))
            return Codes.Reply(KnavUserNotFound);
        var m = data.Find(MachineSearch.Number(r, "serialNumber"));
        var e = m?.Dtc.FirstOrDefault(d => d.EventNo == r.Get("dtcEventNo"));
        if (e == null)
            return Codes.Reply(KnavInitError);

        var reply = Codes.Reply(Codes.OK);
        reply["locale"] = (r.Int("deviceLanguage") ?? 0) switch
        {
            1 => "ja_JP",
            2 => "th_TH",
            3 => "tr_TR",
            4 => "id_ID",
            5 => "zh_CN",
            _ => "en_US",
        };
        reply["product"] = m.ScmModel;
        reply["reserved_item_01"] = m.ManufacturerSerialNumber;
        reply["reserved_item_03"] = m.MachineModelCategory.ToString();
        reply["dtc"] = e.Code;
        reply["licenseId"] = data.KnavLicenseId;
        reply["knavUserId"] = knavUser;
        return reply;
    }
}
