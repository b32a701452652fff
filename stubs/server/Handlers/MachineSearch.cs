// Stand-in for the app's server: the machine search that machineList, dtcList, periodicServiceList and reportList share
// (src/Services/MachinesService.cs, DTCList.cs, PeriodicServiceList.cs, ReportListService.cs).
using System.Globalization;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// The shared machine search. Entry point for every list handler that sends the search fields:
/// <c>MachineSearch.Answer(r, filter, addFields)</c> runs <c>Find</c> (every shared field, plus the
/// handler's own <c>filter</c>), pages the matches and writes the reply (machineCount,
/// searchRangeFromIdo/Keido, machineList rows; <c>addFields</c> adds a handler's own row fields).
/// A handler that needs the matches themselves calls <c>Find(r, filter)</c> and then <c>Reply</c>.
///
/// Fields read: userId, searchFlg with kibanInput (0 contains, 1 starts with, 2 ends with, 3 exact)
/// on the machine number kibanSelect names (0 manufacturer S/N, 1 serial number, 2 customer
/// management no), serialNumber, manufacturerSerialNumberFrom/To and customerManagementNoFrom/To
/// (inclusive, as text), machineType ("0", "1", "0,1"), scmModel (comma list), customerName (part of
/// the customer management name when customerNamePriority is 1, else of the customer name),
/// warningLevel (1-4, 99 any; 0 or -1 none) with warningDateFrom/To on the machine's DTC events,
/// favoriteSearchFlg, hourMeterFrom/To, dealerCd, toukatsubuCd, kyotenCd, serviceKoujyouCd, fuelLevel
/// and defLevel (at or below the level; -1 none), the range search (searchRangeDistance from
/// searchRangeFromIdo/Keido or from the machine searchKibanInput names; searchRangeUnit 2 miles, else
/// km), sortFlg (even ascending, odd descending: 0/1 machine number, 2/3 latest location, 4/5 hour
/// meter, 6/7 model) and startRecord (1-based, PageSize rows).
/// Codes: 1601 when a range search has no centre (or its machine is unknown), 1401 past SearchMaxHits.
/// </summary>
public static class MachineSearch
{
    public const int PageSize = 10;
    public const int CenterLocationNotFound = 1601;
    public const int DataTooBig = 1401;

    public sealed class Result
    {
        public int Status { get; init; } = Codes.OK;
        public List<MachineRecord> Machines { get; init; } = new();
        public double? CenterIdo { get; init; }
        public double? CenterKeido { get; init; }
    }

    public static JsonObject Answer(Req r, Func<MachineRecord, bool> filter = null, Action<MachineRecord, JsonObject> addFields = null) =>
        Reply(r, Find(r, filter), addFields);

