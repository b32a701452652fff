// Stand-in for the app's server: the Sw2 report input's look-ups (src/Services/Sw2/ReportChoiceListService.cs,
// ReportUnderChoiceList.cs, PartsNameGetterService.cs, CustomerInfoGetterService.cs, CyvoBexInfoGetterService.cs).
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

public static class Sw2Choices
{
    /// <summary>
    /// reportChoiceList: sw2UserId, reportType, machineId, reportEditFlg, deviceLanguage, sw2Token, campaignFlg ->
    /// every choice list of the report input; warranties of the machine's model, the machine's open campaigns.
    /// </summary>
    public static object ChoiceList(Req r)
    {
        if (Sw2.Refused(r, true, out _, out _) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("machineId"));
        if (m == null || d.Type(r.Get("reportType")) == null)
            return Codes.Reply(Sw2.DataNotFound);

        var reply = Codes.Reply(Codes.OK);
        reply["countryList"] = d.Choices["countryList"].DeepClone();
        reply["areaList"] = d.Choices["areaList"].DeepClone();
        reply["warrantyList"] = Sw2.Array(((JsonArray)d.Choices["warrantyList"])
            .Where(w => ((string)w["models"] ?? "").Split(',').Contains(m.Model)), w => w.DeepClone());
        reply["campaignList"] = Sw2.Array(d.OpenCampaigns(m), c => new JsonObject
        {
            ["campaignNo"] = (string)c["campaignNo"],
            ["exeReason"] = (string)c["exeReason"],
        });
        foreach (var (name, list) in (JsonObject)d.Choices["lists"])
            reply[name] = list.DeepClone();
        return reply;
    }

    /// <summary>
    /// reportUnderChoiceList: machineId, deviceLanguage and the choice made: coutryCode (states), + stateCode
    /// (cities); areaCode (parts), + partsCode (conditions and crack places), + conditionCode (TP numbers).
    /// </summary>
    public static object UnderChoiceList(Req r)
    {
        var d = r.Store.Sw2;
        if (d.Machine(r.Get("machineId")) == null)
            return Codes.Reply(Sw2.DataNotFound);
        var reply = Codes.Reply(Codes.OK);

        if (r.Get("coutryCode") is { Length: > 0 } country)
        {
            var states = Find(d.Choices["countryList"], "countryCode", country)?["stateList"];
            if (r.Get("stateCode") is { Length: > 0 } state)
                reply["cityList"] = Find(states, "stateCode", state)?["cityList"]?.DeepClone() ?? new JsonArray();
            else
                reply["stateList"] = Strip(states, "cityList");
        }
        if (r.Get("areaCode") is { Length: > 0 } area)
        {
            var parts = Find(d.Choices["areaList"], "areaCode", area)?["partsList"];
            if (r.Get("partsCode") is { Length: > 0 } partsCode)
            {
                var part = Find(parts, "partsCode", partsCode);
                if (r.Get("conditionCode") is { Length: > 0 } condition)
                    reply["tpNoList"] = Find(part?["conditionList"], "conditionCode", condition)?["tpNoList"]?.DeepClone() ?? new JsonArray();
                else
                {
                    reply["conditionList"] = Strip(part?["conditionList"], "tpNoList");
                    reply["attachmentCrackList"] = part?["attachmentCrackList"]?.DeepClone() ?? new JsonArray();
                }
            }
            else
                reply["partsList"] = Strip(parts, "conditionList", "attachmentCrackList");
        }
        return reply;
    }

    /// <summary>
    /// partsNameGetter: sw2UserId, sw2Token, machineId, partsNo, failureOccurDate (yyyy/MM/dd), deviceLanguage ->
    /// partsName and the list price on that date; an unknown part (or one not for the machine's model) sends neither.
    /// </summary>
    public static object PartsName(Req r)
    {
        if (Sw2.Refused(r, true, out _, out var user) is { } refused)
            return refused;
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("machineId"));
        if (m == null)
            return Codes.Reply(Sw2.DataNotFound);

        var reply = Codes.Reply(Codes.OK);
        reply["newSw2Token"] = user.Sw2Token;
        var part = d.Parts.FirstOrDefault(p => string.Equals(p.PartsNo, r.Get("partsNo")?.Trim(), StringComparison.OrdinalIgnoreCase)
                                               && p.Models.Contains(m.Model));
        if (part != null)
        {
            reply["partsName"] = part.PartsName;
            var on = Sw2.ParseDate(r.Get("failureOccurDate")) ?? DateTime.Today;
            var price = part.Prices.Where(p => Sw2.ParseDate(p.From) <= on).OrderBy(p => Sw2.ParseDate(p.From)).LastOrDefault();
            if (price != null)
                reply["price"] = price.Price;
        }
        return reply;
    }

    /// <summary>customerInfoGetter: sw2UserId, customerName (part of the name; none: all).</summary>
    public static object CustomerInfo(Req r)
    {
        if (Sw2.Refused(r, false, out _, out _) is { } refused)
            return refused;
        var name = r.Get("customerName");
        var reply = Codes.Reply(Codes.OK);
        reply["customerInfoList"] = Sw2.Array(r.Store.Sw2.Customers
            .Where(c => string.IsNullOrEmpty(name) || ((string)c["customerName"] ?? "").Contains(name, StringComparison.OrdinalIgnoreCase)),
            c => c.DeepClone());
        return reply;
    }

    /// <summary>
    /// cyvobexInfoGetter: machineId, date (yyyy-MM-dd), deviceLanguage -> CyvoBex's record of the machine nearest
    /// that date (its date, hour meter and place) and the gaps in days that warn and refuse. 1706 when CyvoBex has none.
    /// A CyvoBex machine's id (the survey screens send it) answers with that machine's last received record.
    /// </summary>
    public static object CyvobexInfo(Req r)
    {
        var d = r.Store.Sw2;
        var m = d.Machine(r.Get("machineId"));
        var on = Sw2.ParseDate(r.Get("date"));
        var cyvobex = r.Store.Machines.Find(MachineSearch.Number(r, "machineId"));
        if ((m == null && cyvobex == null) || on == null)
            return Codes.Reply(Sw2.DataNotFound);
        var record = m == null
            ? new JsonObject { ["date"] = cyvobex.LastReceived.ToString("yyyy-MM-dd"), ["hourMeter"] = cyvobex.HourMeter, ["address"] = cyvobex.LatestLocation }
            : m.Operations.OrderBy(o => Math.Abs(((Sw2.ParseDate((string)o["date"]) ?? DateTime.MinValue) - on.Value).TotalDays))
            .FirstOrDefault();
        if (record == null)
            return Codes.Reply(Sw2.DataNotFound);
        var reply = Codes.Reply(Codes.OK);
        foreach (var (key, value) in record)
            reply[key] = value?.DeepClone();
        reply["deviationDays1"] = (string)d.Choices["deviationDays1"];
        reply["deviationDays2"] = (string)d.Choices["deviationDays2"];
        return reply;
    }

    private static JsonObject Find(JsonNode list, string key, string code) =>
        (list as JsonArray)?.OfType<JsonObject>().FirstOrDefault(o => (string)o[key] == code);

    /// <summary>The list without the entries' lower levels.</summary>
    private static JsonArray Strip(JsonNode list, params string[] keys)
    {
        var copy = list?.DeepClone() as JsonArray ?? new JsonArray();
        foreach (var o in copy.OfType<JsonObject>())
            foreach (var key in keys)
                o.Remove(key);
        return copy;
    }
}
