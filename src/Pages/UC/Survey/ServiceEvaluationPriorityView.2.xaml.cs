namespace CyvoBex.Pages.UC.Survey
{
    public partial class ServiceEvaluationPriorityView : UCBase
    {
    }
}
