// Stand-in for the app's server: returned machines (returnMachineAlertList), return areas (returnMachineAreaList, Detail,
// Register), return targets (returnMachineTargetList, returnMachineList, returnMachineRegister) and customerAddress
// (src/Services/ReturnMachine*.cs, CustomerAddressService.cs), from data/returns.json.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

public static class ReturnMachines
{
    /// <summary>
    /// returnMachineAlertList. Fields: kibanSelect, sortFlg (even ascending, odd descending: 0/1 machine number,
    /// 2/3 return date, 4/5 customer name, 6/7 icon type), startRecord, returnDateFrom/To (yyyy-MM-dd, either end
    /// open), customerName (part of it, ignoring case). Reply: returnAlertCount and the page's returnMachineList.
    /// </summary>
    public static object AlertList(Req r)
    {
        var data = r.Store.Machines;
        var kibanSelect = r.Int("kibanSelect") ?? 0;
        var from = Dates.Parse(r.Get("returnDateFrom"));
        var to = Dates.Parse(r.Get("returnDateTo"));
        var customer = MachineSearch.Text(r, "customerName");
        var q = r.Store.Returns.Returns
            .Where(x => data.Find(x.SerialNumber) != null && MachineSearch.OnDays(x.At, from, to))
            .Where(x => customer == null || MachineSearch.Matches(x.CustomerName, customer, 0));
        var sortFlg = r.Int("sortFlg") ?? 3;
        Func<ReturnRecord, IComparable> key = (sortFlg / 2) switch
        {
            1 => x => x.At,
            2 => x => x.CustomerName ?? "",
            3 => x => x.ReturnMachineIconType,
            _ => kibanSelect == 1 ? x => x.SerialNumber : x => data.Find(x.SerialNumber).Kiban(kibanSelect) ?? "",
        };
        var sorted = (sortFlg % 2 == 0 ? q.OrderBy(key) : q.OrderByDescending(key)).ThenBy(x => x.SerialNumber).ToList();

        var reply = Codes.Reply(Codes.OK);
        reply["returnAlertCount"] = sorted.Count;
        reply["returnMachineList"] = new JsonArray(MachineSearch.Page(sorted, r.Int("startRecord")).Select(x =>
        {
            var m = data.Find(x.SerialNumber);
            return (JsonNode)new JsonObject
            {
                ["serialNumber"] = m.SerialNumber,
                ["manufacturerSerialNumber"] = m.ManufacturerSerialNumber,
                ["customerManagementNo"] = m.CustomerManagementNo,
                ["returnDate"] = Dates.DT(x.At),
                ["returnMachineIconType"] = x.ReturnMachineIconType,
                ["customerName"] = x.CustomerName,
            };
        }).ToArray());
        return reply;
    }

    /// <summary>
    /// returnMachineAreaList. Fields: userId, sortFlg (0/1 customer name, 2/3 area name), startRecord, customerName
    /// (part of it). Reply: returnAreaCount and the page's areaList.
    /// </summary>
    public static object AreaList(Req r)
    {
        var customer = MachineSearch.Text(r, "customerName");
        var q = r.Store.Returns.AreasOf(r.Get("userId"))
            .Where(a => customer == null || MachineSearch.Matches(a.CustomerName, customer, 0));
        var sortFlg = r.Int("sortFlg") ?? 0;
        Func<ReturnArea, string> key = sortFlg / 2 == 1 ? a => a.AreaName ?? "" : a => a.CustomerName ?? "";
        var sorted = (sortFlg % 2 == 0 ? q.OrderBy(key, StringComparer.Ordinal) : q.OrderByDescending(key, StringComparer.Ordinal))
            .ThenBy(a => a.AreaNumber).ToList();

        var reply = Codes.Reply(Codes.OK);
        reply["returnAreaCount"] = sorted.Count;
        reply["areaList"] = new JsonArray(MachineSearch.Page(sorted, r.Int("startRecord")).Select(a => (JsonNode)new JsonObject
        {
            ["areaNumber"] = a.AreaNumber,
            ["customerName"] = a.CustomerName,
            ["areaName"] = a.AreaName,
        }).ToArray());
        return reply;
    }

