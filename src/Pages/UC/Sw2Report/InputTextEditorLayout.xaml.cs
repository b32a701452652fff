/*
 * Shows an editable text field for one report input, with itself as binding context so its XAML
 * binds to the input model and a length limit; clearing nulls the model's data, and losing focus
 * raises EntryCompletedEvent for listeners.
 */
using CyvoBex.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputTextEditorLayout : UCBase
    {

        Sw2ReportInputModel _inputData;
        public Sw2ReportInputModel inputData
        {
            set
            {
                _inputData = value;
                OnPropertyChanged("inputData");
            }
            get
            {
                return _inputData;
            }
        }

        int? _maxlenght;
        public int? maxlenght
        {
            set
            {
                _maxlenght = value;
                OnPropertyChanged("maxlenght");
            }
            get
            {
                return _maxlenght;
            }
        }

        public InputTextEditorLayout(Sw2ReportInputModel _inputData)
        {
            this.inputData = _inputData;
            // The limit is copied once here, so later changes to the model's maxlength do not
            // reach this property.
            maxlenght = _inputData.maxlength;
            // Binding to this instance lets the XAML read inputData and maxlenght.
            BindingContext = this;
            InitializeComponent();
        }

        private void btnClearClicked(object sender, EventArgs e)
        {
            // Clears the model's value rather than the control's text.
            inputData.data = null;
        }
        public event EventHandler EntryCompletedEvent;

        private void entry_Unfocused(object sender, FocusEventArgs e)
        {
            // Fires on every loss of focus, whether or not the text changed, and passes the focus
            // arguments through.
            EntryCompletedEvent?.Invoke(this, e);
        }
    }
}
