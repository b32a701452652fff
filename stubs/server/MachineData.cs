// Stand-in for the app's server: the machines it knows (data/machines.json) and what users change about them in memory.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CyvoBex.Server;

/// <summary>
/// data/machines.json. Dates are stored as days before today (daysAgo) and a time of day, so the
/// app's default date windows always hold data. Favourites start from the file and change in memory.
/// </summary>
public sealed class MachineData
{
    /// <summary>A machine search matching more machines than this answers 1401 (too much data).</summary>
    public int SearchMaxHits { get; set; } = 500;

    /// <summary>A DTC history search matching more events than this answers 1401 with the machine's header only.</summary>
    public int DtcMaxHits { get; set; } = 500;

    // machineSearchInfo's display flags ("1": the advanced search box shows the row).
    public string DealerNameFlg { get; set; } = "1";
    public string CustomerNameFlg { get; set; } = "1";
    public string CustomerInfoFlg { get; set; } = "1";

    /// <summary>knavParameter: the K-Nav licence, and each CyvoBex user's K-Nav account (none: 2001).</summary>
    public string KnavLicenseId { get; set; }
    public Dictionary<string, string> KnavUsers { get; set; } = new();

    /// <summary>Each user's favourite serial numbers, by the userId the app sends; changed by machineFavoriteRegister.</summary>
    public Dictionary<string, List<double>> Favorites { get; set; } = new();

    // The organisation: code and name of each division, branch, dealer and service shop.
    public List<CodeName> Toukatsubu { get; set; } = new();
    public List<CodeName> Kyoten { get; set; } = new();
    public List<CodeName> Dealers { get; set; } = new();
    public List<CodeName> ServiceKoujyou { get; set; } = new();

    public List<MachineRecord> Machines { get; set; } = new();

    /// <summary>DTC events each user has opened from the top screen (machineDetail topFlg 1); they leave the badge count.</summary>
    [JsonIgnore] public Dictionary<string, HashSet<string>> SeenDtcEvents { get; } = new();

    public MachineRecord Find(double? serialNumber) =>
        serialNumber == null ? null : Machines.FirstOrDefault(m => m.SerialNumber == serialNumber);

    public bool IsFavorite(string userId, double serialNumber) =>
        userId != null && Favorites.TryGetValue(userId, out var list) && list.Contains(serialNumber);

    public List<double> FavoritesOf(string userId)
    {
        if (!Favorites.TryGetValue(userId ?? "", out var list))
            Favorites[userId ?? ""] = list = new List<double>();
        return list;
    }

    /// <summary>The badge: DTC events still in progress on the user's favourites that the user has not opened from the top screen.</summary>
    public int DtcBadgeCount(string userId)
    {
        SeenDtcEvents.TryGetValue(userId ?? "", out var seen);
        return Machines.Where(m => IsFavorite(userId, m.SerialNumber))
            .SelectMany(m => m.Dtc.Where(e => e.Active))
            .Count(e => seen == null || !seen.Contains(e.EventNo));
    }

    public string NameOf(List<CodeName> list, string code) => list.FirstOrDefault(c => c.Cd == code)?.Name;
}

public sealed class CodeName
{
    public string Cd { get; set; }
    public string Name { get; set; }
}

/// <summary>One machine. Level and operation fields are absent where the machine reports none.</summary>
public sealed class MachineRecord
{
    public double SerialNumber { get; set; }

    /// <summary>1: reports fuel; 2: reports fuel and DEF (the app's services read them so).</summary>
    public int MachineModelCategory { get; set; }

    /// <summary>The search's machineType: 0 excavator, 1 road machine (paver).</summary>
    public int MachineType { get; set; }

    public string ManufacturerSerialNumber { get; set; }
    public string CustomerManagementNo { get; set; }
    public string CustomerName { get; set; }
    public string CustomerManagementName { get; set; }
    public string ScmModel { get; set; }
    public int IconType { get; set; }
    public double Ido { get; set; }
    public double Keido { get; set; }
    public string LatestLocation { get; set; }
    public double HourMeter { get; set; }
    public int? FuelLevel { get; set; }
    public int? DefLevel { get; set; }
    public int LastReceivedDaysAgo { get; set; }
    public string LastReceivedTime { get; set; } = "00:00";
    public int? DeliveryDaysAgo { get; set; }
    public string DealerCd { get; set; }
    public string ToukatsubuCd { get; set; }
    public string KyotenCd { get; set; }
    public string ServiceKoujyouCd { get; set; }
    public int ConstructionFlg { get; set; }