    /// <summary>returnMachineAreaDetail. Fields: userId, areaNumber. An area the user does not have answers 1002.</summary>
    public static object AreaDetail(Req r)
    {
        var area = r.Store.Returns.AreasOf(r.Get("userId")).FirstOrDefault(a => a.AreaNumber == r.Int("areaNumber"));
        if (area == null)
            return Codes.Reply(Codes.ServerError);
        var reply = Codes.Reply(Codes.OK);
        reply["areaNumber"] = area.AreaNumber;
        reply["customerName"] = area.CustomerName;
        reply["areaName"] = area.AreaName;
        reply["searchRangeDistance"] = area.SearchRangeDistance;
        reply["searchRangeFromIdo"] = area.SearchRangeFromIdo;
        reply["searchRangeFromKeido"] = area.SearchRangeFromKeido;
        reply["warningCurrentlyInProgressFlg"] = area.WarningCurrentlyInProgressFlg;
        reply["periodicServiceNoticeFlg"] = area.PeriodicServiceNoticeFlg;
        reply["periodicServiceNowDueFlg"] = area.PeriodicServiceNowDueFlg;
        reply["hourMeterFlg"] = area.HourMeterFlg;
        reply["hourMeter"] = area.HourMeter;
        return reply;
    }

    /// <summary>
    /// returnMachineAreaRegister. Fields: userId, areaDelFlg (1 deletes areaNumber), areaNumber (absent: a new area,
    /// which needs customerName, searchRangeDistance and searchRangeFromIdo/Keido), and the fields to store; a field
    /// not sent keeps its value. An unknown areaNumber or a new area missing a needed field answers 1002.
    /// Reply: the area's areaNumber.
    /// </summary>
    public static object AreaRegister(Req r)
    {
        var returns = r.Store.Returns;
        var areas = returns.AreasOf(r.Get("userId"));
        var number = r.Int("areaNumber");
        var area = number == null ? null : areas.FirstOrDefault(a => a.AreaNumber == number);
        if (number != null && area == null)
            return Codes.Reply(Codes.ServerError);

        if (r.Get("areaDelFlg") == "1")
        {
            if (area == null)
                return Codes.Reply(Codes.ServerError);
            areas.Remove(area);
        }
        else
        {
            if (area == null)
            {
                if (MachineSearch.Text(r, "customerName") == null || MachineSearch.Number(r, "searchRangeDistance") == null
                    || MachineSearch.Number(r, "searchRangeFromIdo") == null || MachineSearch.Number(r, "searchRangeFromKeido") == null)
                    return Codes.Reply(Codes.ServerError);
                area = new ReturnArea { AreaNumber = returns.Areas.Values.SelectMany(l => l).Select(a => a.AreaNumber).DefaultIfEmpty(0).Max() + 1 };
                areas.Add(area);
            }
            area.CustomerName = r.Get("customerName") ?? area.CustomerName;
            area.AreaName = r.Get("areaName") ?? area.AreaName;
            area.SearchRangeDistance = r.Get("searchRangeDistance") ?? area.SearchRangeDistance;
            area.SearchRangeFromIdo = MachineSearch.Number(r, "searchRangeFromIdo") ?? area.SearchRangeFromIdo;
            area.SearchRangeFromKeido = MachineSearch.Number(r, "searchRangeFromKeido") ?? area.SearchRangeFromKeido;
            area.WarningCurrentlyInProgressFlg = r.Int("warningCurrentlyInProgressFlg") ?? area.WarningCurrentlyInProgressFlg;
            area.PeriodicServiceNoticeFlg = r.Int("periodicServiceNoticeFlg") ?? area.PeriodicServiceNoticeFlg;
            area.PeriodicServiceNowDueFlg = r.Int("periodicServiceNowDueFlg") ?? area.PeriodicServiceNowDueFlg;
            area.HourMeterFlg = r.Int("hourMeterFlg") ?? area.HourMeterFlg;
            area.HourMeter = r.Get("hourMeter") ?? area.HourMeter;
        }
        var reply = Codes.Reply(Codes.OK);
        reply["areaNumber"] = area.AreaNumber;
        return reply;
    }

