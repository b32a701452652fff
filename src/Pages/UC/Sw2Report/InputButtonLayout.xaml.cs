using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Models;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputButtonLayout : UCBase
    {
        /// <summary>
        /// If the constructor gets null, the bound paths resolve to nothing and the controls show
        /// their defaults.
        /// </summary>
        private Sw2ReportInputModel _inputData = null;
        /// <summary>
        /// Replacing the model refreshes the title, required mark, button colour, caption and
        /// enabled state together, since all of them bind through this property.
        /// </summary>
        public Sw2ReportInputModel inputData
        {
            //when the value is set (at the constructor) a notification event should be fired
            set
            {
                _inputData = value;
                // The string must match the property name exactly, because the XAML binds through
                // paths like "inputData.title". Renaming the property means updating this string
                // and every binding path.
                OnPropertyChanged("inputData");
            }
            get { return _inputData; }
        }
        /// <summary>
        /// Event for onClick button, which determines what is the next step after clicking the button.
        /// </summary>
        public event EventHandler btnClickedEvent;
        /// <summary>
        /// Initializes a new instance of the <see cref="InputButtonLayout"/> class.
        /// </summary>
        /// <param name="_inputData">_input data.</param>
        public InputButtonLayout(Sw2ReportInputModel _inputData)
        {
            //sets the binding context of this content view
            this.BindingContext = this;
            //passes _inputData to InputData
            this.inputData = _inputData;
            //builds the visual appearance of InputButtonLayout with the controls declared in xaml
            InitializeComponent();
        }
        /// <summary>
        /// Event for clicking the button shown below the question title
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void RButton_Clicked(object sender, EventArgs e)
        {
            //passes the handle to next event (handled by the parent of this ContentView i.e. by Sw2ReportPage) if any assigned
            if (btnClickedEvent != null)
                btnClickedEvent(this, e);
        }
    }
}
