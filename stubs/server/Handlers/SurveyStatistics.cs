// Stand-in for the app's server: survey statistics (src/Services/SurveyStatisticsListService.cs and
// src/Services/SurveyStatistics/*), each figure computed from the final answers in the survey store
// (stubs/server/SurveyData.cs, data/surveys.json).
// The store's shape: surveys [surveyId, surveyName, inputFrom, inputTo, targetCount, detailDispFlg, serialNumbers,
// questions [questionId, questionNo, question, quetionPattern, parentFlg, parentQuetionId, freeInputFlg,
// freeInputChoiceId, graphType, companyId, choices [choiceId, choice, score, itemNo, competitorId]]] and results
// [surveyResultId, surveyId, serialNumber, inputDate, saveFlg (0 temporary, 1 final), answers [questionId, choiceIds,
// answerFreeinput, answerImageUrl], the machine's type, model, summary model, orgId and use]; each field is told at
// the top of SurveyData.cs. A survey register stores its answer sheet with SurveyData.Register(result) (added, or
// replaced by surveyResultId) and every figure below follows it.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CyvoBex.Server.Handlers;

/// <summary>
/// Every graph call sends sw2UserId, surveyId, deviceLanguage and year (the years chosen in the search
/// box, comma separated; none: every year). sw2EvaluationItem also filters on dealerId (an
/// organisation's id, or the name path of a group of them), katashiki (machine types), scmModel (models
/// or summary models) and applicableUsesCd (uses), each comma separated. Only final answers (saveFlg 1)
/// count. A percentage is the share of those who answered the question, except the periodic
/// inspection's circle, whose shares are of all the choices picked (they add up to 100).
/// An unknown survey answers 1002.
/// </summary>
public static class SurveyStatistics
{
    private const int PageSize = 10;

    /// <summary>sw2SurveyStatisticsList: sortFlg (0/1 name, 2/3 end of input, 6/7 achievement; even ascending), startRecord (1-based), 10 a page.</summary>
    public static object List(Req r)
    {
        var d = r.Store.Surveys;
        var rows = d.Surveys.Select(s => (s, a: d.AchievementFigures(s, d.FinalResults(s.SurveyId))));
        var sort = r.Int("sortFlg") ?? 0;
        Func<(Survey s, int a), object> key = (sort / 2) switch
        {
            0 => x => x.s.SurveyName,
            1 => x => x.s.InputTo,
            3 => x => x.a,
            _ => x => x.s.SurveyId,
        };
        var sorted = (sort % 2 == 0 ? rows.OrderBy(key) : rows.OrderByDescending(key)).ToList();
        var reply = Codes.Reply(Codes.OK);
        reply["surveyStatisticsCount"] = sorted.Count;
        reply["surveyStatisticsList"] = new JsonArray(Page(sorted, r).Select(x => (JsonNode)new JsonObject
        {
            ["surveyId"] = x.s.SurveyId,
            ["surveyName"] = x.s.SurveyName,
            ["inputTo"] = x.s.InputTo,
            ["achievementFigures"] = x.a,
            ["detailDispFlg"] = x.s.DetailDispFlg,
        }).ToArray());
        return reply;
    }

    /// <summary>sw2SurveySearchInfo: the search box's choices for a survey: its machines' types, models and summary models, the organisations, the uses, and the years its final answers were given in.</summary>
    public static object SearchInfo(Req r)
    {
        var d = r.Store.Surveys;
        var s = d.Find(r.Int("surveyId"));
        if (s == null)
            return Codes.Reply(Codes.ServerError);
        var machines = d.Machines.Where(m => s.SerialNumbers.Contains(m.SerialNumber)).ToList();
        var reply = Codes.Reply(Codes.OK);
        reply["machineTypeList"] = Array(machines.GroupBy(m => m.MachineType), t => new JsonObject
        {
            ["machineType"] = t.Key,
            ["modelList"] = Array(t.GroupBy(m => m.Model), g => new JsonObject
            {
                ["model"] = g.Key,
                ["summaryModelList"] = Array(g.Select(m => m.SummaryModel).Distinct(), x => JsonValue.Create(x)),
            }),
        });
        reply["orgLv1List"] = Array(d.Orgs, o => Org(o, 1));
        reply["applivableUsesList"] = Array(d.ApplicableUses, u => new JsonObject { ["applivableUses"] = u.Name, ["applivableUsesId"] = u.Id });
        reply["yearList"] = Array(d.FinalResults(s.SurveyId).Select(x => x.Year).Distinct().OrderBy(y => y), y => JsonValue.Create(y));
        return reply;
    }

