/*
 * Loads one machine's construction report into this page, lets the user edit it, and saves it back
 * together with its photos. OnLoadData reads the serial number and result id from the page input.
 * LoadDataFromServer then fetches the detail, fills the pickers, builds the trouble-shoot rows and
 * the photo grid, and may fill the research location from the device position. SaveClicked runs
 * ValidateQuestion and a warning prompt before SaveSurvey registers the detail; UploadImage then
 * uses the id the server returns to send each changed photo. The loading indicator shown at the
 * start of loading or saving is closed from inside the service callbacks, and bSaveClicked blocks
 * a second save while a dialog is open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Transformations;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Construction;
using CyvoBex.Resources;
using CyvoBex.Services;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Zenvilix.Libs;
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class ConstructionInputPage : PageBase
    {
        /// <summary>
        /// Restores the remembered scroll offset, clamped to what the current tab content allows.
        /// The largest reachable Y is the content height minus the visible height. With content
        /// 1500 and view 600 it is 900, so a stored Y of 1200 scrolls to 900 while a stored Y of
        /// 400 is kept. When the content fits in the view the result is zero or less and the page
        /// scrolls to the top. X is passed through unchanged.
        /// </summary>
        public void ScrollToLastScrollPosition()
        {
            // Without the scroll view there is nothing to move, so the call does nothing.
            if (ConstructionScroll == null) return;
            double maxScrollPosition = GetCurrentTabviewContentHeight() - ConstructionScroll.Height;
            if (maxScrollPosition > 0)
            {
                if (_lastScrollY >= maxScrollPosition)
                {
                    // Each scroll is posted to the main thread and not animated, so the caller may
                    // be on any thread and the jump is instant.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ConstructionScroll.ScrollToAsync(_lastScrollX, maxScrollPosition, false);
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ConstructionScroll.ScrollToAsync(_lastScrollX, _lastScrollY, false);
                    });
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ConstructionScroll.ScrollToAsync(_lastScrollX, 0, false);
                });
            }
        }

        /// <summary>
        /// Shows the loading indicator before the base load runs; the callback in
        /// LoadDataFromServer is what closes it. The input parameter must be a Machine, because its
        /// serial number and result id are read without a null check and become the keys of the
        /// detail request.
        /// </summary>
        public override void OnLoadData()
        {
            MainPage.Shared.ShowLoadingIndcator();
            base.OnLoadData();
            var mac = InputParameter as Machine;
            SerialNumber = mac.SerialNumber;
            ConstructionResultId = mac.ConstructionResultId;
            LoadDataFromServer();
        }

        /// <summary>
        /// Lays out every report photo after the first in a two-column grid of 200-unit rows; photo
        /// 0 is the drawing background handled through paint. iCnt is the number of grid photos and
        /// iRowCnt their row count by integer division. With 5 photos iCnt is 4 and iRowCnt 2, and
        /// the loop places list items 1 to 4 at (column, row) (0,0), (1,0), (0,1) and (1,1). An
        /// empty list gives iCnt -1, so no row or item is added.
        /// </summary>
        private void InitializeImageTabView()
        {
            if (ConstructionDetail == null) return;
            if (ConstructionDetail.ReportPhotoList == null) return;

            var iCnt = ConstructionDetail.ReportPhotoList.Count - 1;
            var iRowCnt = iCnt / 2;

            imageTabView.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            imageTabView.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

            for (int iRow = 0; iRow < iRowCnt; iRow++)
            {
                imageTabView.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(200) });
            }

            int iRowCntData = 0;
            for (var iLoop = 0; iLoop < iCnt; iLoop++)
            {
                // Even loop indexes go to the left column, and each even index after the first
                // moves down one row.
                var iCntColumn = iLoop % 2;

                if (iLoop > 0 && iCntColumn == 0)
                {
                    iRowCntData++;
                }

                // Each cell gets the photo at iLoop + 1, skipping the background photo, and takes
                // the report's editable flag.
                var imgItem = new CyvoBex.Pages.UC.Construction.TakeImageView()
                {
                    EditableFlg = ConstructionDetail.EditableFlg,
                    Photo = ConstructionDetail.ReportPhotoList[iLoop + 1]
                };

                imageTabView.Children.Add(imgItem, iCntColumn, iRowCntData);
            }
        }

        /// <summary>
        /// Requests the construction detail and, inside the async callback, copies it into the
        /// page's bindable state. The order matters: the pickers are filled before
        /// A3TroubleShootVisibleCheck runs, and the photo list must hold index 0 when paint's
        /// background is set. Each branch of the callback that runs to its end closes the loading
        /// indicator shown in OnLoadData; on error it does so without any message.
        /// </summary>
        private void LoadDataFromServer()
        {
            srvDetail = new CyvoBex.Services.ConstructionDetailService();
            // The page already shows its own indicator, so the service's indicator is turned off
            // to avoid showing two.
            srvDetail.ShowLoadingIndicator = false;
            var paramDetail = srvDetail.BuildParameter(SerialNumber, ConstructionResultId);
            srvDetail.SearchConstructionDetailService(async (ServiceBase sender, ErrorCode errorCode, object Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    ConstructionDetail = Data as ConstructionDetail;
                    // The serial number and result id are written back onto the returned detail,
                    // so the later register request carries the same keys.
                    ConstructionDetail.SerialNumber = SerialNumber;
                    ConstructionDetail.ConstructionResultId = ConstructionResultId;
                    // The upper pavement width counts as in use only when the server sent a value
                    // for it; SaveClicked and ValidateQuestion both depend on this flag.
                    PavementWidthToFlg = !string.IsNullOrEmpty(ConstructionDetail.PavementWidthTo);
                    if (!ConstructionDetail.EditableFlg)
                    {
                        // A read-only report disables every view in the first StackLayout of the
                        // content grid, plus the paint area, the rear grid and the register
                        // button. The button is also hidden and collapsed to zero height and
                        // margin, so it leaves no gap.
                        foreach (View item in (grdContent.Children[0] as StackLayout).Children)
                        {
                            item.IsEnabled = false;
                        }
                        //A3TroubleShootで、固定しているのを解除する
                        slA3TroubleShoot.IsEnabled = true;
                        paintTabView.IsEnabled = false;
                        grdRear.IsEnabled = false;
                        btnRegister.IsEnabled = false;
                        btnRegister.IsVisible = false;
                        btnRegister.HeightRequest = 0;
                        btnRegister.Margin = 0;
                    }

                    // WorkVolumeUnitとManualThicknessScaleUnitは、Nullable型になっていて、
                    // そのままだと実態変数の判断(A3Extraのようなバリデーションでは-1かどうか判断できるが、
                    // スライダーだと実態変数となっているので、入力がない時はデフォルト値を入れておく
                    if (ConstructionDetail.WorkVolumeUnit != null)
                        WorkVolumeUnit = (int)ConstructionDetail.WorkVolumeUnit;
                    else
                        WorkVolumeUnit = -1;

                    if (ConstructionDetail.ManualThicknessScaleUnit != null)
                        ManualThicknessScaleUnit = (int)ConstructionDetail.ManualThicknessScaleUnit;
                    else
                        ManualThicknessScaleUnit = -1;

                    //生産国
                    if (srvDetail.ReportCountryList.Count > 0)
                    {
                        // The country list is copied into a new collection. The stored country is
                        // marked selected and also kept in sPreReportCountry as the value the page
                        // started from.
                        DataReportCountry = new ObservableCollection<object>(srvDetail.ReportCountryList);
                        if (!string.IsNullOrEmpty(ConstructionDetail.ReportCountry))
                        {
                            foreach (var item in DataReportCountry)
                            {
                                if ((item as ComboboxModel).InfoId.Equals(ConstructionDetail.ReportCountry.ToString()))
                                {
                                    (item as ComboboxModel).IsSelected = true;
                                    ReportCountrySelected = item as ComboboxModel;
                                    sPreReportCountry = (item as ComboboxModel).InfoId;
                                }
                            }
                        }
                    }
                    //材料種類
                    if (srvDetail.MaterialTypeList.Count > 0)
                    {
                        // The full material list is kept in DataAllMaterialType, while
                        // DataMaterialType shows only entries whose InfoReportCountryId equals the
                        // report country. With no country chosen the shown list stays empty, so no
                        // material can be preselected.
                        DataAllMaterialType = new List<ComboboxModel>(srvDetail.MaterialTypeList);
                        DataMaterialType = new ObservableCollection<object>();
                        if (!string.IsNullOrEmpty(ConstructionDetail.ReportCountry))
                        {
                            DataMaterialType = new ObservableCollection<object>(DataAllMaterialType.Where(o => o.InfoReportCountryId == ConstructionDetail.ReportCountry));
                        }
                        if (!string.IsNullOrEmpty(ConstructionDetail.MaterialType))
                        {
                            foreach (var item in DataMaterialType)
                            {
                                if ((item as ComboboxModel).InfoId.Equals(ConstructionDetail.MaterialType.ToString()))
                                {
                                    (item as ComboboxModel).IsSelected = true;
                                    MaterialTypeSelected = item as ComboboxModel;
                                }
                            }
                        }
                    }
                    //作業種類
                    if (srvDetail.WorkTypeList.Count > 0)
                    {
                        // Work types follow the same rule as materials: the full list is kept, and
                        // only the entries for the report country are shown and matched against
                        // the stored work type.
                        DataAllWorkType = new List<ComboboxModel>(srvDetail.WorkTypeList);
                        DataWorkType = new ObservableCollection<object>();

                        if (!string.IsNullOrEmpty(ConstructionDetail.ReportCountry))
                        {
                            DataWorkType = new ObservableCollection<object>(DataAllWorkType.Where(o => o.InfoReportCountryId == ConstructionDetail.ReportCountry));
                        }

                        if (!string.IsNullOrEmpty(ConstructionDetail.WorkType))
                        {
                            foreach (var item in DataWorkType)
                            {
                                if ((item as ComboboxModel).InfoId.Equals(ConstructionDetail.WorkType.ToString()))
                                {
                                    (item as ComboboxModel).IsSelected = true;
                                    WorkTypeSelected = item as ComboboxModel;
                                }
                            }
                        }
                    }

                    //タンパ自動制御
                    if (!string.IsNullOrEmpty(ConstructionDetail.TampaAutoFunction))
                    {
                        // The page's own option lists below are matched by InfoId against the
                        // stored codes; a stored code with no matching entry leaves nothing
                        // selected.
                        foreach (var item in DataTampaAutoFunction)
                        {
                            if ((item as ComboboxModel).InfoId.Equals(ConstructionDetail.TampaAutoFunction.ToString()))
                            {
                                (item as ComboboxModel).IsSelected = true;
                                TampaAutoFunctionSelected = item as ComboboxModel;
                            }
                        }
                    }
                    //スクリュー標準装備（上げ）
                    if (!string.IsNullOrEmpty(ConstructionDetail.ScrewHeight))
                    {
                        foreach (var item in DataScrewHeight)
                        {
                            if ((item as ComboboxModel).InfoId.Equals(ConstructionDetail.ScrewHeight.ToString()))
                            {
                                (item as ComboboxModel).IsSelected = true;
                                ScrewHeightSelected = item as ComboboxModel;
                            }
                        }
                    }
                    //スクリューフローコントロール
                    if (!string.IsNullOrEmpty(ConstructionDetail.ScrewFlowControlUse))
                    {
                        foreach (var item in DataScrewFlowControlUse)
                        {
                            if ((item as ComboboxModel).InfoId.Equals(ConstructionDetail.ScrewFlowControlUse.ToString()))
                            {
                                (item as ComboboxModel).IsSelected = true;
                                ScrewFlowControlUseSelected = item as ComboboxModel;
                            }
                        }
                    }
                    //AGC使用
                    if (!string.IsNullOrEmpty(ConstructionDetail.AgcUse))
                    {
                        foreach (var item in DataAgcUse)
                        {
                            if ((item as ComboboxModel).InfoId.Equals(ConstructionDetail.AgcUse.ToString()))
                            {
                                (item as ComboboxModel).IsSelected = true;
                                AgcUseSelected = item as ComboboxModel;
                            }
                        }
                    }
                    //AGCタイプ
                    if (!string.IsNullOrEmpty(ConstructionDetail.AgcType))
                    {
                        foreach (var item in DataAgcType)
                        {
                            if ((item as ComboboxModel).InfoId.Equals(ConstructionDetail.AgcType.ToString()))
                            {
                                (item as ComboboxModel).IsSelected = true;
                                AgcTypeSelected = item as ComboboxModel;
                            }
                        }
                    }
                    //拡幅スクリュー
                    if (!string.IsNullOrEmpty(ConstructionDetail.ExtensionScrew))
                    {
                        // The extension screw field holds several choices joined by commas and is
                        // matched by InfoName, not InfoId. A stored value of "X,Y" selects the
                        // items named exactly "X" and "Y". No trimming is done, so "X, Y" would
                        // not match "Y".
                        var arrRst = ConstructionDetail.ExtensionScrew.Split(',');
                        foreach (ComboboxModel item in DataExtensionScrew)
                        {
                            if (arrRst.Contains(item.InfoName))
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                    // Each trouble-shoot entry becomes a grid holding a disabled styled button, a
                    // label with the trouble name, and a transparent tappable label on top whose
                    // Tag carries the PDF link for A3TroubleShoot_Tapped; all three share cell
                    // (0,0).
                    if (ConstructionDetail.A3TroubleShootList.Count > 0)
                    {
                        var ch = slA3TroubleShoot.Children;
                        foreach (var item in ConstructionDetail.A3TroubleShootList)
                        {
                            var btnA3TroubleShoot = new RButton()
                            {
                                Style = this.Resources["A3TroubleShootButtonStyle"] as Style,
                                IsEnabled = false,
                            };
                            var lblA3TroubleShoot = new RLabel()
                            {
                                Style = this.Resources["A3TroubleShootLabelStyle"] as Style,
                                Text = item.TroubleName,
                            };
                            var lblPdfLink = new RLabel()
                            {
                                Style = Application.Current.Resources["ListLabelCellStyle"] as Style,
                                BackgroundColor = Color.Transparent,
                                EnableTap = true,
                                Tag = item.PdfLink,
                            };
                            lblPdfLink.Clicked += A3TroubleShoot_Tapped;
                            var grd = new Grid() { Style = Application.Current.Resources["CommonGridLayoutStyle"] as Style };
                            // The row height is bound to the matching pavement trouble entry.
                            // ChoiceId is one-based, so a ChoiceId of "3" binds to
                            // PavementTroubleList[2]; Int32.Parse throws if the id is not a
                            // number.
                            grd.SetBinding(HeightRequestProperty, new Binding("ConstructionDetail.PavementTroubleList["
                            + (Int32.Parse(item.ChoiceId) - 1).ToString() + "].A3TroubleShootHeight"));
                            grd.Children.Add(btnA3TroubleShoot, 0, 0);
                            grd.Children.Add(lblA3TroubleShoot, 0, 0);
                            grd.Children.Add(lblPdfLink, 0, 0);
                            ch.Add(grd);
                        }
                    }
                    // A3TroubleShoot結果表示/非表示チェック
                    A3TroubleShootVisibleCheck();

                    // Photo 0 supplies the background of the drawing surface, which is why
                    // InitializeImageTabView skips it.
                    paint.setBackgroundImage(ConstructionDetail.ReportPhotoList[0].SekoPhotoPath);
                    InitializeImageTabView();

                    //調査場所
                    if (string.IsNullOrEmpty(ConstructionDetail.ResearchLocation))
                    {
                        // The location is looked up only when the report has none yet. Debug mode
                        // uses the fixed coordinates from DebugSettings instead of the device.
                        Position position = null;
                        if (GlobalData.IsDebugMode)
                        {
                            position = new Position(DebugSettings.Latitude, DebugSettings.Longitude);
                        }
                        else
                        {
                            // Interaction is blocked while the location service check, the
                            // permission request and the position fix run, and it is restored
                            // afterwards whatever their result.
                            MainPage.Shared.SetEnableInteraction(false);
                            if (await Utility.CheckLocationServiceAsync())
                            {
                                if (await Utility.RequestPermissionsAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>())
                                {
                                    try
                                    {
                                        var locator = CrossGeolocator.Current;
                                        // An accuracy of 100 and a two-second timeout keep the fix
                                        // short. Any exception is swallowed, which leaves position
                                        // null, so no address is filled.
                                        locator.DesiredAccuracy = 100;
                                        position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2));
                                    }
                                    catch { }
                                }
                            }
                            MainPage.Shared.SetEnableInteraction(true);
                        }
                        if (position != null)
                        {
                            // The reverse lookup runs on the main thread and writes the first
                            // address's sub-locality, locality and admin area, joined by spaces,
                            // into ResearchLocation. The indicator is closed in finally, so a
                            // failed lookup still releases it.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                    var addressList = await CrossGeolocator.Current.GetAddressesForPositionAsync(position);
                                    Address tmpAddress = addressList.FirstOrDefault();
                                    if (tmpAddress != null)
                                    {
                                        ConstructionDetail.ResearchLocation = string.Format("{0} {1} {2}",
                                            tmpAddress.SubLocality, tmpAddress.Locality, tmpAddress.AdminArea);
                                    }
                                }
                                catch { }
                                finally
                                {
                                    MainPage.Shared.CloseLoadingIndcator();
                                }
                            });
                        }
                        else
                        {
                            MainPage.Shared.CloseLoadingIndcator();
                        }
                    }
                    else
                    {
                        MainPage.Shared.CloseLoadingIndcator();
                    }
                }
                else
                {
                    MainPage.Shared.CloseLoadingIndcator();
                }
            }
            , paramDetail);
        }

        /// <summary>
        /// Runs the save flow: the required-field check, then a warning confirmation, then
        /// SaveSurvey on OK.
        /// </summary>
        private void SaveClicked(object sender, EventArgs e)
        {
            // bSaveClicked blocks repeated taps while a dialog is open; each dialog callback
            // clears it again.
            if (bSaveClicked) return;
            bSaveClicked = true;

            // When the upper width is not in use, its value is dropped, so a stale value is
            // neither checked against PavementWidth nor sent to the server.
            if (!PavementWidthToFlg)
            {
                ConstructionDetail.PavementWidthTo = null;
            }

            var question = ValidateQuestion();
            // In the shown checks the key is always null and the failing field's header is in
            // Value, so the text decides. The first missing field is named in brackets and the
            // save stops.
            if (question.Key.HasValue || !string.IsNullOrEmpty(question.Value))
            {
                MessageBox.Show("", AppResources.Anketo_validate_question + Environment.NewLine + "[ " + question.Value + " ]", MessageBox.ButtonType.OK,
                    (instance, result) =>
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                        // Clearing the flag after the message lets the user fix the field and tap
                        // save again.
                        bSaveClicked = false;
                    }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                return;
            }

            // The text from WarningCheck is always shown for confirmation. Only OK goes on to
            // SaveSurvey, and the modal is closed before saving starts.
            var messageWarning = WarningCheck();
            MessageBox.Show("", messageWarning, MessageBox.ButtonType.OkCancel,
                (instance, result) =>
                {
                    if (result == MessageBox.MessageResult.Ok)
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                        SaveSurvey();
                    }
                    else if (result == MessageBox.MessageResult.Cancel)
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                    }

                    // The flag is cleared after either button, so a cancelled save can be started
                    // again.
                    bSaveClicked = false;
                }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }

        /// <summary>
        /// Registers the detail, then uploads changed photos and closes the page on success. The
        /// drawing is stored in the list as PhotoNo 0, so its change flag and image bytes are first
        /// copied from the paint control, and a changed drawing is dated today.
        /// </summary>
        private void SaveSurvey()
        {
            srvRegister = new CyvoBex.Services.ConstructionRegisterService()
            {
                ShowLoadingIndicator = false
            };
            MainPage.Shared.ShowLoadingIndcator();
            var paint = ConstructionDetail.ReportPhotoList.FirstOrDefault(o => o.PhotoNo == 0);
            paint.HasChanged = this.paint.hasChanged;
            paint.ImageByte = this.paint.getImageByte();
            if (paint.HasChanged) paint.PhotoDate = DateTime.Today;

            var registerParam = srvRegister.BuildParameter(ConstructionDetail, 0);
            srvRegister.RegisterService((ServiceBase baseSender, ErrorCode errorCode, object Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // The server answers with the saved result id as text. It is parsed into
                    // ConstructionResultId before uploading, because each upload is keyed by that
                    // id. If the text does not parse, the id becomes 0.
                    double ret = 0;
                    double.TryParse(Data.ToString(), out ret);
                    ConstructionDetail.ConstructionResultId = ret;
                    // Uploads run and are awaited synchronously before the success message, so the
                    // page closes only after every changed photo was sent; a failed upload keeps
                    // the page open.
                    bool uploaded = UploadImage();
                    MainPage.Shared.CloseLoadingIndcator();
                    if (!uploaded)
                    {
                        MessageBox.Show("", AppResources.Common_Error_ExceptionMessage, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                        return;
                    }
                    // The page closes only after OK on the success dialog, with the modal closed
                    // first.
                    MessageBox.Show("", AppResources.Construction_Save_Success_Message, MessageBox.ButtonType.OK,
                                (instance, result) =>
                                {
                                    if (result == MessageBox.MessageResult.Ok)
                                    {
                                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                                        MainPage.Shared.ClosePage();
                                    }
                                }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
                else
                {
                    // A failed register only closes the indicator; no message is shown and the
                    // page stays open.
                    MainPage.Shared.CloseLoadingIndcator();
                }
            }, registerParam);
        }

        /// <summary>
        /// Sends every photo whose HasChanged is set, one Task.Run per photo, and blocks until all
        /// of them finish. It returns false if any upload reports failure or any task throws. The
        /// tasks only ever set the shared uploaded flag to false, so their concurrent writes agree.
        /// A changed photo with no bytes is not sent but is still marked unchanged.
        /// </summary>
        private bool UploadImage()
        {
            var img_upload_tasks = new List<Task>();
            bool uploaded = true;

            foreach (var img in ConstructionDetail.ReportPhotoList.Where(q => q.HasChanged))
            {
                img_upload_tasks.Add(Task.Run(async () =>
                {
                    if (img.ImageByte != null)
                    {
                        CyvoBex.Services.ImageUploaderService service = new ImageUploaderService();
                        // A photo that was not sent stays marked changed, so the next save sends
                        // it again.
                        if (!await service.UploadImageService(2, img.ImageBase64, ConstructionDetail.ConstructionResultId, img.PhotoNo))
                        {
                            uploaded = false;
                            return;
                        }
                    }
                    img.HasChanged = false;
                    // For the drawing, paint's own state is reset too: initHasData records whether
                    // image bytes exist, and hasChanged is cleared so the next save does not treat
                    // the drawing as changed.
                    if (img.PhotoNo == 0)
                    {
                        paint.initHasData = img.ImageByte == null ? false : true;
                        paint.hasChanged = false;
                    }
                }));
            }
            // With no changed photos the list is empty, WhenAll completes at once and the method
            // returns true.
            var task_all = Task.WhenAll(img_upload_tasks);
            // Upload failures are passed on to the caller, which keeps the page open.
            try
            {
                // Wait blocks the calling thread until every upload ends; an exception thrown in a
                // task surfaces here as an AggregateException and is caught below.
                task_all.Wait();
            }
            catch { uploaded = false; }
            return uploaded;
        }

        /// <summary>
        /// Checks required fields in a fixed order and returns the first failure as a pair with a
        /// null key and the field's header text. Success returns the default pair, with a null key
        /// and null text, which SaveClicked reads as valid. The checks read the detail's values,
        /// not the controls.
        /// </summary>
        private KeyValuePair<int?, string> ValidateQuestion()
        {
            if (string.IsNullOrEmpty(ConstructionDetail.ResearchLocation))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_Research_Location_Header);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.ReportCountry))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_ReportCountry);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.MaterialType))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_MaterialType);
            }
            // Material temperature is required only when its use switch is on; tampa rotations
            // below follow the same rule.
            if (ConstructionDetail.MaterialTemperatureUse && string.IsNullOrEmpty(ConstructionDetail.MaterialTemperature))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_MaterialTemperature);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.OutsideAirTemperature))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_OutsideAirTemperature);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.PlateTemperature))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_PlateTemperature);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.WorkType))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_WorkType);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.SpotSituation))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_SpotSituation);
            }
            // The lower width is always required, and the upper width too when PavementWidthToFlg
            // is set.
            if (string.IsNullOrEmpty(ConstructionDetail.PavementWidth) ||
                (PavementWidthToFlg && string.IsNullOrEmpty(ConstructionDetail.PavementWidthTo)))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_PavementWidth);
            }
            // Both widths are parsed as numbers and the range must not be reversed: 3.0 to 2.5
            // fails, while 3.0 to 3.0 passes. double.Parse throws on text that is not a number in
            // the current culture.
            if (!string.IsNullOrEmpty(ConstructionDetail.PavementWidth) && !string.IsNullOrEmpty(ConstructionDetail.PavementWidthTo))
            {
                if (double.Parse(ConstructionDetail.PavementWidthTo) < double.Parse(ConstructionDetail.PavementWidth))
                {
                    return new KeyValuePair<int?, string>(null, AppResources.Construction_PavementWidth);
                }
            }
            if (string.IsNullOrEmpty(ConstructionDetail.PavementThicknessLevelingC))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_PavementThicknessLeveling);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.ConstructionSpeed))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_ConstructionSpeed);
            }
            // Left and right readings are checked one after the other and share one message, so
            // the text does not say which side is missing.
            if (string.IsNullOrEmpty(ConstructionDetail.LevelingCylinderScaleL))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_LevelingCylinderScale);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.LevelingCylinderScaleR))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_LevelingCylinderScale);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.ManualThicknessScaleL))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_ManualThicknessScale);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.ManualThicknessScaleR))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_ManualThicknessScale);
            }
            // -1 is the value the load puts in when the unit was empty, so both null and -1 count
            // as missing.
            if (ConstructionDetail.ManualThicknessScaleUnit == null || ConstructionDetail.ManualThicknessScaleUnit == -1)
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_ManualThicknessScale);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.StepAdjustmentScaleL))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_StepAdjustmentScale);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.StepAdjustmentScaleR))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_StepAdjustmentScale);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.Crown))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_Crown);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.SlopeCrownL))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_SlopeCrown);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.SlopeCrownR))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_SlopeCrown);
            }
            if (ConstructionDetail.TampaRotationsUse && string.IsNullOrEmpty(ConstructionDetail.TampaRotations))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_TampaRotations);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.VibratorRotations))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_VibratorRotations);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.ScrewFlowControlUse))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_ScrewFlowControlUse);
            }
            if (string.IsNullOrEmpty(ConstructionDetail.AgcUse))
            {
                return new KeyValuePair<int?, string>(null, AppResources.Construction_AgcUse);
            }

            return new KeyValuePair<int?, string>();
        }
    }
}
