/*
 * Drives a survey input page: it loads a survey's questions, position choices and header values
 * from a detail service, and lets the user fill them in and save them as a draft or a final
 * answer. OnLoadData reads the machine from InputParameter and starts the detail request. The
 * callback fills the bound properties, builds a question tree of at most three levels and, when
 * editing is allowed, shows the save buttons. A save goes through validation for final saves, a
 * confirmation dialog and a location lookup, then the register call, then an image upload that
 * needs the id the register call returns. A separate set of handlers keeps open dropdowns aligned
 * with their controls after scrolling or resizing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using Plugin.Geolocator;
using CyvoBex.Services.Sw2;
using CyvoBex.Commons;
using CyvoBex.Resources;
using CyvoBex.Models;
using static CyvoBex.Models.Sw2MachineModel;
using System.Threading.Tasks;
using CyvoBex.Services;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Anketo;
using static CyvoBex.Pages.UC.MessageBox;
using Zenvilix.Libs;
using Xamarin.Essentials;

namespace CyvoBex.Pages
{
    public partial class AnketoInputPage : PageBase
    {
        /// <summary>
        /// Kept after loading because SaveSurvey reads its isTempSave flag, so a save must follow a
        /// completed LoadDataFromServer.
        /// </summary>
        SurveyDetailService srvDetail;
        surveyRegisterService srvRegister;

        static double screenHeight = 0;

        /// <summary>
        /// Result id returned by the register call; UploadImgAsync sends it with each image, so it
        /// must be set before the upload runs.
        /// </summary>
        int? surverResultId;
        /// <summary>
        /// Latitude and longitude filled during the save flow, from debug settings or the
        /// geolocator, and passed to the register call.
        /// </summary>
        double? ido = null, keido = null;

        #region bind prop
        List<QuestionModel> _QuestionList;
        public List<QuestionModel> QuestionList { get { return _QuestionList; } set { _QuestionList = value; OnPropertyChanged("QuestionList"); } }

        List<QuestionModel> _ParentQuestionList;
        public List<QuestionModel> ParentQuestionList { get { return _ParentQuestionList; } set { _ParentQuestionList = value; OnPropertyChanged("ParentQuestionList"); } }

        bool _positionOtherFlg;
        /// <summary>
        /// Controls the free-text "other position" field. Turning it off also clears positionOther,
        /// and the header grid grows by 70 units while the field is shown.
        /// </summary>
        public bool positionOtherFlg
        {
            get
            {
                return _positionOtherFlg;
            }
            set
            {
                _positionOtherFlg = value;
                OnPropertyChanged("positionOtherFlg");
                if (!value)
                {
                    positionOther = null;
                }
                if (value == true)
                {
                    // Example: with a SizeSurveyHeight resource of 120, the header is 190 high
                    // while the field is shown and 120 otherwise.
                    topGrid.HeightRequest = defaultGridHeaderHeight + 70;
                }
                else
                {
                    topGrid.HeightRequest = defaultGridHeaderHeight;
                }                    
            }
        }

        /// <summary>
        /// Read from the application resources on every access; the cast throws if SizeSurveyHeight
        /// is missing or is not an int.
        /// </summary>
        public int defaultGridHeaderHeight
        {
            get
            {
                return (int)Application.Current.Resources["SizeSurveyHeight"];
            }
        }

        string _positionOther;
        public string positionOther
        {
            get { return _positionOther; }
            set
            {
                _positionOther = value;
                OnPropertyChanged("positionOther");
            }
        }

        string _AnketoName;
        public string AnketoName
        {
            get
            {
                return _AnketoName;
            }
            set
            {
                _AnketoName = value;
                OnPropertyChanged("AnketoName");
            }
        }

        string _Kiban;
        public string Kiban
        {
            get
            {
                return _Kiban;
            }
            set
            {
                _Kiban = value;
                OnPropertyChanged("Kiban");
            }
        }
        Sw2MachineModel machine;
        CyvoBexInfoGetterService cyvoBexInfoGetterService;

        string _inputHourmeter;
        public string inputHourmeter
        {
            get
            {
                return _inputHourmeter;
            }
            set
            {
                _inputHourmeter = value;
                OnPropertyChanged("inputHourmeter");
            }
        }

        string _CompanyName;
        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                _CompanyName = value;
                OnPropertyChanged("CompanyName");
            }
        }

        string _AnswerUser;
        public string AnswerUser
        {
            get
            {
                return _AnswerUser;
            }
            set
            {
                _AnswerUser = value;
                OnPropertyChanged("AnswerUser");
            }
        }

        string _SelectedDate;
        public string SelectedDate { get { return _SelectedDate; } set { _SelectedDate = value; OnPropertyChanged("SelectedDate"); } }

        bool _IsChecked;
        public bool IsChecked
        {
            get
            {
                return _IsChecked; 
            }
            set
            {
                _IsChecked = value;  
                OnPropertyChanged("IsChecked");
            }
        }

        ObservableCollection<object> _PositionData;
        public ObservableCollection<object> PositionData
        {
            get
            {
                return _PositionData;
            }
            set
            {
                _PositionData = value;
                OnPropertyChanged("PositionData");
            }
        }

        ComboboxModel _SelectedPositon;
        /// <summary>
        /// The last entry of PositionData stands for the "other" choice. Example: with entries "1",
        /// "2" and "9", choosing "9" shows the free-text field and choosing "1" hides and clears
        /// it.
        /// </summary>
        public ComboboxModel SelectedPosition
        {
            get
            {
                return _SelectedPositon;
            }
            set
            {
                _SelectedPositon = value;
                OnPropertyChanged("SelectedPosition");
                //select last item
                if (PositionData != null && PositionData.Count > 0 && value != null && value.InfoId == (PositionData.Last() as ComboboxModel).InfoId)
                {
                    positionOtherFlg = true;
                }
                else
                {
                    positionOtherFlg = false;
                }
            }
        }

        public ScrollPosition scrollPos;


        ScreenMode _screenMode;
        public ScreenMode screenMode
        {
            get
            {
                return _screenMode;
            }
            set
            {
                _screenMode = value;
                OnPropertyChanged("screenMode");
            }
        }
        #endregion bind prop

        /// <summary>
        /// Scroll offset saved just before the scroll view reports a jump to (0, 0);
        /// ScrollToLastScrollPosition scrolls back to it.
        /// </summary>
        double x, y;

        FileUploaderService fleUploaderService;
        ModelComboboxSearchBox positonCbx;

        /// <summary>
        /// The locale is set before InitializeComponent. The lists are created here so bindings and
        /// the load callback never meet a null collection.
        /// </summary>
        public AnketoInputPage()
        {
            Commons.PlatformCulture.SetAppLocateBySw2(true);
            screenMode = new ScreenMode();
            InitializeComponent();
            BindingContext = this;
            topBar.ScreenTitle = AppResources.Anketo_input_screentitle;
            scrollPos = new ScrollPosition(0, 0);
            AnketoScroll.Scrolled += AnketoScroll_Scrolled;

            if (QuestionList == null)
            {
                QuestionList = new List<QuestionModel>();
            }
            if (ParentQuestionList == null)
            {
                ParentQuestionList = new List<QuestionModel>();
            }
            if (PositionData == null)
            {
                PositionData = new ObservableCollection<object>();
            }
        }

        private void AnketoScroll_Scrolled(object sender, ScrolledEventArgs e)
        {
            // A scroll report of exactly (0, 0) is taken as a reset, so the previous offset is
            // saved to x and y before scrollPos is overwritten.
            if (e.ScrollY == 0 && e.ScrollX == 0)
            {
                x = scrollPos.posX;
                y = scrollPos.posY;
            }

            scrollPos.posX = e.ScrollX;
            scrollPos.posY = e.ScrollY;
            // Any open dropdown is moved on every scroll so its popup follows its control.
            UpdateComboboxPosition();
        }

        /// <summary>
        /// The height is stored in a static field and so is shared by every instance; the dropdown
        /// positioning calls read it.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            screenHeight = height;
            if (scrollPos == null)
            {
                return;
            }
            // On iOS the saved offset is restored first, and dropdowns are repositioned only when
            // the saved y is 0. On Android the offset is restored only when no dropdown is open,
            // because repositioning an open one scrolls the view to it.
            if (Device.RuntimePlatform == "iOS")
            {
                ScrollToLastScrollPosition();
                if (y == 0) // when scroll have ScrollY and ScrollX = 0, then dropdown of pattern3 will be zero position
                {
                    UpdateComboboxPosition();
                }
            }
            else if (Device.RuntimePlatform == "Android")
            {
                if (!UpdateComboboxPosition())
                {
                    ScrollToLastScrollPosition();
                }
            }
        }

        /// <summary>
        /// Returns true when this combobox or any nested one is open, and null otherwise; it never
        /// returns false. Each child is visited even after a true result, because the recursive
        /// call comes before the continue, so every open combobox in the subtree gets its own
        /// reposition.
        /// </summary>
        private bool? UpdatePatternComboBoxPosition(PatternComboBox patternCombobox)
        {
            bool? isNeedUpdate = null;
            if (patternCombobox.IsChecked)
            {
                isNeedUpdate = true;
                // Posted to the main thread: the control is scrolled to the top of the view first,
                // so its popup is then placed with the screen height.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await AnketoScroll.ScrollToAsync(patternCombobox, ScrollToPosition.Start, false);
                    patternCombobox.UpdateComboboxPosition(screenHeight);
                });
            }

            // Nested comboboxes live in the child content stack, and only direct PatternComboBox
            // children are followed; other views in between are not searched.
            StackLayout stackLayout = patternCombobox.GetChildContent();
            if (stackLayout.Children != null && stackLayout.Children.Count > 0)
            {
                foreach (View childView in stackLayout.Children)
                {
                    PatternComboBox childPatternCombobox = childView as PatternComboBox;
                    if (childPatternCombobox != null)
                    {
                        bool? isNeedUpdateChild = UpdatePatternComboBoxPosition(childPatternCombobox);
                        if (isNeedUpdate == true) continue;
                        isNeedUpdate = isNeedUpdateChild;
                    }
                }
            }
            return isNeedUpdate;
        }

        /// <summary>
        /// Update Combobox position after change size allocated
        /// </summary>
        private bool UpdateComboboxPosition()
        {
            // Reports whether any dropdown is open: the position selector, a pattern combobox at
            // any depth, or the hour or minute list of a time pattern. Android callers use false
            // to decide to restore the saved scroll offset instead.
            bool isComboboxOpen = false;
            // The position selector counts as open only when it has choices and IsChecked is set.
            if (_PositionData != null && _PositionData.Count > 0 && IsChecked == true)
            {
                isComboboxOpen = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await AnketoScroll.ScrollToAsync(PositionSelectArea, ScrollToPosition.Start, false);
                    positonCbx.UpdatePosition(PositionSelectArea, screenHeight, scrollPos.posX, scrollPos.posY);

                });
            }

            // Only direct children of rootStackLayout are examined; each one is matched first as a
            // PatternComboBox and then as a PatternTime.
            if (rootStackLayout != null &&  rootStackLayout.Children != null)
            {
                foreach (View childView in rootStackLayout.Children)
                {
                    PatternComboBox patternCombobox = childView as PatternComboBox;
                    if (patternCombobox != null)
                    {
                        bool? isNeedUpdate = UpdatePatternComboBoxPosition(patternCombobox);
                        // Because UpdatePatternComboBoxPosition returns only true or null,
                        // HasValue means an open combobox was found.
                        if (isNeedUpdate.HasValue && isComboboxOpen == false)
                        {
                            isComboboxOpen = true;
                        }

                        continue;
                    }

                    PatternTime patternTime = childView as PatternTime;
                    if (patternTime != null)
                    {
                        // A time pattern counts as open when either its hour or its minute list is
                        // checked, and it is then scrolled into view and repositioned.
                        if (patternTime.IsHourChecked || patternTime.IsMinuteChecked)
                        {
                            isComboboxOpen = true;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await AnketoScroll.ScrollToAsync(patternTime, ScrollToPosition.Start, false);
                                patternTime.UpdateComboboxPosition(screenHeight);
                            });
                        }
                        continue;
                    }                    
                }
            }

            return isComboboxOpen;
        }

        /// <summary>
        /// Scroll to Element
        /// </summary>
        /// <param name="root"></param>
        public void ScrollToElement(Element root)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await AnketoScroll.ScrollToAsync(root, ScrollToPosition.Start, false);
            });
        }

        /// <summary>
        /// Finally restore lastscroll position to scroller
        /// </summary>
        public void ScrollToLastScrollPosition()
        {
            if (scrollPos == null)
            {
                return;
            }
            if (AnketoScroll == null)
            {
                return;
            }
            // Largest vertical offset the scroll view can reach. Example: content 2000 high in an
            // 800 high view gives 1200, so a saved y of 1500 scrolls to 1200. The x offset is not
            // clamped.
            var contentHeight = grdContent.Height - AnketoScroll.Height;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await AnketoScroll.ScrollToAsync(x, y >= contentHeight ? contentHeight : y, false);
            });
        }

        public override void OnLoadData()
        {
            base.OnLoadData();

            // InputParameter must be a Sw2MachineModel here; the name and machine number are shown
            // before the server answers, and a non-empty survey name from the server replaces the
            // name.
            machine = InputParameter as Sw2MachineModel;

            AnketoName = machine.SurveyName;
            Kiban = machine.scmMachineNumber;

            LoadDataFromServer();
        }

        void LoadDataFromServer()
        {
            srvDetail = new SurveyDetailService();
            // Sends the user id, machine id, survey id and any existing result id; the callback
            // below runs when the request completes.
            var param = srvDetail.BuildParameter(GlobalData.Sw2UserId, machine.machineId, machine.SurveyId, machine.SurveyResultId);
            srvDetail.SearchSurveyDetailService((ServiceBase sender, ErrorCode errorCode, object Data) =>
            {
                // On any error code the callback does nothing, so the page keeps the values set in
                // OnLoadData and shows no save buttons.
                if (errorCode == ErrorCode.OK)
                {
                    if (!string.IsNullOrEmpty(srvDetail.surveyName))
                    {
                        AnketoName = srvDetail.surveyName;
                    }                    

                    //アンケート詳細項目リストを設定する
                    QuestionList = Data as List<QuestionModel>;

                    //位置情報
                    if (srvDetail.PositionList.Count > 0)
                    {
                        // Id of the stored position choice; the choice whose id text equals it
                        // becomes the selected one.
                        var result = srvDetail.Position;

                        foreach (ChoiceModel Item in srvDetail.PositionList)
                        {
                            var position = new ComboboxModel();

                            position.InfoId = Item.ChoiceId.ToString();
                            position.InfoName = Item.Choice;
                            if (position.InfoId.Equals(result))
                            {
                                position.IsSelected = true;
                                // The setter runs before this choice is added, so its comparison
                                // with the last choice uses a partial list; the flag is computed
                                // again once the list is complete.
                                SelectedPosition = position;
                            }
                            PositionData.Add(position);
                        }
                    }
                    CompanyName = srvDetail.KigyoName;
                    AnswerUser = srvDetail.AnswerUser;
                    // SW2専用:アワーメーター記入欄（その他）の取り扱い

                    if (srvDetail.HourMeter != null)
                    {
                        // A missing hourmeter shows as an empty string, which SaveSurvey later
                        // sends back as null.
                        inputHourmeter = srvDetail.HourMeter.ToString();
                    }
                    else
                    {
                        inputHourmeter = "";
                    }
                    // Set before the flag is recomputed; turning the flag off then clears this
                    // value, so stored "other" text survives only when the last choice is
                    // selected.
                    positionOther = srvDetail.positionOther;

                    if (PositionData != null && PositionData.Count > 0 && SelectedPosition != null && SelectedPosition.InfoId == (PositionData.Last() as ComboboxModel).InfoId)
                    {
                        positionOtherFlg = true;
                    }
                    else
                    {
                        positionOtherFlg = false;
                    }

                    // The server date is shown in the page's own format; SaveSurvey converts it
                    // back with the same format string, so both steps must use the same one.
                    SelectedDate = Utility.FormatDateTime(srvDetail.SurveyDate, Dtc_Date_Format);

                    //アンケート詳細解答情報リストからデータを作ります。
                    ParentQuestionList = getParentQuestionList();

                    generateData(ParentQuestionList);

                    if (ParentQuestionList != null && ParentQuestionList.Count > 0)
                    {
                        // The divider row is collapsed when the first top-level question uses
                        // pattern 11 and sized to its content otherwise.
                        if (ParentQuestionList.FirstOrDefault().QuestionPattern == 11)
                        {
                            BoxViewRow.Height = new GridLength(0);
                        }
                        else
                        {
                            BoxViewRow.Height = GridLength.Auto;
                        }

                    }
                    screenMode.EnableEdit = srvDetail.enableEdit;
                    if (screenMode.EnableEdit)
                    {
                        // Button changes are posted to the main thread because the callback may
                        // run elsewhere.
                        Device.BeginInvokeOnMainThread((Action)(() =>
                        {
                            //Get Edit Mode
                            if (machine.SurveyResultId == null || srvDetail.isTempSave)
                            {
                                btnTempRegister.IsVisible = true;                                
                            } 
                            else
                            {
                                Grid.SetColumn(btnRegister, 0);
                                Grid.SetColumnSpan(btnRegister, 2);
                            }
                            btnRegister.IsVisible = true;
                        }));
                    }
                }
            }, param);
        }

        /// <summary>
        /// アンケート第一階層リストを取得する
        /// </summary>
        /// <returns></returns>
        public List<QuestionModel> getParentQuestionList()
        {
            // Builds a tree of at most three levels from the flat list. Example: question 1 with
            // no parent, 2 under 1, 3 under 2 and 4 under 3 give one root 1 with child 2 and
            // grandchild 3; question 4 gets no level here and is not in the tree.
            var listLv1 = new List<QuestionModel>();
            var listLv2 = new List<QuestionModel>();
            var listLv3 = new List<QuestionModel>();

            //アンケート詳細項目リストの第一階層をを取得する
            listLv1 = QuestionList.Where(p => p.ParentQuestionId == 0 || p.ParentQuestionId == null).ToList();
            // The level is written onto the shared QuestionModel objects, so QuestionList and the
            // tree see the same values.
            foreach (var item in QuestionList)
            {
                if (listLv1.Contains(item))
                {
                    item.level = 1;
                }
            }

            //アンケート詳細項目リストの第二階層をを取得する
            listLv2 = QuestionList.Where(p => listLv1.Any(q => q.ID == p.ParentQuestionId)).ToList();
            foreach (var item in QuestionList)
            {
                if (listLv2.Contains(item))
                {
                    item.level = 2;
                }
            }

            listLv3 = QuestionList.Where(p => listLv2.Any(q => q.ID == p.ParentQuestionId)).ToList();
            foreach (var item in QuestionList)
            {
                if (listLv3.Contains(item))
                {
                    item.level = 3;
                }
            }

            //アンケート詳細項目リストの第一階層、第二階層、第三階層を集約する
            foreach (QuestionModel item in listLv1)
            {
                // ChildList is replaced on every call, so rebuilding after a reload does not
                // duplicate children. Third-level items keep whatever ChildList they already had.
                item.ChildList = listLv2.Where(p => p.ParentQuestionId == item.ID).ToList();
                foreach (QuestionModel subItem in item.ChildList)
                {
                    subItem.ChildList = listLv3.Where(p => p.ParentQuestionId == subItem.ID).ToList();
                }
            }

            //　アンケート詳細項目リストの第一階層を返回する。
            return listLv1;
        }

        void SaveClicked(object sender, EventArgs e)
        {
            // The button tag "0" means a draft save; any other number means a final save, which
            // must pass ValidateQuestion first.
            RButton btn = sender as RButton;
            bool isTempSave = int.Parse(btn.Tag.ToString()) == 0;
            if (!isTempSave)
            {
                KeyValuePair<int?, string> notInputData = ValidateQuestion();
                // A question number or text in the result means a required answer is missing; it
                // is shown in brackets and the save stops.
                if (notInputData.Key.HasValue || !string.IsNullOrEmpty(notInputData.Value))
                {
                    MessageBox.Show("", AppResources.Anketo_validate_question + Environment.NewLine + "[ " + notInputData.Value + " ]", MessageBox.ButtonType.OK, null, null, null, null, null, MessageTypes.QuestionDialog);
                    return;
                };
            }
            string msg = isTempSave ?AppResources.Sw2_Survey_Input_Save_Temp_Confirm_Msg : AppResources.Anketo_save_confirm;
            // Drafts skip validation but still need confirmation; Cancel only closes the dialog.
            MessageBox.Show("", msg, MessageBox.ButtonType.OkCancel, async (MessageBox instance, MessageBox.MessageResult result) =>
            {
                if (result == MessageBox.MessageResult.OK)
                {
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                    // Debug mode takes fixed coordinates from DebugSettings and skips the location
                    // checks and permission request.
                    if (GlobalData.IsDebugMode)
                    {
                        ido = DebugSettings.Latitude;
                        keido = DebugSettings.Longitude;
                    }
                    else
                    {
                        //アンケート編集
                        MainPage.Shared.SetEnableInteraction(false);
                        //GPSのチェック
                        if (!await Utility.CheckLocationServiceAsync())
                        {
                            MainPage.Shared.SetEnableInteraction(true);
                            return;
                        }
                        //GPS コンテンツにアクセスする権限がある場合
                        if (await Utility.RequestPermissionsAsync<Permissions.LocationWhenInUse>())
                        {
                            try
                            {
                                // Asks for a fix within 2 seconds at a desired accuracy of 100; a
                                // timeout or any exception from the geolocator is caught and
                                // reported as GPS disabled, and the survey is not saved.
                                var locator = CrossGeolocator.Current;
                                locator.DesiredAccuracy = 100;
                                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2));
                                MainPage.Shared.SetEnableInteraction(true);
                                if (position != null)
                                {
                                    ido = position.Latitude;
                                    keido = position.Longitude;
                                }
                                else
                                {
                                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageTypes.QuestionDialog);
                                    return;
                                }
                            }
                            catch
                            {
                                MainPage.Shared.SetEnableInteraction(true);
                                MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageTypes.QuestionDialog);
                                return;
                            }
                        }
                        else
                        {
                            MainPage.Shared.SetEnableInteraction(true);
                            MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageTypes.QuestionDialog);
                            return;
                        }
                    }

                    //SAVE WORK
                    SaveSurvey(isTempSave);
                }
                else if (result == MessageBox.MessageResult.Cancel)
                {
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                }
            }, null, null, null, null, MessageTypes.QuestionDialog);
        }

        /// <summary>
        /// Sends every pattern 10 question whose image answer changed, keyed by the register call's
        /// result id and the question id, with AnswerFreeInput as the file. It returns an already
        /// completed task.
        /// </summary>
        Task<bool> UploadImgAsync()
        {
            fleUploaderService = new FileUploaderService();
            List<FileUploadModel> list = new List<FileUploadModel>();
            var images = QuestionList.Where(q => q.QuestionPattern == 10 && q.ImageAnswerChanged == true);
            if (images != null)
            {
                foreach (var item in images)
                {

                    list.Add(new FileUploadModel { imageType = 1, code1 = surverResultId.ToString(), code2 = item.ID.ToString(), file = item.AnswerFreeInput });
                }
            }
            bool uploaded = true;
            if (list.Count != 0)
            {
                // The upload runs to its end before this returns. A failed one leaves the answers
                // marked changed, so the next save sends them again.
                uploaded = fleUploaderService.UploadFileService(GlobalData.Sw2UserId, (int)GlobalData.DeviceLanguage, list);
            }
            if (uploaded)
            {
                foreach (var item in images)
                {
                    item.ImageAnswerChanged = false;
                }
            }
            // When no image changed, the list is empty, no upload is made, and the result is true.
            return Task.FromResult(uploaded);
        }

        void SaveSurvey(bool isTempSave)
        {
            // The service's own loading indicator is turned off and the main page's indicator is
            // used, so each exit path below must close it.
            srvRegister = new surveyRegisterService();
            srvRegister.ShowLoadingIndicator = false;
            MainPage.Shared.ShowLoadingIndcator();
            double? hourmeter = null;
            // An empty hourmeter is sent as null. Any other text must parse as a double, or
            // the save stops with a message before it starts.
            if (!string.IsNullOrEmpty(inputHourmeter))
            {
                double parsedHourmeter;
                if (!Double.TryParse(inputHourmeter, out parsedHourmeter))
                {
                    MainPage.Shared.CloseLoadingIndcator();
                    MessageBox.Show("", AppResources.Anketo_validate_question + Environment.NewLine + "[ " + AppResources.Sw2_Hours + " ]", MessageBox.ButtonType.OK, null, null, null, null, null, MessageTypes.QuestionDialog);
                    return;
                }
                hourmeter = parsedHourmeter;
            }
            
            // Picks the result id sent with the save. Example: a registered final result 5 saved
            // again sends 5; a stored draft 5 saved as final sends null; a draft 5 saved as a
            // draft again sends 5; a new survey sends null.
            double? surveyResultIdAfterUpdate = ((machine.SurveyResultId != null && !srvDetail.isTempSave) || isTempSave) ? machine.SurveyResultId : null;
            // The last argument is 0 for a draft and 1 for a final save.
            // inputDate goes in the services' date format (yyyy-MM-dd, as sw2SurveyDetail answers surveyDate), not the
            // one the page shows.
            string inputDate = string.IsNullOrEmpty(SelectedDate) ? SelectedDate : DateTime.ParseExact(SelectedDate, Dtc_Date_Format, System.Globalization.CultureInfo.InvariantCulture).ToString(ServiceBase.DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
            // The chosen position is sent by its id and the "other" text as it stands. The last
            // argument sets draft or final, and the whole question tree goes in
            // ParentQuestionList.
            var param = srvRegister.BuildParameter(GlobalData.Sw2UserId, machine.machineId, machine.SurveyId, surveyResultIdAfterUpdate, 0, CompanyName, AnswerUser, SelectedPosition == null ? null : SelectedPosition.InfoId, positionOther, inputDate, hourmeter, ParentQuestionList, ido, keido, isTempSave ? 0 : 1);
            srvRegister.RegisterSurveyService((async (ServiceBase baseSender, ErrorCode errorCode, object Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // The register response carries the new result id as an int; anything else
                    // leaves surverResultId null and skips the steps below.
                    surverResultId = Data as int?;
                    if (surverResultId != null)
                    {
                        // When InputParameter is also a Machine, the first entry in its survey
                        // list with the page's result id takes the chosen position name, or an
                        // empty string when none is chosen.
                        Machine machineList = this.InputParameter as Machine;
                        if (machineList != null && machineList.SurveyList != null)
                        {
                            foreach (SurveyDetail surveyDetail in machineList.SurveyList)
                            {
                                if (surveyDetail.SurveyResultId != null)
                                {
                                    if (surveyDetail.SurveyResultId.Equals(machine.SurveyResultId))
                                    {
                                        surveyDetail.Position = SelectedPosition == null ? "" : SelectedPosition.InfoName;
                                        break;
                                    }
                                }
                            }
                        }
                        // Images are uploaded after the register call succeeds because each upload
                        // needs the new result id. A failed upload keeps the page open.
                        bool uploaded = await UploadImgAsync();
                        MainPage.Shared.CloseLoadingIndcator();
                        if (!uploaded)
                        {
                            MessageBox.Show("", AppResources.Common_Error_ExceptionMessage, MessageBox.ButtonType.OK, null, null, null, null, null, MessageTypes.QuestionDialog);
                            return;
                        }
                        // Only after the user confirms this message are the modal and the page
                        // closed; the loading indicator was already closed above.
                        MessageBox.Show("", isTempSave ? AppResources.Anketo_temp_save_success : AppResources.Anketo_save_success, MessageBox.ButtonType.OK, (instance, result) =>
                        {
                            if (result == MessageBox.MessageResult.OK)
                            {
                                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                                MainPage.Shared.ClosePage();
                            }
                        }, null, null, null, null, MessageTypes.QuestionDialog);
                    }
                }
                else
                {
                    // A failed register call only hides the loading indicator; the page stays open
                    // with its input unchanged.
                    MainPage.Shared.CloseLoadingIndcator();
                }
            }), param);
        }

        #region pattern 3 - question validation process

        /// <summary>
        /// Validate Question Type 3:Selection pattern and return the QuestionNo and the Question message.  
        /// </summary>
        /// <param name="question"></param>
        /// <returns>The Key is QuestionNo and Value is Qustion message or null</returns>
        private KeyValuePair<int?, string> ValidatePattern3(QuestionModel question)
        {
            // Returns the first required pattern 3 question with no chosen answer, searching
            // depth-first from the given question. A child whose ParentChoiceId is -1 is skipped
            // along with its whole subtree. A pair of two nulls means every required selection has
            // an answer.
            if (question.QuestionPattern == 3 && question.MustAnswerFlg && question.AnswerChoiceList.Count == 0)
            {
                return new KeyValuePair<int?, string>(question.QuestionNo, question.Question);
            }
            foreach (var child in question.ChildList)
            {
                if(child.ParentChoiceId != -1)
                {
                    var rs = ValidatePattern3(child);
                    if (rs.Key != null)
                    {
                        return rs;
                    }
                }
            }
            return new KeyValuePair<int?, string>(null, null);
        }

        #endregion
    }
}
