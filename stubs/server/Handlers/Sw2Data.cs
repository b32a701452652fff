// Stand-in for the app's server: the Sw2 data (machines, reports, choice lists, parts, customers) and what the Sw2 handlers share.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// What the server holds for Sw2, loaded from data/sw2*.json. Handlers change these objects in memory.
/// </summary>
public sealed class Sw2Data
{
    public Sw2Data(DataStore store)
    {
        Machines = store.Load<List<Sw2Machine>>("sw2machines.json");
        var book = store.Load<Sw2ReportBook>("sw2reports.json");
        ReportTypes = book.ReportTypes;
        DefaultAppFiles = book.DefaultAppFiles;
        Workflow = book.Workflow;
        Staff = book.Staff;
        Reports = book.Reports;
        Choices = store.Load<JsonObject>("sw2choices.json");
        Customers = store.Load<List<JsonObject>>("sw2customers.json");
        Parts = store.Load<List<Sw2Part>>("sw2parts.json");
    }

    public List<Sw2Machine> Machines { get; }
    public List<Sw2ReportType> ReportTypes { get; }
    public JsonArray DefaultAppFiles { get; }
    public List<Sw2Step> Workflow { get; }
    public List<Sw2Staff> Staff { get; }
    public List<Sw2Report> Reports { get; }
    public JsonObject Choices { get; }
    public List<JsonObject> Customers { get; }
    public List<Sw2Part> Parts { get; }

    public Sw2Machine Machine(string machineId) =>
        long.TryParse(machineId, out var id) ? Machines.FirstOrDefault(m => m.MachineId == id) : null;

    public Sw2ReportType Type(string reportType) => ReportTypes.FirstOrDefault(t => t.ReportType == reportType);

    public Sw2Report Report(string documentNo) => Reports.FirstOrDefault(x => x.DocumentNo == documentNo);

    public string CustomerName(string customerCode) =>
        (string)Customers.FirstOrDefault(c => (string)c["customerCode"] == customerCode)?["customerName"];

    public string StateName(string managementStateCode) =>
        (string)((JsonArray)Choices["managementStateList"]).FirstOrDefault(s => (string)s["managementStateCode"] == managementStateCode)?["managementStateName"];

    public string UserName(string sw2UserId) => Staff.FirstOrDefault(s => s.Sw2UserId == sw2UserId)?.UserName ?? sw2UserId;

    /// <summary>The campaigns aimed at the machine that no approved campaign report has done yet.</summary>
    public List<JsonObject> OpenCampaigns(Sw2Machine m) =>
        ((JsonArray)Choices["campaigns"]).OfType<JsonObject>()
            .Where(c => ((JsonArray)c["machineIds"]).Any(id => (long)id == m.MachineId))
            .Where(c => !Reports.Any(x => x.MachineId == m.MachineId && x.ReportType == "060" && x.Status == "99"
                                          && (string)x.Fields["campaignNo"] == (string)c["campaignNo"]))
            .ToList();

    public JsonObject Campaign(string campaignNo) =>
        ((JsonArray)Choices["campaigns"]).OfType<JsonObject>().FirstOrDefault(c => (string)c["campaignNo"] == campaignNo);

