// Stand-in for the app's server: builds the web application and maps one handler per service path.
using System.Text.Json;
using System.Text.Json.Nodes;
using CyvoBex.Server.Handlers;

namespace CyvoBex.Server;

/// <summary>
/// The server stand-in. Each path is answered under both bases of the app:
/// POST /cyvobex/{path} and POST /sw2/{path} (form-urlencoded or JSON body),
/// GET /cyvobex/{path}.php and GET /sw2/{path}.php (query string).
/// </summary>
public static class ServerApp
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>The two bases: GlobalData.ServiceBaseCyvoBexURL = server + "cyvobex/", ServiceBaseSw2URL = server + "sw2/".</summary>
    public static readonly string[] Bases = { "cyvobex", "sw2" };

    /// <summary>One entry per service path (the service's Path / CON_PATH). Add new handlers here.</summary>
    public static readonly Dictionary<string, Func<Req, object>> Handlers = new()
    {
        ["userStatus"] = UserStatus.Handle,
        ["forgotPassword"] = Password.Forgot,
        ["oneTimeCheck"] = Password.OneTimeCheck,
        ["changePassword"] = Password.Change,
        ["ssoParameterCheck"] = SsoParameterCheck.Handle,
        ["googleDirectionService"] = GoogleDirection.Handle,
        ["googleMapApiLog"] = GoogleMapApiLog.Handle,
        ["geocode"] = Geocode.Handle,
        ["machineList"] = r => MachineSearch.Answer(r),
        ["machineSearchInfo"] = MachineSearchInfo.Handle,
        ["machineDetail"] = MachineDetail.Handle,
        ["machineFavoriteList"] = MachineFavorites.List,
        ["machineFavoriteRegister"] = MachineFavorites.Register,
        ["dtcList"] = Dtc.List,
        ["dtcDetailList"] = Dtc.DetailList,
        ["knavParameter"] = Dtc.KnavParameter,
        ["periodicServiceList"] = PeriodicServices.List,
        ["periodicServiceDetailList"] = PeriodicServices.DetailList,
        ["reportList"] = Reports.List,
        ["graphReport"] = Reports.Graph,
        ["dailyReport"] = Reports.Daily,
        ["sw2SurveyStatisticsList"] = SurveyStatistics.List,
        ["sw2SurveySearchInfo"] = SurveyStatistics.SearchInfo,
        ["sw2EvaluationItem"] = SurveyStatistics.EvaluationItem,
        ["sw2ExpectedService"] = SurveyStatistics.ExpectedService,
        ["sw2ImportanceInPurchasing"] = SurveyStatistics.ImportanceInPurchasing,
        ["sw2MaintenanceReason"] = SurveyStatistics.MaintenanceReason,
        ["sw2PeriodicInspection"] = SurveyStatistics.PeriodicInspection,
        ["sw2ServiceBestBland"] = SurveyStatistics.ServiceBestBland,
        ["sw2ServiceCoverHrChart"] = SurveyStatistics.ServiceCoverHrChart,
        ["sw2ServiceEvaluationPriority"] = SurveyStatistics.ServiceEvaluationPriority,
        ["sw2SurveyFreeInputList"] = SurveyStatistics.FreeInputList,
        ["sw2MachineSearchInfo"] = Sw2Machines.SearchInfo,
        ["sw2MachineDetail"] = Sw2Machines.Detail,
        ["managementStateRegister"] = Sw2Machines.ManagementStateRegister,
        ["sw2ReportMachineList"] = Sw2Machines.ReportMachineList,
        ["sw2MachineFavoriteList"] = Sw2Machines.FavoriteList,
        ["sw2MachineFavoriteRegister"] = Sw2Machines.FavoriteRegister,
        ["reportMenuList"] = Sw2Reports.MenuList,
        ["reportHistoryList"] = Sw2Reports.HistoryList,
        ["reportWorkList"] = Sw2Reports.WorkList,
        ["applyDateInformation"] = Sw2Reports.ApplyDateInformation,
        ["reportDetail"] = Sw2Reports.Detail,
        ["reportRegistor"] = Sw2Reports.Registor,
        ["reportFinishRegistor"] = Sw2Reports.FinishRegistor,
        ["reportDelete"] = Sw2Reports.Delete,
        ["reportChoiceList"] = Sw2Choices.ChoiceList,
        ["reportUnderChoiceList"] = Sw2Choices.UnderChoiceList,
        ["partsNameGetter"] = Sw2Choices.PartsName,
        ["customerInfoGetter"] = Sw2Choices.CustomerInfo,
        ["cyvobexInfoGetter"] = Sw2Choices.CyvobexInfo,
        ["fileUploador"] = FileUploador.Handle,
        ["uploadedFile"] = FileUploador.Download,
        ["topInfo"] = TopInfo.Handle,
        ["displayUpdate"] = Settings.DisplayUpdate,
        ["appLogList"] = Settings.AppLogList,
        ["constructionList"] = Construction.List,
        ["constructionHistoryList"] = Construction.HistoryList,
        ["constructionDetail"] = Construction.Detail,
        ["constructionRegistor"] = Construction.Registor,
        ["imageUploador"] = Construction.ImageUploador,
        ["returnMachineAlertList"] = ReturnMachines.AlertList,
        ["returnMachineAreaList"] = ReturnMachines.AreaList,
        ["returnMachineAreaDetail"] = ReturnMachines.AreaDetail,
        ["returnMachineAreaRegister"] = ReturnMachines.AreaRegister,
        ["returnMachineTargetList"] = ReturnMachines.TargetList,
        ["returnMachineList"] = ReturnMachines.List,
        ["returnMachineRegister"] = ReturnMachines.Register,
        ["customerAddress"] = ReturnMachines.CustomerAddress,
        ["surveyMachineList"] = SurveyInput.MachineList,
        ["sw2SurveyList"] = SurveyInput.List,
        ["sw2SurveyHistoryList"] = SurveyInput.HistoryList,
        ["sw2SurveyDetail"] = SurveyInput.Detail,
        ["sw2SurveyRegister"] = SurveyInput.Register,
    };

    /// <summary>
    /// Builds the server. Without --urls (or ASPNETCORE_URLS) it listens on 127.0.0.1:5080;
    /// a test may instead call app.Urls.Add(...) before StartAsync.
    /// dataDir: the folder holding the shipped data files (default: data/ next to the program).
    /// The DataStore (what the server holds now) is app.Services.GetRequiredService&lt;DataStore&gt;().
    /// </summary>
    public static WebApplication Build(string[] args, string dataDir = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args ?? Array.Empty<string>(),
            ApplicationName = typeof(ServerApp).Assembly.GetName().Name,
        });
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls(DefaultUrl);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

        var store = new DataStore(dataDir ?? builder.Configuration["dataDir"] ?? DataStore.DefaultDataDir());
        builder.Services.AddSingleton(store);

        var app = builder.Build();
        app.Lifetime.ApplicationStopped.Register(store.Dispose);
        var log = app.Logger;

        foreach (var (path, handler) in Handlers)
        {
            foreach (var basePath in Bases)
            {
                var b = basePath;
                var h = handler;
                app.MapPost("/" + b + "/" + path, (HttpContext ctx) => Run(ctx, b, path, h, store, log));
                app.MapGet("/" + b + "/" + path + ".php", (HttpContext ctx) => Run(ctx, b, path, h, store, log));
            }
        }
        return app;
    }

    private static async Task Run(HttpContext ctx, string basePath, string path, Func<Req, object> handler,
        DataStore store, ILogger log)
    {
        Dictionary<string, string> fields;
        try
        {
            // kept so that a handler may read the body again (fileUploador reads its parts in order)
            ctx.Request.EnableBuffering();
            fields = await ReadFields(ctx.Request);
        }
        catch (Exception e) when (e is JsonException || e is InvalidDataException)
        {
            log.LogWarning("{Method} {Path}: unreadable request: {Message}", ctx.Request.Method, ctx.Request.Path, e.Message);
            await Results.BadRequest().ExecuteAsync(ctx);
            return;
        }

        var req = new Req(basePath, path, fields, store, ctx);
        object reply;
        lock (store)
            reply = handler(req);

        if (reply is IResult result)
        {
            await result.ExecuteAsync(ctx);
            return;
        }
        var node = reply as JsonNode ?? JsonSerializer.SerializeToNode(reply, DataStore.Json);
        log.LogInformation("{Method} {Path} -> {Status}", ctx.Request.Method, ctx.Request.Path, node?["statusCode"]?.ToJsonString());
        await Results.Text(node?.ToJsonString() ?? "{}", "application/json; charset=utf-8").ExecuteAsync(ctx);
    }

    /// <summary>Query string for GET; form fields for a form POST; else the JSON object body, each value as text.</summary>
    private static async Task<Dictionary<string, string>> ReadFields(HttpRequest request)
    {
        var fields = new Dictionary<string, string>();
        foreach (var q in request.Query)
            fields[q.Key] = q.Value.ToString();
        if (HttpMethods.IsGet(request.Method))
            return fields;

        if (request.HasFormContentType)
        {
            var form = await request.ReadFormAsync();
            foreach (var f in form)
                fields[f.Key] = f.Value.ToString();
            return fields;
        }

        using var reader = new StreamReader(request.Body);
        var body = await reader.ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(body))
            return fields;
        using var doc = JsonDocument.Parse(body);
        if (doc.RootElement.ValueKind != JsonValueKind.Object)
            throw new JsonException("the body is not a JSON object");
        foreach (var p in doc.RootElement.EnumerateObject())
        {
            switch (p.Value.ValueKind)
            {
                case JsonValueKind.Null:
                    break;
                case JsonValueKind.String:
                    fields[p.Name] = p.Value.GetString();
                    break;
                default: // numbers, booleans, arrays and objects keep their JSON text
                    fields[p.Name] = p.Value.GetRawText();
                    break;
            }
        }
        return fields;
    }
}

