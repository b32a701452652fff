/*
 * Shows a modal dialog that fills labels with a message and with date, hour meter, country, state
 * and city from a CyvobexInfoModel, using "-" for missing values. The static Show builds a fresh
 * dialog and calls ShowModal, which sets the labels and posts the modal display to the main
 * thread. The close button only closes the modal, while the update button first invokes the stored
 * callback with the button as argument and then closes it.
 */
using Zenvilix.Libs.Controllers;
using CyvoBex.Models;
using CyvoBex.Commons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CyvoBexInfoDialog : UCBase {

        private UpdateEvent _callBack;

        public UpdateEvent callBack {
            get { return _callBack; }
            set {
                _callBack = value;
                OnPropertyChanged("callBack");
            }
        }
        /// <summary>
        /// Holds the most recently created dialog; each Show call replaces it.
        /// </summary>
        private static CyvoBexInfoDialog cyvobexDialog;
        private CyvobexInfoModel cyvobexInfo;

        public CyvoBexInfoDialog() {
            InitializeComponent();
        }

        public static void Show(UpdateEvent Callback = null, CyvobexInfoModel _cyvobexInfo = null , string msg = null) {
            MainPage.Shared.SetEnableInteraction(false);
            cyvobexDialog = new CyvoBexInfoDialog();
            cyvobexDialog.ShowModal(Callback,_cyvobexInfo,msg);
            MainPage.Shared.SetEnableInteraction(true);
        }

        public delegate void UpdateEvent(object obj);

        public void ShowModal(UpdateEvent Callback = null , CyvobexInfoModel _cyvobexInfo = null, string msg = null) {
            callBack = Callback;
            cyvobexInfo = _cyvobexInfo;
            txtMsg.Text = msg;
            // _cyvobexInfo must not be null; each field below is read from it directly.
            txtDays.Text = cyvobexInfo.date ?? "-";
            txtHours.Text = cyvobexInfo.hourMeter.HasValue ? cyvobexInfo.hourMeter.ToString() : "-";
            txtCountry.Text = cyvobexInfo.countryName ?? "-";
            txtState.Text = cyvobexInfo.prefectureName ?? "-";
            // City falls back to county, then to "-" when both are null.
            txtCity.Text = cyvobexInfo.city ?? cyvobexInfo.county ?? "-";
            // Posting to the main thread means the modal may appear after Show has already
            // re-enabled interaction.
            Device.BeginInvokeOnMainThread(() => {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, false);
            });
        }

        private void btnCloseClicked(object sender, System.EventArgs e) {
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }

        private void btnUpdateClicked(object sender, System.EventArgs e) {
            // With no callback set, this button behaves like close.
            callBack?.Invoke(sender);
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }
    }
}
