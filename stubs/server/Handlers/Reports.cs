// Stand-in for the app's server: reportList, graphReport and dailyReport
// (src/Services/ReportListService.cs, GraphReportService.cs, DailyReportService.cs).
using System.Text;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>Operation reports, computed from each machine's daily operation (MachineRecord.Operation).</summary>
public static class Reports
{
    /// <summary>reportList: the shared machine search (MachineSearch) as it stands.</summary>
    public static object List(Req r) => MachineSearch.Answer(r);

    /// <summary>
    /// graphReport. Fields: userId, serialNumber, searchDateFrom/To (yyyy-MM-dd). Reply: the machine's
    /// header, constructionFlg, operatingPartialList (each day with operation), operatingWeekTotalList
    /// (each Monday-to-Sunday week, cut at the two dates) and the *Total figures over the days.
    /// An unknown machine or unreadable dates answer 1002.
    /// </summary>
    public static object Graph(Req r)
    {
        var m = r.Store.Machines.Find(MachineSearch.Number(r, "serialNumber"));
        var from = Dates.Parse(r.Get("searchDateFrom"));
        var to = Dates.Parse(r.Get("searchDateTo"));
        if (m == null || from == null || to == null || from > to)
            return Codes.Reply(Codes.ServerError);

        var reply = MachineSearch.Header(m, Codes.OK);
        reply["constructionFlg"] = m.ConstructionFlg;
        var days = new List<OperationDay>();
        var dayRows = new JsonArray();
        var weekRows = new JsonArray();
        var week = new List<OperationDay>();
        var weekFrom = from.Value;
        for (var day = from.Value; day <= to.Value; day = day.AddDays(1))
        {
            if (m.OperationOn(day) is { } row)
            {
                days.Add(row);
                week.Add(row);
                var o = Figures(m, new[] { row }, "");
                o["date"] = Dates.D(day);
                dayRows.Add(o);
            }
            if (day.DayOfWeek == DayOfWeek.Sunday || day == to.Value)
            {
                var o = Figures(m, week, "");
                o["dateFrom"] = Dates.D(weekFrom);
                o["dateTo"] = Dates.D(day);
                weekRows.Add(o);
                week.Clear();
                weekFrom = day.AddDays(1);
            }
        }
        foreach (var (key, value) in Figures(m, days, "Total"))
            reply[key] = value?.DeepClone();
        reply["operatingPartialList"] = dayRows;
        reply["operatingWeekTotalList"] = weekRows;
        return reply;
    }

    /// <summary>
    /// dailyReport. Fields: userId, serialNumber, searchDate (yyyy-MM-dd), deviceLanguage. Reply: the
    /// machine's header, patternType, displayItemPattern and, when the machine ran that day, nippoData
    /// (96 quarter hours from 00:00, "1" while the engine ran) with the day's figures.
    /// An unknown machine or an unreadable date answer 1002.
    /// </summary>
    public static object Daily(Req r)
    {
        var m = r.Store.Machines.Find(MachineSearch.Number(r, "serialNumber"));
        var date = Dates.Parse(r.Get("searchDate"));
        if (m == null || date == null)
            return Codes.Reply(Codes.ServerError);

        var reply = MachineSearch.Header(m, Codes.OK);
        reply["patternType"] = m.PatternType;
        reply["displayItemPattern"] = m.DisplayItemPattern;
        if (m.OperationOn(date.Value) is not { } row)
            return reply;

        var start = (int)(Dates.Hours(row.Start).TotalMinutes / 15);
        var end = start + (int)Math.Round(Dates.Hours(row.Engine).TotalMinutes / 15);
        var nippo = new StringBuilder();
        for (var i = 0; i < 96; i++)
            nippo.Append(i >= start && i < end ? '1' : '0');
        reply["nippoData"] = nippo.ToString();
        foreach (var (key, value) in Figures(m, new[] { row }, ""))
            reply[key] = value?.DeepClone();
        if (m.MachineModelCategory is 1 or 2 && row.FuelLevel != null)
            reply["fuelLevelDaily"] = row.FuelLevel;
        if (m.MachineModelCategory == 2 && row.DefLevel != null)
            reply["defLevelDaily"] = row.DefLevel;
        foreach (var (key, value) in m.Operation.More)
            reply[key] = JsonNode.Parse(value.GetRawText());
        return reply;
    }

    /// <summary>
    /// The figures of some days, each key ending in suffix: times added up; idle share weighted by
    /// engine time; fuel (categories 1 and 2) and DEF (category 2) added up; fuel per engine hour;
    /// construction time as a share of the engine time.
    /// </summary>
    private static JsonObject Figures(MachineRecord m, IReadOnlyCollection<OperationDay> days, string suffix)
    {
        var engine = TimeSpan.FromMinutes(days.Sum(d => Dates.Hours(d.Engine).TotalMinutes));
        var construction = TimeSpan.FromMinutes(days.Sum(d => Dates.Hours(d.Construction).TotalMinutes));
        var hours = engine.TotalHours;
        var o = new JsonObject
        {
            ["engineOperatingTime" + suffix] = Dates.HHmm(engine),
            ["machineOperatingTime" + suffix] = Dates.HHmm(TimeSpan.FromMinutes(days.Sum(d => Dates.Hours(d.Machine).TotalMinutes))),
            ["idlePercentage" + suffix] = hours > 0 ? Math.Round(days.Sum(d => d.Idle * Dates.Hours(d.Engine).TotalHours) / hours, 1) : 0,
            ["constructionTime" + suffix] = Dates.HHmm(construction),
            ["constructionPercentage" + suffix] = hours > 0 ? Math.Round(construction.TotalHours / hours * 100, 1) : 0,
        };
        if (m.MachineModelCategory is 1 or 2)
        {
            var fuel = Math.Round(days.Sum(d => d.Fuel), 1);
            o["fuelConsumption" + suffix] = fuel;
            o["fuelEffciency" + suffix] = hours > 0 ? Math.Round(fuel / hours, 1) : 0;
        }
        if (m.MachineModelCategory == 2)
            o["defConsumpiton" + suffix] = Math.Round(days.Sum(d => d.Def), 1);
        return o;
    }
}
