/*
 * A modal dialog that lets the user choose a management state for one machine from a single-select
 * combobox and register that choice through a service. The static Show or ShowModal must run
 * first: it stores the callback and title, builds ComboboxData from the machine's state list and
 * preselects the entry whose code matches the given id. The register button asks for confirmation,
 * and on Yes RegisterData sends the request. On success, a message box is shown, then modals are
 * closed and Callback receives the chosen id. The cbxChecked flag tracks whether the combobox
 * popup is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Resources;
using Zenvilix.Libs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using CyvoBex.Services.Sw2;
using CyvoBex.Services;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterDialog : UCBase
    {
        public delegate void SelectorCallback(object sender, object rs);
        private string _title;
        private bool _cbxChecked = false;
        private RComboboxModel _selectedItem;
        private RComboboxList _comboboxView;
        /// <summary>
        /// Set only by ShowModal; RegisterData reads its machineId and lastUpdateDate, so
        /// registering without it would fail.
        /// </summary>
        public Sw2MachineModel sw2Machine;

        double ScrollPositionX = 0;
        double ScrollPositionY = 0;
        /// <summary>
        /// Latest allocated height, passed to the combobox so it can place its popup.
        /// </summary>
        double screenHeight;

        /// <summary>
        /// Kept so a newer registration can cancel one still in flight.
        /// </summary>
        private Sw2ManagementStateRegisterService svc;

        public string title {
            get { return _title; }
            set { 
                _title = value;
                this.OnPropertyChanged("title");
            }
        }

        public bool cbxChecked
        {
            get { return _cbxChecked; }
            set
            {
                _cbxChecked = value;
                this.OnPropertyChanged("cbxChecked");
            }
        }

        /// <summary>
        /// Reading never yields null: after a clear or an unmatched selection, the getter creates a
        /// fresh empty model. Setting also raises isSelected.
        /// </summary>
        public RComboboxModel selectedItem
        {
            get
            {
                if (_selectedItem == null)
                {
                    _selectedItem = new RComboboxModel();
                }
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;
                this.OnPropertyChanged("selectedItem");
                this.OnPropertyChanged("isSelected");
            }
        }

        public bool isSelected
        {
            get { return true; }
        }

        public RComboboxList comboboxView
        {
            get
            {
                if (_comboboxView == null)
                {
                    _comboboxView = new RComboboxList();
                }
                return _comboboxView;
            }
        }

        public List<RComboboxModel> ComboboxData { get; set; } = null;

        /// <summary>
        /// When the view is laid out again with a real width while the popup is open, the popup is
        /// closed.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            screenHeight = height;

            if (width != -1 && cbxChecked)
            {
                comboboxView.Close();
            }
        }

        public RegisterDialog()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this instance's
            // properties.
            BindingContext = this;
            InitializeComponent();
        }

        private void RegisterData()
        {
            if (svc != null)
            {
                svc.Cancel();
            }
            svc = new Sw2ManagementStateRegisterService();
            // On success, the message box's OK handler closes two modals, the first without
            // animation. The callback gets the raw selected id, not the null sent for "-1".
            svc.RegisterMachineState(
                (ServiceBase senderSrv, ErrorCode errorCode, object returnObject) => 
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        MessageBox.Show("", AppResources.MachineDetail_FavSuccess, MessageBox.ButtonType.OK,
                            (MessageBox instance, MessageBox.MessageResult result) => {
                                MainPage.Shared.CloseModal(MainPage.AnimationType.None);
                                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                                Callback?.Invoke(this, selectedItem.id);
                            }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                },
                svc.BuildParameters(sw2Machine.machineId, selectedItem.id == "-1" ? null : selectedItem.id,
                                    sw2Machine.lastUpdateDate, (int)GlobalData.DeviceLanguage, GlobalData.Sw2Token));
        }

        public SelectorCallback Callback { get; set; }
        public static RegisterDialog msg;

        /// <summary>
        /// Interaction is disabled only while the dialog is built; the modal itself is queued to
        /// the main thread, so it may appear after interaction is re-enabled.
        /// </summary>
        public static void Show(SelectorCallback Callback = null, string title = null, object _data = null, object selectedItemID = null)
        {
            MainPage.Shared.SetEnableInteraction(false);
            msg = new RegisterDialog();
            msg.ShowModal(Callback, title, _data, selectedItemID);
            MainPage.Shared.SetEnableInteraction(true);
        }

        public void ShowModal(SelectorCallback Callback = null, string title = null, object _data = null, object _selectedItemID = null)
        {
            this.Callback = Callback;
            this.title = title;
            sw2Machine = _data as Sw2MachineModel;

            // Without a machine or state list, ComboboxData stays as it was (null on a new
            // instance).
            if (sw2Machine != null && sw2Machine.managementStateList != null)
            {
                ComboboxData = new List<RComboboxModel>();
                foreach (ManagementStateList ms in sw2Machine.managementStateList)
                {
                    var item = new RComboboxModel
                    {
                        id = ms.managementStateCode,
                        name = ms.managementStateName,
                        isShow = true
                    };
                    ComboboxData.Add(item);
                    // The id is compared as a string. For example, passing the integer 3 selects
                    // the state whose code is "3"; if codes repeat, the last match wins.
                    if (_selectedItemID != null && ms.managementStateCode == _selectedItemID.ToString())
                    {
                        selectedItem = item;
                    }
                }
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut);
            });
        }

        private void Close(object sender, EventArgs e)
        {
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }

        private void btnClearClicked(object sender, EventArgs e)
        {
            // Resets the selection; the getter then returns a new empty model.
            selectedItem = null;
        }

        private void btnRegisterClicked(object sender, EventArgs e)
        {
            MessageBox.Show("", AppResources.Sw2_Register_Confirm_Msg, MessageBox.ButtonType.YesNo,
                (MessageBox instance, MessageBox.MessageResult result) =>
                {
                    // The confirmation dialog is closed for both answers; only Yes registers.
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                    if (result == MessageBox.MessageResult.Yes)
                    {
                        RegisterData();
                    }
                }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }

        private void OpenSelectorCombobox(object sender, EventArgs e)
        {
            // Opening flips the flag; the close callback flips it back when the popup is
            // dismissed.
            cbxChecked = !cbxChecked;
            comboboxView.ShowModal(grdCbx, screenHeight, ScrollPositionX, ScrollPositionY,
            () =>
            {
                cbxChecked = !cbxChecked;
            },
            RComboboxList.SelectOptions.SingleSelector,
            SelectedEvent,
            ComboboxData,
            selectedItem.id,
            false,
            250);
        }

        private void SelectedEvent(object sender, object rs)
        {
            cbxChecked = !cbxChecked;
            // A null result, or an id with no match in ComboboxData, clears the selection.
            selectedItem = rs != null ? ComboboxData.FirstOrDefault(o => o.id.Equals(rs.ToString())) : null;
        }
    }
}
