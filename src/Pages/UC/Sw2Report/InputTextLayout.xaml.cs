/*
 * Edits one Sw2ReportInputModel value in a Xamarin.Forms control whose XAML binds to the control
 * itself. The clear button resets the model's data, and losing focus notifies listeners.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Models;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputTextLayout : UCBase
    {

        #region ##### Properties #####

        public event EventHandler EntryCompletedEvent;
        private Sw2ReportInputModel _inputData = null;
        public Sw2ReportInputModel inputData { get { return _inputData; } set { _inputData = value; OnPropertyChanged(); } }

        private int? _maxlenght = null;
        public int? maxlenght { get { return _maxlenght; } set { _maxlenght = value; OnPropertyChanged(); } }

        #endregion
        #region ##### Constructors #####

        public InputTextLayout(Sw2ReportInputModel _inputData)
        {
            inputData = _inputData;
            // The length limit is copied once here, so later changes to the model's maxlength are
            // not picked up.
            maxlenght = _inputData.maxlength;
            // This is set before InitializeComponent so the XAML bindings resolve against
            // inputData and maxlenght.
            BindingContext = this;
            InitializeComponent();
        }

        #endregion

        #region ########## EVENT HANDLERS ##########
        void btnClearClicked(System.Object sender, System.EventArgs e)
        {
            // Clearing does not raise EntryCompletedEvent.
            inputData.data = null;
        }

        void entry_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // This fires on every loss of focus, even when the text is unchanged.
            EntryCompletedEvent?.Invoke(this, e);
        }
        #endregion
    }
}