    /// <summary>The machines matching every shared field and the handler's filter, sorted by sortFlg.</summary>
    public static Result Find(Req r, Func<MachineRecord, bool> filter = null)
    {
        var data = r.Store.Machines;
        var userId = r.Get("userId");
        var kibanSelect = r.Int("kibanSelect") ?? 0;
        IEnumerable<MachineRecord> q = data.Machines;

        if (Text(r, "kibanInput") is { } kiban)
        {
            var searchFlg = r.Int("searchFlg") ?? 0;
            q = q.Where(m => Matches(m.Kiban(kibanSelect), kiban, searchFlg));
        }
        if (Number(r, "serialNumber") is { } serial)
            q = q.Where(m => m.SerialNumber == serial);
        q = InRange(q, m => m.ManufacturerSerialNumber, Text(r, "manufacturerSerialNumberFrom"), Text(r, "manufacturerSerialNumberTo"));
        q = InRange(q, m => m.CustomerManagementNo, Text(r, "customerManagementNoFrom"), Text(r, "customerManagementNoTo"));
        if (List(r, "machineType") is { } types)
            q = q.Where(m => types.Contains(m.MachineType.ToString(CultureInfo.InvariantCulture)));
        if (List(r, "scmModel") is { } models)
            q = q.Where(m => models.Contains(m.ScmModel));
        if (Text(r, "customerName") is { } customer)
        {
            var byManagementName = r.Get("customerNamePriority") == "1";
            q = q.Where(m => Matches(byManagementName ? m.CustomerManagementName : m.CustomerName, customer, 0));
        }
        if (WarningLevel(r) is { } level)
        {
            var from = Dates.Parse(r.Get("warningDateFrom"));
            var to = Dates.Parse(r.Get("warningDateTo"));
            q = q.Where(m => m.Dtc.Any(e => (level == 99 || e.AlertLevel == level) && OnDays(e.Occurred, from, to)));
        }
        if (r.Get("favoriteSearchFlg") == "1")
            q = q.Where(m => data.IsFavorite(userId, m.SerialNumber));
        if (Number(r, "hourMeterFrom") is { } hourFrom)
            q = q.Where(m => m.HourMeter >= hourFrom);
        if (Number(r, "hourMeterTo") is { } hourTo)
            q = q.Where(m => m.HourMeter <= hourTo);
        if (Code(r, "dealerCd") is { } dealer)
            q = q.Where(m => m.DealerCd == dealer);
        if (Code(r, "toukatsubuCd") is { } toukatsubu)
            q = q.Where(m => m.ToukatsubuCd == toukatsubu);
        if (Code(r, "kyotenCd") is { } kyoten)
            q = q.Where(m => m.KyotenCd == kyoten);
        if (Code(r, "serviceKoujyouCd") is { } koujyou)
            q = q.Where(m => m.ServiceKoujyouCd == koujyou);
        if (Code(r, "fuelLevel") is { } fuelText && int.TryParse(fuelText, out var fuel))
            q = q.Where(m => m.FuelLevel <= fuel);
        if (Code(r, "defLevel") is { } defText && int.TryParse(defText, out var def))
            q = q.Where(m => m.MachineModelCategory == 2 && m.DefLevel <= def);
        if (filter != null)
            q = q.Where(filter);

        // Range search: the distance from a point, or from the machine searchKibanInput names.
        double? centerIdo = null, centerKeido = null;
        if (Number(r, "searchRangeDistance") is { } distance)
        {
            if (Text(r, "searchKibanInput") is { } centerKiban)
            {
                var center = data.Machines.FirstOrDefault(m => m.Kiban(kibanSelect) == centerKiban);
                centerIdo = center?.Ido;
                centerKeido = center?.Keido;
            }
            else
            {
                centerIdo = Number(r, "searchRangeFromIdo");
                centerKeido = Number(r, "searchRangeFromKeido");
            }
            if (centerIdo == null || centerKeido == null)
                return new Result { Status = CenterLocationNotFound };
            var km = r.Get("searchRangeUnit") == "2" ? distance * 1.609344 : distance;
            double lat = centerIdo.Value, lon = centerKeido.Value;
            q = q.Where(m => Kilometres(lat, lon, m.Ido, m.Keido) <= km);
        }

        var list = Sort(q, r.Int("sortFlg") ?? 0, kibanSelect).ToList();
        if (list.Count > data.SearchMaxHits)
            return new Result { Status = DataTooBig };
        return new Result { Machines = list, CenterIdo = centerIdo, CenterKeido = centerKeido };
    }

    /// <summary>The reply: status, and on success machineCount, the range centre and the page startRecord asks for.</summary>
    public static JsonObject Reply(Req r, Result result, Action<MachineRecord, JsonObject> addFields = null)
    {
        var reply = Codes.Reply(result.Status);
        if (result.Status != Codes.OK)
            return reply;
        reply["machineCount"] = result.Machines.Count;
        if (result.CenterIdo != null)
        {
            reply["searchRangeFromIdo"] = result.CenterIdo;
            reply["searchRangeFromKeido"] = result.CenterKeido;
        }
        var rows = new JsonArray();
        foreach (var m in Page(result.Machines, r.Int("startRecord")))
        {
            var row = Row(r.Store.Machines, m, r.Get("userId"));
            addFields?.Invoke(m, row);
            rows.Add(row);
        }
        reply["machineList"] = rows;
        return reply;
    }

    /// <summary>startRecord is 1-based (0 and below: the first record); PageSize rows from there.</summary>
    public static IEnumerable<T> Page<T>(IEnumerable<T> items, int? startRecord) =>
        items.Skip(Math.Max(1, startRecord ?? 1) - 1).Take(PageSize);

    /// <summary>One row of a search list (the fields the four list services read).</summary>
    public static JsonObject Row(MachineData data, MachineRecord m, string userId)
    {
        var row = Header(m);
        row["favoriteDelFlg"] = data.IsFavorite(userId, m.SerialNumber) ? 0 : 1;
        return row;
    }

