namespace CyvoBex.Models
{
    /// <summary>
    /// Ids of the Sw2 report input's rows that the validation checks by name.
    /// </summary>
    public enum Sw2ReportInputType
    {
        /// <summary>The hour meter reading (hours): a number.</summary>
        PianoNo = 1
    }
}
