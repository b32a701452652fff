/*
 * A Xamarin.Forms control lets a report input be filled either from a single-select popup list or
 * from free text, and stores the result in the shared input model's data. The constructor copies
 * any existing data into the selection before binding to itself. A tap opens the popup, or focuses
 * the entry when text input is enabled. A popup pick is looked up by id and raised through
 * selectedEvent, while the clear button resets both selection and text and raises clearEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    public partial class InputComboboxLayout : UCBase
	{
        public event EventHandler selectedEvent, clearEvent;
        Sw2ReportInputModel _inputData;
        bool _isCbxChecked;
        RComboboxList _comboboxView;
        RComboboxModel _selectedItem;
        string _inputText;
        bool _isEnableTextInput;

        double screenHeight { get; set; }
        ScrollPosition scrollPosition { get; set; }

        public Sw2ReportInputModel inputData { get { return _inputData; } set { _inputData = value; OnPropertyChanged(); } }
        public bool isCbxChecked { get { return _isCbxChecked; } set { _isCbxChecked = value; OnPropertyChanged(); } }
        public RComboboxList comboboxView { get { if (_comboboxView == null) { _comboboxView = new RComboboxList(); } return _comboboxView; } }
        public RComboboxModel selectedItem {
            get
            {
                // Lazily creates an empty model, so the popup's preselected id and bindings always
                // get an object, even after the selection is cleared.
                if (_selectedItem == null)
                {
                    _selectedItem = new RComboboxModel();
                }
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                OnPropertyChanged();
                // In list mode the selection is the stored answer; in text mode the typed text
                // owns inputData.data instead.
                if (!isEnableTextInput)
                {
                   inputData.data = value;
                }
            }
        }

        /// <summary>
        /// In text mode, null or empty text stores null; otherwise the text becomes a model with
        /// both name and code set to it, so "A1" gives name "A1" and code "A1".
        /// </summary>
        public string inputText { get { return _inputText; } set { _inputText = value; OnPropertyChanged();  if (isEnableTextInput) { inputData.data = string.IsNullOrEmpty(value) ? null : new RComboboxModel { name = value, code = value }; } } }

        public bool isEnableTextInput { get { return _isEnableTextInput; } set { _isEnableTextInput = value; OnPropertyChanged(); } }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // A resize while the list is open closes the popup and resets the guard, so the next
            // tap can open it again.
            if(width != -1 && isCbxChecked)
            {
                comboboxView.Close();
                isOpening = false;
            }
        }

        public InputComboboxLayout(Sw2ReportInputModel _inputData, double _screenHeight, ScrollPosition scroll, bool _enableTextInput = false)
		{
            inputData = _inputData;
            screenHeight = _screenHeight;
            scrollPosition = scroll;
            isEnableTextInput = _enableTextInput;
            if (inputData.data != null)
            {
                // Sets the field directly so the setter does not write the same value back into
                // inputData.data.
                _selectedItem = inputData.data as RComboboxModel;
                OnPropertyChanged(nameof(selectedItem));
            }
            BindingContext = this;
            InitializeComponent ();
		}

        /// <summary>
        /// Blocks a second tap while a popup is showing; the popup's close callback or a resize
        /// clears it.
        /// </summary>
        bool isOpening = false;
        void OpenCombobox(object sender, EventArgs args)
        {
            if (isOpening)
            {
                return;
            }
            if (isEnableTextInput)
            {
                inputEntry.Focus();
                return;
            }
            if (inputData.itemSource == null || (inputData.itemSource as List<RComboboxModel>).Count == 0)
            {
                return;
            }
            isOpening = true;
            isCbxChecked = !isCbxChecked;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            RComboboxList.Show(grdCbx, screenHeight, scrollPosition.posX, scrollPosition.posY, () => { isCbxChecked = !isCbxChecked;}, RComboboxList.SelectOptions.SingleSelector, SelectedEvent, inputData.itemSource, (selectedItem.id), null, null, () => { isOpening = false; });
        }

        void SelectedEvent(object sender, object rs)
        {
            isCbxChecked = !isCbxChecked;
            // First throws if no item's id equals the string form of rs.
            selectedItem = rs != null ? (inputData.itemSource as List<RComboboxModel>).First(o => o.id.Equals(rs.ToString())) : null;
            selectedEvent?.Invoke(this, EventArgs.Empty);
        }

        void btnClearClicked(object sender, EventArgs e)
        {
            CLearData();
            clearEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each setter writes inputData.data only in its own mode, so clearing both nulls the data
        /// whichever mode is active.
        /// </summary>
        public void CLearData() {
            selectedItem = null;
            inputText = null;
        }
	}
}
