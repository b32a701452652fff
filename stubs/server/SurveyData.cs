// Stand-in for the app's server: the survey store (data/surveys.json). The surveys with their questions,
// choices and competitors, the machines they apply to, and the stored answers (results).
using System.Text.Json.Serialization;

namespace CyvoBex.Server;

/// <summary>
/// The survey store, shared by every survey handler; changes stay in memory.
///
/// Survey: surveyId, surveyName, inputFrom/inputTo ("yyyy-MM-dd HH:mm"), targetCount (the answers
/// aimed at: achievementFigures is final answers * 100 / targetCount), detailDispFlg (1: its
/// statistics can be opened), serialNumbers (the machines it applies to) and questions.
/// Question: questionId, questionNo, question, quetionPattern (0 parent/sub-parent, 1 combo box,
/// 2 multi combo box, 3 child choice, 4 rank, 5 calendar (answered "yyyy/MM/dd"), 6 time in 10 minutes, 7 time in half
/// hours (both answered "H:m"), 8 number, 9 free input,
/// 10 camera, 11 subtitle), parentFlg, parentQuetionId, parentChoiceId, mustAnswerFlg,
/// multiChoiceMax, freeInputFlg, freeInputCaption, freeInputChoiceId (the choice whose answer
/// carries the free text), choices [choiceId, choice, score (evaluation levels), itemNo (a rank
/// choice's evaluation item), competitorId (a choice naming a competitor)].
/// graphType (GlobalData.GraphType, the statistics sub menu's tags) marks the question a graph
/// reads: 0 ServiceCoverHrChart (a number, counted in bands of 500), 1 EvaluationItem (the child
/// questions under a parent: one radar item each, companyId 0 for us or a competitor's id),
/// 2 ServiceBestBland, 3 ServiceEvaluationPriority (a rank of the evaluation items), 4 PeriodicInspection,
/// 5 MaintenanceReason (broken down by the competitor chosen in the question whose choices name
/// competitors), 6 ImportanceInPurchasing, 7 ExpectedService.
///
/// Result (a stored answer sheet): surveyResultId, surveyId, serialNumber, sw2UserId, kigyoName,
/// answerUser, position, positionOther, hourMeter, inputDate ("yyyy-MM-dd"; its year is the year the
/// statistics filter on), saveFlg (0 temporary, 1 final: statistics count final ones only), ido,
/// keido, answers [questionId, choiceIds (in answer order), answerFreeinput (text, number or date as
/// sent), answerImageUrl], and the machine attributes the statistics filter on (machineType, model,
/// summaryModel, orgId, applicableUsesId), filled from the machine by Register.
/// A survey register (sw2SurveyRegister) calls Register: the statistics follow at once.
/// </summary>
public sealed class SurveyData
{
    public List<SurveyChoice> PositionChoiceList { get; set; } = new();
    public List<SurveyUse> ApplicableUses { get; set; } = new();
    public List<SurveyOrg> Orgs { get; set; } = new();
    public List<SurveyCompetitor> Competitors { get; set; } = new();
    public List<SurveyMachine> Machines { get; set; } = new();
    public List<Survey> Surveys { get; set; } = new();
    public List<SurveyResult> Results { get; set; } = new();

    public Survey Find(int? surveyId) => Surveys.FirstOrDefault(s => s.SurveyId == surveyId);

    /// <summary>Adds the result (a new surveyResultId when it has none) or replaces the one with its id; fills its machine attributes.</summary>
    public SurveyResult Register(SurveyResult result)
    {
        if (result.SurveyResultId == 0)
            result.SurveyResultId = Results.Count == 0 ? 1 : Results.Max(x => x.SurveyResultId) + 1;
        FillMachine(result);
        Results.RemoveAll(x => x.SurveyResultId == result.SurveyResultId);
        Results.Add(result);
        return result;
    }

    /// <summary>The final answers of a survey.</summary>
    public IEnumerable<SurveyResult> FinalResults(int surveyId) =>
        Results.Where(x => x.SurveyId == surveyId && x.SaveFlg == 1);

    /// <summary>The machine's latest final answer (the Sw2 machine search and report menu name it), or null.</summary>
    public SurveyResult FinalResultOf(double serialNumber) =>
        Results.Where(x => x.SerialNumber == serialNumber && x.SaveFlg == 1).OrderBy(x => x.InputDate).LastOrDefault();

    public int AchievementFigures(Survey survey, IEnumerable<SurveyResult> finals) =>
        survey.TargetCount <= 0 ? 0 : finals.Count() * 100 / survey.TargetCount;

    /// <summary>Called once the file is read: every stored result gets its machine attributes.</summary>
    public void Loaded()
    {
        foreach (var r in Results)
            FillMachine(r);
    }

