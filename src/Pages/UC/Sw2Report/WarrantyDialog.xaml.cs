/*
 * Shows a modal picker of warranty entries, marks the entry whose id matches a given value, and
 * passes the tapped entry to a caller-supplied callback before closing. Show turns off interaction
 * on the main page, builds a new dialog and calls ShowModal, then turns interaction back on.
 * ShowModal copies the input list into warrantyList, fills the bound Data collection, and queues
 * the modal for display on the main thread. A row tap finds the entry by the row's Tag id, marks
 * it selected, invokes the callback and closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WarrantyDialog : UCBase
    {
        private string _title;
        private ObservableCollection<object> _Data;
        private SelectedItemEvent _callBack;
        /// <summary>
        /// Holds the dialog most recently built by Show, and each call replaces it.
        /// </summary>
        private static WarrantyDialog msg;

        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("title");
            }
        }

        public ObservableCollection<object> Data
        {
            get
            {
                // Created on first read, so bindings get an empty collection rather than null
                // before ShowModal runs.
                if (_Data == null)
                {
                    _Data = new ObservableCollection<object>();
                }
                return _Data;
            }
            set
            {
                _Data = value;
                OnPropertyChanged("Data");
            }
        }

        public SelectedItemEvent callBack
        {
            get
            {
                return _callBack;
            }
            set
            {
                _callBack = value;
                OnPropertyChanged("callBack");
            }
        }

        public List<CyvoBex.Models.WarrantyModel> warrantyList { get; set; }

        public WarrantyDialog()
        {
            // The dialog is its own binding source, so the XAML binds straight to title and Data.
            BindingContext = (this);
            InitializeComponent();
        }

        public delegate void SelectedItemEvent(object obj);

        public static void Show(SelectedItemEvent Callback = null, string title = null, object _data = null, object selectedItemID = null)
        {
            MainPage.Shared.SetEnableInteraction(false);
            msg = new WarrantyDialog();
            msg.ShowModal(Callback, title, _data, selectedItemID);
            MainPage.Shared.SetEnableInteraction(true);
        }

        public void ShowModal(SelectedItemEvent Callback = null, string title = null, object _data = null, object _selectedItemID = null)
        {
            callBack = Callback;
            this.title = title;

            warrantyList = new List<CyvoBex.Models.WarrantyModel>();

            //transfer the object
            //for some case this value might be null, this cause the program to get error
            if (_data != null)
            {
                int selectedItemID = -1;
                if (_selectedItemID != null)
                {
                    // The id is parsed from its string form, and -1 means nothing is selected; for
                    // example, "7" selects the entry with warrantyId 7.
                    selectedItemID = int.Parse(_selectedItemID.ToString());
                }

                //start filtering the selected item
                foreach (var obj in _data as List<CyvoBex.Models.WarrantyModel>)
                {
                    //get selected order item
                    obj.isSelected = (selectedItemID != -1 && obj.warrantyId == selectedItemID);
                    // isSelected is set on the caller's own object before Clone, so the input list
                    // is changed as well.
                    warrantyList.Add(obj.Clone());
                }
            }

            // Data is replaced rather than cleared and refilled, and its setter raises
            // PropertyChanged.
            Data = new ObservableCollection<object>(warrantyList);
            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut);
            });
        }

        void Close(object sender, EventArgs e)
        {
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }

        /// <summary>
        /// Handles the Tapped event of the TapGestureRecognizer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            RGridLayout gridTapped = sender as RGridLayout;

            // The row's Tag must parse as an int, or this throws.
            int selectedID = int.Parse(gridTapped.Tag.ToString());

            // First throws if no entry has this id; the entry found is the clone held in
            // warrantyList, not the caller's object.
            var data = warrantyList.First((o) => o.warrantyId == selectedID);
            data.isSelected = true;
            callBack?.Invoke(data);
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }
    }
}