    /// <summary>orgLv{n}List's entry: lv{n}Name and lv{n}Id for a leaf, else orgLv{n+1}List.</summary>
    private static JsonNode Org(SurveyOrg o, int level)
    {
        var node = new JsonObject { ["lv" + level + "Name"] = o.Name };
        if (o.Children == null)
            node["lv" + level + "Id"] = o.Id;
        else
            node["orgLv" + (level + 1) + "List"] = Array(o.Children, c => Org(c, level + 1));
        return node;
    }

    /// <summary>sw2EvaluationItem: per evaluation item, our own and each competitor's average level, with how often each level was chosen.</summary>
    public static object EvaluationItem(Req r)
    {
        if (!Open(r, true, out var s, out var results, out var reply))
            return reply;
        var parents = s.Questions.Where(q => q.GraphType == 1 && q.ParentFlg == 1).ToList();
        var chart = new JsonArray();
        foreach (var parent in parents)
        {
            var company = parent.CompanyId ?? 0;
            var rows = s.Questions.Where(q => q.ParentQuetionId == parent.QuestionId).Select(q =>
            {
                var chosen = results.Select(x => x.Answer(q.QuestionId)?.ChoiceIds.FirstOrDefault())
                    .Select(id => q.Choices.FirstOrDefault(c => c.ChoiceId == id)).Where(c => c != null).ToList();
                return (q, chosen, average: chosen.Count == 0 ? 0 : Math.Round(chosen.Average(c => c.Score ?? 0), 2));
            }).ToList();
            var max = rows.Count == 0 ? 0 : rows.Max(x => x.average);
            var min = rows.Count == 0 ? 0 : rows.Min(x => x.average);
            foreach (var (q, chosen, average) in rows)
            {
                chart.Add(new JsonObject
                {
                    ["companyId"] = company,
                    ["itemNo"] = q.QuestionNo,
                    ["item"] = q.Question,
                    ["averageEvaluation"] = average,
                    // Our own best item is green (1), the worst red (2).
                    ["colorEvaluation"] = company != 0 || max == min ? 0 : average == max ? 1 : average == min ? 2 : 0,
                    ["choiceList"] = Array(q.Choices, c =>
                    {
                        var count = chosen.Count(x => x.ChoiceId == c.ChoiceId);
                        return new JsonObject
                        {
                            ["choiceName"] = c.Choice,
                            ["summaryCount"] = count,
                            ["choicePercentage"] = chosen.Count == 0 ? 0 : (int)Math.Round(count * 100.0 / chosen.Count),
                        };
                    }),
                });
            }
        }
        var levels = s.Questions.FirstOrDefault(q => q.GraphType == 1 && q.ParentFlg == 0)?.Choices.OrderBy(c => c.Score).ToList();
        if (levels != null && levels.Count > 0)
            reply["evaluationLvText"] = levels[0].Score + ": " + levels[0].Choice + " - " + levels[^1].Score + ": " + levels[^1].Choice;
        var competitorIds = parents.Select(p => p.CompanyId ?? 0).Where(c => c != 0).ToHashSet();
        reply["competitorList"] = Array(r.Store.Surveys.Competitors.Where(c => competitorIds.Contains(c.CompetitorId)),
            c => new JsonObject { ["competitorId"] = c.CompetitorId, ["competitorName"] = c.CompetitorName });
        reply["chartList"] = chart;
        return reply;
    }

    /// <summary>sw2ExpectedService: how many wanted each service.</summary>
    public static object ExpectedService(Req r) => ChoiceList(r, 7, "expectedServiceList", (q, c, row) =>
    {
        row["choiceId"] = c.ChoiceId;
        row["choiceCount"] = row["count"]!.DeepClone();
    });

    /// <summary>sw2ImportanceInPurchasing: how many named each point as important when buying.</summary>
    public static object ImportanceInPurchasing(Req r) => ChoiceList(r, 6, "importanceInPurchasingList", (q, c, row) =>
    {
        row["choiceId"] = c.ChoiceId;
        row["choiceCount"] = row["count"]!.DeepClone();
        row["freeInputFlg"] = FreeInput(q, c);
    });

    /// <summary>sw2MaintenanceReason: how many gave each reason, and which competitors maintain the machines of those who gave it.</summary>
    public static object MaintenanceReason(Req r) => ChoiceList(r, 5, "maintenanceReasonList", (q, c, row, results, s) =>
    {
        row["itemId"] = c.ChoiceId.ToString(CultureInfo.InvariantCulture);
        row["freeInputFlg"] = FreeInput(q, c);
        row["choiceCount"] = row["count"]!.DeepClone();
        var byCompetitor = s.Questions.Where(x => x.Choices.Any(o => o.CompetitorId != null)).ToList();
        var competitors = results.Where(x => x.Answer(q.QuestionId)?.ChoiceIds.Contains(c.ChoiceId) == true)
            .SelectMany(x => byCompetitor.SelectMany(cq => cq.Choices.Where(o => o.CompetitorId != null && x.Answer(cq.QuestionId)?.ChoiceIds.Contains(o.ChoiceId) == true)))
            .GroupBy(o => o.CompetitorId).ToList();
        if (competitors.Count > 0)
            row["competitorAnswerCountList"] = Array(competitors, g => new JsonObject
            {
                ["competitorName"] = r.Store.Surveys.Competitors.FirstOrDefault(x => x.CompetitorId == g.Key)?.CompetitorName,
                ["competitorAnswerCount"] = g.Count(),
            });
    });