    /// <summary>machineDetail and dailyReport: which rows the app shows (46 characters, '1' = shown).</summary>
    public int PatternType { get; set; } = 1;
    public string DisplayItemPattern { get; set; }

    /// <summary>Further machineDetail fields, sent as they stand (engineSerialNumber, computerAVersion, gyoushuNm ...).</summary>
    public Dictionary<string, JsonElement> Detail { get; set; } = new();

    public List<DtcEvent> Dtc { get; set; } = new();
    public List<Part> Parts { get; set; } = new();
    public OperationPlan Operation { get; set; }

    [JsonIgnore] public DateTime LastReceived => Dates.At(LastReceivedDaysAgo, LastReceivedTime);

    /// <summary>The highest alert level among the DTC events still in progress; 0 when none.</summary>
    [JsonIgnore] public int AlertLevelM => Dtc.Where(e => e.Active).Select(e => e.AlertLevel).DefaultIfEmpty(0).Max();

    /// <summary>The machine number the user's search setting names (kibanSelect: 0 manufacturer S/N, 1 serial number, 2 customer management no).</summary>
    public string Kiban(int kibanSelect) => kibanSelect switch
    {
        1 => SerialNumber.ToString(CultureInfo.InvariantCulture),
        2 => CustomerManagementNo,
        _ => ManufacturerSerialNumber,
    };

    public string LatLng => Ido.ToString(CultureInfo.InvariantCulture) + "," + Keido.ToString(CultureInfo.InvariantCulture);

    /// <summary>The day's operation, or null when the machine did not run or reports none that day.</summary>
    public OperationDay OperationOn(DateTime day)
    {
        if (Operation?.Week == null || Operation.Week.Count != 7)
            return null;
        var daysAgo = (DateTime.Today - day.Date).Days;
        if (daysAgo < 0 || daysAgo > Operation.FromDaysAgo)
            return null;
        return Operation.Week[((int)day.DayOfWeek + 6) % 7];
    }

    /// <summary>Every day with operation, oldest first.</summary>
    public IEnumerable<(DateTime Day, OperationDay Row)> OperationDays()
    {
        for (var i = Operation?.FromDaysAgo ?? -1; i >= 0; i--)
        {
            var day = DateTime.Today.AddDays(-i);
            if (OperationOn(day) is { } row)
                yield return (day, row);
        }
    }
}

/// <summary>One DTC (fault) event of a machine. No recovery: still in progress.</summary>
public sealed class DtcEvent
{
    public string EventNo { get; set; }
    public string Code { get; set; }
    public string Content { get; set; }
    public int AlertLevel { get; set; }
    public int DaysAgo { get; set; }
    public string Time { get; set; } = "00:00";
    public int? RecoveredDaysAgo { get; set; }
    public string RecoveredTime { get; set; } = "00:00";

    /// <summary>The machine's hour meter when the event occurred.</summary>
    public double HourMeter { get; set; }
    public int PdfFlg { get; set; }

    [JsonIgnore] public DateTime Occurred => Dates.At(DaysAgo, Time);
    [JsonIgnore] public DateTime? Recovered => RecoveredDaysAgo == null ? null : Dates.At(RecoveredDaysAgo.Value, RecoveredTime);
    [JsonIgnore] public bool Active => RecoveredDaysAgo == null;

    /// <summary>The history text the app shows: the code and what it means.</summary>
    [JsonIgnore] public string HistoryContent => Code + " " + Content;
}

/// <summary>A part replaced every Interval hours, with its past replacements (hour meter, days ago).</summary>
public sealed class Part
{
    public int No { get; set; }
    public string Name { get; set; }
    public int Interval { get; set; }
    public List<PartReplacement> History { get; set; } = new();

