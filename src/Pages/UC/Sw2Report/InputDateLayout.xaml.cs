/*
 * A date input control that binds to itself and exposes the input model and optional minimum and
 * maximum selection dates as change-notifying properties. It passes its clear and calendar-open
 * actions on to subscribers, and clears the model's data itself only when no one handles clearing.
 */
using CyvoBex.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputDateLayout: UCBase
    {
        public event EventHandler BeforeOpenCalendarClicked;

        private DateTime? _maxDateSelection;
        public DateTime? maxDateSelection
        {
            get => _maxDateSelection;
            set { _maxDateSelection = value; OnPropertyChanged(nameof(maxDateSelection)); }
        }

        private DateTime? _minDateSelection;
        public DateTime? minDateSelection
        {
            get => _minDateSelection;
            set { _minDateSelection = value; OnPropertyChanged(nameof(minDateSelection)); }
        }


        private Sw2ReportInputModel _inputData;
        public event EventHandler BtnClearClickedEvent;
        public Sw2ReportInputModel inputData
        {
            get => _inputData;
            set
            {
                _inputData = value; OnPropertyChanged(nameof(inputData));
            }
        }

        public InputDateLayout(
            Sw2ReportInputModel _inputData,
            DateTime? _maxDateSelection = null,
            DateTime? _minDateSelection = null
        )
        {
            inputData = _inputData;
            maxDateSelection = _maxDateSelection;
            minDateSelection = _minDateSelection;
            // The properties are set before the binding context and components, so bindings read
            // the constructor values when they initialise.
            BindingContext = this;
            InitializeComponent();
        }

        void btnClearClicked(Object sender, EventArgs e)
        {
            // When data is already null, no event is raised.
            if (inputData.data == null)
            {
                return;
            }

            // A subscriber takes over clearing completely, and the model's data is left unchanged
            // here.
            if (BtnClearClickedEvent != null)
            {
                BtnClearClickedEvent?.Invoke(this, e);
                return;
            }
            inputData.data = null;
        }

        void RCalendar_BeforeOpenCalendarEvent(Object sender, EventArgs e)
        {
            // The event is raised again with this layout as sender instead of the original sender.
            BeforeOpenCalendarClicked?.Invoke(this, e);
        }
    }
}
