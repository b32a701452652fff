namespace CyvoBex.Models
{
    /// <summary>
    /// One photo entry of a Sw2 report as reportRegistor sends it (its photoList).
    /// </summary>
    public class PhotoList
    {
        public string fileFlg { get; set; }
        public string fileNo { get; set; }
        public string appFileComment { get; set; }
        public string title { get; set; }
        public string imageKbn { get; set; }
        public string uuid { get; set; }
    }
}
