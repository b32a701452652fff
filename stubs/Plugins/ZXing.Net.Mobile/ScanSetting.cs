// Stand-in for the camera of ZXing.Net.Mobile: the code "seen" is the text of env CYVOBEX_SCAN (unset = nothing
// scanned / the user cancelled), in the format named by env CYVOBEX_SCAN_FORMAT (a ZXing.BarcodeFormat name,
// default QR_CODE).
using System;
using System.Text;
using ZXing;

namespace ZXing.Mobile
{
    internal static class ScanSetting
    {
        public static Result Read()
        {
            var text = Environment.GetEnvironmentVariable("CYVOBEX_SCAN");
            if (string.IsNullOrEmpty(text))
                return null;
            var formatName = Environment.GetEnvironmentVariable("CYVOBEX_SCAN_FORMAT");
            var format = BarcodeFormat.QR_CODE;
            if (!string.IsNullOrWhiteSpace(formatName)
                && (!Enum.TryParse(formatName.Trim(), true, out format) || !Enum.IsDefined(typeof(BarcodeFormat), format)))
                throw new FormatException("CYVOBEX_SCAN_FORMAT is not a ZXing.BarcodeFormat name: " + formatName);
            return new Result(text, Encoding.UTF8.GetBytes(text), new ResultPoint[0], format);
        }
    }
}
