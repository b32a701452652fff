// Stand-in for the app's server: topInfo (the top page's news, DTC notices, documents and returned-machine notices;
// src/Services/TopInfoService.cs), from data/news.json, data/documents.json and data/notices.json.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// Fields: userId (the CyvoBex user number), startRecord (1-based, pages the DTC notices), deviceLanguage.
/// 9011 (with the data) when the user's Sw2 is stopped.
/// </summary>
public static class TopInfo
{
    /// <summary>DTC notices per page.</summary>
    public const int PageSize = 20;

    public static object Handle(Req r)
    {
        var store = r.Store;
        var userNumber = r.Get("userId");
        var user = store.FindUserByNumber(userNumber);
        if (user == null || user.CyvobexUserNumber != userNumber)
            return Codes.Reply(Codes.ServerError);

        var notices = store.Notices.Users.GetValueOrDefault(userNumber) ?? new UserNotices();
        var reply = Codes.Reply(user.Sw2AppDisabled && user.Sw2UserNumber != null ? Codes.Sw2AppDisabled : Codes.OK);

        // News in the device's language, else the English ones.
        var language = r.Int("deviceLanguage") ?? 0;
        var news = store.News.Where(n => n.Language == language).ToList();
        if (news.Count == 0)
            news = store.News.Where(n => n.Language == 0).ToList();
        reply["newsCount"] = news.Count;
        reply["newsList"] = new JsonArray(news.Select(n => (JsonNode)new JsonObject
        {
            ["newsDate"] = n.NewsDate,
            ["newsContents"] = n.NewsContents,
        }).ToArray());

        // DTC notices, newest first, one page from startRecord.
        var start = Math.Max(r.Int("startRecord") ?? 1, 1);
        var dtc = notices.Dtc.OrderByDescending(n => n.At).ToList();
        reply["dtcCount"] = dtc.Count;
        reply["dtcNoticesList"] = new JsonArray(dtc.Skip(start - 1).Take(PageSize).Select(n =>
        {
            var o = Row(store, n, "hasseiDate");
            o["machineModelCategory"] = store.Notices.Machines.GetValueOrDefault(n.SerialNumber.ToString())?.MachineModelCategory ?? 0;
            o["warnHistoryContent"] = n.WarnHistoryContent;
            o["alertLv"] = n.AlertLv;
            return (JsonNode)o;
        }).ToArray());
        reply["dtcBadgeCount"] = dtc.Count(n => n.ReadFlg == 0);

        var baseUrl = r.Http.Request.Scheme + "://" + r.Http.Request.Host + "/documents/";
        reply["documentCount"] = store.Documents.Count;
        reply["documentList"] = new JsonArray(store.Documents.Select(d => (JsonNode)new JsonObject
        {
            ["documentDate"] = d.DocumentDate,
            ["documentName"] = d.DocumentName,
            ["documentUrl"] = baseUrl + Uri.EscapeDataString(d.File),
        }).ToArray());

        var returned = notices.ReturnMachines.OrderByDescending(n => n.At).ToList();
        reply["returnMachineCount"] = returned.Count;
        reply["returnMachineBadgeCount"] = returned.Count(n => n.ReadFlg == 0);
        reply["returnMachineNoticeList"] = new JsonArray(returned.Select(n =>
        {
            var o = Row(store, n, "returnDate");
            o["returnMachineIconType"] = n.ReturnMachineIconType;
            o["kigyouName"] = n.KigyouName;
            return (JsonNode)o;
        }).ToArray());
        return reply;
    }

    /// <summary>A notice's machine, its date under dateName and its read flag.</summary>
    private static JsonObject Row(DataStore store, Notice notice, string dateName)
    {
        var machine = store.Notices.Machines.GetValueOrDefault(notice.SerialNumber.ToString());
        return new JsonObject
        {
            ["serialNumber"] = notice.SerialNumber,
            ["manufacturerSerialNumber"] = machine?.ManufacturerSerialNumber,
            ["customerManagementNo"] = machine?.CustomerManagementNo,
            [dateName] = notice.At.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
            ["readFlg"] = notice.ReadFlg,
        };
    }
}

/// <summary>data/notices.json.</summary>
public sealed class NoticeData
{
    public Dictionary<string, NoticeMachine> Machines { get; set; } = new();
    public Dictionary<string, UserNotices> Users { get; set; } = new();
}

public sealed class NoticeMachine
{
    public string ManufacturerSerialNumber { get; set; }
    public string CustomerManagementNo { get; set; }
    public int MachineModelCategory { get; set; }
}

public sealed class UserNotices
{
    public List<DtcNotice> Dtc { get; set; } = new();
    public List<ReturnNotice> ReturnMachines { get; set; } = new();
}

/// <summary>A notice dated daysAgo days before today at time ("HH:mm").</summary>
public abstract class Notice
{
    public long SerialNumber { get; set; }
    public int DaysAgo { get; set; }
    public string Time { get; set; }
    public int ReadFlg { get; set; }
    public DateTime At => DateTime.Today.AddDays(-DaysAgo).Add(TimeSpan.Parse(Time, CultureInfo.InvariantCulture));
}

public sealed class DtcNotice : Notice
{
    public string WarnHistoryContent { get; set; }
    public string AlertLv { get; set; }
}

public sealed class ReturnNotice : Notice
{
    public int ReturnMachineIconType { get; set; }
    public string KigyouName { get; set; }
}

/// <summary>data/news.json.</summary>
public sealed class NewsItem
{
    public int Language { get; set; }
    public string NewsDate { get; set; }
    public string NewsContents { get; set; }
}

/// <summary>data/documents.json.</summary>
public sealed class DocumentItem
{
    public string DocumentDate { get; set; }
    public string DocumentName { get; set; }
    public string File { get; set; }
}