    /// <summary>sw2PeriodicInspection: how many have each part checked; the shares are of all the parts named.</summary>
    public static object PeriodicInspection(Req r) => ChoiceList(r, 4, "periodicInspectionList", (q, c, row, results, s) =>
    {
        row["itemId"] = c.ChoiceId.ToString(CultureInfo.InvariantCulture);
        row["freeInputFlg"] = FreeInput(q, c);
        row["itemAnswerCount"] = row["count"]!.DeepClone();
        var picks = results.Sum(x => x.Answer(q.QuestionId)?.ChoiceIds.Count ?? 0);
        row["answerPercentage"] = picks == 0 ? 0 : Math.Round((int)row["count"]! * 100.0 / picks, 1);
    });

    /// <summary>sw2ServiceBestBland: how many named each brand the best for service.</summary>
    public static object ServiceBestBland(Req r) => ChoiceList(r, 2, "serviceBestBland", (q, c, row) =>
    {
        row["itemId"] = c.ChoiceId;
        row["summaryCount"] = row["count"]!.DeepClone();
        row["freeInputFlg"] = FreeInput(q, c);
        row.Remove("answerPercentage");
    });

    /// <summary>sw2ServiceCoverHrChart: the hours the answers want service to cover, counted in bands of 500 (summaryName: the band's start) from 0 to the highest band named.</summary>
    public static object ServiceCoverHrChart(Req r)
    {
        if (!Open(r, false, out var s, out var results, out var reply))
            return reply;
        var q = s.Questions.FirstOrDefault(x => x.GraphType == 0);
        var bands = results.Select(x => x.Answer(q?.QuestionId ?? 0)?.AnswerFreeinput)
            .Select(t => double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? (int?)((int)(v / 500) * 500) : null)
            .Where(b => b != null).Select(b => b.Value).ToList();
        var top = bands.Count == 0 ? -1 : bands.Max();
        reply["serviceCoverHrChart"] = Array(Enumerable.Range(0, top / 500 + 1).Select(i => i * 500),
            b => new JsonObject { ["summaryName"] = b, ["summaryCount"] = bands.Count(x => x == b) });
        return reply;
    }

    /// <summary>
    /// sw2ServiceEvaluationPriority: per evaluation item, priority (the share of answers that ranked it)
    /// and csPoint (our own average level for it).
    /// </summary>
    public static object ServiceEvaluationPriority(Req r)
    {
        if (!Open(r, false, out var s, out var results, out var reply))
            return reply;
        var q = s.Questions.FirstOrDefault(x => x.GraphType == 3);
        var answered = results.Where(x => x.Answer(q?.QuestionId ?? 0)?.ChoiceIds.Count > 0).ToList();
        var own = s.Questions.FirstOrDefault(x => x.GraphType == 1 && x.ParentFlg == 1 && (x.CompanyId ?? 0) == 0);
        reply["serviceEvaluationPriorityList"] = Array(q?.Choices ?? new List<SurveyChoice>(), c =>
        {
            var item = s.Questions.FirstOrDefault(x => x.ParentQuetionId == own?.QuestionId && x.QuestionNo == c.ItemNo);
            var levels = results.Select(x => x.Answer(item?.QuestionId ?? 0)?.ChoiceIds.FirstOrDefault())
                .Select(id => item?.Choices.FirstOrDefault(o => o.ChoiceId == id)?.Score).Where(v => v != null).ToList();
            return new JsonObject
            {
                ["itemNo"] = c.ItemNo,
                ["itemId"] = c.ChoiceId,
                ["item"] = c.Choice,
                ["priority"] = answered.Count == 0 ? 0 : Math.Round(answered.Count(x => x.Answer(q.QuestionId).ChoiceIds.Contains(c.ChoiceId)) / (double)answered.Count, 2),
                ["csPoint"] = levels.Count == 0 ? 0 : Math.Round(levels.Average(v => v.Value), 2),
            };
        });
        return reply;
    }

