// Stand-in for the app's server: the data it holds, loaded from the shipped JSON files in data/.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CyvoBex.Server;

/// <summary>
/// What the server holds. Loaded once from the shipped files in DataDir, which are never written:
/// changes stay in these objects (in memory), and files received at run time go to WorkDir,
/// a fresh temporary folder that is removed when the server stops.
/// Handlers run one at a time (the server locks the store around each call).
/// </summary>
public sealed class DataStore : IDisposable
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    public DataStore(string dataDir)
    {
        DataDir = Path.GetFullPath(dataDir);
        if (!File.Exists(Path.Combine(DataDir, "users.json")))
            throw new DirectoryNotFoundException("No server data (users.json) in " + DataDir);
        WorkDir = Path.Combine(Path.GetTempPath(), "cyvobex-server-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(WorkDir);

        Settings = Load<ServerSettings>("settings.json");
        Users = Load<List<User>>("users.json");
        foreach (var u in Users)
            u.PasswordExpires = u.PasswordDaysLeft == null ? null : DateTime.Today.AddDays(u.PasswordDaysLeft.Value);
        Machines = Load<MachineData>("machines.json");
        Surveys = Load<SurveyData>("surveys.json");
        Surveys.Loaded();
        Sw2 = new Handlers.Sw2Data(this);
        Notices = Load<Handlers.NoticeData>("notices.json");
        News = Load<List<Handlers.NewsItem>>("news.json");
        Documents = Load<List<Handlers.DocumentItem>>("documents.json");
        Returns = Load<Handlers.ReturnData>("returns.json");
    }

    /// <summary>The shipped data files (read only).</summary>
    public string DataDir { get; }

    /// <summary>A working folder for files written at run time.</summary>
    public string WorkDir { get; }

    public ServerSettings Settings { get; }
    public List<User> Users { get; }

    /// <summary>The machines, their DTCs, parts and operation, and each user's favourites (data/machines.json).</summary>
    public MachineData Machines { get; }

    /// <summary>The surveys, the machines they apply to and their stored answers (data/surveys.json).</summary>
    public SurveyData Surveys { get; }

    /// <summary>Login IDs that a checked app link may log in without a password (added by ssoParameterCheck).</summary>
    public HashSet<string> SsoGranted { get; } = new();

    /// <summary>The rows googleMapApiLog keeps: who searched a route (0) or started guidance (1), and when.</summary>
    public List<Handlers.MapApiLogRow> MapApiLog { get; } = new();

    /// <summary>The Sw2 machines, reports and choice lists (data/sw2*.json).</summary>
    public Handlers.Sw2Data Sw2 { get; }

    /// <summary>The files received by fileUploador, kept under WorkDir.</summary>
    public List<Handlers.UploadedFile> Uploads { get; } = new();

    /// <summary>The top page's notices per CyvoBex user number, its news and its documents (topInfo).</summary>
    public Handlers.NoticeData Notices { get; }
    public List<Handlers.NewsItem> News { get; }
    public List<Handlers.DocumentItem> Documents { get; }
    /// <summary>The logs the app sent (appLogList), oldest first.</summary>
    public List<Handlers.AppLog> AppLogs { get; } = new();

    /// <summary>Returned machines, each user's return targets and areas, the companies' addresses (data/returns.json).</summary>
    public Handlers.ReturnData Returns { get; }

    public User FindUser(string loginId) =>
        loginId == null ? null : Users.FirstOrDefault(u => u.LoginId == loginId);

    public User FindUserByNumber(string userNumber) =>
        userNumber == null ? null : Users.FirstOrDefault(u => u.CyvobexUserNumber == userNumber || u.Sw2UserNumber == userNumber);

    /// <summary>Reads data/{file} (JSON, // comments allowed).</summary>
    public T Load<T>(string file) =>
        JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(DataDir, file)), Json);

    /// <summary>The bytes of data/{file}.</summary>
    public byte[] ReadBytes(string file) => File.ReadAllBytes(Path.Combine(DataDir, file));

    /// <summary>data/ next to the program (copied there by the build), else the project's data/ from the current folder.</summary>
    public static string DefaultDataDir()
    {
        var candidates = new[]
        {
            Path.Combine(AppContext.BaseDirectory, "data"),
            Path.Combine(Directory.GetCurrentDirectory(), "data"),
            Path.Combine(Directory.GetCurrentDirectory(), "stubs", "server", "data"),
        };
        return candidates.FirstOrDefault(d => File.Exists(Path.Combine(d, "users.json"))) ?? candidates[0];
    }

    public void Dispose()
    {
        try
        {
            if (Directory.Exists(WorkDir))
                Directory.Delete(WorkDir, true);
        }
        catch (IOException)
        {
        }
    }
}

