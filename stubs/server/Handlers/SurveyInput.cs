// Stand-in for the app's server: the survey input screens (src/Services/SurveyMachineListService.cs, SurveyListService.cs,
// SurveyHistoryListService.cs, SurveyDetailService.cs, surveyRegisterService.cs), on the survey store that the
// statistics read (stubs/server/SurveyData.cs, data/surveys.json): a register adds or replaces a stored answer sheet.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

public static class SurveyInput
{
    /// <summary>
    /// surveyMachineList: the shared machine search (MachineSearch). surveyInput 1, or an inputDateFrom/To
    /// (yyyy-MM-dd, either end open), keeps the machines with a stored answer given on those days. Each row's
    /// surveyFlg is 1 when the machine has a stored answer (its history opens).
    /// </summary>
    public static object MachineList(Req r)
    {
        var results = r.Store.Surveys.Results;
        var from = Dates.Parse(r.Get("inputDateFrom"));
        var to = Dates.Parse(r.Get("inputDateTo"));
        Func<MachineRecord, bool> filter = null;
        if (r.Get("surveyInput") == "1" || from != null || to != null)
            filter = m => results.Any(x => x.SerialNumber == m.SerialNumber && InDays(x.InputDate, from, to));
        return MachineSearch.Answer(r, filter,
            (m, row) => row["surveyFlg"] = results.Any(x => x.SerialNumber == m.SerialNumber) ? 1 : 0);
    }

    /// <summary>
    /// sw2SurveyList: the surveys open for the machine (serialNumber among the survey's machines, today within
    /// inputFrom - inputTo). sortFlg: 0/1 end of input, 2/3 name (even ascending); startRecord 1-based, 10 a page.
    /// </summary>
    public static object List(Req r)
    {
        if (Sw2.Refused(r, false, out _, out _) is { } refused)
            return refused;
        var serial = MachineSearch.Number(r, "serialNumber");
        var now = DateTime.Now;
        var open = r.Store.Surveys.Surveys.Where(s => s.SerialNumbers.Contains(serial ?? -1)
            && Parse(s.InputFrom) <= now && now <= Parse(s.InputTo));
        Func<Survey, IComparable> key = (r.Int("sortFlg") ?? 1) / 2 == 1 ? s => s.SurveyName : s => Parse(s.InputTo);
        var sorted = ((r.Int("sortFlg") ?? 1) % 2 == 0 ? open.OrderBy(key) : open.OrderByDescending(key)).ThenBy(s => s.SurveyId).ToList();
        var reply = Codes.Reply(Codes.OK);
        reply["serialNumber"] = r.Store.Machines.Find(serial)?.ManufacturerSerialNumber;
        reply["surveyCount"] = sorted.Count;
        reply["surveyList"] = new JsonArray(MachineSearch.Page(sorted, r.Int("startRecord")).Select(s => (JsonNode)new JsonObject
        {
            ["surveyId"] = s.SurveyId,
            ["surveyName"] = s.SurveyName,
            ["inputFrom"] = s.InputFrom,
            ["inputTo"] = s.InputTo,
        }).ToArray());
        return reply;
    }

    /// <summary>
    /// sw2SurveyHistoryList: the machine's stored answers (serialNumber), given between InputDateFrom and
    /// InputDateTo (yyyy-MM-dd, either end open). sortFlg: 0/1 input date, 2/3 survey name, 4/5 position, 6/7
    /// saveFlg (even ascending); startRecord 1-based, 10 a page. position is the answerer's position's name.
    /// </summary>
    public static object HistoryList(Req r)
    {
        if (Sw2.Refused(r, false, out _, out _) is { } refused)
            return refused;
        var d = r.Store.Surveys;
        var serial = MachineSearch.Number(r, "serialNumber");
        var from = Dates.Parse(r.Get("InputDateFrom"));
        var to = Dates.Parse(r.Get("InputDateTo"));
        var rows = d.Results.Where(x => x.SerialNumber == serial && InDays(x.InputDate, from, to))
            .Select(x => (x, name: d.Find(x.SurveyId)?.SurveyName, position: PositionName(d, x.Position))).ToList();
        var sort = r.Int("sortFlg") ?? 1;
        Func<(SurveyResult x, string name, string position), IComparable> key = (sort / 2) switch
        {
            1 => t => t.name ?? "",
            2 => t => t.position ?? "",
            3 => t => t.x.SaveFlg,
            _ => t => t.x.InputDate ?? "",
        };
        var sorted = (sort % 2 == 0 ? rows.OrderBy(key) : rows.OrderByDescending(key)).ThenBy(t => t.x.SurveyResultId).ToList();
        var reply = Codes.Reply(Codes.OK);
        reply["surveyResultCount"] = sorted.Count;
        reply["surveyResultList"] = new JsonArray(MachineSearch.Page(sorted, r.Int("startRecord")).Select(t => (JsonNode)new JsonObject
        {
            ["surveyResultId"] = t.x.SurveyResultId,
            ["surveyId"] = t.x.SurveyId,
            ["saveFlg"] = t.x.SaveFlg,
            ["surveyName"] = t.name,
            ["inputDate"] = t.x.InputDate,
            ["position"] = t.position,
        }).ToArray());
        return reply;
    }