    private void FillMachine(SurveyResult r)
    {
        var m = Machines.FirstOrDefault(x => x.SerialNumber == r.SerialNumber);
        if (m == null)
            return;
        r.MachineType ??= m.MachineType;
        r.Model ??= m.Model;
        r.SummaryModel ??= m.SummaryModel;
        r.OrgId ??= m.OrgId;
        r.ApplicableUsesId ??= m.ApplicableUsesId;
    }

    /// <summary>The codes the search box sends for the organisation a leaf id belongs to: its id and the name paths of its groups below the top.</summary>
    public HashSet<string> OrgCodes(string orgId)
    {
        foreach (var top in Orgs)
        {
            var found = new List<string>();
            if (top.FindPath(orgId, top.Name, found))
                return found.ToHashSet();
        }
        return new HashSet<string>();
    }
}

public sealed class Survey
{
    public int SurveyId { get; set; }
    public string SurveyName { get; set; }
    public string InputFrom { get; set; }
    public string InputTo { get; set; }
    public int TargetCount { get; set; }
    public int DetailDispFlg { get; set; }
    public List<double> SerialNumbers { get; set; } = new();
    public List<SurveyQuestion> Questions { get; set; } = new();

}

public sealed class SurveyQuestion
{
    public int QuestionId { get; set; }
    public int QuestionNo { get; set; }
    public string Question { get; set; }
    public int QuetionPattern { get; set; }
    public int ParentFlg { get; set; }
    public int? ParentQuetionId { get; set; }
    public int? ParentChoiceId { get; set; }
    public int MustAnswerFlg { get; set; }
    public int? MultiChoiceMax { get; set; }
    public int FreeInputFlg { get; set; }
    public string FreeInputCaption { get; set; }
    public int? FreeInputChoiceId { get; set; }
    public int? GraphType { get; set; }
    public int? CompanyId { get; set; }
    public List<SurveyChoice> Choices { get; set; } = new();
}

public sealed class SurveyChoice
{
    public int ChoiceId { get; set; }
    public string Choice { get; set; }
    public int? Score { get; set; }
    public int? ItemNo { get; set; }
    public int? CompetitorId { get; set; }
}

public sealed class SurveyUse
{
    public string Id { get; set; }
    public string Name { get; set; }
}

/// <summary>An organisation: a leaf (a dealer) has an id, a group has children.</summary>
public sealed class SurveyOrg
{
    public string Name { get; set; }
    public string Id { get; set; }
    public List<SurveyOrg> Children { get; set; }

    /// <summary>Collects the id of the leaf and the paths ("Japan;Kansai") of the groups under the top that hold it.</summary>
    public bool FindPath(string orgId, string path, List<string> codes)
    {
        if (Children == null)
        {
            if (Id != orgId)
                return false;
            codes.Add(Id);
            return true;
        }
        foreach (var child in Children)
        {
            var childPath = path + ";" + child.Name;
            if (child.FindPath(orgId, childPath, codes))
            {
                if (child.Children != null)
                    codes.Add(childPath);
                return true;
            }
        }
        return false;
    }
}

public sealed class SurveyCompetitor
{
    public int CompetitorId { get; set; }
    public string CompetitorName { get; set; }
}

public sealed class SurveyMachine
{
    public double SerialNumber { get; set; }
    public string MachineType { get; set; }
    public string Model { get; set; }
    public string SummaryModel { get; set; }
    public string OrgId { get; set; }
    public string ApplicableUsesId { get; set; }
}

public sealed class SurveyResult
{
    public int SurveyResultId { get; set; }
    public int SurveyId { get; set; }
    public double SerialNumber { get; set; }
    public string Sw2UserId { get; set; }
    public string KigyoName { get; set; }
    public string AnswerUser { get; set; }
    public int? Position { get; set; }
    public string PositionOther { get; set; }
    public double? HourMeter { get; set; }
    public string InputDate { get; set; }
    public int SaveFlg { get; set; }
    public double? Ido { get; set; }
    public double? Keido { get; set; }
    public List<SurveyAnswer> Answers { get; set; } = new();

    public string MachineType { get; set; }
    public string Model { get; set; }
    public string SummaryModel { get; set; }
    public string OrgId { get; set; }
    public string ApplicableUsesId { get; set; }

    [JsonIgnore] public string Year => InputDate?.Length >= 4 ? InputDate.Substring(0, 4) : null;

    public SurveyAnswer Answer(int questionId) => Answers.FirstOrDefault(a => a.QuestionId == questionId);
}

public sealed class SurveyAnswer
{
    public int QuestionId { get; set; }
    public List<int> ChoiceIds { get; set; } = new();
    public string AnswerFreeinput { get; set; }
    public string AnswerImageUrl { get; set; }
}