    /// <summary>
    /// The machine's fields that most replies start with; fuel only for categories 1 and 2, DEF for 2,
    /// latestUtcCommonDateTime as yyyy-MM-dd (machineDetail sends its own with the time).
    /// With a status code: a whole reply that starts with it.
    /// </summary>
    public static JsonObject Header(MachineRecord m, int? statusCode = null)
    {
        var o = statusCode == null ? new JsonObject() : Codes.Reply(statusCode.Value);
        o["serialNumber"] = m.SerialNumber;
        o["machineModelCategory"] = m.MachineModelCategory;
        o["manufacturerSerialNumber"] = m.ManufacturerSerialNumber;
        o["customerManagementNo"] = m.CustomerManagementNo;
        o["customerManagementName"] = m.CustomerManagementName;
        o["scmModel"] = m.ScmModel;
        o["iconType"] = m.IconType;
        o["alertLevelM"] = m.AlertLevelM;
        o["latestLocation"] = m.LatestLocation;
        o["ido"] = m.Ido;
        o["keido"] = m.Keido;
        o["hourMeter"] = m.HourMeter;
        o["latestUtcCommonDateTime"] = Dates.D(m.LastReceived);
        if (m.MachineModelCategory is 1 or 2 && m.FuelLevel != null)
            o["fuelLevel"] = m.FuelLevel;
        if (m.MachineModelCategory == 2 && m.DefLevel != null)
            o["defLevel"] = m.DefLevel;
        return o;
    }

    private static IEnumerable<MachineRecord> Sort(IEnumerable<MachineRecord> q, int sortFlg, int kibanSelect)
    {
        Func<MachineRecord, IComparable> key = (sortFlg / 2) switch
        {
            1 => m => m.LatestLocation ?? "",
            2 => m => m.HourMeter,
            3 => m => m.ScmModel ?? "",
            _ => kibanSelect == 1 ? m => m.SerialNumber : m => m.Kiban(kibanSelect) ?? "",
        };
        var sorted = sortFlg % 2 == 0
            ? q.OrderBy(key, Comparer<IComparable>.Create(CompareKeys))
            : q.OrderByDescending(key, Comparer<IComparable>.Create(CompareKeys));
        return sorted.ThenBy(m => m.SerialNumber);
    }

    private static int CompareKeys(IComparable a, IComparable b) =>
        a is string sa && b is string sb ? string.CompareOrdinal(sa, sb) : a.CompareTo(b);

    /// <summary>searchFlg: 0 contains, 1 starts with, 2 ends with, 3 exact; letters' case is ignored.</summary>
    public static bool Matches(string value, string input, int searchFlg)
    {
        if (value == null)
            return false;
        const StringComparison ic = StringComparison.OrdinalIgnoreCase;
        return searchFlg switch
        {
            1 => value.StartsWith(input, ic),
            2 => value.EndsWith(input, ic),
            3 => value.Equals(input, ic),
            _ => value.Contains(input, ic),
        };
    }

    /// <summary>The time falls on a day from..to (either end open).</summary>
    public static bool OnDays(DateTime time, DateTime? from, DateTime? to) =>
        (from == null || time.Date >= from.Value.Date) && (to == null || time.Date <= to.Value.Date);

    private static IEnumerable<MachineRecord> InRange(IEnumerable<MachineRecord> q, Func<MachineRecord, string> field, string from, string to)
    {
        if (from != null)
            q = q.Where(m => field(m) != null && string.CompareOrdinal(field(m), from) >= 0);
        if (to != null)
            q = q.Where(m => field(m) != null && string.CompareOrdinal(field(m), to) <= 0);
        return q;
    }

    /// <summary>The field's text, or null when it was not sent or is blank.</summary>
    public static string Text(Req r, string name) => r.Get(name) is { } v && v.Trim().Length > 0 ? v.Trim() : null;

    /// <summary>A picked code: null when not sent, blank, or the empty choice "-1".</summary>
    private static string Code(Req r, string name) => Text(r, name) is { } v && v != "-1" ? v : null;

    public static double? Number(Req r, string name) =>
        double.TryParse(Text(r, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : null;

    private static HashSet<string> List(Req r, string name) =>
        Text(r, name) is { } v ? v.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToHashSet() : null;

    /// <summary>warningLevel 1-4 or 99 (any); 0, -1 or nothing: no warning filter.</summary>
    public static int? WarningLevel(Req r) => r.Int("warningLevel") is { } l && l > 0 ? l : null;

    /// <summary>Great-circle distance in km.</summary>
    public static double Kilometres(double lat1, double lon1, double lat2, double lon2)
    {
        const double R = 6371.0;
        double Rad(double d) => d * Math.PI / 180;
        var dLat = Rad(lat2 - lat1);
        var dLon = Rad(lon2 - lon1);
        var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        return 2 * R * Math.Asin(Math.Sqrt(a));
    }
}
