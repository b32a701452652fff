// Stand-in for the app's server: the construction (paving) reports (src/Services/ConstructionListService.cs,
// ConstructionHistoryListService.cs, ConstructionDetailService.cs, ConstructionRegisterService.cs,
// ImageUploaderService.cs): the machine search with the report flag, a machine's reports, one report with the
// choice lists, register and delete, and the photos (imageUploador), handed back by uploadedFile.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace CyvoBex.Server.Handlers;

/// <summary>data/constructions.json: the choice lists and the stored reports (changed in memory).</summary>
public sealed class ConstructionData
{
    public List<JsonObject> Countries { get; set; } = new();
    public List<JsonObject> MaterialTypes { get; set; } = new();
    public List<JsonObject> WorkTypes { get; set; } = new();
    public List<TroubleShooting> TroubleShooting { get; set; } = new();
    public List<ConstructionRecord> Records { get; set; } = new();

    private int issued;

    public ConstructionRecord Find(double? reportNo) => Records.FirstOrDefault(x => x.ReportNo == reportNo);

    public bool HasRecords(double serialNumber) => Records.Any(x => x.SerialNumber == serialNumber);

    /// <summary>A number no report has had (a deleted report's number is not given again).</summary>
    public int NextReportNo() => issued = Math.Max(issued, Records.Select(x => x.ReportNo).DefaultIfEmpty(0).Max()) + 1;
}

/// <summary>The A3 trouble shooting PDFs of one pavement trouble (choiceId: the trouble's number).</summary>
public sealed class TroubleShooting
{
    public string ChoiceId { get; set; }
    public List<TroubleLink> Links { get; set; } = new();
}

public sealed class TroubleLink
{
    public string TroubleName { get; set; }
    public string File { get; set; }
}

/// <summary>One stored report. Values: the measured fields as sent; Photos: photoNo -> its upload's id and date.</summary>
public sealed class ConstructionRecord
{
    private string researchDate;

    public int ReportNo { get; set; }
    public double SerialNumber { get; set; }
    /// <summary>The login ID that registered it: only that user may edit it.</summary>
    public string UserId { get; set; }
    public double? HourMeter { get; set; }
    public string Researcher { get; set; }
    public int ResearchDaysAgo { get; set; }

    [JsonIgnore]
    public string ResearchDate
    {
        get => researchDate ?? Dates.D(DateTime.Today.AddDays(-ResearchDaysAgo));
        set => researchDate = value;
    }

    public Dictionary<string, string> Values { get; set; } = new();
    [JsonIgnore] public Dictionary<int, int> Photos { get; } = new();
    [JsonIgnore] public Dictionary<int, string> PhotoDates { get; } = new();
}

public static class Construction
{
    /// <summary>The fields of a report that are text; the other measured fields are answered as numbers.</summary>
    private static readonly HashSet<string> TextFields = new()
    {
        "researchLocation", "reportCountry", "materialType", "workType", "spotSituation", "tampaAutoFunction",
        "screwHeight", "screwFlowControlUse", "agcUse", "agcType", "extensionScrew", "customerEvaluation",
    };

    /// <summary>Register fields that are not measured values.</summary>
    private static readonly HashSet<string> RecordFields = new()
    {
        "userId", "deviceLanguage", "reportDelFlg", "reportNo", "serialNumber", "hourMeter", "researcher", "researchDate", "photoList",
    };

    /// <summary>constructionList: the shared machine search; constructionInput "1" keeps machines with reports; constructionFlg 1: it has reports.</summary>
    public static object List(Req r)
    {
        var data = r.Store.Constructions;
        var onlyReported = r.Get("constructionInput") == "1";
        return MachineSearch.Answer(r, m => !onlyReported || data.HasRecords(m.SerialNumber),
            (m, row) => row["constructionFlg"] = data.HasRecords(m.SerialNumber) ? 1 : 0);
    }

