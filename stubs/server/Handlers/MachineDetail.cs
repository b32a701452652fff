// Stand-in for the app's server: machineDetail, one machine's detail page (src/Services/MachineDetailService.cs).
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// Fields: serialNumber, userId, topFlg, deviceLanguage. topFlg 1 (opened from the top screen's
/// notice) marks the machine's DTC events in progress as seen, so they leave the user's badge count.
/// favoriteDelFlg is 0 for the user's favourites. An unknown machine answers 1002.
/// </summary>
public static class MachineDetail
{
    public static object Handle(Req r)
    {
        var data = r.Store.Machines;
        var m = data.Find(MachineSearch.Number(r, "serialNumber"));
        if (m == null)
            return Codes.Reply(Codes.ServerError);
        var userId = r.Get("userId");
        if (r.Get("topFlg") == "1")
        {
            if (!data.SeenDtcEvents.TryGetValue(userId ?? "", out var seen))
                data.SeenDtcEvents[userId ?? ""] = seen = new HashSet<string>();
            seen.UnionWith(m.Dtc.Where(e => e.Active).Select(e => e.EventNo));
        }

        var reply = MachineSearch.Header(m, Codes.OK);
        reply.Remove("customerManagementNo");
        reply["managementNo"] = m.CustomerManagementNo;
        reply["latestUtcCommonDateTime"] = Dates.DT(m.LastReceived);
        reply["favoriteDelFlg"] = data.IsFavorite(userId, m.SerialNumber) ? 0 : 1;
        reply["totalBadgeCount"] = data.DtcBadgeCount(userId);
        reply["patternType"] = m.PatternType;
        reply["displayItemPattern"] = m.DisplayItemPattern;
        reply["warningCurrentlyInProgress"] = string.Join(",", m.Dtc.Where(e => e.Active).OrderBy(e => e.Occurred).Select(e => e.Code));
        reply["latestLocationLatLng"] = m.LatLng;
        reply["dealerName"] = data.NameOf(data.Dealers, m.DealerCd);
        reply["toukatsubuName"] = data.NameOf(data.Toukatsubu, m.ToukatsubuCd);
        reply["kyotenName"] = data.NameOf(data.Kyoten, m.KyotenCd);
        reply["serviceKoujyouName"] = data.NameOf(data.ServiceKoujyou, m.ServiceKoujyouCd);
        if (m.DeliveryDaysAgo != null)
            reply["deliveryDate"] = Dates.D(DateTime.Today.AddDays(-m.DeliveryDaysAgo.Value));
        reply["periodicServiceFlg"] = m.Parts.Any(p => p.Schedule(m).Notice > 0) ? "1" : "0";

        // Figures over every day the machine reports: construction time, and fuel and DEF used per engine hour.
        var days = m.OperationDays().Select(d => d.Row).ToList();
        if (days.Count > 0)
        {
            var engineHours = days.Sum(d => Dates.Hours(d.Engine).TotalHours);
            reply["constructionTime"] = Dates.HHmm(TimeSpan.FromMinutes(days.Sum(d => Dates.Hours(d.Construction).TotalMinutes)));
            if (engineHours > 0 && m.MachineModelCategory is 1 or 2)
                reply["fuelConsumption"] = Math.Round(days.Sum(d => d.Fuel) / engineHours, 1);
            if (engineHours > 0 && m.MachineModelCategory == 2)
                reply["defConsumpiton"] = Math.Round(days.Sum(d => d.Def) / engineHours, 2);
        }
        foreach (var (key, value) in m.Detail)
            reply[key] = JsonNode.Parse(value.GetRawText());
        return reply;
    }
}
