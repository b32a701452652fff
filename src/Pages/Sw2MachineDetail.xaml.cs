/*
 * Shows the details of one machine and lets the user change its favorite flag and management
 * state. OnLoadData takes the machine id from the input parameter and asks Sw2MachineDetailService
 * for the details. On success it stores the result in Machine, builds the label/value rows in
 * SetDataList and records the favorite flag as the saved baseline. Button handlers open other
 * pages with the loaded Machine, and they do nothing until a load has succeeded. Favorite saving
 * and the management state dialog both change Machine in place; the dialog then calls SetDataList
 * again so the list shows the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Sw2Report;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using Zenvilix.Libs.Controllers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sw2MachineDetail : PageBase {
        #region Properties
        /// <summary>
        /// Computed from the two global flags each time it is read, so it raises no change
        /// notification of its own.
        /// </summary>
        public bool isEnableReportRegister
        {
            get { return GlobalData.sw2UserAuthority || GlobalData.surveyFlg; }
        }

        /// <summary>
        /// Picks the enabled or disabled register image from isEnableReportRegister.
        /// </summary>
        public string registerButtonIcon
        {
            get
            {
                if(!isEnableReportRegister)
                {
                    return AppResources.img_sw2_report_register_disable;
                }
                else
                {
                    return AppResources.img_sw2_report_register;
                }
            }
        }

        Sw2MachineModel _Machine;
        /// <summary>
        /// Holds the detail model returned by the server, not the object passed in as the input
        /// parameter.
        /// </summary>
        public Sw2MachineModel Machine
        {
            get { return this._Machine; }
            set
            {
                this._Machine = value;
                this.OnPropertyChanged("Machine");
            }
        }

        System.Collections.ObjectModel.ObservableCollection<object> _Data;
        public System.Collections.ObjectModel.ObservableCollection<object> Data {
            get { return this._Data; }
            // Besides notifying bindings, the setter pushes the collection straight into lvData.
            // The list is therefore refreshed by assigning a new collection, as SetDataList does,
            // rather than by editing the current one.
            set {
                this._Data = value;
                this.OnPropertyChanged("Data");
                lvData.DataItemsSource = this._Data;
            }
        }

        public bool _isChangeFavorites;
        /// <summary>
        /// True while Machine.favoriteFlg differs from originalFav, meaning there is a favorite
        /// change that has not been saved.
        /// </summary>
        public bool isChangeFavorites
        {
            get => this._isChangeFavorites;
            set
            {
                this._isChangeFavorites = value;
                this.OnPropertyChanged("isChangeFavorites");
            }
        }
        #endregion

        #region Services And Parameter Input Data
        /// <summary>
        /// Each service is kept in a field so a later request can cancel the one still held from an
        /// earlier call.
        /// </summary>
        MachineFavoriteRegisterService favReg_svc;
        Sw2MachineDetailService macDetail_svc;

        /// <summary>
        /// Used as the detail request parameter, is stamped onto the fetched model, and is the
        /// dictionary key when saving the favorite.
        /// </summary>
        long machineId;
        /// <summary>
        /// Favorite state as last loaded or saved; btnFavoritesClicked compares against it.
        /// </summary>
        bool originalFav;
        bool inputSurveyFlg;
        bool inputReportFlg;
        /// <summary>
        /// Code of the currently chosen management state; null means none is chosen or it was
        /// cleared.
        /// </summary>
        string managementStateCodeRegister;

        #endregion

        public Sw2MachineDetail() 
        {
            // Runs before the page is built, and BindingContext is set before InitializeComponent
            // so the XAML bindings resolve against this page.
            PlatformCulture.SetAppLocateBySw2(false);

            this.BindingContext = this;

            InitializeComponent();

            // topBar is created by InitializeComponent, so this must follow it.
            topBar.ScreenTitle = AppResources.Report_ScreenTitle;
        }

        public override void OnLoadData() {
            base.OnLoadData();

            // Without an input parameter, machineId stays 0 and the request is still sent.
            if(this.InputParameter != null)
            {
                Sw2MachineModel inputMac = this.InputParameter as Sw2MachineModel;
                this.machineId = inputMac.machineId;
                this.inputReportFlg = inputMac.reportFlg;
                this.inputSurveyFlg = inputMac.surveyFlg;
                this.inputSurveyFlg = true;
            }

            loadDataFromServer();
        }

        #region Internal Used Methods
        /// <summary>
        /// Cancels any request held from a previous load and then starts a new one. On an error
        /// code or a null result, Machine keeps its previous value.
        /// </summary>
        void loadDataFromServer() 
        {
            if (macDetail_svc != null) 
                macDetail_svc.Cancel();

            macDetail_svc = new Sw2MachineDetailService();
            macDetail_svc.GetMachineDetailInfo((sender, errorCode, returnObject) => 
            {
                if (errorCode == ErrorCode.OK && returnObject != null)
                {
                    Machine = (Sw2MachineModel)returnObject;
                    if(Machine != null)
                    {
                        // Overwrites the id in the response with the page's id, so later
                        // navigation and saves carry the same id.
                        this.Machine.machineId = this.machineId;
                        SetDataList();
                        // Set after the rows are built; this becomes the baseline for detecting
                        // favorite changes.
                        originalFav = Machine.favoriteFlg;
                    }
                }
            }, macDetail_svc.BuildParameters(this.machineId, (int)GlobalData.DeviceLanguage));
        }
        #endregion

        /// <summary>
        /// Builds the rows in a fixed order: four text rows, the management status row, the
        /// delivery date and six counts. The status row is interactive only when the machine has a
        /// non-empty managementStateList.
        /// </summary>
        void SetDataList() 
        {
            var colData = new System.Collections.ObjectModel.ObservableCollection<RowItem> {
                new RowItem { ColumnLabel = AppResources.Sw2_Serial_No, ColumnValue = Machine.scmMachineNumber, IsTextOnly = true },
                new RowItem { ColumnLabel = AppResources.Sw2_Pin_Machine_Number, ColumnValue = Machine.pinMachineNumber, IsTextOnly = true },
                new RowItem { ColumnLabel = AppResources.UC_Search_CustomerName, ColumnValue = Machine.clientName, IsTextOnly = true },
                new RowItem { ColumnLabel = AppResources.Sw2_Service_Org_Name, ColumnValue = Machine.serviceOrgName, IsTextOnly = true }
            };
            if (Machine.managementStateList != null && Machine.managementStateList.Count() > 0) {
                colData.Add(new RowItem {
                    ColumnLabel = AppResources.Sw2_Management_Status,
                    ColumnValue = Machine.scmManagementState,
                    IsManagementState = true
                });
            } else {
                colData.Add(new RowItem {
                    ColumnLabel = AppResources.Sw2_Management_Status,
                    ColumnValue = Machine.scmManagementState,
                    IsTextOnly = true
                });
            }
            // The delivery date is formatted with the date format string from the resources.
            colData.Add(new RowItem { ColumnLabel = AppResources.MachineDetail_LR17, ColumnValue = Utility.FormatDateTime(Machine.deliveryDate, AppResources.MachineDetail_Date_Format), IsTextOnly = true });
            colData.Add(new RowItem { ColumnLabel = AppResources.Sw2_Periodic_Inspection, ColumnValue = Machine.inspectionCnt.ToString(), IsTextOnly = true });
            colData.Add(new RowItem { ColumnLabel = AppResources.Sw2_Free_Patrol, ColumnValue = Machine.freePatrolCnt.ToString(), IsTextOnly = true });
            colData.Add(new RowItem { ColumnLabel = AppResources.Sw2_Report_No_Improvement_Work, ColumnValue = Machine.notExeNumber.ToString(), IsTextOnly = true });
            colData.Add(new RowItem { ColumnLabel = AppResources.Sw2_Delivery, ColumnValue = Machine.deliveryCnt.ToString(), IsTextOnly = true });
            colData.Add(new RowItem { ColumnLabel = AppResources.Sw2_Technical, ColumnValue = Machine.technicalCnt.ToString(), IsTextOnly = true });
            colData.Add(new RowItem { ColumnLabel = AppResources.Sw2_Claim, ColumnValue = Machine.warrantyCnt.ToString(), IsTextOnly = true });
            // Copied into an ObservableCollection<object> and assigned through Data, so the setter
            // rebinds lvData.
            Data = new System.Collections.ObjectModel.ObservableCollection<object>(colData);
        }

        /// <summary>
        /// One label/value row. SetDataList sets exactly one of IsTextOnly and IsManagementState on
        /// each row to choose how it is shown.
        /// </summary>
        public class RowItem : ModelBase
        {
            public string ColumnLabel { get; set; }
            public string ColumnValue { get; set; }
            public bool IsTextOnly { get; set; }
            public bool IsManagementState { get; set; }
        }

        /// <summary>
        /// Copies the pressed label's text to the clipboard and ignores empty text. The copy is not
        /// awaited, so the notice appears right away.
        /// </summary>
        void Handle_LongPressClicked(object sender, EventArgs e) 
        {
            RLabel hours = sender as RLabel;
            if (hours != null && hours != null && !string.IsNullOrEmpty(hours.Text)) 
            {
                Clipboard.SetTextAsync(hours.Text ?? "");
                MainPage.Shared.ShowMessageNotice(AppResources.ClipBoard_Copy_Msg);
            }
        }

        #region Events
        void btnSurveyClicked(object sender, EventArgs e) 
        {
            Log.WriteAction(Log.ActionName.Method, "btnSurveyClicked");

            if (this.Machine != null)
            {
                // Navigation handlers pass the loaded Machine as the next page's parameter.
                MainPage.Shared.Show("SurveyHistoryPage", MainPage.AnimationType.FaceInFaceOut, true, this.Machine);
            }
        }
        
        void btnReportHistoryClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnReportHistoryClicked");
            if (this.Machine != null)
            {
                MainPage.Shared.Show(nameof(Sw2ReportHistoryPage), MainPage.AnimationType.FaceInFaceOut, true, this.Machine);
            }
        }
        
        void btnRegisterReportClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnRegisterReportClicked");
            if (this.Machine != null)
            {
                // The navigation to the report input menu is queued on the main thread.
                Device.BeginInvokeOnMainThread(() => {
                    MainPage.Shared.Show(nameof(Sw2ReportInputMenuPage), MainPage.AnimationType.FaceInFaceOut, true, this.Machine);
                });
            }
        }

        /// <summary>
        /// Does not change the flag itself. It compares the current favoriteFlg with originalFav:
        /// if originalFav is false and the flag is now true, isChangeFavorites becomes true, and
        /// switching the flag back to false clears it again.
        /// </summary>
        void btnFavoritesClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Machine Detail Favorite Clicked");

            if (this.Machine == null)
            {
                return;
            }

            if (Machine.favoriteFlg != originalFav)
            {
                this.isChangeFavorites = true;
            }
            else
            {
                this.isChangeFavorites = false;
            }
        }


        void btnSaveFavoritesClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Machine Detail Save Favorites");

            // The confirmation text depends on whether the value being saved adds or removes the
            // favorite.
            string msg = this.Machine.favoriteFlg ? AppResources.MachineDetail_FavReg : AppResources.MachineDetail_FavDel;

            MessageBox.Show("", msg, MessageBox.ButtonType.OkCancel, (instance, result) => 
            {
                // The modal is closed for both OK and Cancel; only OK sends the request.
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                if (result == MessageBox.MessageResult.OK) 
                {
                    if (favReg_svc != null) 
                        favReg_svc.Cancel();

                    favReg_svc = new MachineFavoriteRegisterService();
                    favReg_svc.FavoriteRegister((senderSrv, errorCode, returnObject) => 
                    {
                        if (errorCode == ErrorCode.OK && returnObject != null)
                        {
                            // The success message is chosen from the flag that was just saved.
                            string resultMsg = this.Machine.favoriteFlg ? AppResources.MachineDetail_FavSuccess : AppResources.RemoveComplete;
                            MessageBox.Show("", resultMsg, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);

                            // Resets the baseline so the unsaved-change state clears and the next
                            // comparison starts from the saved value.
                            this.isChangeFavorites = false;
                            this.originalFav = Machine.favoriteFlg;

                            Sw2MachineModel origenMac = this.InputParameter as Sw2MachineModel;
                            if(origenMac != null)
                            {
                                // Also updates the object passed in as the input parameter, so it
                                // carries the new favorite state.
                                origenMac.favoriteFlg = Machine.favoriteFlg;
                            }
                        }
                    }, favReg_svc.BuildParameters(new Dictionary<string, bool> { { this.machineId.ToString(), Machine.favoriteFlg } }, (int)GlobalData.DeviceLanguage));
                }
            }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }
        
        void btnManagementStateClicked(object sender, EventArgs e)
        {
            // When a state name is shown but no code has been chosen yet, the code is looked up by
            // name so the dialog receives the current state.
            if (!string.IsNullOrEmpty(this.Machine.scmManagementState) && string.IsNullOrEmpty(this.managementStateCodeRegister)) 
            {
                var state = this.Machine.managementStateList.FirstOrDefault(o => o.managementStateName.Equals(this.Machine.scmManagementState));
                if (state != null) 
                {
                    this.managementStateCodeRegister = state.managementStateCode;
                }
            }

            RegisterDialog.Show((s, rs) => 
            {
                // A null result, a missing list or "-1" clears both the code and the name. A code
                // that matches no entry leaves both unchanged.
                if (rs != null && Machine.managementStateList != null && rs.ToString() != "-1") 
                {
                    var sta = this.Machine.managementStateList.FirstOrDefault(o => o.managementStateCode.Equals(rs.ToString()));
                    if (sta != null) 
                    {
                        this.managementStateCodeRegister = sta.managementStateCode;
                        this.Machine.scmManagementState = sta.managementStateName;
                    }
                } 
                else 
                {
                    this.managementStateCodeRegister = null;
                    this.Machine.scmManagementState = null;
                }

                // The rows are rebuilt so the status row shows the new name, or an empty value
                // after clearing.
                SetDataList();
            }, AppResources.Sw2_Management_Status, this.Machine, this.managementStateCodeRegister);
        }

        #endregion
    }
}
