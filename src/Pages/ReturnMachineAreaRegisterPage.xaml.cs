/*
 * Lets the user create, edit or delete a return-machine area held in one CustomerAreaModel, with
 * the page as its own binding context. Opened with an input model, the page takes only its AreaNo
 * and asks the detail service for the full record, which then replaces the model. The map button
 * passes a partial copy through the static CommonArea.CustomerArea slot. When that page closes,
 * OnReloadAfterClosePage copies distance and coordinates back, reverse-geocodes a name and empties
 * the slot. Register checks ValidateData, asks for confirmation and sends every field, while
 * delete sends only the area number with a delete flag. Before each request, any pending request
 * of the same service is cancelled.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Commons;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Models;

using Plugin.Geolocator;

using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
    public partial class ReturnMachineAreaRegisterPage : PageBase
    {
        /// <summary>
        /// Backing field; stays null until the getter first runs or the setter assigns it.
        /// </summary>
        private CustomerAreaModel _CustomerArea;
        public CustomerAreaModel CustomerArea
        {
            get
            {
                // A new area starts with all four flags on and an hour meter of "2000".
                if (_CustomerArea == null)
                {
                    _CustomerArea = new CustomerAreaModel()
                    {
                        WarningCurrentlyInProgressFlg = true,
                        HourMeterFlg = true,
                        PeriodicServiceNoticeFlg = true,
                        PeriodicServiceNowDueFlg = true,
                        HourMeter = "2000"
                    };
                }
                return _CustomerArea;
            }
            set
            {
                _CustomerArea = value;
                // Raising the change lets bindings on CustomerArea.* move to the replacement
                // model, for example the one returned by the detail service.
                OnPropertyChanged(nameof(CustomerArea));
            }
        }

        /// <summary>
        /// Kept so that a pending request can be cancelled before a new one of the same kind
        /// starts.
        /// </summary>
        ReturnMachineAreaDetailService returnMachineAreaDetail;
        ReturnMachineAreaRegisterService returnMachineAreaRegister;

        /// <summary>
        /// Reload data in page after close page inside 
        /// </summary>
        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();
            //case search address on map
            if (CommonArea.CustomerArea != null)
            {
                if (CustomerArea.SearchRangeDistance != CommonArea.CustomerArea.SearchRangeDistance)
                {
                    CustomerArea.SearchRangeDistance = CommonArea.CustomerArea.SearchRangeDistance;
                }
                // The name is derived again when either coordinate changed, or when none exists
                // yet; an existing name with unchanged coordinates is kept.
                if ((CustomerArea.SearchRangeFromIdo != CommonArea.CustomerArea.SearchRangeFromIdo
                    || CustomerArea.SearchRangeFromKeido != CommonArea.CustomerArea.SearchRangeFromKeido)
                    || string.IsNullOrEmpty(CustomerArea.AreaName))
                {
                    CustomerArea.SearchRangeFromIdo = CommonArea.CustomerArea.SearchRangeFromIdo;
                    CustomerArea.SearchRangeFromKeido = CommonArea.CustomerArea.SearchRangeFromKeido;
                    if (CustomerArea.SearchRangeFromIdo != null && CustomerArea.SearchRangeFromKeido != null)
                    {
                        // The lookup is queued on the main thread, so this method returns and
                        // empties the shared slot before the address arrives. The lambda reads
                        // only this page's model, which already holds the new coordinates.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                // SearchRangeFromIdo is passed as the Position latitude and
                                // SearchRangeFromKeido as its longitude.
                                var address = await CrossGeolocator.Current.GetAddressesForPositionAsync(new Plugin.Geolocator.Abstractions.Position(CustomerArea.SearchRangeFromIdo.GetValueOrDefault(), CustomerArea.SearchRangeFromKeido.GetValueOrDefault()));
                                var fullAddress = (address != null) ? address.FirstOrDefault() : null;
                                if (fullAddress != null)
                                {
                                    // string.Format turns null parts into empty text, so a null
                                    // SubLocality with Locality "A" and AdminArea "B" gives " A
                                    // B".
                                    CustomerArea.AreaName = string.Format("{0} {1} {2}", fullAddress.SubLocality, fullAddress.Locality, fullAddress.AdminArea);
                                }
                                else
                                {
                                    CustomerArea.AreaName = string.Empty;
                                }
                            }
                            catch
                            {
                                // Any failure of the lookup leaves an empty name, which
                                // ValidateData then rejects.
                                CustomerArea.AreaName = string.Empty;
                            }
                        });
                    }
                    else
                    {
                        // With either coordinate missing there is nothing to look up, so the name
                        // is emptied.
                        CustomerArea.AreaName = string.Empty;
                    }
                }
                // Emptying the slot stops a later reload, after some other page closes, from
                // applying these map values again.
                CommonArea.CustomerArea = null;
            }
        }

        /// <summary>
        /// Override:Called when Init Data
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            // A parameter means an existing area is edited; without one the lazy defaults describe
            // a new area.
            if (InputParameter != null)
            {
                var areaModel = InputParameter as CustomerAreaModel;
                CustomerArea.AreaNo = areaModel.AreaNo;
                GetDataFromServer();
            }
        }

        /// <summary>
        /// Override:Called when Reload View
        /// </summary>
        public override void OnInit()
        {
            // For an existing area the inputs and checkboxes stay blank until the detail callback
            // fills them.
            if (InputParameter != null)
            {
                txtCusName.Placeholder = "";
                txtRadius.Placeholder = "";
                txtLatSelected.Placeholder = "";
                txtLongSelected.Placeholder = "";
                txtAreaName.Placeholder = "";
                txtHourMeter.Placeholder = "";
                txtHourMeter.Text = "";
                cbxDTC.IsChecked = false;
                cbxNotOcc.IsChecked = false;
                cbxNowDueOcc.IsChecked = false;
                cbxHourMeter.IsChecked = false;
            }
            base.OnInit();
        }

        public ReturnMachineAreaRegisterPage()
        {
            // The context is set before InitializeComponent so that bindings in the markup resolve
            // against this page.
            BindingContext = this;
            InitializeComponent();
        }

        #region Private Method

        private void GetDataFromServer()
        {
            // A new area has no number, so nothing is fetched.
            if (CustomerArea.AreaNo != null)
            {
                if (returnMachineAreaDetail != null)
                {
                    returnMachineAreaDetail.Cancel();
                    returnMachineAreaDetail = null;
                }
                returnMachineAreaDetail = new ReturnMachineAreaDetailService();
                returnMachineAreaDetail.GetDetailRegisterArea((sender, errorCode, returnObject) =>
                {
                    
                    // These controls are filled on every outcome from the model as it stands when
                    // the callback begins, before any returned model replaces it.
                    txtCusName.Placeholder = AppResources.UC_Search_CustomerName;
                    txtRadius.Placeholder = AppResources.Radius;
                    txtLatSelected.Placeholder = AppResources.UC_Search_Range_Latitude;
                    txtLongSelected.Placeholder = AppResources.UC_Search_Range_Longitude;
                    txtAreaName.Placeholder = AppResources.Area_Name;
                    txtHourMeter.Placeholder = AppResources.UC_Search_HourMeter;
                    txtHourMeter.Text = CustomerArea.HourMeter;
                    cbxDTC.IsChecked = CustomerArea.WarningCurrentlyInProgressFlg;
                    cbxNotOcc.IsChecked = CustomerArea.PeriodicServiceNoticeFlg;
                    cbxNowDueOcc.IsChecked = CustomerArea.PeriodicServiceNowDueFlg;
                    cbxHourMeter.IsChecked = CustomerArea.HourMeterFlg;
                    if (errorCode == ErrorCode.OK)
                    {
                        if (returnObject != null)
                        {
                            CustomerArea = returnObject as CustomerAreaModel;
                        }
                        // Tells the user when the stored area lacks a distance or either
                        // coordinate.
                        if ((string.IsNullOrEmpty(CustomerArea.SearchRangeDistance)) || (CustomerArea.SearchRangeFromIdo == null || CustomerArea.SearchRangeFromKeido == null))
                        {
                            MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK);
                        }
                    };
                }, returnMachineAreaDetail.BuildParameters(CustomerArea.AreaNo.GetValueOrDefault()));
            }
        }

        /// <summary>
        /// Returns false at the first rule that fails. For example, a distance of "0" fails, but
        /// "0.0" parses and is not the string "0", so it passes. The hour meter "0" fails only
        /// while HourMeterFlg is set.
        /// </summary>
        private bool ValidateData()
        {
            if (CustomerArea == null)
            {
                return false;
            }
            //case register data
            if (string.IsNullOrEmpty(CustomerArea.CustomerAreaName))
            {
                return false;
            }
            // The distance must parse as a double under the current culture; the parsed value
            // itself is not used.
            if (!double.TryParse(CustomerArea.SearchRangeDistance, out double customerSearchRange))
            {
                return false;
            }
            if (CustomerArea.SearchRangeDistance.Equals("0"))
            {
                return false;
            }
            if (CustomerArea.SearchRangeFromIdo == null)
            {
                return false;
            }
            if (CustomerArea.SearchRangeFromKeido == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(CustomerArea.AreaName))
            {
                return false;
            }
            // "00" or a non-numeric text such as "abc" passes here; the register path then sends
            // such text as the parsed integer or as null.
            if (CustomerArea.HourMeterFlg)
            {
                if (string.IsNullOrEmpty(CustomerArea.HourMeter) || CustomerArea.HourMeter.Equals("0"))
                {
                    return false;
                }
            }
            //pass all case
            return true;
        }

        /// <summary>
        /// With isDeleteData and a model present, only the area number and delete flag 1 are sent.
        /// Otherwise the whole area is sent with delete flag 0, which registers it.
        /// </summary>
        private void RegisterDataToServer(bool isDeleteData = false)
        {
            if (isDeleteData && CustomerArea != null)
            {
                if (returnMachineAreaRegister != null)
                {
                    returnMachineAreaRegister.Cancel();
                    returnMachineAreaRegister = null;
                }
                returnMachineAreaRegister = new ReturnMachineAreaRegisterService();
                returnMachineAreaRegister.RegisterArea((sender, errorCode, returnObject) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        // After a successful removal, pressing OK replaces the navigation root
                        // with the area list page.
                        MessageBox.Show("", AppResources.ReturnMachine_Remove_Success_Msg, MessageBox.ButtonType.OK,
                                (MessageBox instance, MessageBox.MessageResult result) =>
                                {
                                    MainPage.Shared.CloseModal();
                                    if (result == MessageBox.MessageResult.OK)
                                    {
                                        MainPage.Shared.ShowAsRoot("ReturnMachineAreaPage", MainPage.AnimationType.FaceInFaceOut, true);
                                    }
                                });
                    }
                }, returnMachineAreaRegister.BuildParameters(customerNameArea:null,searchRangeDistance:null,searchRangeFromIdo:null,searchRangeFromKeido:null,areaName:null,areaNumber:CustomerArea.AreaNo,areaDelFlg: 1));
            }
            else
            {
                if (returnMachineAreaRegister != null)
                {
                    returnMachineAreaRegister.Cancel();
                    returnMachineAreaRegister = null;
                }
                returnMachineAreaRegister = new ReturnMachineAreaRegisterService();
                // d stays 0 if parsing fails; on the register button path ValidateData has already
                // ensured it parses.
                double.TryParse(CustomerArea.SearchRangeDistance, out double d);
                // Each boolean flag is sent as 1 or 0.
                var dtcFlg = (CustomerArea.WarningCurrentlyInProgressFlg ? 1 : 0);
                var periodSNoticeFlg = (CustomerArea.PeriodicServiceNoticeFlg ? 1 : 0);
                var periodSNowDueFlg = (CustomerArea.PeriodicServiceNowDueFlg ? 1 : 0);
                var hourMeterFlg = (CustomerArea.HourMeterFlg ? 1 : 0);
                int? hourMeterInt = null;
                // The hour meter is sent only when it is an integer; "2000.5" is sent as null.
                if (int.TryParse(CustomerArea.HourMeter, out int hourMeter))
                {
                    hourMeterInt = hourMeter;
                }
                returnMachineAreaRegister.RegisterArea((sender, errorCode, returnObject) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        if (returnObject != null)
                        {
                            // A new area takes the number returned by the server, so a later
                            // register on this page carries that number instead of none.
                            if (CustomerArea.AreaNo == null)
                            {
                                // The returned object is unboxed as an int.
                                CustomerArea.AreaNo = (int)returnObject;
                            }
                        }
                        // Unlike a removal, a successful register only closes the dialog and stays
                        // on this page.
                        MessageBox.Show("", AppResources.ReturnMachine_Register_Success_Msg, MessageBox.ButtonType.OK,
                                (MessageBox instance, MessageBox.MessageResult result) =>
                                {
                                    MainPage.Shared.CloseModal();
                                });
                    }
                }, returnMachineAreaRegister.BuildParameters(customerNameArea: CustomerArea.CustomerAreaName, searchRangeDistance: d, searchRangeFromIdo: CustomerArea.SearchRangeFromIdo, searchRangeFromKeido: CustomerArea.SearchRangeFromKeido, areaName: CustomerArea.AreaName, areaNumber: CustomerArea.AreaNo, warningCurrentlyInProgressFlg: dtcFlg, periodicServiceNoticeFlg: periodSNoticeFlg, periodicServiceNowDueFlg: periodSNowDueFlg, hourMeterFlg: hourMeterFlg, hourMeter: hourMeterInt,areaDelFlg: 0));
            }
        }
        #endregion  

        #region Events

        /// <summary>
        /// Only the name, distance and coordinates go to the map page; AreaName is not sent and is
        /// derived again on return.
        /// </summary>
        private void btnOpenMapClicked(object sender, EventArgs args)
        {
            CommonArea.CustomerArea = new CustomerAreaModel()
            {
                CustomerAreaName = CustomerArea.CustomerAreaName,
                SearchRangeDistance = CustomerArea.SearchRangeDistance,
                SearchRangeFromIdo = CustomerArea.SearchRangeFromIdo,
                SearchRangeFromKeido = CustomerArea.SearchRangeFromKeido,
            };
            MainPage.Shared.Show("ReturnMachineAreaMapPage", MainPage.AnimationType.FaceInFaceOut, true);
        }

        /// <summary>
        /// Delete data selected
        /// </summary>
        private void btnDeleteClicked(object sender, EventArgs args)
        {
            Log.WriteAction(Log.ActionName.Method, "Delete Area");
            // The request is sent only after the user confirms with OK; both buttons close the
            // dialog first.
            MessageBox.Show("", AppResources.ReturnMachine_Area_Remove, MessageBox.ButtonType.OkCancel,
                            (MessageBox instance, MessageBox.MessageResult result) =>
                            {
                                if (result == MessageBox.MessageResult.OK)
                                {
                                    MainPage.Shared.CloseModal();
                                    RegisterDataToServer(true);
                                }
                                else if(result == MessageBox.MessageResult.Cancel)
                                {
                                    MainPage.Shared.CloseModal();
                                }
                            });
        }

        private void btnRegisterClicked(object sender, EventArgs args)
        {
            Log.WriteAction(Log.ActionName.Method, "Register Area");
            // The data is validated before the confirmation dialog appears, so an invalid area
            // never reaches RegisterDataToServer from here.
            if (!ValidateData())
            {
                MessageBox.Show("", AppResources.ReturnMachine_Valid_Incorrect_Message, MessageBox.ButtonType.OK);
                return;
            }
            MessageBox.Show("", AppResources.ReturnMachine_Area_Regist, MessageBox.ButtonType.OkCancel,
                            (MessageBox instance, MessageBox.MessageResult result) =>
                            {
                                if (result == MessageBox.MessageResult.OK)
                                {
                                    MainPage.Shared.CloseModal();
                                    // Calls the register path, which sends every field and delete
                                    // flag 0.
                                    RegisterDataToServer(false);
                                }
                                else if (result == MessageBox.MessageResult.Cancel)
                                {
                                    MainPage.Shared.CloseModal();
                                }
                            });
        }

        void btnClearCustomerAreaNameClicked(object sender, EventArgs args)
        {
            // A null name fails ValidateData until the user enters another one.
            CustomerArea.CustomerAreaName = null;
        }

        void btnClearDistanceClicked(object sender, EventArgs args)
        {
            // A null distance fails ValidateData, which needs a parseable value.
            CustomerArea.SearchRangeDistance = null;
        }

        void btnClearHourMeterClicked(object sender, EventArgs args)
        {
            // A null hour meter blocks registering only while HourMeterFlg is set.
            CustomerArea.HourMeter = null;
        }

        void btnClearAreaNameClicked(object sender, EventArgs args)
        {
            // With no area name, the next return from the map derives one again even if the
            // coordinates are unchanged.
            CustomerArea.AreaName = null;
        }
        #endregion
    }
}
