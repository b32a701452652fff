/*
 * Shows a checkbox row for a report input, using itself as binding context: the input model picks
 * enabled or disabled checkbox images, and its show-mark flag sets the left indent and the mark
 * column width.
 */
using CyvoBex.Models;
using CyvoBex.Pages.UC.Sw2Report;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC.Sw2Report
{
    public partial class InputCheckboxTypeLayout : UCBase
    {
        private Sw2ReportInputModel _inputData;
        private Thickness _margin;
        /// <summary>
        /// The setter also raises change notices for both image properties, because their values
        /// depend on the model's isEnable.
        /// </summary>
        public Sw2ReportInputModel inputData
        {
            get => _inputData;
            set
            {
                _inputData = value;
                OnPropertyChanged();
                OnPropertyChanged("img_check_off");
                OnPropertyChanged("img_check_on");
            }
        }
        public Thickness margin
        {
            get => _margin;
            set
            {
                _margin = value;
                OnPropertyChanged("margin");
            }
        }
        public string img_check_off
        {
            get => inputData is null || inputData.isEnable is false ? "rec_checkbox_disable_off.png" : "rec_checkbox_off.png";
        }

        public string img_check_on
        {
            get => inputData is null || inputData.isEnable is false ? "rec_checkbox_disable_on.png" : "rec_checkbox_on.png";
        }
        public InputCheckboxTypeLayout(Sw2ReportInputModel _inputData)
        {
            BindingContext = this;
            inputData = _inputData;
            // A null data value becomes false, so data holds a bool before the view is built.
            if (inputData.data is null) inputData.data = (bool)false;
            InitializeComponent();
            // This runs after InitializeComponent, which creates maskCol. With the mark shown, the
            // indent is 20 and the column width is 20; otherwise the indent is 10 and the width is
            // 0.
            margin = new Thickness(inputData.isEnableShowMark ? 20 : 10, 0, 0, 0);
            maskCol.Width = inputData.isEnableShowMark ? 20 : 0;
        }
    }
}
