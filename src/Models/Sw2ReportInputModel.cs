namespace CyvoBex.Models
{
    /// <summary>
    /// One input item of the Sw2 report screens: its title and the values it offers or shows
    /// (the work list hands the workflow history to ApplyHistoryDialog in one).
    /// </summary>
    public class Sw2ReportInputModel : ModelBase
    {
        public string title { get; set; }
        public object itemSource { get; set; }
    }
}
