/*
 * A time-entry control edits a report input's data as a TimeModel of hour, minute and, when
 * enabled, second. The constructor fixes whether the seconds column shows, then makes itself the
 * binding context and gives the input an empty TimeModel if its data is null. Clear swaps in an
 * empty TimeModel. "Now" fills it from the local clock, first asking through a question dialog
 * when any part is already set.
 */
using System;
using CyvoBex.Models;
using CyvoBex.Resources;
using Zenvilix.Libs;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputTimeLayout : UCBase
    {
        #region Class global vars

        /// <summary>
        /// Both setters below raise change notification, so bound views refresh when the whole
        /// input model is replaced.
        /// </summary>
        Sw2ReportInputModel _inputData;

        public Sw2ReportInputModel inputData
        {
            get
            {
                return _inputData;
            }
            set
            {
                _inputData = value;
                OnPropertyChanged("inputData");

            }
        }

        bool _IsTimeSecondsType;

        public bool IsTimeSecondsType
        {
            get
            {
                return _IsTimeSecondsType;
            }
            set
            {
                _IsTimeSecondsType = value;
                OnPropertyChanged("IsTimeSecondsType");
            }

        }


        #endregion

        public InputTimeLayout(Sw2ReportInputModel _inputData,bool _IsTimeSecondsType = false)
        {
            InitializeComponent();

            this.IsTimeSecondsType = _IsTimeSecondsType;

            // Seconds column is star-sized or zero-width; this runs only here, so later changes to
            // IsTimeSecondsType do not resize it.
            this.secondsWidth.Width = this.IsTimeSecondsType ? GridLength.Star : 0;
            this.lblSec.IsVisible = this.IsTimeSecondsType;

            this.BindingContext = this;

            this.inputData = _inputData;
            if(this.inputData.data == null)
            {
                // Gives the bindings an object to read before any time is entered.
                this.inputData.data = new TimeModel();
            }
        }

        #region Common events
        /// <summary>
        /// On clear button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearClicked(object sender, EventArgs e)
        {
            if (this.inputData != null)
            {
                this.inputData.data = new TimeModel();
            }
        }
        private void btnTimeNowClicked(object sender, EventArgs e)
        {
            bool shouldAsk = false;
            var data = this.inputData.data as TimeModel;
            // If data holds something other than a TimeModel, the cast yields null and no
            // confirmation is asked.
            if(data != null && (data.hour != null || data.minute != null || data.second != null))
            {
                shouldAsk = true;
            }
            if (shouldAsk)
            {
                MessageBox.Show(null, AppResources.Sw2_Report_Get_DateTime_Now_Confirm_Msg, MessageBox.ButtonType.OkCancel, (instance, result) =>
                { //Continue work                        
                    // The modal is closed before the result is checked, so both OK and Cancel
                    // dismiss it.
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);

                    if (result == MessageBox.MessageResult.Ok)
                    {
                        DateTime today = DateTime.Now;
                        // Without seconds the second is forced to 0, e.g. 14:05:37 is stored as
                        // 14:05:00.
                        this.inputData.data = new TimeModel() {
                            hour = today.Hour, 
                            minute = today.Minute,
                            second = this.IsTimeSecondsType ? today.Second : 0
                        };
                    }
                }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
            else
            {
                // Nothing was entered yet, so the current time is filled in without a prompt.
                DateTime today = DateTime.Now;
                this.inputData.data = new TimeModel()
                {
                    hour = today.Hour,
                    minute = today.Minute,
                    second = this.IsTimeSecondsType ? today.Second : 0
                };
            }
        }
        #endregion

    }
}
