/*
 * A Xamarin.Forms control that binds its XAML to itself, exposes one report input model, and
 * forwards its two button taps to subscribers, emptying the model's data and code before passing
 * on the clear tap.
 */
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using System;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC.Sw2Report
{
    public partial class InputTextButtonLayout : UCBase
    {
        private Sw2ReportInputModel _inputData;
        public event EventHandler btnClickedEvent;
        public event EventHandler btnClearClickedEvent;

        public Sw2ReportInputModel inputData
        {
            set
            {
                _inputData = value;
                OnPropertyChanged(nameof(inputData));
            }
            get { return _inputData; }
        }

        public InputTextButtonLayout(Sw2ReportInputModel _inputData)
        {
            // The parameter shadows the field, so this goes through the property setter, which
            // also raises PropertyChanged.
            this.inputData = _inputData;
            this.BindingContext = this;
            InitializeComponent();
        }

        void RButton_Clicked(System.Object sender, System.EventArgs e)
        {
            if (this.btnClickedEvent != null)
            {
                this.btnClickedEvent(this,e);
            }
        }

        private void btnClearClicked(object sender, EventArgs e)
        {
            // The model is emptied before the event fires, so handlers already see the cleared
            // data and code.
            inputData.data = null;
            inputData.code = null;
            btnClearClickedEvent?.Invoke(this, e);
        }
    }
}