    /// <summary>
    /// sw2SurveyDetail: the survey's questions of every pattern with their choices, and, with a surveyResultId,
    /// that stored answer's header and answers (editableFlg 0 when it is the asking user's, 1 otherwise); the
    /// answerers' positions always. An unknown survey or answer sheet answers 1002.
    /// </summary>
    public static object Detail(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Surveys;
        var survey = d.Find(r.Int("surveyId"));
        var result = r.Int("surveyResultId") is { } id ? d.Results.FirstOrDefault(x => x.SurveyResultId == id) : null;
        if (survey == null || (r.Int("surveyResultId") != null && result == null))
            return Codes.Reply(Codes.ServerError);

        var reply = Codes.Reply(Codes.OK);
        reply["editableFlg"] = result == null || result.Sw2UserId == who.Sw2UserId ? 0 : 1;
        reply["surveyName"] = survey.SurveyName;
        reply["questionCount"] = survey.Questions.Count;
        reply["positionChoiceList"] = new JsonArray(d.PositionChoiceList.Select(c => (JsonNode)Choice(c)).ToArray());
        if (result != null)
        {
            reply["kigyoName"] = result.KigyoName;
            reply["answerUser"] = result.AnswerUser;
            reply["position"] = result.Position?.ToString(CultureInfo.InvariantCulture);
            reply["positionOther"] = result.PositionOther;
            reply["hourMeter"] = result.HourMeter;
            reply["surveyDate"] = result.InputDate;
            reply["saveFlg"] = result.SaveFlg;
        }
        reply["questionList"] = new JsonArray(survey.Questions.Select(q =>
        {
            var answer = result?.Answer(q.QuestionId);
            var node = new JsonObject
            {
                ["questionId"] = q.QuestionId,
                ["questionNo"] = q.QuestionNo,
                ["question"] = q.Question,
                ["quetionPattern"] = q.QuetionPattern,
                ["parentFlg"] = q.ParentFlg,
                ["freeInputFlg"] = q.FreeInputFlg,
                ["freeInputCaption"] = q.FreeInputCaption,
                ["mustAnswerFlg"] = q.MustAnswerFlg,
                ["choiceList"] = new JsonArray(q.Choices.Select(c => (JsonNode)Choice(c)).ToArray()),
                ["answerChoiceList"] = new JsonArray((answer?.ChoiceIds ?? new List<int>()).Select(c => (JsonNode)new JsonObject
                {
                    ["answerChoiceId"] = c,
                    ["choice"] = q.Choices.FirstOrDefault(x => x.ChoiceId == c)?.Choice,
                }).ToArray()),
            };
            if (q.FreeInputChoiceId != null)
                node["freeInputChoiceId"] = q.FreeInputChoiceId;
            if (q.MultiChoiceMax != null)
                node["multiChoiceMax"] = q.MultiChoiceMax;
            if (q.ParentQuetionId != null)
                node["parentQuetionId"] = q.ParentQuetionId;
            if (q.ParentChoiceId != null)
                node["parentChoiceId"] = q.ParentChoiceId;
            if (answer?.AnswerFreeinput != null)
                node["answerFreeinput"] = answer.AnswerFreeinput;
            if (answer?.AnswerImageUrl != null)
                node["answerImageUrl"] = answer.AnswerImageUrl;
            return (JsonNode)node;
        }).ToArray());
        return reply;
    }

