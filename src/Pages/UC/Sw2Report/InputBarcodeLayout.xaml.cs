/*
 * Provides a Xamarin.Forms input control that binds to its own properties: an input model and two
 * flags that show or hide the QR and search buttons. A tapped QR button scans a code, checks its
 * shape, and hands the text to the qrCodeScanned callback. The search button raises
 * SearchButtonClickedEvent with the control itself, and the clear button empties the model's data.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputBarcodeLayout : UCBase
    {
        /// <summary>
        /// Both callbacks share this signature: the QR callback receives the scanned string, the
        /// search callback receives this control.
        /// </summary>
        public delegate void QrCodeScannedEvent(object rs);
        public QrCodeScannedEvent qrCodeScanned;
        public QrCodeScannedEvent SearchButtonClickedEvent;
        private Sw2ReportInputModel _inputData;
        public Sw2ReportInputModel inputData
        {
            get { return _inputData; }
            set
            {
                    _inputData = value;
                    OnPropertyChanged("inputData");
            }
        }

        private bool _showQrButton;
        public bool showQrButton
        {
            get { return _showQrButton; }
            set
            {
                _showQrButton = value;
                OnPropertyChanged("showQrButton");
            }
        }

        private bool _showSearchButton;
        public bool showSearchButton
        {
            get { return _showSearchButton; }
            set
            {
                _showSearchButton = value;
                OnPropertyChanged("showSearchButton");
            }
        }

        /// <summary>
        /// The properties are assigned before BindingContext is set to this, so the XAML bindings
        /// read the final values when InitializeComponent builds the view.
        /// </summary>
        public InputBarcodeLayout(Sw2ReportInputModel _inputData, bool _showQrButton, bool _showSearchButton)
        {
            inputData = _inputData;
            showQrButton = _showQrButton ;
            showSearchButton = _showSearchButton ;
            BindingContext = this;
            InitializeComponent();
        }
        private async void barcodeClickedEvent(object sender, System.EventArgs e)
        {
            string qrtext = await Utility.ScanQRCode();
            // The text must split into at least three comma-separated parts, so "a,b,c" passes,
            // while "a,b" or an empty scan shows the error and returns without calling back.
            if (string.IsNullOrEmpty(qrtext) || qrtext.Split(',').Length < 3)
            {
                MessageBox.Show(null, AppResources.Sw2_QR_Error_msg, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                return;
            }
            // With no subscriber, a valid scan is dropped silently.
            if (qrCodeScanned != null)
            {
                qrCodeScanned(qrtext);
            }
        }
        private void barSearchClickedEvent(object sender, System.EventArgs e)
        {
            if (SearchButtonClickedEvent != null)
            {
                // Passes the control rather than a value, so the handler reads inputData itself.
                SearchButtonClickedEvent(this);
            }

        }
        private void btnClearClicked(object sender, System.EventArgs e)
        {
            // Only the data field is cleared; inputData must be non-null here.
            inputData.data = null;
        }
    }
}
