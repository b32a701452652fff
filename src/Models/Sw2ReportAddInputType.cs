namespace CyvoBex.Models
{
    /// <summary>
    /// Ids of the Sw2 report input's select rows that the validation treats on their own.
    /// </summary>
    public enum Sw2ReportAddInputType
    {
        /// <summary>The campaign number: required only while there are campaigns to choose.</summary>
        AddInputCampaignCode = 36
    }
}