    /// <summary>The organisation tree's nodes as (id or name path, leaf ids below, name): a leaf by its id,
    /// a parent by its names joined with ";" (as the app's org picker codes them).</summary>
    public IEnumerable<(string Code, HashSet<string> Leaves, string Name)> Orgs()
    {
        var all = new List<(string, HashSet<string>, string)>();
        HashSet<string> Walk(JsonObject node, int level, string path)
        {
            var name = (string)node[$"lv{level}Name"];
            var id = (string)node[$"lv{level}Id"];
            if (id != null)
            {
                all.Add((id, new HashSet<string> { id }, name));
                return all[^1].Item2;
            }
            path = path == null ? name : path + ";" + name;
            var leaves = new HashSet<string>();
            foreach (var child in (node[$"orgLv{level + 1}List"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                leaves.UnionWith(Walk(child, level + 1, path));
            all.Add((path, leaves, name));
            return leaves;
        }
        foreach (var lv1 in ((JsonArray)Choices["orgLv1List"]).OfType<JsonObject>())
            Walk(lv1, 1, null);
        return all;
    }

    /// <summary>The workflow step now in hand (null once every step is done).</summary>
    public Sw2Step CurrentStep(Sw2Report x) => Workflow.FirstOrDefault(s => s.Step == x.CurrentPreviousStep + 1);

    /// <summary>Temporarily saved, drafting or sent back: in the drafter's hands.</summary>
    public static bool Drafting(Sw2Report x) => x.Status is "00" or "01" or "02";

    /// <summary>Under check or approval at the step of the user's organisation.</summary>
    public bool OnUsersStep(Sw2Report x, Sw2Staff who) =>
        !Drafting(x) && x.Status != "99" && CurrentStep(x)?.ResponsibleOrgId == who.OrgId;

    public bool Editable(Sw2Report x, Sw2Staff who) => Drafting(x) ? x.Drafter == who.Sw2UserId : OnUsersStep(x, who);

    /// <summary>A temporarily saved report is seen by its drafter only.</summary>
    public static bool Visible(Sw2Report x, Sw2Staff who) => x.Status != "00" || x.Drafter == who.Sw2UserId;

    /// <summary>The report's steps as the lists send them (reportStatusList).</summary>
    public JsonArray Steps(Sw2Report x) => Sw2.Array(Workflow, s => new JsonObject
    {
        ["step"] = s.Step,
        ["responsibleOrgId"] = s.ResponsibleOrgId,
        ["previousStep"] = s.Step - 1,
        ["wfAuthority"] = s.WfAuthority,
        ["wi"] = s.Step <= x.CurrentPreviousStep ? 1 : 0,
        ["rf"] = x.SentBack && s.Step == 1 ? 1 : 0,
        ["orgName"] = s.OrgName,
        ["wfAuth"] = s.WfAuth,
    });
}

/// <summary>Request helpers, result codes and formats of the Sw2 handlers.</summary>
public static class Sw2
{
    public const int KeyExpired = 1703, DataChanged = 1705, DataNotFound = 1706;

    /// <summary>Rows per page of the lists (startRecord counts from 1).</summary>
    public const int PageSize = 20;

    public const string F1 = "yyyy-MM-dd HH:mm:ss.f", F6 = "yyyy-MM-dd HH:mm:ss.ffffff";

    private static readonly string[] InFormats =
    {
        "yyyy/MM/dd", "yyyy/MM/dd HH:mm", "yyyy/MM/dd HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss",
        F1, F6,
    };

    /// <summary>
    /// The user the request names in sw2UserId: the app sends the login ID, the Sw2 user ID or the Sw2 user
    /// number there, depending on the screen. Null unless the user has a Sw2 account and a staff record.
    /// </summary>
    public static Sw2Staff Staff(Req r, out User user)
    {
        var id = r.Get("sw2UserId");
        user = string.IsNullOrEmpty(id) ? null
            : r.Store.Users.FirstOrDefault(u => u.Sw2UserId == id) ?? r.Store.FindUserByNumber(id) ?? r.Store.FindUser(id);
        var sw2UserId = user?.Sw2UserId;
        return sw2UserId == null ? null : r.Store.Sw2.Staff.FirstOrDefault(s => s.Sw2UserId == sw2UserId);
    }

    /// <summary>
    /// The error reply for a request whose sw2UserId names no Sw2 user (1002) or, when the service sends its
    /// sw2Token, whose token is not the one userStatus gave this user's session (1703); null when it may go on.
    /// </summary>
    public static JsonObject Refused(Req r, bool token, out Sw2Staff who, out User user)
    {
        who = Staff(r, out user);
        if (who == null)
            return Codes.Reply(Codes.ServerError);
        if (token && (user.Sw2Token == null || r.Get("sw2Token") != user.Sw2Token))
            return Codes.Reply(KeyExpired);
        return null;
    }

    public static IEnumerable<T> Page<T>(IEnumerable<T> rows, Req r) =>
        rows.Skip(Math.Max((r.Int("startRecord") ?? 1) - 1, 0)).Take(PageSize);

    /// <summary>Sorts by sortFlg: flags[sortFlg] gives the key and whether descending; others keep fallback.</summary>
    public static IEnumerable<T> Sort<T>(IEnumerable<T> rows, Req r, Dictionary<int, (Func<T, IComparable> Key, bool Desc)> flags,
        Func<T, IComparable> tieBreak)
    {
        if (!flags.TryGetValue(r.Int("sortFlg") ?? 0, out var by))
            by = flags[0];
        var sorted = by.Desc ? rows.OrderByDescending(by.Key) : rows.OrderBy(by.Key);
        return sorted.ThenBy(tieBreak);
    }

    public static string Format(DateTime d, string format) => d.ToString(format, CultureInfo.InvariantCulture);

    public static DateTime? ParseDate(string s) =>
        DateTime.TryParseExact(s, InFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    /// <summary>Now, to the microsecond (what F6 carries).</summary>
    public static DateTime Now()
    {
        var now = DateTime.Now;
        return new DateTime(now.Ticks - now.Ticks % 10);
    }

    public static JsonArray Array<T>(IEnumerable<T> items, Func<T, JsonNode> node) => new(items.Select(node).ToArray());

    public static string Flag(bool on) => on ? "1" : "0";
}

/// <summary>data/sw2machines.json: one machine.</summary>
public sealed class Sw2Machine
{
    public long MachineId { get; set; }
    public string MachineNumber { get; set; }
    public string ScmMachineNumber { get; set; }
    public string PinMachineNumber { get; set; }
    /// <summary>0 excavator, 1 road machine (the lists' machineType filter).</summary>
    public int MachineKind { get; set; }
    public string MachineType { get; set; }
    public string Model { get; set; }
    public string SummaryModel { get; set; }
    public string CustomerCode { get; set; }
    /// <summary>yyyy/MM/dd</summary>
    public string DeliveryDate { get; set; }
    public string ManagementStateCode { get; set; }
    public string OrgId { get; set; }
    public int SurveyFlg { get; set; }
    public int ReportFlg { get; set; }
    public int? SurveyId { get; set; }
    public int CyvobexLinkFlg { get; set; }
    public List<string> FavoriteOf { get; set; } = new();
    public DateTime LastUpdateDate { get; set; }
    public List<JsonObject> Operations { get; set; } = new();
}

/// <summary>data/sw2reports.json.</summary>
public sealed class Sw2ReportBook
{
    public List<Sw2ReportType> ReportTypes { get; set; }
    public JsonArray DefaultAppFiles { get; set; }
    public List<Sw2Step> Workflow { get; set; }
    public List<Sw2Staff> Staff { get; set; }
    public List<Sw2Report> Reports { get; set; }
}

public sealed class Sw2ReportType
{
    public string ReportType { get; set; }
    public string ReportName { get; set; }
    public string DefCd { get; set; }
    public string GroupName { get; set; }
    /// <summary>The sw2MachineDetail count this type adds to (deliveryCnt ...), or null.</summary>
    public string CountKey { get; set; }
    public bool Inspection { get; set; }
    public JsonArray AppFiles { get; set; }
}

public sealed class Sw2Step
{
    public int Step { get; set; }
    public int ResponsibleOrgId { get; set; }
    public string OrgName { get; set; }
    public string WfAuthority { get; set; }
    public string WfAuth { get; set; }
    /// <summary>The report's status while this step is in hand.</summary>
    public string Status { get; set; }
}

/// <summary>A Sw2 user's place in the workflow.</summary>
public sealed class Sw2Staff
{
    public string Sw2UserId { get; set; }
    public string UserName { get; set; }
    public int OrgId { get; set; }
    public string OrgName { get; set; }
    public string WfAuthority { get; set; }
    public int SalesCompanyFlg { get; set; }
}

public sealed class Sw2Report
{
    public long ReportId { get; set; }
    public string DocumentNo { get; set; }
    public long MachineId { get; set; }
    public string ReportType { get; set; }
    public int CampaignFlg { get; set; }
    public int SystemTargetFlg { get; set; }
    public string Status { get; set; }
    /// <summary>The workflow steps done.</summary>
    public int CurrentPreviousStep { get; set; }
    /// <summary>Sent back to the drafter (the first step's rf).</summary>
    public bool SentBack { get; set; }
    public string Drafter { get; set; }
    /// <summary>yyyy-MM-dd, set when first drafted.</summary>
    public string ApplyVoteDate { get; set; }
    public DateTime LastUpdateDate { get; set; }
    /// <summary>Inspection item id to its result.</summary>
    public Dictionary<string, string> Inspection { get; set; } = new();
    /// <summary>The report's values, keyed and formatted as reportDetail sends them.</summary>
    public JsonObject Fields { get; set; } = new();
    public JsonArray ActionList { get; set; } = new();
    /// <summary>The wfComment of the last register, written into the action that reportFinishRegistor adds.</summary>
    [JsonIgnore] public string PendingComment { get; set; }
}

public sealed class Sw2Part
{
    public string PartsNo { get; set; }
    public string PartsName { get; set; }
    public List<string> Models { get; set; } = new();
    public List<Sw2Price> Prices { get; set; } = new();
}

public sealed class Sw2Price
{
    /// <summary>yyyy/MM/dd</summary>
    public string From { get; set; }
    public int Price { get; set; }
}