/// <summary>One request as a handler sees it.</summary>
public sealed class Req
{
    public Req(string basePath, string path, Dictionary<string, string> fields, DataStore store, HttpContext http)
    {
        Base = basePath;
        Path = path;
        Fields = fields;
        Store = store;
        Http = http;
    }

    /// <summary>"cyvobex" or "sw2": the base the app sent the request to.</summary>
    public string Base { get; }
    public string Path { get; }
    public Dictionary<string, string> Fields { get; }
    public DataStore Store { get; }
    public HttpContext Http { get; }
    public bool IsSw2 => Base == "sw2";

    /// <summary>The field's value, or null when it was not sent.</summary>
    public string Get(string name) => Fields.TryGetValue(name, out var v) ? v : null;

    /// <summary>The field as a number, or null when it was not sent or is not a number.</summary>
    public int? Int(string name) => int.TryParse(Get(name), out var n) ? n : null;
}

/// <summary>The app's result codes (src/Services/ErrorCode.cs) that the server sends.</summary>
public static class Codes
{
    public const int OK = 1000;
    public const int Expire3 = 1001;
    public const int ServerError = 1002;
    public const int PasswordExpired = 1101;
    public const int WrongIdOrPassword = 1201;
    public const int AppVersionError = 1301;
    public const int Expire7 = 1501;
    public const int SelectSystem = 1701;
    public const int CyvobexAppDisabled = 9001;
    public const int Sw2AppDisabled = 9011;
    public const int PasswordDifferentServer = 1702;
    public const int PasswordPolicy = 1901;

    /// <summary>A reply holding only the status code; handlers add their fields to it.</summary>
    public static JsonObject Reply(int statusCode) => new() { ["statusCode"] = statusCode };
}
