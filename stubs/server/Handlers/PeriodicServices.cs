// Stand-in for the app's server: periodicServiceList and periodicServiceDetailList
// (src/Services/PeriodicServiceList.cs, PeriodicDetailServices.cs).
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>Parts replaced at set hour intervals; when each is due follows from its history (Part.Schedule).</summary>
public static class PeriodicServices
{
    /// <summary>
    /// periodicServiceList: the shared machine search (MachineSearch), plus periodicServiceNotice 1
    /// (a part is nearly due), periodicServiceNowDue 1 (a part is due now; with both, either) and
    /// replacementPart (a comma list of part names: only those parts count; alone, machines with one of
    /// them). Each row adds periodicServiceIconType: the most urgent notice of the machine's parts.
    /// </summary>
    public static object List(Req r)
    {
        var notice = r.Get("periodicServiceNotice") == "1";
        var nowDue = r.Get("periodicServiceNowDue") == "1";
        var parts = MachineSearch.Text(r, "replacementPart")?.Split(',').Select(p => p.Trim()).ToHashSet();
        Func<MachineRecord, bool> filter = null;
        if (notice || nowDue || parts != null)
        {
            filter = m => m.Parts.Any(p => (parts == null || parts.Contains(p.Name))
                && (!notice && !nowDue || (notice && p.Schedule(m).Notice == 1) || (nowDue && p.Schedule(m).Notice == 2)));
        }
        return MachineSearch.Answer(r, filter, (m, row) =>
            row["periodicServiceIconType"] = m.Parts.Select(p => p.Schedule(m).Notice).DefaultIfEmpty(0).Max().ToString());
    }

    /// <summary>
    /// periodicServiceDetailList. Fields: userId, deviceLanguage, serialNumber. Reply: the machine's
    /// header and serviceRequestList (left out when it has no parts), one entry per part with its schedule and replacement history.
    /// An unknown machine answers 1002.
    /// </summary>
    public static object DetailList(Req r)
    {
        var m = r.Store.Machines.Find(MachineSearch.Number(r, "serialNumber"));
        if (m == null)
            return Codes.Reply(Codes.ServerError);

        var reply = MachineSearch.Header(m, Codes.OK);
        if (reply.Remove("defLevel"))
            reply["defLevelAdblueLevel"] = m.DefLevel;
        reply["latestLocationLatLng"] = m.LatLng;
        reply["serviceRequestList"] = new JsonArray(m.Parts.OrderBy(p => p.No).Select(p =>
        {
            var s = p.Schedule(m);
            var part = new JsonObject
            {
                ["replacementPartNo"] = p.No,
                ["replacementPartName"] = p.Name,
                ["replacementInterval"] = p.Interval,
                ["timeUntilNextReplacementTime"] = s.UntilTime,
                ["replacementScheduleTime"] = s.ScheduleTime,
                ["periodicServiceNotice"] = s.Notice,
            };
            if (s.UntilDay != null)
            {
                part["timeUntilNextReplacementDay"] = s.UntilDay;
                part["replacementScheduleDay"] = Dates.D(s.ScheduleDay.Value);
            }
            part["replacementHistoryList"] = new JsonArray(p.History.OrderBy(h => h.Hour).Select((h, i) => (JsonNode)new JsonObject
            {
                ["replacementNo"] = i + 1,
                ["replacementHour"] = h.Hour,
                ["replacementDate"] = Dates.D(DateTime.Today.AddDays(-h.DaysAgo)),
            }).ToArray());
            return (JsonNode)part;
        }).ToArray());
        // a machine without parts has no list (the app reads a missing list as no data)
        if (m.Parts.Count == 0)
            reply.Remove("serviceRequestList");
        return reply;
    }
}