    /// <summary>
    /// returnMachineTargetList. Fields: userId, sortFlg (as the machine search), startRecord, kibanSelect. Reply: the
    /// user's return targets as the machine search's rows, their numbers as text, with returnMachineFlg 0.
    /// </summary>
    public static object TargetList(Req r)
    {
        var targets = r.Store.Returns.TargetsOf(r.Get("userId"));
        return MachineSearch.Answer(r, m => targets.Contains(m.SerialNumber), (m, row) =>
        {
            foreach (var name in new[] { "serialNumber", "machineModelCategory", "iconType", "ido", "keido", "hourMeter", "fuelLevel", "defLevel" })
                if (row[name] is JsonValue v)
                    row[name] = v.ToJsonString();
            row["returnMachineFlg"] = 0;
        });
    }

    /// <summary>
    /// returnMachineList: the shared machine search; returnMachineFlg is 0 for the user's return targets and 1 for the
    /// others (the app shows a machine ticked, registered, when its flag is not 1).
    /// </summary>
    public static object List(Req r)
    {
        var targets = r.Store.Returns.TargetsOf(r.Get("userId"));
        return MachineSearch.Answer(r, null, (m, row) => row["returnMachineFlg"] = targets.Contains(m.SerialNumber) ? 0 : 1);
    }

    /// <summary>
    /// returnMachineRegister. Fields: userId, addSerialNumber and removeSerialNumber (comma lists), deviceLanguage.
    /// Unknown machines are passed over; a serial number that is not a number answers 1002 and changes nothing.
    /// </summary>
    public static object Register(Req r)
    {
        var add = MachineFavorites.Serials(r.Get("addSerialNumber"));
        var remove = MachineFavorites.Serials(r.Get("removeSerialNumber"));
        if (add == null || remove == null)
            return Codes.Reply(Codes.ServerError);
        var targets = r.Store.Returns.TargetsOf(r.Get("userId"));
        targets.RemoveAll(remove.Contains);
        targets.AddRange(add.Where(s => r.Store.Machines.Find(s) != null && !targets.Contains(s)).Distinct());
        return Codes.Reply(Codes.OK);
    }

    /// <summary>customerAddress. Fields: userId, customerName (the company's whole name, ignoring case). Reply: the name and,
    /// for a company the server knows, its customerAddress.</summary>
    public static object CustomerAddress(Req r)
    {
        var name = MachineSearch.Text(r, "customerName");
        var reply = Codes.Reply(Codes.OK);
        reply["customerName"] = name;
        var known = r.Store.Returns.Customers.FirstOrDefault(c => string.Equals(c.Key, name, StringComparison.OrdinalIgnoreCase));
        if (known.Value != null)
            reply["customerAddress"] = known.Value;
        return reply;
    }
}

/// <summary>data/returns.json; targets and areas change in memory.</summary>
public sealed class ReturnData
{
    public List<ReturnRecord> Returns { get; set; } = new();
    public Dictionary<string, List<double>> Targets { get; set; } = new();
    public Dictionary<string, List<ReturnArea>> Areas { get; set; } = new();
    public Dictionary<string, string> Customers { get; set; } = new();

    public List<double> TargetsOf(string userId) => Of(Targets, userId);
    public List<ReturnArea> AreasOf(string userId) => Of(Areas, userId);

    private static List<T> Of<T>(Dictionary<string, List<T>> lists, string userId)
    {
        if (!lists.TryGetValue(userId ?? "", out var list))
            lists[userId ?? ""] = list = new List<T>();
        return list;
    }
}

/// <summary>A return of a machine, daysAgo days before today at time ("HH:mm").</summary>
public sealed class ReturnRecord
{
    public double SerialNumber { get; set; }
    public int DaysAgo { get; set; }
    public string Time { get; set; }
    public int ReturnMachineIconType { get; set; }
    public string CustomerName { get; set; }
    public DateTime At => Dates.At(DaysAgo, Time);
}

public sealed class ReturnArea
{
    public int AreaNumber { get; set; }
    public string CustomerName { get; set; }
    public string AreaName { get; set; }
    public string SearchRangeDistance { get; set; }
    public double? SearchRangeFromIdo { get; set; }
    public double? SearchRangeFromKeido { get; set; }
    public int WarningCurrentlyInProgressFlg { get; set; }
    public int PeriodicServiceNoticeFlg { get; set; }
    public int PeriodicServiceNowDueFlg { get; set; }
    public int HourMeterFlg { get; set; }
    public string HourMeter { get; set; }
}