    /// <summary>
    /// sw2SurveyRegister (JSON): stores the answer sheet (saveFlg 0 temporary, 1 final) under surveyResultId, or,
    /// without one, under the user's temporary sheet of that survey and machine (a new one when there is none);
    /// surveyDelFlg 1 removes it. inputDate is yyyy-MM-dd; questionList [{questionId, answerFreeinput,
    /// answerImageEditFlg (1: the stored photo is dropped, fileUploador sends the new one), answerChoiceList
    /// [{answerChoiceId}]}]. Replies surveyResultId; an unknown survey, sheet or unreadable date answers 1002.
    /// </summary>
    public static object Register(Req r)
    {
        if (Sw2.Refused(r, false, out var who, out _) is { } refused)
            return refused;
        var d = r.Store.Surveys;
        var survey = d.Find(r.Int("surveyId"));
        var serial = MachineSearch.Number(r, "serialNumber");
        var inputDate = Dates.Parse(r.Get("inputDate"));
        var id = r.Int("surveyResultId");
        var old = id != null
            ? d.Results.FirstOrDefault(x => x.SurveyResultId == id)
            : d.Results.FirstOrDefault(x => x.SurveyId == survey?.SurveyId && x.SerialNumber == serial && x.SaveFlg == 0 && x.Sw2UserId == who.Sw2UserId);
        if (survey == null || serial == null || (id != null && old == null) || (r.Get("inputDate") != null && inputDate == null))
            return Codes.Reply(Codes.ServerError);

        var reply = Codes.Reply(Codes.OK);
        if (r.Get("surveyDelFlg") == "1")
        {
            d.Results.Remove(old);
            reply["surveyResultId"] = old?.SurveyResultId;
            return reply;
        }
        var result = new SurveyResult
        {
            SurveyResultId = old?.SurveyResultId ?? 0,
            SurveyId = survey.SurveyId,
            SerialNumber = serial.Value,
            Sw2UserId = who.Sw2UserId,
            KigyoName = r.Get("kigyoName"),
            AnswerUser = r.Get("answerUser"),
            Position = r.Int("position"),
            PositionOther = r.Get("positionOther"),
            HourMeter = MachineSearch.Number(r, "hourMeter"),
            InputDate = inputDate == null ? null : Dates.D(inputDate.Value),
            SaveFlg = r.Int("saveFlg") ?? 0,
            Ido = MachineSearch.Number(r, "ido"),
            Keido = MachineSearch.Number(r, "keido"),
        };
        foreach (var q in JsonNode.Parse(r.Get("questionList") ?? "[]")?.AsArray() ?? new JsonArray())
        {
            var questionId = Int(q?["questionId"]) ?? 0;
            result.Answers.Add(new SurveyAnswer
            {
                QuestionId = questionId,
                ChoiceIds = (q?["answerChoiceList"]?.AsArray() ?? new JsonArray()).Select(c => Int(c?["answerChoiceId"])).OfType<int>().ToList(),
                AnswerFreeinput = q?["answerFreeinput"]?.ToString(),
                AnswerImageUrl = Int(q?["answerImageEditFlg"]) == 1 ? null : old?.Answer(questionId)?.AnswerImageUrl,
            });
        }
        reply["surveyResultId"] = d.Register(result).SurveyResultId;
        return reply;
    }

    /// <summary>fileUploador's survey photo (imageType 1: code1 the surveyResultId, code2 the questionId) becomes that answer's image.</summary>
    public static void ImageUploaded(Req r, UploadedFile file, string url)
    {
        var result = r.Store.Surveys.Results.FirstOrDefault(x => x.SurveyResultId.ToString(CultureInfo.InvariantCulture) == file.Code1);
        if (result == null || !int.TryParse(file.Code2, out var questionId))
            return;
        var answer = result.Answer(questionId);
        if (answer == null)
            result.Answers.Add(answer = new SurveyAnswer { QuestionId = questionId });
        answer.AnswerImageUrl = url;
    }

    private static JsonObject Choice(SurveyChoice c) => new() { ["choiceId"] = c.ChoiceId, ["choice"] = c.Choice };

    private static string PositionName(SurveyData d, int? position) =>
        d.PositionChoiceList.FirstOrDefault(c => c.ChoiceId == position)?.Choice;

    private static DateTime Parse(string dateTime) =>
        DateTime.ParseExact(dateTime, Dates.DateTime, CultureInfo.InvariantCulture);

    private static bool InDays(string inputDate, DateTime? from, DateTime? to) =>
        Dates.Parse(inputDate) is { } day ? (from == null || day >= from) && (to == null || day <= to) : from == null && to == null;

    /// <summary>A number sent as a JSON number or as text.</summary>
    private static int? Int(JsonNode node) =>
        node is JsonValue v && (v.TryGetValue<int>(out var n) || (v.TryGetValue<string>(out var s) && int.TryParse(s, out n))) ? n : null;
}
