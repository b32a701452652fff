// Stand-in for ZXing.Mobile.MobileBarcodeScanner: Scan() answers the code of env CYVOBEX_SCAN, or null (cancelled).
using System.Threading.Tasks;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        /// <summary>The text of the scanner screen's cancel button.</summary>
        public string CancelButtonText { get; set; } = "Cancel";

        public Task<Result> Scan() => Task.FromResult(ScanSetting.Read());
    }
}
