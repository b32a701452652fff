// Stand-in for ZXing.Net.Mobile.Forms.ZXingScannerView: a Forms view that, when scanning starts, "sees" the code
// of env CYVOBEX_SCAN and reports it through Result and OnScanResult.
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public delegate void ScanResultDelegate(Result result);

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false,
                propertyChanged: (b, o, n) => { if ((bool)n) ((ZXingScannerView)b).ScanOnce(); });

        public static readonly BindableProperty ResultProperty =
            BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null, BindingMode.OneWayToSource);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public Result Result
        {
            get => (Result)GetValue(ResultProperty);
            set => SetValue(ResultProperty, value);
        }

        /// <summary>
        /// Reads the setting once each time IsScanning turns true, while the real view keeps
        /// decoding camera frames and can raise OnScanResult many times.
        /// </summary>
        private void ScanOnce()
        {
            var result = ScanSetting.Read();
            if (result == null)
                return;
            Result = result;
            OnScanResult?.Invoke(result);
        }
    }
}