    /// <summary>
    /// sw2SurveyFreeInputList: apiFlg (the graph, GlobalData.GraphType) names the question, choiceId its
    /// choice; the texts written with that choice, newest first, 10 a page from startRecord.
    /// </summary>
    public static object FreeInputList(Req r)
    {
        if (!Open(r, false, out var s, out var results, out var reply))
            return reply;
        var q = s.Questions.FirstOrDefault(x => x.GraphType == r.Int("apiFlg"));
        var choiceId = r.Int("choiceId");
        var texts = results.Select(x => (x, a: x.Answer(q?.QuestionId ?? 0)))
            .Where(t => t.a != null && t.a.ChoiceIds.Contains(choiceId ?? 0) && !string.IsNullOrEmpty(t.a.AnswerFreeinput))
            .OrderByDescending(t => t.x.InputDate).ThenByDescending(t => t.x.SurveyResultId).Select(t => t.a.AnswerFreeinput).ToList();
        reply["freeInputCount"] = texts.Count;
        reply["questionNo"] = q?.QuestionNo.ToString(CultureInfo.InvariantCulture);
        reply["questionName"] = q?.Question;
        reply["freeInputList"] = Array(Page(texts, r), t => new JsonObject { ["freeInputText"] = t });
        return reply;
    }

    /// <summary>
    /// One row per choice of the graph's question: itemNo (its place), item, count and answerPercentage;
    /// fill renames and adds the fields that graph's reply has.
    /// </summary>
    private static object ChoiceList(Req r, int graphType, string listName, Action<SurveyQuestion, SurveyChoice, JsonObject> fill) =>
        ChoiceList(r, graphType, listName, (q, c, row, results, s) => fill(q, c, row));

    private static object ChoiceList(Req r, int graphType, string listName,
        Action<SurveyQuestion, SurveyChoice, JsonObject, List<SurveyResult>, Survey> fill)
    {
        if (!Open(r, false, out var s, out var results, out var reply))
            return reply;
        var q = s.Questions.FirstOrDefault(x => x.GraphType == graphType);
        var answered = results.Count(x => x.Answer(q?.QuestionId ?? 0)?.ChoiceIds.Count > 0);
        reply[listName] = Array((q?.Choices ?? new List<SurveyChoice>()).Select((c, i) => (c, i)), t =>
        {
            var count = results.Count(x => x.Answer(q.QuestionId)?.ChoiceIds.Contains(t.c.ChoiceId) == true);
            var row = new JsonObject
            {
                ["itemNo"] = t.i + 1,
                ["item"] = t.c.Choice,
                ["count"] = count,
                ["answerPercentage"] = answered == 0 ? 0 : Math.Round(count * 100.0 / answered, 1),
            };
            fill(q, t.c, row, results, s);
            row.Remove("count");
            return row;
        });
        return reply;
    }

    private static int FreeInput(SurveyQuestion q, SurveyChoice c) => q.FreeInputFlg == 1 && q.FreeInputChoiceId == c.ChoiceId ? 1 : 0;

    /// <summary>The survey and its final answers in the years asked for (and, with criteria, the search box's other choices); the reply's head.</summary>
    private static bool Open(Req r, bool criteria, out Survey survey, out List<SurveyResult> results, out JsonObject reply)
    {
        var d = r.Store.Surveys;
        survey = d.Find(r.Int("surveyId"));
        results = null;
        if (survey == null)
        {
            reply = Codes.Reply(Codes.ServerError);
            return false;
        }
        IEnumerable<SurveyResult> rows = d.FinalResults(survey.SurveyId);
        rows = Match(rows, r.Get("year"), x => new[] { x.Year });
        if (criteria)
        {
            rows = Match(rows, r.Get("dealerId"), x => d.OrgCodes(x.OrgId));
            rows = Match(rows, r.Get("katashiki"), x => new[] { x.MachineType });
            rows = Match(rows, r.Get("scmModel"), x => new[] { x.Model, x.SummaryModel });
            rows = Match(rows, r.Get("applicableUsesCd"), x => new[] { x.ApplicableUsesId });
        }
        results = rows.ToList();
        reply = Codes.Reply(Codes.OK);
        reply["surveyId"] = survey.SurveyId;
        reply["surveyName"] = survey.SurveyName;
        reply["achievementFigures"] = d.AchievementFigures(survey, results);
        return true;
    }

    /// <summary>The results one of whose values is among the comma-separated choices; all of them when nothing was chosen.</summary>
    private static IEnumerable<SurveyResult> Match(IEnumerable<SurveyResult> rows, string csv, Func<SurveyResult, IEnumerable<string>> values)
    {
        if (string.IsNullOrEmpty(csv))
            return rows;
        var chosen = csv.Split(',').Select(x => x.Trim()).ToHashSet();
        return rows.Where(x => values(x).Any(chosen.Contains));
    }

    private static List<T> Page<T>(List<T> rows, Req r) =>
        rows.Skip(Math.Max((r.Int("startRecord") ?? 1) - 1, 0)).Take(PageSize).ToList();

    private static JsonArray Array<T>(IEnumerable<T> items, Func<T, JsonNode> row) => new(items.Select(row).ToArray());
}