    /// <summary>
    /// constructionHistoryList: serialNumber, sortFlg (0/1 date, 2/3 researcher, 4/5 location; odd descending), startRecord
    /// -> constructionHistoryCount, constructionResultList[reportDate, researcher, researchLocation, reportNo].
    /// </summary>
    public static object HistoryList(Req r)
    {
        var serial = MachineSearch.Number(r, "serialNumber");
        var records = r.Store.Constructions.Records.Where(x => x.SerialNumber == serial);
        var sortFlg = r.Int("sortFlg") ?? 0;
        Func<ConstructionRecord, string> key = (sortFlg / 2) switch
        {
            1 => x => x.Researcher ?? "",
            2 => x => x.Values.GetValueOrDefault("researchLocation") ?? "",
            _ => x => x.ResearchDate,
        };
        var sorted = (sortFlg % 2 == 0 ? records.OrderBy(key, StringComparer.Ordinal) : records.OrderByDescending(key, StringComparer.Ordinal))
            .ThenBy(x => x.ReportNo).ToList();

        var reply = Codes.Reply(Codes.OK);
        reply["constructionHistoryCount"] = sorted.Count;
        var rows = new JsonArray();
        foreach (var x in MachineSearch.Page(sorted, r.Int("startRecord")))
        {
            rows.Add(new JsonObject
            {
                ["reportDate"] = x.ResearchDate,
                ["researcher"] = x.Researcher,
                ["researchLocation"] = x.Values.GetValueOrDefault("researchLocation"),
                ["reportNo"] = x.ReportNo,
            });
        }
        reply["constructionResultList"] = rows;
        return reply;
    }

    /// <summary>
    /// constructionDetail: userId, serialNumber, constructionResultId (none: a new report) -> the machine, the choice lists,
    /// and the stored report's values and photos; editableFlg 0 for a new report or one the user registered.
    /// </summary>
    public static object Detail(Req r)
    {
        var user = r.Store.FindUser(r.Get("userId"));
        var machine = r.Store.Machines.Find(MachineSearch.Number(r, "serialNumber"));
        var data = r.Store.Constructions;
        var record = data.Find(MachineSearch.Number(r, "constructionResultId"));
        if (user == null || machine == null || (r.Get("constructionResultId") != null && record?.SerialNumber != machine.SerialNumber))
            return Codes.Reply(Codes.ServerError);

        var reply = Codes.Reply(Codes.OK);
        reply["editableFlg"] = record == null || record.UserId == user.LoginId ? 0 : 1;
        reply["scmModel"] = machine.ScmModel;
        reply["serialNumber"] = machine.ManufacturerSerialNumber;
        reply["hourMeter"] = record?.HourMeter ?? machine.HourMeter;
        reply["researchUser"] = record?.Researcher ?? user.LoginId;
        reply["customerManagementName"] = machine.CustomerManagementName;
        reply["countryList"] = Copy(data.Countries);
        reply["materialTypeList"] = Copy(data.MaterialTypes);
        reply["workTypeList"] = Copy(data.WorkTypes);
        var documents = r.Http.Request.Scheme + "://" + r.Http.Request.Host + "/documents/";
        reply["pdfList"] = new JsonArray(data.TroubleShooting.Select(t => (JsonNode)new JsonObject
        {
            ["choiceId"] = t.ChoiceId,
            ["linkList"] = new JsonArray(t.Links.Select(l => (JsonNode)new JsonObject
            {
                ["troubleName"] = l.TroubleName,
                ["pdfLink"] = documents + l.File,
            }).ToArray()),
        }).ToArray());
        if (record == null)
            return reply;

        reply["researchDate"] = record.ResearchDate;
        foreach (var (name, value) in record.Values)
        {
            if (TextFields.Contains(name))
                reply[name] = value;
            else if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                reply[name] = number == Math.Floor(number) ? JsonValue.Create((long)number) : JsonValue.Create(number);
        }
        reply["reportPhotoList"] = new JsonArray(record.Photos.OrderBy(p => p.Key).Select(p => (JsonNode)new JsonObject
        {
            ["photoNo"] = p.Key,
            ["sekoPhotoPath"] = FileUploador.Address(r, p.Value),
            ["photoDate"] = record.PhotoDates.GetValueOrDefault(p.Key),
        }).ToArray());
        return reply;
    }

