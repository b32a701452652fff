/*
 * Runs a modal customer search: the entered text and the global Sw2 user id go to
 * CustomerInfoGetterService, and its results fill both a typed list and a bound collection. Show
 * builds a fresh dialog, and ShowModal stores the callback, pre-fills the search box and queues
 * the modal on the main thread. Tapping a result row finds the matching model by the row's tag,
 * marks it selected, passes it to the callback and closes the dialog.
 */
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using CyvoBex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using CyvoBex.Commons;
using System.Collections.ObjectModel;


namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerInfoDialog : UCBase
    {
        /// <summary>
        /// Receives the chosen CustomerInfoModel as a plain object.
        /// </summary>
        public delegate void SelectedItemEvent(object obj);

        private SelectedItemEvent _callBack;
        public SelectedItemEvent callBack 
        { 
            get => _callBack;
            set
            {
                _callBack = value;
                OnPropertyChanged("callBack");
            }
        }


        private string _title;
        public string title 
        { 
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged("title");
            }
        }
        /// <summary>
        /// Bound copy of the search results; setting it raises change notification, so the view
        /// refreshes when the whole collection is swapped.
        /// </summary>
        private ObservableCollection<Object> _dataList;
        public ObservableCollection<Object> dataList
        {
            get => _dataList;
            set
            {
                _dataList = value;
                OnPropertyChanged("dataList");
            }
        }

        /// <summary>
        /// Typed results kept for the lookup on tap, alongside the object-typed dataList.
        /// </summary>
        public List<CustomerInfoModel> customerInfoList { get; set; }

        /// <summary>
        /// Holds the most recently shown dialog; each Show call replaces it.
        /// </summary>
        public static CustomerInfoDialog msg = null;

        private CustomerInfoGetterService customerInfoGetterService;

        public CustomerInfoDialog()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this instance.
            this.BindingContext = this;
            InitializeComponent();
            // Pressing Enter in the search box runs the same search as the button.
            txtSearch.Completed += btnSearchClicked;
        }

        public static void Show(SelectedItemEvent Callback = null, string customerName = null)
        {
            // ShowModal only queues the modal, so interaction is re-enabled as soon as the dialog
            // is built, not when it closes.
            MainPage.Shared.SetEnableInteraction(false);
            msg = new CustomerInfoDialog();
            msg.ShowModal(Callback,customerName);
            MainPage.Shared.SetEnableInteraction(true);
        }
        public void ShowModal(SelectedItemEvent Callback = null, string customerName = null)
        {
            callBack = Callback;
            customerInfoList = new List<CustomerInfoModel>();
            txtSearch.Text = customerName;
            Device.BeginInvokeOnMainThread(delegate 
            {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut);
            });
        }

        /// <summary>
        /// Close dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Close(object sender, EventArgs e)
        {
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }

        private void btnSearchClicked(object sender, System.EventArgs e)
        {
            // Empty text shows a validation message and sends no request.
            if (string.IsNullOrEmpty(txtSearch.Text))
            {
                MessageBox.Show("", AppResources.Anketo_validate_question + " " + AppResources.MachineDetail_LR14, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                return;
            }

            // Cancels any request still running before starting the new one.
            if (customerInfoGetterService != null)
            {
                customerInfoGetterService.Cancel();
            }
            customerInfoGetterService = new CustomerInfoGetterService();
            customerInfoGetterService.GetResult((s, errorCode, returnObject) =>
            {
                // A non-OK error code leaves the previous results as they were.
                if (errorCode == ErrorCode.OK)
                {
                    // A null result clears both lists, so no rows are shown.
                    if (returnObject == null)
                    {
                        customerInfoList = null;
                        dataList = null;
                        return;
                    }
                    customerInfoList = returnObject as List<CustomerInfoModel>;
                    dataList = new ObservableCollection<Object>(customerInfoList);
                }
            }, customerInfoGetterService.BuildParameters(GlobalData.Sw2UserId, txtSearch.Text));

           
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            RGridLayout obj = (sender as RGridLayout);
            // Rows without a tag are ignored; the tag is matched against customerCode.
            if (obj.Tag == null) { return; }
            string selectedID = obj.Tag.ToString();
            CustomerInfoModel customerInfo = customerInfoList.First(o => o.customerCode.Equals(selectedID));
            // The model is marked selected before it is handed to the callback.
            customerInfo.isSelected = true;
            callBack?.Invoke(customerInfo);
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }
    }
}