/// <summary>data/settings.json: server-wide values.</summary>
public sealed class ServerSettings
{
    /// <summary>The lowest app version the server accepts (userStatus answers 1301 below it).</summary>
    public string MinAppVersion { get; set; }

    /// <summary>How many days a new password is valid (changePassword moves the expiry by this).</summary>
    public int PasswordValidDays { get; set; } = 90;
}

/// <summary>
/// One account in data/users.json. The numeric flags carry the values the server sends as they are
/// (sw2UserAuthority, sw2AppLogFlg and sw2ReportHistorySearchFlg mean "on" when 0, as the app reads them).
/// </summary>
public sealed class User
{
    public string LoginId { get; set; }
    public string Password { get; set; }

    /// <summary>Days until the password expires, counted from the server's start; null: never expires.</summary>
    public int? PasswordDaysLeft { get; set; }

    /// <summary>Set at load from PasswordDaysLeft; a password change moves it.</summary>
    [JsonIgnore] public DateTime? PasswordExpires { get; set; }

    /// <summary>This user needs at least this app version (1301 below it).</summary>
    public string MinAppVersion { get; set; }

    /// <summary>The login ID names two separate accounts, one per system: 1701 until systemFlg says which.</summary>
    public bool AskSystem { get; set; }

    /// <summary>The CyvoBex app is disabled for this user (9001).</summary>
    public bool CyvobexAppDisabled { get; set; }

    /// <summary>Sw2 is stopped for this user: sw2StopFlg "1", and 9011 for a login into Sw2 alone.</summary>
    public bool Sw2AppDisabled { get; set; }

    // Accounts: null when the user has none in that system.
    public string CyvobexUserNumber { get; set; }
    public string CyvobexUserId { get; set; }
    public string Sw2UserNumber { get; set; }
    public string Sw2UserId { get; set; }

    // Settings sent by userStatus.
    public int KibanSelect { get; set; }
    public int CustomerNamePriority { get; set; }
    public int PdfFlg { get; set; }
    public double SearchRangeDistance { get; set; }
    public int AppLogFlg { get; set; }
    public int ReturnMachineFlg { get; set; }
    public int SurveyFlg { get; set; }
    public int ConstructionFlg { get; set; }
    public int RouteGuidanceLockSpeed { get; set; }
    public int AutoSearchFlg { get; set; }
    public int Sw2ReportHistorySearchFlg { get; set; }
    public int Sw2UserAuthority { get; set; }
    public int Sw2AppLogFlg { get; set; }
    public string Sw2ReportFlg { get; set; } = "0";
    public string Sw2SurveyStatisticsFlg { get; set; } = "0";

    // Held in memory only.
    [JsonIgnore] public string DeviceToken { get; set; }
    [JsonIgnore] public string CyvobexToken { get; set; }
    [JsonIgnore] public string Sw2Token { get; set; }

    /// <summary>Where forgotPassword sends the one-time password; null: none registered.</summary>
    public string MailAddress { get; set; }

    /// <summary>The code of an app link issued for this user (ssoParameterCheck); null: none.</summary>
    public string SsoCode { get; set; }

    // Password reset, held in memory only: forgotPassword issues the token and the one-time password,
    // oneTimeCheck grants the reset, changePassword with mstUserId uses it up.
    [JsonIgnore] public string OneTimeToken { get; set; }
    [JsonIgnore] public string OneTimePassword { get; set; }
    [JsonIgnore] public DateTime OneTimeIssued { get; set; }
    [JsonIgnore] public bool ResetGranted { get; set; }
}