    /// <summary>
    /// constructionRegistor (JSON): userId, reportDelFlg (1: the report reportNo is removed), reportNo (none: a new report),
    /// serialNumber, hourMeter, researcher, researchDate, the measured fields, photoList[photoNo, imageEditFlg, photoDate]
    /// (a photo not listed is dropped) -> reportNo. Only the user who registered a report changes it.
    /// </summary>
    public static object Registor(Req r)
    {
        var user = r.Store.FindUser(r.Get("userId"));
        var data = r.Store.Constructions;
        var record = data.Find(r.Int("reportNo"));
        if (user == null || (r.Get("reportNo") != null && (record == null || record.UserId != user.LoginId)))
            return Codes.Reply(Codes.ServerError);

        if (r.Get("reportDelFlg") == "1")
        {
            if (record == null)
                return Codes.Reply(Codes.ServerError);
            data.Records.Remove(record);
            return Reported(record);
        }

        if (record == null)
        {
            var machine = r.Store.Machines.Find(MachineSearch.Number(r, "serialNumber"));
            if (machine == null)
                return Codes.Reply(Codes.ServerError);
            record = new ConstructionRecord
            {
                ReportNo = data.NextReportNo(),
                SerialNumber = machine.SerialNumber,
                UserId = user.LoginId,
                HourMeter = MachineSearch.Number(r, "hourMeter"),
            };
            data.Records.Add(record);
        }
        record.Researcher = r.Get("researcher");
        record.ResearchDate = r.Get("researchDate");
        record.Values = r.Fields.Where(f => !RecordFields.Contains(f.Key)).ToDictionary(f => f.Key, f => f.Value);

        var listed = r.Get("photoList") is { } photoList ? JsonNode.Parse(photoList) as JsonArray : null;
        record.PhotoDates.Clear();
        var photoNos = new HashSet<int>();
        foreach (var photo in listed ?? new JsonArray())
        {
            var photoNo = (int)photo["photoNo"];
            photoNos.Add(photoNo);
            if (photo["photoDate"]?.ToString() is { } date)
                record.PhotoDates[photoNo] = date;
        }
        foreach (var dropped in record.Photos.Keys.Where(n => !photoNos.Contains(n)).ToList())
            record.Photos.Remove(dropped);
        return Reported(record);
    }

    /// <summary>
    /// imageUploador (JSON, the CyvoBex base): userId, imageType, image (base64), code1 = reportNo, code2 = photoNo.
    /// The photo is kept as an upload (uploadedFile hands it back) and becomes that report's photo.
    /// </summary>
    public static object ImageUploador(Req r)
    {
        var user = r.Store.FindUser(r.Get("userId"));
        var record = r.Store.Constructions.Find(r.Int("code1"));
        var photoNo = r.Int("code2");
        byte[] bytes;
        try
        {
            bytes = Convert.FromBase64String(r.Get("image") ?? "");
        }
        catch (FormatException)
        {
            bytes = Array.Empty<byte>();
        }
        if (user == null || record == null || record.UserId != user.LoginId || photoNo == null || bytes.Length == 0)
            return Codes.Reply(Codes.ServerError);

        var isPng = bytes.Length > 4 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G';
        var file = new UploadedFile
        {
            Id = r.Store.Uploads.Count + 1,
            ImageType = r.Int("imageType") ?? 0,
            Code1 = record.ReportNo.ToString(CultureInfo.InvariantCulture),
            Code2 = photoNo.Value.ToString(CultureInfo.InvariantCulture),
            FileName = $"construction_{record.ReportNo}_{photoNo}" + (isPng ? ".png" : ".jpg"),
        };
        var dir = Path.Combine(r.Store.WorkDir, "uploads", "construction", file.Code1);
        Directory.CreateDirectory(dir);
        file.Path = Path.Combine(dir, file.Id + "_" + file.FileName);
        File.WriteAllBytes(file.Path, bytes);
        r.Store.Uploads.Add(file);
        record.Photos[photoNo.Value] = file.Id;
        return Codes.Reply(Codes.OK);
    }

    private static JsonObject Reported(ConstructionRecord record)
    {
        var reply = Codes.Reply(Codes.OK);
        reply["reportNo"] = record.ReportNo;
        return reply;
    }

    private static JsonArray Copy(IEnumerable<JsonObject> items) => new(items.Select(i => i.DeepClone()).ToArray());
}