    /// <summary>
    /// When the part is next due: at the last replacement's hour plus the interval; the day follows from
    /// the hours run per day since the last replacement (or delivery). Notice: 2 when due now (the hour
    /// meter has reached it), 1 within a tenth of the interval, else 0.
    /// </summary>
    public PartSchedule Schedule(MachineRecord machine)
    {
        var last = History.OrderBy(h => h.Hour).LastOrDefault();
        var lastHour = last?.Hour ?? 0;
        var lastDaysAgo = last?.DaysAgo ?? machine.DeliveryDaysAgo;
        var scheduleTime = lastHour + Interval;
        var untilTime = (int)Math.Round(scheduleTime - machine.HourMeter);
        var notice = untilTime <= 0 ? 2 : untilTime <= Interval / 10.0 ? 1 : 0;
        int? untilDay = null;
        if (lastDaysAgo is > 0 && machine.HourMeter > lastHour)
        {
            var perDay = (machine.HourMeter - lastHour) / lastDaysAgo.Value;
            untilDay = (int)Math.Ceiling(untilTime / perDay);
        }
        return new PartSchedule(scheduleTime, untilTime, untilDay, notice);
    }
}

public sealed record PartSchedule(double ScheduleTime, int UntilTime, int? UntilDay, int Notice)
{
    public DateTime? ScheduleDay => UntilDay == null ? null : DateTime.Today.AddDays(UntilDay.Value);
}

public sealed class PartReplacement
{
    public double Hour { get; set; }
    public int DaysAgo { get; set; }
}

/// <summary>A machine's operation: the same week (Monday first, null = did not run) every week from FromDaysAgo to today.</summary>
public sealed class OperationPlan
{
    public int FromDaysAgo { get; set; }
    public List<OperationDay> Week { get; set; }

    /// <summary>Further dailyReport figures of each day it ran, sent as they stand (rageeterOndoMax, batteryVoltage, hotShutdown ...).</summary>
    public Dictionary<string, JsonElement> More { get; set; } = new();
}

/// <summary>One day's figures. Times are "HH:mm"; Idle is the idle share of the engine time in %; Fuel and Def in litres.</summary>
public sealed class OperationDay
{
    /// <summary>When the engine started; it then runs Engine hours without a break (dailyReport's quarter-hour chart).</summary>
    public string Start { get; set; } = "08:00";
    public string Engine { get; set; } = "00:00";
    public string Machine { get; set; } = "00:00";
    public double Idle { get; set; }
    public double Fuel { get; set; }
    public double Def { get; set; }
    public string Construction { get; set; } = "00:00";
    public int? FuelLevel { get; set; }
    public int? DefLevel { get; set; }
}

/// <summary>The formats the app's services parse, and the data file's day offsets.</summary>
public static class Dates
{
    public const string Date = "yyyy-MM-dd";
    public const string DateTime = "yyyy-MM-dd HH:mm";

    public static System.DateTime At(int daysAgo, string time) =>
        System.DateTime.Today.AddDays(-daysAgo) + Hours(time);

    public static string D(System.DateTime d) => d.ToString(Date, CultureInfo.InvariantCulture);
    public static string DT(System.DateTime d) => d.ToString(DateTime, CultureInfo.InvariantCulture);

    /// <summary>A date sent as yyyy-MM-dd, or null when missing or unreadable.</summary>
    public static System.DateTime? Parse(string text) =>
        System.DateTime.TryParseExact(text, Date, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    /// <summary>"HH:mm" (hours may pass 24) as a span.</summary>
    public static TimeSpan Hours(string hhmm)
    {
        var parts = (hhmm ?? "").Split(':');
        return parts.Length == 2 && int.TryParse(parts[0], out var h) && int.TryParse(parts[1], out var m)
            ? new TimeSpan(h, m, 0)
            : TimeSpan.Zero;
    }

    /// <summary>A span as "HH:mm", hours counted past 24 ("123:45").</summary>
    public static string HHmm(TimeSpan t) => ((int)t.TotalHours).ToString("00") + ":" + t.Minutes.ToString("00");
}
