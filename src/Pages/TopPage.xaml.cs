/*
 * Code-behind for a XAML page that binds to itself. It exposes notice, news, document and
 * return-machine collections, each with a flag that says whether it has items. Three selector
 * properties (system, top menu and notification tab) restyle named controls in their setters to
 * show one panel and highlight its button. The constructor sets the binding context, builds the
 * controls and templates, and then sets the initial selections. Lifecycle overrides call
 * LoadDataFromServer, and OnDisposeData cancels the service. Badge counts feed the in-page number
 * and the app icon.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.PushNotification;
using Newtonsoft.Json;

namespace CyvoBex.Pages
{
    public partial class TopPage : PageBase
    {
        /// <summary>
        /// Backing field for Notices. The getter creates it on first read, so it can stay null
        /// until then.
        /// </summary>
        private ObservableCollection<Object> _Notices;

        /// <summary>
        /// Text colour for every tab or menu button that is not the active one. The active button
        /// gets white text on a filled background instead.
        /// </summary>
        private Color selectedTextColor = Color.FromHex("#114BA4");
        /// <summary>
        /// The getter never returns null. Adding items to the existing collection does not raise
        /// IsHaveNoticesData; only assigning a new collection does. Assigning also pushes the
        /// backing field to the list view.
        /// </summary>
        public ObservableCollection<Object> Notices
        {
            get
            {
                if (_Notices == null) _Notices = new ObservableCollection<Object>();
                return _Notices;
            }
            set
            {
                _Notices = value;
                OnPropertyChanged("Notices");
                OnPropertyChanged("IsHaveNoticesData");
                // This dereferences lvNotices, so the setter can only run after
                // InitializeComponent has created that control.
                ListViewController.DataItemsSource = _Notices;
            }
        }

        /// <summary>
        /// Appends a fixed literal to the localized label rather than reading the version from the
        /// installed package.
        /// </summary>
        public string AppVersion { get => AppResources.Login_AppVersion + " 1.8.6"; }

        public bool IsHaveNoticesData
        {
            get
            {
                // Goes through the Notices getter, so it is false, not a null error, before any
                // notices are assigned.
                return (Notices.Count > 0);
            }
        }

        /// <summary>
        /// Exposes the XAML-named lvNotices so the Notices setter can hand it the collection.
        /// </summary>
        public RListViewX ListViewController
        {
            get
            {
                return lvNotices;
            }
        }

        /// <summary>
        /// Order matters here. The binding context is set before InitializeComponent so XAML
        /// bindings resolve against this page as they are created. Template and selector setup
        /// comes after it because those steps touch named controls that only exist then.
        /// </summary>
        public TopPage()
        {
            // Runs before InitializeComponent, so the bindings that call resolves are evaluated
            // after this call.
            PlatformCulture.SetAppLocateByCyvoBex();
            SupportDeviceOrientation = RContentPage.DeviceOrientation.Portrait;
            // Stores the shorter side of the device so NotifiStackWidth does not change with
            // orientation. For example, 360 by 640 gives 360.
            this.MinWidthScreen = Math.Min(UIUtils.DeviceWidth(), UIUtils.DeviceHeight());
            this.BindingContext = this;
            InitializeComponent();
            // Both list templates are assigned after InitializeComponent, since lvNotices and
            // newList are created there.
            lvNotices.ItemTemplate = new DataTemplate(LoadDataTemplate);
            newList.ItemTemplate = CreateNewsItemTemplate();
            LoadDocumentTemplate();
            // Any SystemFlg other than CyvoBex starts the page on SW2. The CurrentSystemType setter
            // then writes the same value back to GlobalData.SystemFlg.
            CurrentSystemType = GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex ? SystemTypes.CyvoBex : SystemTypes.SW2;
            // Raising this change forces the SystemSelectorShowFlg getter to run. When SW2 is
            // disabled, that getter switches the SW2 just set to CyvoBex.
            OnPropertyChanged("SystemSelectorShowFlg");
            // Starts on the machine-search panel with the notification panel hidden; see the
            // CurrentTopMenuType setter.
            this.CurrentTopMenuType = TopMenuType.searchMachine;
            // Starts on the favorites tab, which also makes its panel the only visible one of the
            // four.
            this.CurrentNotificationMenuType = NotificationMenuType.favoritesRecentDtc;
            lvNotices.LoadMoreEvent += LvNotices_LoadMoreEvent;
            // A null item returns early. Otherwise clearing SelectedItem removes the highlight and
            // lets the same row raise ItemTapped again on the next tap.
            newList.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                    return;
                ((ListView)sender).SelectedItem = null;
            };
        }

        /// <summary>
        /// Backing field for News, created lazily by the getter.
        /// </summary>
        private List<NewsList> _News;
        /// <summary>
        /// This is a List, not an ObservableCollection, so items added after assignment are not
        /// announced to bindings. Only assigning a new list raises News and IsHaveNewsData.
        /// </summary>
        public List<NewsList> News
        {
            get
            {
                if (_News == null) _News = new List<NewsList>();
                return _News;
            }
            set
            {
                _News = value;
                OnPropertyChanged("News");
                OnPropertyChanged("IsHaveNewsData");
            }
        }

        public bool IsHaveNewsData
        {
            get
            {
                return (this.News.Count > 0);
            }
        }

        /// <summary>
        /// Picks the header text from GlobalData.SearchSetting each time the binding reads it. Any
        /// other setting gives an empty string. Nothing here raises a change for this property.
        /// </summary>
        public string SerialNumberHeader
        {
            get
            {
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSN:
                        return AppResources.MachineSearch_ManufacturerSN;

                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return AppResources.MachineSearch_CustomerManagementNo;

                    default:
                        break;
                }
                return "";
            }
        }

        /// <summary>
        /// Holds the enum's default until the constructor assigns favoritesRecentDtc.
        /// </summary>
        private NotificationMenuType _CurrentNotificationMenuType;
        /// <summary>
        /// Each known value shows exactly one of the four panels. It disables that tab's stack so
        /// it cannot be tapped again, and fills its label with the active colour and white text.
        /// The other three tabs get a white background and selectedTextColor. An unknown value is
        /// stored and announced but leaves the controls as they were. The change is raised even
        /// when the value is unchanged.
        /// </summary>
        public NotificationMenuType CurrentNotificationMenuType
        {
            get
            {
                return _CurrentNotificationMenuType;
            }
            set
            {
                _CurrentNotificationMenuType = value;
                switch (_CurrentNotificationMenuType)
                {
                    case NotificationMenuType.favoritesRecentDtc:
                        {
                            this.stackFavorites.IsVisible = true;
                            this.stackNews.IsVisible = false;
                            this.stackDocument.IsVisible = false;
                            this.stackReturnMachine.IsVisible = false;

                            // The active tab is disabled, while every inactive one is enabled so
                            // it can take the next tap.
                            this.dtcNotificationStack.IsEnabled = false;
                            this.lblNotiDtc.BackgroundColor = Color.FromHex("#1355B7");
                            this.lblNotiDtc.TextColor = Color.White;
                            this.newsNotificationStack.IsEnabled = true;
                            this.lblNotiNews.BackgroundColor = Color.White;
                            this.lblNotiNews.TextColor = selectedTextColor;
                            this.docsNotificationStack.IsEnabled = true;
                            this.lblNotiDocs.BackgroundColor = Color.White;
                            this.lblNotiDocs.TextColor = selectedTextColor;
                            this.returnMachineNotificationStack.IsEnabled = true;
                            this.lblNotiReturnMachine.BackgroundColor = Color.White;
                            this.lblNotiReturnMachine.TextColor = selectedTextColor;

                            break;
                        }
                    case NotificationMenuType.news:
                        {
                            this.stackFavorites.IsVisible = false;
                            this.stackNews.IsVisible = true;
                            this.stackDocument.IsVisible = false;
                            this.stackReturnMachine.IsVisible = false;

                            this.dtcNotificationStack.IsEnabled = true;
                            this.lblNotiDtc.BackgroundColor = Color.White;
                            this.newsNotificationStack.IsEnabled = false;
                            this.lblNotiNews.BackgroundColor = Color.FromHex("#1355B7");
                            this.docsNotificationStack.IsEnabled = true;
                            this.lblNotiDocs.BackgroundColor = Color.White;

                            this.lblNotiDtc.TextColor = selectedTextColor;
                            this.lblNotiNews.TextColor = Color.White;
                            this.lblNotiDocs.TextColor = selectedTextColor;

                            this.returnMachineNotificationStack.IsEnabled = true;
                            this.lblNotiReturnMachine.BackgroundColor = Color.White;
                            this.lblNotiReturnMachine.TextColor = selectedTextColor;
                            break;
                        }
                    case NotificationMenuType.documents:
                        {
                            this.stackFavorites.IsVisible = false;
                            this.stackNews.IsVisible = false;
                            this.stackDocument.IsVisible = true;
                            this.stackReturnMachine.IsVisible = false;

                            this.dtcNotificationStack.IsEnabled = true;
                            this.lblNotiDtc.BackgroundColor = Color.White;
                            this.newsNotificationStack.IsEnabled = true;
                            this.lblNotiNews.BackgroundColor = Color.White;
                            this.docsNotificationStack.IsEnabled = false;
                            this.lblNotiDocs.BackgroundColor = Color.FromHex("#1355B7");

                            this.lblNotiDtc.TextColor = selectedTextColor;
                            this.lblNotiNews.TextColor = selectedTextColor;
                            this.lblNotiDocs.TextColor = Color.White;
                            this.returnMachineNotificationStack.IsEnabled = true;
                            this.lblNotiReturnMachine.BackgroundColor = Color.White;
                            this.lblNotiReturnMachine.TextColor = selectedTextColor;
                            break;
                        }
                    case NotificationMenuType.returnMachine:
                        {
                            this.stackReturnMachine.IsVisible = true;
                            this.stackFavorites.IsVisible = false;
                            this.stackNews.IsVisible = false;
                            this.stackDocument.IsVisible = false;

                            this.dtcNotificationStack.IsEnabled = true;
                            this.lblNotiDtc.BackgroundColor = Color.White;
                            this.newsNotificationStack.IsEnabled = true;
                            this.lblNotiNews.BackgroundColor = Color.White;
                            this.docsNotificationStack.IsEnabled = true;
                            this.lblNotiDocs.BackgroundColor = Color.White;
                            this.returnMachineNotificationStack.IsEnabled = false;
                            this.lblNotiReturnMachine.BackgroundColor = Color.FromHex("#1355B7");

                            this.lblNotiDtc.TextColor = selectedTextColor;
                            this.lblNotiNews.TextColor = selectedTextColor;
                            this.lblNotiDocs.TextColor = selectedTextColor;
                            this.lblNotiReturnMachine.TextColor = Color.White;
                            break;
                        }
                    default:
                        break;
                }
                OnPropertyChanged("CurrentNotificationMenuType");
            }
        }
        // CyvoBex until the constructor sets the type: the XAML binding reads SystemSelectorShowFlg
        // inside InitializeComponent, before the named controls that its SW2 fallback sets exist.
        private SystemTypes _CurrentSystemType = SystemTypes.CyvoBex;
        /// <summary>
        /// Unlike the other selectors, this setter raises no property change. Besides restyling the
        /// two frames, it writes the choice to GlobalData.SystemFlg, which OnReload later reads. A
        /// value other than SW2 or CyvoBex is stored without touching the controls or the global
        /// flag.
        /// </summary>
        public SystemTypes CurrentSystemType
        {
            get
            {
                return _CurrentSystemType;
            }
            set
            {
                _CurrentSystemType = value;
                switch (value)
                {
                    case SystemTypes.SW2:
                        {
                            // Only one of cyvobexStack and sw2Stack is visible at a time, and the
                            // selected frame is disabled the same way as the notification tabs.
                            this.cyvobexStack.IsVisible = false;
                            this.sw2Stack.IsVisible = true;
                            this.frameCyvoBex.IsEnabled = true;
                            this.frameSw2.IsEnabled = false;
                            this.frameSw2.BackgroundColor = Color.FromHex("#1355B7");
                            btnSw2.TextColor = Color.White;
                            this.frameCyvoBex.BackgroundColor = Color.White;
                            btnCyvobex.TextColor =selectedTextColor;
                           
                            GlobalData.SystemFlg = GlobalData.SystemFlgs.SW2;
                            break;
                        }
                    case SystemTypes.CyvoBex:
                        {
                            this.cyvobexStack.IsVisible = true;
                            this.frameCyvoBex.IsEnabled = false;
                            this.frameSw2.IsEnabled = true;
                            this.sw2Stack.IsVisible = false;
                            this.frameCyvoBex.BackgroundColor = Color.FromHex("#1355B7");
                            btnCyvobex.TextColor = Color.White;
                            this.frameSw2.BackgroundColor = Color.White;
                            btnSw2.TextColor = selectedTextColor;
                            GlobalData.SystemFlg = GlobalData.SystemFlgs.CyvoBex;
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Backing field for the top menu selection, set to searchMachine by the constructor.
        /// </summary>
        private TopMenuType _CurrentTopMenuType;
        public TopMenuType CurrentTopMenuType
        {
            get
            {
                return _CurrentTopMenuType;
            }
            // Switches between the search and notification panels. It disables and fills the
            // chosen frame with the active colour, and re-enables and whitens the other. Unknown
            // values only store and announce.
            set
            {
                _CurrentTopMenuType = value;
                switch (_CurrentTopMenuType)
                {
                    case TopMenuType.searchMachine:
                        this.frameSearchMachine.IsEnabled = false;
                        this.frameSearchMachine.BackgroundColor = Color.FromHex("#35B5DF");
                        btnSearch.TextColor = Color.White;
                        this.frameSeeNotifications.BackgroundColor = Color.White;
                        this.frameSeeNotifications.IsEnabled = true;
                        btnNotifications.TextColor = selectedTextColor;
                        this.notificationStack.IsVisible = false;
                        this.stackSearchMachine.IsVisible = true;
                        break;
                    case TopMenuType.seeNotifications:
                        this.frameSeeNotifications.IsEnabled = false;
                        this.frameSeeNotifications.BackgroundColor = Color.FromHex("#35B5DF");
                        btnNotifications.TextColor = Color.White;
                        this.frameSearchMachine.BackgroundColor = Color.White;
                        this.frameSearchMachine.IsEnabled = true;
                        btnSearch.TextColor = selectedTextColor;
                        this.stackSearchMachine.IsVisible = false;
                        this.notificationStack.IsVisible = true;
                        break;
                    default:
                        break;
                }
                OnPropertyChanged("CurrentTopMenuType");
            }
        }


        private CyvoBex.Commons.DataSorting _DataSorting;
        public CyvoBex.Commons.DataSorting DataSorting
        {
            get { return _DataSorting; }
            set
            {
                _DataSorting = value;
                OnPropertyChanged("DataSorting");
            }
        }

        /// <summary>
        /// Backing field for DocumentData, created lazily by the getter.
        /// </summary>
        private ObservableCollection<Object> _DocumentData;
        /// <summary>
        /// The setter passes the getter's result, not the field, to lvDataDocument. Assigning null
        /// therefore makes the getter create and bind an empty collection, and the field then holds
        /// that collection.
        /// </summary>
        public ObservableCollection<Object> DocumentData
        {
            get
            {
                if (_DocumentData == null) _DocumentData = new ObservableCollection<Object>();
                return _DocumentData;
            }
            set
            {
                _DocumentData = value;
                OnPropertyChanged("DocumentData");
                OnPropertyChanged("IsHaveDocumentData");
                lvDataDocument.DataItemsSource = DocumentData;
            }
        }

        /// <summary>
        /// Reads through the DocumentData getter, so it is false rather than a null error when
        /// nothing is assigned.
        /// </summary>
        public bool IsHaveDocumentData
        {
            get
            {
                return (this.DocumentData.Count > 0);
            }
        }

        /// <summary>
        /// Service handle that OnDisposeData cancels and clears.
        /// </summary>
        private CyvoBex.Services.TopInfoService svc = null;
        private int _TotalBadgeCnt = 0;
        private int DtcCount = 0;
        private int _DTCBadgeCnt = 0;
        private int _ReturnBadgeCnt = 0;
        /// <summary>
        /// Every assignment, even of the same number, refreshes the binding, the in-page counter
        /// through ShowNotificationNumber, and the app icon badge through UIUtils.
        /// </summary>
        public int TotalBadgeCnt
        {
            get
            {
                return _TotalBadgeCnt;
            }
            set
            {
                _TotalBadgeCnt = value;
                OnPropertyChanged("TotalBadgeCnt");
                this.ShowNotificationNumber();
                UIUtils.UpdateNotificationNumberIcon(_TotalBadgeCnt);
            }
        }

        /// <summary>
        /// Plain notifying count; its setter has none of TotalBadgeCnt's side effects.
        /// </summary>
        public int DTCBadgeCnt
        {
            get
            {
                return _DTCBadgeCnt;
            }
            set
            {
                _DTCBadgeCnt = value;
                OnPropertyChanged("DTCBadgeCnt");
            }
        }
        /// <summary>
        /// Plain notifying count, like DTCBadgeCnt.
        /// </summary>
        public int ReturnBadgeCnt
        {
            get
            {
                return _ReturnBadgeCnt;
            }
            set
            {
                _ReturnBadgeCnt = value;
                OnPropertyChanged("ReturnBadgeCnt");
            }
        }

        /// <summary>
        /// Backing field for ReturnMachineNoties, created lazily by the getter.
        /// </summary>
        private ObservableCollection<Object> _ReturnMachineNoties;
        /// <summary>
        /// Follows the Notices pattern. The getter never returns null, and assigning raises both
        /// names and pushes the backing field to lvReturnMachine, so it also needs
        /// InitializeComponent to have run.
        /// </summary>
        public ObservableCollection<Object> ReturnMachineNoties
        {
            get
            {
                if (_ReturnMachineNoties == null) _ReturnMachineNoties = new ObservableCollection<Object>();
                return _ReturnMachineNoties;
            }
            set
            {
                _ReturnMachineNoties = value;
                OnPropertyChanged("ReturnMachineNoties");
                OnPropertyChanged("IsHaveReturnMachineData");
                ListViewControllerReturnMachine.DataItemsSource = _ReturnMachineNoties;
            }
        }
        /// <summary>
        /// Reads through the lazy getter, so it is false before any assignment.
        /// </summary>
        public bool IsHaveReturnMachineData
        {
            get
            {
                return (ReturnMachineNoties.Count > 0);
            }
        }
        /// <summary>
        /// Exposes the XAML-named lvReturnMachine for the ReturnMachineNoties setter.
        /// </summary>
        public RListViewX ListViewControllerReturnMachine
        {
            get
            {
                return lvReturnMachine;
            }
        }
        private int returnMachineCount = 0;

        /// <summary>
        /// A width of 0 collapses the return-machine column when the global flag is off, and a star
        /// width gives it an equal share otherwise. It is read from GlobalData each time, with no
        /// change notification.
        /// </summary>
        public GridLength ReturnMachineColumnWidth
        {
            get
            {
                if (!GlobalData.returnMachineFlg)
                    return 0;
                return GridLength.Star;
            }
        }

        /// <summary>
        /// Mirrors GlobalData.returnMachineFlg and is also used by the width and font-size
        /// properties below.
        /// </summary>
        public bool ShowReturnMachine
        {
            get
            {
                return GlobalData.returnMachineFlg;
            }
        }

        /// <summary>
        /// With three tabs the width comes from the Size100 application resource, converted through
        /// its string form. With four tabs each one gets a quarter of the shorter screen side minus
        /// 4. For example, 360 gives 360 / 4 - 4 = 86.
        /// </summary>
        public double NotifiStackWidth
        {
            get
            {
                if (!ShowReturnMachine) return double.Parse(Application.Current.Resources["Size100"].ToString());
                return MinWidthScreen / 4 - 4;
            }
        }
       

        public double NotifiLabelFontSize
        {
            get
            {
                // The fixed 14 applies only when all four tabs are shown on a screen type at or
                // below Xsmall (the narrow 4-inch screens). That ordering relies on the enum's numeric values.
                if (ShowReturnMachine && UIUtils.DetectScreenSizeType() <= ScreenSizeType.Xsmall)
                    return 14;
                // Every other case uses the FontSize17 application resource, converted through its
                // string form.
                return double.Parse(Application.Current.Resources["FontSize17"].ToString());
            }
        }

        /// <summary>
        /// Cache for the command, built on first use.
        /// </summary>
        private Command _Notification_TabCommand;

        /// <summary>
        /// The command is created once and reused. It forwards its CommandParameter unchanged to
        /// NotificationBarSetActive.
        /// </summary>
        public Command Notification_TabCommand => _Notification_TabCommand ?? (_Notification_TabCommand = new Command(
                                           (object param) =>
                                           {
                                               NotificationBarSetActive(param);
                                           }
                                         ));


        /// <summary>
        /// Maps the tab's parameter string to a NotificationMenuType. Each call is logged first. An
        /// empty string or an unrecognized name changes nothing.
        /// </summary>
        public void NotificationBarSetActive(object _param)
        {
            Log.WriteAction(Log.ActionName.Method, "Notification_TabClicked");
            string param = _param.ToString();
            if (!string.IsNullOrEmpty(param))
            {
                switch (param)
                {
                    // These literals must match the CommandParameter values used by the tab
                    // buttons, since the match is exact and case-sensitive.
                    case "favorites":
                        this.CurrentNotificationMenuType = NotificationMenuType.favoritesRecentDtc;
                       
                        break;
                    case "news":
                        this.CurrentNotificationMenuType = NotificationMenuType.news;
                       
                        break;
                    case "documents":
                        this.CurrentNotificationMenuType = NotificationMenuType.documents;
                       
                        break;
                    case "returnMachine":
                        this.CurrentNotificationMenuType = NotificationMenuType.returnMachine;
                       
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// This and the flags below read GlobalData on each access and raise no change, so a
        /// binding shows the value present when it was last evaluated.
        /// </summary>
        public bool ShowSurvey
        {
            get
            {
                return GlobalData.surveyFlg;
            }
        }

        public bool Sw2ReportFlg
        {
            get
            {
                return GlobalData.Sw2ReportFlg;
            }
        }

        public bool ShowSurveyStatistic
        {
            get
            {
                return GlobalData.Sw2SurveyStatisticsFlg;
            }
        }

        public bool ShowConstruction
        {
            get
            {
                return GlobalData.constructionFlg;
            }
        }

        public bool SystemSelectorShowFlg
        {
            get
            {
                // This getter has a side effect. If SW2 is disabled while it is selected, reading
                // the flag switches the page to CyvoBex, and that also rewrites GlobalData.SystemFlg.
                if (GlobalData.Sw2DisableFlg && this.CurrentSystemType == SystemTypes.SW2)
                {
                    this.CurrentSystemType = SystemTypes.CyvoBex;
                }

                // The selector is shown only when both user IDs are non-empty and SW2 is not
                // disabled. If either ID is missing, only one system is available.
                return !string.IsNullOrEmpty(GlobalData.Sw2UserId) && !string.IsNullOrEmpty(GlobalData.CyvobexUserId) && !GlobalData.Sw2DisableFlg;
            }
        }

        /// <summary>
        /// Set once in the constructor to the shorter screen side; NotifiStackWidth divides it
        /// among four tabs.
        /// </summary>
        double MinWidthScreen = 0;
        private bool busy = false;

        /// <summary>
        /// Appearing, resuming and closing a child page all reload unconditionally with false.
        /// OnReload reloads only while CyvoBex is the selected system.
        /// </summary>
        public override void OnAppeared()
        {
            base.OnAppeared();
            LoadDataFromServer(false);
        }

        public override void OnLoadData()
        {
            base.OnLoadData();
        }

        /// <summary>
        /// Cancels any pending service work and drops the reference. Because of the null check, a
        /// second call does nothing beyond the base call.
        /// </summary>
        public override void OnDisposeData()
        {
            base.OnDisposeData();
            if (svc != null)
            {
                svc.Cancel();
                svc = null;
            }
        }

        public override void OnReload()
        {
            base.OnReload();
            if (GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex)
            {
                LoadDataFromServer(false);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            LoadDataFromServer(false);
        }

        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();
            LoadDataFromServer(false);
        }
    }
}
