/*
 * Holds the state behind an advanced machine search panel: dropdown views for dealer, fuel level,
 * DEF level, warning level and parts, with their option lists, selections and checked flags, plus
 * range-search inputs, a map picker and a favorites picker. Each dropdown view is built on its
 * first read, given its option collection, and handles a pick by storing the selection, closing
 * the modal through MainPage.Shared and clearing its cbx*Checked flag. The constructor binds the
 * control to itself, sizes grid rows by GlobalData.CurrentFuction, and wires scroll, text-change
 * and focus handlers that refilter lists and resize open dropdowns. InitData calls
 * MachineSearchInfoService and, on success, replaces the bound lists with copies of the service's
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using Plugin.Geolocator;
using Zenvilix.Libs.Converters;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    public partial class AdvMachineSearchBox : UCBase
    {

        /// <summary>
        /// These start as empty strings rather than null; _Dealer is the backing value of Dealer
        /// below.
        /// </summary>
        private string _Toukatsubu = string.Empty;
        private string _Kyoten = string.Empty;
        private string _ServiceKoujyou = string.Empty;
        private string _Dealer = string.Empty;
        /// <summary>
        /// The setter raises a change notification on every assignment, even when the value is
        /// unchanged, as do the other setters in this class.
        /// </summary>
        public string Dealer
        {
            get
            {
                return _Dealer;
            }
            set
            {
                _Dealer = value;
                OnPropertyChanged("Dealer");
            }
        }

        /// <summary>
        /// The getter never returns null: a null field, including one just set to null, is replaced
        /// by a new empty ComboboxModel on the next read.
        /// </summary>
        ComboboxModel _DealerSelected;
        public ComboboxModel DealerSelected
        {
            get
            {
                if (_DealerSelected == null)
                {
                    _DealerSelected = new ComboboxModel();
                }
                return _DealerSelected;
            }
            set
            {
                _DealerSelected = value;
                OnPropertyChanged("DealerSelected");
            }
        }

        ModelComboboxSearchBox _DealerComboboxView;
        /// <summary>
        /// Built on first read and then cached, so reading this property from a setter or handler
        /// creates the view if needed. It is single select and shows DataDealerFilter, which the
        /// entryDealer TextChanged handler replaces after each filter pass.
        /// </summary>
        public ModelComboboxSearchBox DealerComboboxView
        {
            get
            {
                if (_DealerComboboxView == null)
                {
                    _DealerComboboxView = new ModelComboboxSearchBox();
                    _DealerComboboxView.EnableMultipleSelect = false;
                    _DealerComboboxView.ModelOptions = DataDealerFilter;
                    _DealerComboboxView.modelSelectedEvent += (object sender, List<Object> itemSelected) =>
                    {
                        // Focus is dropped only when the entry holds it, before the picked name is
                        // written to Dealer.
                        if (entryDealer.IsFocused)
                        {
                            entryDealer.Unfocus();
                        }
                        // With single select the first item is the pick. If the list is empty,
                        // FirstOrDefault yields null, and the DealerSelected getter then
                        // substitutes a new ComboboxModel, so the next line reads that model's
                        // InfoName instead of throwing.
                        DealerSelected = (ComboboxModel)itemSelected.FirstOrDefault();
                        Dealer = DealerSelected.InfoName;
                        // After the modal closes, the checked flag is cleared, which stops the
                        // constructor's scroll handler from resizing this dropdown.
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            if (cbxDealerChecked)
                            {
                                cbxDealerChecked = false;
                            }
                        }
                        );

                    };
                }
                return _DealerComboboxView;
            }
        }

        /// <summary>
        /// The collection the dealer dropdown displays; the getter creates an empty one on first
        /// read.
        /// </summary>
        ObservableCollection<Object> _DataDealerFilter;
        public ObservableCollection<Object> DataDealerFilter
        {
            get
            {
                if (_DataDealerFilter == null)
                {
                    _DataDealerFilter = new ObservableCollection<object>();
                }
                return _DataDealerFilter;
            }
            set
            {
                _DataDealerFilter = value;
                OnPropertyChanged("DataDealerFilter");
                // The view was given the previous collection instance, so a replacement has to be
                // pushed to ModelOptions too. Reading DealerComboboxView here creates the view if
                // it does not exist yet.
                DealerComboboxView.ModelOptions = _DataDealerFilter;
            }
        }
        List<ComboboxModel> _DataDealer;
        /// <summary>
        /// Copied from service.DealerList by InitData, and passed by ref to FilterDataCombobox
        /// together with DataDealerFilter when the dealer text changes.
        /// </summary>
        public List<ComboboxModel> DataDealer
        {
            get
            {
                if (_DataDealer == null)
                {
                    _DataDealer = new List<ComboboxModel>();
                }
                return _DataDealer;
            }
            set
            {
                _DataDealer = value;
                OnPropertyChanged("DataDealer");
            }
        }


        bool _cbxDealerChecked;
        /// <summary>
        /// The scroll handler resizes the dealer dropdown only while this is true and the view
        /// exists; the dropdown's selection handler sets it back to false after the modal closes.
        /// </summary>
        public bool cbxDealerChecked
        {
            get
            {
                return _cbxDealerChecked;
            }
            set
            {
                _cbxDealerChecked = value;
                OnPropertyChanged("cbxDealerChecked");
            }
        }

        ComboboxModel _FuelLevelSelected;
        /// <summary>
        /// Same null-to-new-model fallback as DealerSelected.
        /// </summary>
        public ComboboxModel FuelLevelSelected
        {
            get
            {
                if (_FuelLevelSelected == null)
                {
                    _FuelLevelSelected = new ComboboxModel();
                }
                return _FuelLevelSelected;
            }
            set
            {
                _FuelLevelSelected = value;
                OnPropertyChanged("FuelLevelSelected");
            }
        }

        ModelComboboxSearchBox _FuelLevelComboboxView;
        /// <summary>
        /// Same pattern as the dealer view, but with no text entry to unfocus and no text to
        /// update: a pick only stores FuelLevelSelected and clears cbxFuelLevelChecked after the
        /// modal closes.
        /// </summary>
        public ModelComboboxSearchBox FuelLevelComboboxView
        {
            get
            {
                if (_FuelLevelComboboxView == null)
                {
                    _FuelLevelComboboxView = new ModelComboboxSearchBox();
                    _FuelLevelComboboxView.EnableMultipleSelect = false;
                    _FuelLevelComboboxView.ModelOptions = DataFuelLevel;
                    _FuelLevelComboboxView.modelSelectedEvent += (object sender, List<Object> itemSelected) =>
                    {
                        // An empty selection stores null, and the getter then yields a fresh
                        // ComboboxModel on the next read.
                        FuelLevelSelected = (ComboboxModel)itemSelected.FirstOrDefault();
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            if (cbxFuelLevelChecked)
                            {
                                cbxFuelLevelChecked = false;
                            }
                        }
                        );


                    };
                }
                return _FuelLevelComboboxView;
            }
        }

        ObservableCollection<Object> _DataFuelLevel;
        /// <summary>
        /// Built once on first read and has no setter, so the options stay fixed for the life of
        /// the control.
        /// </summary>
        public ObservableCollection<Object> DataFuelLevel
        {
            get
            {
                if (_DataFuelLevel == null)
                {
                    _DataFuelLevel = new ObservableCollection<object>();
                    // A blank entry with InfoId "-1" comes first, ahead of the numbered levels.
                    _DataFuelLevel.Add(new ComboboxModel() { InfoName = "", InfoId = "-1" });
                    // i runs from 0 to 8, adding nine entries whose InfoId and InfoName are the
                    // same digit, so the list holds ten items: the blank, then "0" through "8".
                    for (int i = 0; i < 9; i++)
                    {
                        _DataFuelLevel.Add(new ComboboxModel() { InfoId = i.ToString(), InfoName = i.ToString() });
                    }

                }
                return _DataFuelLevel;
            }
        }

        bool _cbxFuelLevelChecked;
        public bool cbxFuelLevelChecked
        {
            get
            {
                return _cbxFuelLevelChecked;
            }
            set
            {
                _cbxFuelLevelChecked = value;
                OnPropertyChanged("cbxFuelLevelChecked");
            }
        }

        ComboboxModel _DefLevelSelected;
        /// <summary>
        /// Same null-to-new-model fallback as the other selections.
        /// </summary>
        public ComboboxModel DefLevelSelected
        {
            get
            {
                if (_DefLevelSelected == null)
                {
                    _DefLevelSelected = new ComboboxModel();
                }
                return _DefLevelSelected;
            }
            set
            {
                _DefLevelSelected = value;
                OnPropertyChanged("DefLevelSelected");
            }
        }

        ModelComboboxSearchBox _DefLevelComboboxView;
        /// <summary>
        /// Same pattern as the fuel level view, backed by DataDefLevel and cbxDefLevelChecked.
        /// </summary>
        public ModelComboboxSearchBox DefLevelComboboxView
        {
            get
            {
                if (_DefLevelComboboxView == null)
                {
                    _DefLevelComboboxView = new ModelComboboxSearchBox();
                    _DefLevelComboboxView.EnableMultipleSelect = false;
                    _DefLevelComboboxView.ModelOptions = DataDefLevel;
                    _DefLevelComboboxView.modelSelectedEvent += (object sender, List<Object> itemSelected) =>
                    {
                        DefLevelSelected = (ComboboxModel)itemSelected.FirstOrDefault();
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            if (cbxDefLevelChecked)
                            {
                                cbxDefLevelChecked = false;
                            }
                        }
                        );
                    };
                }
                return _DefLevelComboboxView;
            }
        }

        ObservableCollection<Object> _DataDefLevel;
        /// <summary>
        /// Same content as DataFuelLevel, blank plus "0" to "8", but a separate collection
        /// instance, so the two dropdowns do not share items.
        /// </summary>
        public ObservableCollection<Object> DataDefLevel
        {
            get
            {
                if (_DataDefLevel == null)
                {
                    _DataDefLevel = new ObservableCollection<object>();
                    _DataDefLevel.Add(new ComboboxModel() { InfoName = "", InfoId = "-1" });
                    for (int i = 0; i < 9; i++)
                    {
                        _DataDefLevel.Add(new ComboboxModel() { InfoId = i.ToString(), InfoName = i.ToString() });
                    }

                }
                return _DataDefLevel;
            }
        }

        bool _cbxDefLevelChecked;
        public bool cbxDefLevelChecked
        {
            get
            {
                return _cbxDefLevelChecked;
            }
            set
            {
                _cbxDefLevelChecked = value;
                OnPropertyChanged("cbxDefLevelChecked");
            }
        }

        ObservableCollection<Object> _WarningDataLevel;

        /// <summary>
        /// Built once on first read; the AppResources strings are read at that moment, so the
        /// labels use the language active then.
        /// </summary>
        public ObservableCollection<Object> WarningDataLevel
        {
            get
            {
                if (_WarningDataLevel == null)
                {
                    // Six fixed entries: blank with InfoId "-1", the all-levels entry with InfoId
                    // "99", then levels 1 to 4, each labelled with the localized warning-level
                    // text followed by the digit and carrying that digit as InfoId.
                    _WarningDataLevel = new ObservableCollection<Object>()
                    {
                        new ComboboxModel(){InfoName="",InfoId = "-1"},
                        new ComboboxModel(){InfoName = AppResources.MachineSearch_dtc_all_level, InfoId = "99"},
                        new ComboboxModel(){InfoName = AppResources.MachineSearch_dtc_warning_level+"1", InfoId = "1"},
                        new ComboboxModel(){InfoName = AppResources.MachineSearch_dtc_warning_level+"2", InfoId = "2"},
                        new ComboboxModel(){InfoName = AppResources.MachineSearch_dtc_warning_level+"3", InfoId = "3"},
                        new ComboboxModel(){InfoName = AppResources.MachineSearch_dtc_warning_level+"4", InfoId = "4"},

                    };
                }
                return _WarningDataLevel;
            }
        }

        ComboboxModel _WarningLevelSelected;
        /// <summary>
        /// Same null-to-new-model fallback as the other selections.
        /// </summary>
        public ComboboxModel WarningLevelSelected
        {
            get
            {
                if (_WarningLevelSelected == null)
                {
                    _WarningLevelSelected = new ComboboxModel();
                }
                return _WarningLevelSelected;
            }
            set
            {
                _WarningLevelSelected = value;
                OnPropertyChanged("WarningLevelSelected");
            }
        }

        ModelComboboxSearchBox _WarningLevelComboboxView;


        public ModelComboboxSearchBox WarningLevelComboboxView
        {
            get
            {
                if (_WarningLevelComboboxView == null)
                {
                    // Configured through an object initializer, but otherwise set up like the fuel
                    // and DEF views.
                    _WarningLevelComboboxView = new ModelComboboxSearchBox()
                    {
                        EnableMultipleSelect = false,
                        ModelOptions = WarningDataLevel,
                    };
                    // Stores the first picked item and clears cbxWarningLevelChecked once the
                    // modal has closed.
                    _WarningLevelComboboxView.modelSelectedEvent += (object sender, List<Object> itemSelected) =>
                       {
                           WarningLevelSelected = (ComboboxModel)itemSelected.FirstOrDefault();
                           MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                           {
                               if (cbxWarningLevelChecked)
                               {
                                   cbxWarningLevelChecked = false;
                               }
                           }
                            );
                       };
                }
                return _WarningLevelComboboxView;
            }
        }

        bool _cbxWarningLevelChecked;
        public bool cbxWarningLevelChecked
        {
            get
            {
                return _cbxWarningLevelChecked;
            }
            set
            {
                _cbxWarningLevelChecked = value;
                OnPropertyChanged("cbxWarningLevelChecked");
            }
        }

        ModelComboboxSearchBox _PartsComboboxView;
        /// <summary>
        /// The only multi-select dropdown here, with MaxlenghtSelected set to 500. Its handler
        /// neither closes the modal nor clears cbxPartsChecked; it rewrites the three Parts strings
        /// each time the selection event fires.
        /// </summary>
        public ModelComboboxSearchBox PartsComboboxView
        {
            get
            {
                if (_PartsComboboxView == null)
                {
                    _PartsComboboxView = new ModelComboboxSearchBox();
                    _PartsComboboxView.EnableMultipleSelect = true;
                    _PartsComboboxView.MaxlenghtSelected = 500;
                    _PartsComboboxView.ModelOptions = DataPartsCombobox;
                    _PartsComboboxView.modelSelectedEvent += (object sender, List<Object> itemSelected) =>
                    {
                        // Each item is cast explicitly, so an item that is not a ComboboxModel
                        // throws InvalidCastException.
                        List<ComboboxModel> Selecteds = new List<ComboboxModel>();
                        foreach (var value in itemSelected)
                        {
                            Selecteds.Add((ComboboxModel)value);
                        }
                        // The three strings are joined in the same order, so the nth entry of each
                        // belongs to the same part. For picks with InfoId "A" and "B", PartsNo
                        // becomes "A,B"; an empty selection joins to "", which the getters then
                        // expose as null.
                        PartsName = String.Join(",", Selecteds.Select(o => o.InfoName).ToList());
                        PartsNo = String.Join(",", Selecteds.Select(o => o.InfoId).ToList());
                        PartsContype = String.Join(",", Selecteds.Select(o => o.TypeId).ToList());



                    };
                }
                return _PartsComboboxView;
            }
        }

        ObservableCollection<Object> _DataPartsCombobox;
        /// <summary>
        /// InitData replaces this with a new collection built from service.RpList.
        /// </summary>
        public ObservableCollection<Object> DataPartsCombobox
        {
            get
            {
                if (_DataPartsCombobox == null)
                {
                    _DataPartsCombobox = new ObservableCollection<object>();
                }
                return _DataPartsCombobox;
            }
            set
            {
                _DataPartsCombobox = value;
                OnPropertyChanged("DataPartsCombobox");
            }
        }

        bool _cbxPartsChecked;
        /// <summary>
        /// The scroll handler resizes the parts dropdown only while this is true and the view
        /// exists.
        /// </summary>
        public bool cbxPartsChecked
        {
            get
            {
                return _cbxPartsChecked;
            }
            set
            {
                _cbxPartsChecked = value;
                OnPropertyChanged("cbxPartsChecked");
            }
        }

        private bool _IsNotice;
        /// <summary>
        /// The setter also notifies IsPeriodicServiceChecked, because that color is computed from
        /// this flag and IsNowDue and has no setter of its own to raise a change.
        /// </summary>
        public bool IsNotice
        {
            get
            {
                return _IsNotice;
            }
            set
            {
                _IsNotice = value;
                OnPropertyChanged("IsNotice");
                OnPropertyChanged("IsPeriodicServiceChecked");
            }
        }

        private bool _IsNowDue;
        /// <summary>
        /// Like IsNotice, the setter notifies IsPeriodicServiceChecked so the derived color is read
        /// again.
        /// </summary>
        public bool IsNowDue
        {
            get
            {
                return _IsNowDue;
            }
            set
            {
                _IsNowDue = value;
                OnPropertyChanged("IsNowDue");
                OnPropertyChanged("IsPeriodicServiceChecked");
            }
        }

        /// <summary>
        /// Gray #e6e6e6 when neither IsNotice nor IsNowDue is set, white when either or both are
        /// set.
        /// </summary>
        public Color IsPeriodicServiceChecked
        {
            get
            {
                if (IsNotice == false && IsNowDue == false)
                {
                    return Color.FromHex("#e6e6e6");
                }
                else
                {
                    return Color.FromHex("#FFFFFF");
                }
            }
        }

        private string _PartsName = string.Empty;
        /// <summary>
        /// Stores whatever is assigned but reads back null for both null and empty text, so callers
        /// see a missing value instead of "".
        /// </summary>
        public string PartsName
        {
            get
            {
                return (!string.IsNullOrEmpty(_PartsName)) ? _PartsName : null;
            }
            set
            {
                _PartsName = value;
                OnPropertyChanged("PartsName");
            }
        }

        private string _PartsNo = string.Empty;
        /// <summary>
        /// Same empty-to-null rule as PartsName.
        /// </summary>
        public string PartsNo
        {
            get
            {
                return (!string.IsNullOrEmpty(_PartsNo)) ? _PartsNo : null;
            }
            set
            {
                _PartsNo = value;
                OnPropertyChanged("PartsNo");
            }
        }

        private string _PartsContype = string.Empty;
        /// <summary>
        /// Same empty-to-null rule; holds the joined TypeId values of the picked parts.
        /// </summary>
        public string PartsContype
        {
            get
            {
                return (!string.IsNullOrEmpty(_PartsContype)) ? _PartsContype : null;
            }
            set
            {
                _PartsContype = value;
                OnPropertyChanged("PartsContype");
            }
        }

        List<ComboboxModel> _DataCustomerManagementName;
        /// <summary>
        /// Copied from service.CustomerManagementNameList by InitData before the
        /// SetDataCustomerManagementName event is raised.
        /// </summary>
        public List<ComboboxModel> DataCustomerManagementName
        {
            get
            {
                if (_DataCustomerManagementName == null)
                {
                    _DataCustomerManagementName = new List<ComboboxModel>();
                }
                return _DataCustomerManagementName;
            }
            set
            {
                _DataCustomerManagementName = value;
                OnPropertyChanged("DataCustomerManagementName");
            }
        }

        private bool _isSearchByRange;
        /// <summary>
        /// The setter also swaps btnSimpleMap's image, the open-map image when true and the
        /// disabled one when false, so it needs btnSimpleMap to exist and must run after
        /// InitializeComponent.
        /// </summary>
        public bool IsSearchByRange
        {
            get
            {
                return _isSearchByRange;
            }
            set
            {
                _isSearchByRange = value;
                OnPropertyChanged("IsSearchByRange");
                if (_isSearchByRange == true)
                {
                    btnSimpleMap.ImageSource = "btnOpenMap.png";
                }
                else
                {
                    btnSimpleMap.ImageSource = "btnMap_Disable.png";
                }
            }
        }

        private string _machineSearchRange = string.Empty;
        /// <summary>
        /// Kept as text; the constructor seeds it with GlobalData.DefaultRangeSearchingDistance.
        /// </summary>
        public string MachineSearchRange
        {
            get
            {
                return _machineSearchRange;
            }
            set
            {
                _machineSearchRange = value;
                OnPropertyChanged("MachineSearchRange");
            }
        }

        /// <summary>
        /// Computed on each read from FormatUnitConvertor's distance unit, with no change
        /// notification.
        /// </summary>
        public string MachineSearchUnit
        {
            get
            {
                return FormatUnitConvertor.GetUnitString(FormatUnitConvertor.UnitType.Distance);
            }
        }

        string _selectedSearchCondition;
        /// <summary>
        /// Holds a SearchRangeOption member name as a string: FromMyLocation by default,
        /// FromSelectMachine once the machine input gains focus.
        /// </summary>
        public string SelectedSearchCondition
        {
            get { return _selectedSearchCondition; }
            set
            {
                _selectedSearchCondition = value;
                OnPropertyChanged("SelectedSearchCondition");
            }
        }

        string _longSelected;
        /// <summary>
        /// Set only from the map picker, as the selected longitude formatted with the current
        /// culture.
        /// </summary>
        public string LongSelected
        {
            get { return _longSelected; }
            set
            {
                _longSelected = value;
                OnPropertyChanged("LongSelected");
            }
        }

        string _latSelected;
        /// <summary>
        /// Set from the map picker alongside LongSelected, as the selected latitude formatted with
        /// the current culture.
        /// </summary>
        public string LatSelected
        {
            get { return _latSelected; }
            set
            {
                _latSelected = value;
                OnPropertyChanged("LatSelected");
            }
        }

        string _searchRangeKibanInput;
        /// <summary>
        /// Filled from a favorites pick with either the manufacturer serial number or the customer
        /// management number, depending on GlobalData.SearchSetting.
        /// </summary>
        public string SearchRangeKibanInput
        {
            get { return _searchRangeKibanInput; }
            set
            {
                _searchRangeKibanInput = value;
                OnPropertyChanged("SearchRangeKibanInput");
            }
        }

        /// <summary>
        /// Read on each access, so it follows the current GlobalData.SearchSetting; any setting
        /// other than the two handled yields an empty label.
        /// </summary>
        public string KeywordSearchSetting
        {
            get
            {
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSN:
                        {
                            return AppResources.UC_Search_ManufacturerSN;

                        }
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        {
                            return AppResources.UC_Search_CuctomerManagementNo;
                        }
                    default:
                        return "";
                }
            }
        }

        // 最大文字数を指定
        public int MaxlenghtInput
        {
            // ManufacturerSN and any unhandled setting allow 36 characters; CustomerManagementNo
            // allows 180.
            get
            {
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSN:
                        {
                            return 36;
                        }
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        {
                            return 180;
                        }
                    default:
                        return 36;
                }
            }
        }

        MapSimple _simpleMapView;
        /// <summary>
        /// Built and cached on first read; a picked position closes the modal and is stored as two
        /// strings.
        /// </summary>
        public MapSimple SimpleMapView
        {
            get
            {
                if (_simpleMapView == null)
                {
                    _simpleMapView = new MapSimple();
                    _simpleMapView.PositionSelectedEvent += (e, select) =>
                     {
                         // The modal is closed first, then the coordinates are written through the
                         // setters so bindings see the new values.
                         MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                         LongSelected = select.Longitude.ToString();
                         LatSelected = select.Latitude.ToString();
                     };

                }
                return _simpleMapView;
            }
        }

        FavoritesOptionSelection _searchRangeFavoritesView;

        /// <summary>
        /// Built on first read, with the load-more handler attached, NagivateMode off and
        /// SearchRangeMachines as its options.
        /// </summary>
        public FavoritesOptionSelection SearchRangeFavoritesView
        {
            get
            {
                if (_searchRangeFavoritesView == null)
                {
                    _searchRangeFavoritesView = new FavoritesOptionSelection();
                    _searchRangeFavoritesView.LoadMoreEvent += SearchRangeFavoritesView_LoadMoreEvent;
                    _searchRangeFavoritesView.NagivateMode = false;
                    _searchRangeFavoritesView.FavoritesOptions = SearchRangeMachines;
                    _searchRangeFavoritesView.selectedMachineEvent += (s, m) =>
                     {
                         // Marks the favorites box closed whether or not a machine was picked.
                         _IsOpenSearchMachineFavoritesBox = false;

                         // A null pick leaves SearchRangeKibanInput unchanged; so does a search
                         // setting other than the two handled.
                         if (m != null)
                         {
                             switch (GlobalData.SearchSetting)
                             {
                                 case GlobalData.SearchSettings.ManufacturerSN:
                                     SearchRangeKibanInput = m.ManufacturerSerialNumber;
                                     break;
                                 case GlobalData.SearchSettings.CustomerManagementNo:
                                     SearchRangeKibanInput = m.CustomerManegementNo;
                                     break;
                                 default:
                                     break;
                             }
                         }

                     };
                }
                return _searchRangeFavoritesView;
            }
        }

        private ObservableCollection<Object> _SearchRangeMachines;
        /// <summary>
        /// Options for the favorites picker; the getter creates an empty collection on first read.
        /// </summary>
        public ObservableCollection<Object> SearchRangeMachines
        {
            get
            {
                if (_SearchRangeMachines == null)
                {
                    _SearchRangeMachines = new ObservableCollection<Object>();
                }
                return _SearchRangeMachines;
            }
            set
            {
                _SearchRangeMachines = value;
                OnPropertyChanged("SearchRangeMachines");
            }
        }

        /// <summary>
        /// Builds the XAML, binds the control to itself, applies default range-search values, sizes
        /// rows by the current function and wires the scroll, text-change and focus handlers. It
        /// does not load any lists; InitData does that.
        /// </summary>
        public AdvMachineSearchBox()
        {

            InitializeComponent();
            // With the control as its own binding context, XAML bindings resolve against the
            // properties of this class.
            BindingContext = this;
            // Default values
            IsSearchByRange = false;
            // Range search starts from the default distance and the my-location condition;
            // SearchRangeOption.ToString gives the member name, which is the form
            // SelectedSearchCondition holds.
            MachineSearchRange = GlobalData.DefaultRangeSearchingDistance;
            SelectedSearchCondition = SearchRangeOption.FromMyLocation.ToString();
            // The DTC row is set to 38 only for the DTC function; otherwise its height is left as
            // it is.
            if (GlobalData.CurrentFuction == GlobalData.Functions.DTC)
				DtcRow.Height = new GridLength (38);

            // The notice, now-due and parts rows are collapsed to height 0 for every function
            // except Periodic.
            if (GlobalData.CurrentFuction != GlobalData.Functions.Periodic)
            {
                NoticeRow.Height = new GridLength(0);
                NowDueRow.Height = new GridLength(0);
                PartsRow.Height = new GridLength(0);
            }
            
            // Both survey rows collapse to height 0 unless the function is SurveyInput.
            if (GlobalData.CurrentFuction != GlobalData.Functions.SurveyInput)
            {
                // アンケート検索の場合のみ表示
                SurveyRow.Height = new GridLength(0);
                SurveyInputDateRow.Height = new GridLength(0);
            }

            // Construction swaps rows: the machine type row collapses and the construction row is
            // set to 38.
            if (GlobalData.CurrentFuction == GlobalData.Functions.Construction)
            {
                // 建機は製品区分を非表示にする
                MachineTypeRow.Height = new GridLength(0);
                // 建機は施工区分を表示する
                ConstructionRow.Height = new GridLength(38);

            }


            // On each scroll the offsets are saved, the favorites list may load more, and every
            // dropdown that is checked and has options is resized to match the new scroll
            // position.
            ScrollViewAvd.Scrolled += (sender, e) =>
            {
                ScrollPositionX = e.ScrollX;
                ScrollPositionY = e.ScrollY;
                //Nagivate more favorites when scrolled
                UpdateSearchRangeFavoriteOption();

                // The backing field is tested before the property, so scrolling never creates a
                // dropdown view through its lazy getter; an empty filtered list skips the resize.
                if (_DealerComboboxView!=null && cbxDealerChecked)
                {
                    if (DataDealerFilter.Count > 0)
                    {
                        UpdateHeightUpCombobox(grdDealerCbx, DealerComboboxView, DataDealerFilter.Count);
                    }
                }

                if (_ToukatsubuComboboxView!=null && cbxToukatsubuChecked)
                {
                    if (DataToukatsubuFilter.Count > 0)
                    {
                        UpdateHeightUpCombobox(grdToukatsubu, ToukatsubuComboboxView, DataToukatsubuFilter.Count);
                    }
                }

                if (_KyotenComboboxView!=null && cbxKyotenChecked)
                {
                    if (DataKyotenFilter.Count > 0)
                    {
                        UpdateHeightUpCombobox(grdKyoten, KyotenComboboxView, DataKyotenFilter.Count);
                    }
                }
                if (_ServiceKoujyouComboboxView!=null && cbxServiceKoujyouChecked)
                {
                    if (DataServiceKoujyouFilter.Count > 0)
                    {
                        UpdateHeightUpCombobox(grdServiceKoujyou, ServiceKoujyouComboboxView, DataServiceKoujyouFilter.Count);
                    }
                }

                if (_PartsComboboxView!=null && cbxPartsChecked)
                {
                    if (DataPartsCombobox.Count > 0)
                    {
                        UpdateHeightUpCombobox(grdPartsCbx, PartsComboboxView, DataPartsCombobox.Count);
                    }
                }



            };

            //init dealer combobox view
            entryDealer.TextChanged += (sender, e) =>
            {
                // Properties cannot be passed by ref, so the list, filtered list and selection are
                // copied to locals, filtered against the current Dealer text, then written back
                // through the setters so change notifications fire and the new filtered collection
                // reaches the view.
                List<ComboboxModel> DataDealerTemp = this.DataDealer;
                ObservableCollection<Object> DataDealerFilterTemp = this.DataDealerFilter;
                ComboboxModel DealerSelectedTemp = this.DealerSelected;
                FilterDataCombobox(false, this.Dealer, ref DataDealerTemp, ref DataDealerFilterTemp, ref DealerSelectedTemp, grdDealerCbx, DealerComboboxView);
                this.DataDealer = DataDealerTemp;
                this.DataDealerFilter = DataDealerFilterTemp;
                this.DealerSelected = DealerSelectedTemp;

            };

            // Same ref round trip as the dealer entry, for the Toukatsubu lists and selection.
            entryToukatsubu.TextChanged += (sender, e) =>
            {
                List<ComboboxModel> DataToukatsubuTemp = this.DataToukatsubu;
                ObservableCollection<Object> DataToukatsubuFilterTemp = this.DataToukatsubuFilter;
                ComboboxModel ToukatsubuSelectedTemp = this.ToukatsubuSelected;
                FilterDataCombobox(false, this.Toukatsubu, ref DataToukatsubuTemp, ref DataToukatsubuFilterTemp, ref ToukatsubuSelectedTemp, grdToukatsubu, ToukatsubuComboboxView);
                this.DataToukatsubu = DataToukatsubuTemp;
                this.DataToukatsubuFilter = DataToukatsubuFilterTemp;
                this.ToukatsubuSelected = ToukatsubuSelectedTemp;
            };

            // Same ref round trip, for the Kyoten lists and selection.
            entryKyoten.TextChanged += (sender, e) =>
            {
                List<ComboboxModel> DataKyotenTemp = this.DataKyoten;
                ObservableCollection<Object> DataKyotenFilterTemp = this.DataKyotenFilter;
                ComboboxModel KyotenSelectedTemp = this.KyotenSelected;
                FilterDataCombobox(false, this.Kyoten, ref DataKyotenTemp, ref DataKyotenFilterTemp, ref KyotenSelectedTemp, grdKyoten, KyotenComboboxView);
                this.DataKyoten = DataKyotenTemp;
                this.DataKyotenFilter = DataKyotenFilterTemp;
                this.KyotenSelected = KyotenSelectedTemp;
            };

            // Same ref round trip, for the ServiceKoujyou lists and selection.
            entryServiceKoujyou.TextChanged += (sender, e) =>
            {
                List<ComboboxModel> DataServiceKoujyouTemp = this.DataServiceKoujyou;
                ObservableCollection<Object> DataServiceKoujyouFilterTemp = this.DataServiceKoujyouFilter;
                ComboboxModel ServiceKoujyouSelectedTemp = this.ServiceKoujyouSelected;
                FilterDataCombobox(false, this.ServiceKoujyou, ref DataServiceKoujyouTemp, ref DataServiceKoujyouFilterTemp, ref ServiceKoujyouSelectedTemp, grdServiceKoujyou, ServiceKoujyouComboboxView);
                this.DataServiceKoujyou = DataServiceKoujyouTemp;
                this.DataServiceKoujyouFilter = DataServiceKoujyouFilterTemp;
                this.ServiceKoujyouSelected = ServiceKoujyouSelectedTemp;

            };

            // Focusing the machine input switches the range condition to FromSelectMachine;
            // nothing switches it back here.
            this.txtSearchRangeMachineInput.Focused += (sender, e) =>
            {
                SelectedSearchCondition = SearchRangeOption.FromSelectMachine.ToString();
            };

        }

        /// <summary>
        /// Each clear handler resets both ends of its range to null, or delegates to the matching
        /// Reset method for dropdowns.
        /// </summary>
        void btnClearCustomerMNClicked(object sender, EventArgs e)
        {
            CustomerManagerNoFrom = null;
            CustomerManagerNoTo = null;
        }

        void btnClearManuClicked(object sender, EventArgs e)
        {
            ManufacturerSNFrom = null;
            ManufacturerSNTo = null;
        }

        void btnClearScmModelClicked(object sender, EventArgs e)
        {
            ResetScmModelCombobox();
        }
        void btnClearCustomerNameClicked(object sender, EventArgs e)
        {
            customerName = null;
        }

        void btnClearToukatsubuClicked(object sender, EventArgs e)
        {
            ResetToukatsubuCombobox();
        }

        void btnClearKyotenClicked(object sender, EventArgs e)
        {
            ResetKyotenCombobox();
        }

        void btnClearDealerClicked(object sender, EventArgs e)
        {
            ResetDealerlCombobox();
        }
        void btnClearServiceKoujyouClicked(object sender, EventArgs e)
        {
            ResetServiceKoujyouCombobox();
        }

        /// <summary>
        /// Clears both warning dates at once.
        /// </summary>
        void btnClearCalendarClicked(object sender, EventArgs e)
        {
            WarningDateFrom = null;
            WarningDateTo = null;
        }

        void btnClearSurveyCalendarClicked(object sender, EventArgs e)
        {
            SurveyInputDateFrom = null;
            SurveyInputDateTo = null;
        }

        /// <summary>
        /// The warning code is reset to an empty string, not null.
        /// </summary>
        void btnClearDtcClicked(object sender, EventArgs e)
        {
            WarningCode = "";
        }

        void btnClearHourMeterClicked(object sender, EventArgs e)
        {
            HourMeterFrom = null;
            HourMeterTo = null;
        }

        void btnClearFuelLevelClicked(object sender, EventArgs e)
        {
            ResetFuelLevelCombobox();
        }

        /// <summary>
        /// Cancels any earlier request, builds parameters with a flag that is true only for the
        /// Construction function, and asks the service for the model lists. The callback replaces
        /// bound lists only on ErrorCode.OK; on any other code nothing here changes.
        /// </summary>
        public void InitData()
        {
            // Cancelling the previous service first keeps a slow earlier request from being the
            // one that fills the lists after a newer call.
            if (service != null)
            {
                service.Cancel();
            }
            service = new MachineSearchInfoService();
            Dictionary<string, string> parameters;

            if (GlobalData.CurrentFuction == GlobalData.Functions.Construction)
            {
                parameters = service.BuildParameters(true);
            }
            else
            {
                parameters = service.BuildParameters(false);
            }

            // The callback reads its results from the service object's properties rather than from
            // the data argument.
            service.getModelList((sender, errorCode, data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // The parts options are always replaced on success, without a null check on
                    // RpList.
                    this.DataPartsCombobox = new ObservableCollection<Object>(service.RpList);

                    // Each flag equal to "1" shows its row at height 38; any other value, null
                    // included, collapses it to 0.
                    CustomerNameRow.Height = (service.CustomerNameFlg == "1") ? new GridLength (38) : new GridLength(0);
                    DealerNameRow.Height = (service.DealerNameFlg == "1") ? new GridLength(38) : new GridLength(0);
                    CustomerInfoRow.Height = (service.CustomerInfoFlg == "1") ? new GridLength(38) : new GridLength(0);

                    // Each list is copied into a new collection only when the service returned
                    // one; a null list keeps the previous contents.
                    if (service.ScmModelList != null)
                    {
                        this.DataScmModel = new ObservableCollection<Object>(service.ScmModelList);
                    }
                    if (service.ToukatsubuList != null)
                    {
                        this.DataToukatsubu = new List<ComboboxModel>(service.ToukatsubuList);
                    }
                    if (service.KyotenList != null)
                    {
                        this.DataKyoten = new List<ComboboxModel>(service.KyotenList);
                    }
                    if (service.DealerList != null)
                    {
                        this.DataDealer = new List<ComboboxModel>(service.DealerList);
                    }
                    if (service.ServiceKoujyouList != null)
                    {
                        this.DataServiceKoujyou = new List<ComboboxModel>(service.ServiceKoujyouList);
                    }

                    if (service.CustomerManagementNameList != null)
                    {
                        this.DataCustomerManagementName = new List<ComboboxModel>(service.CustomerManagementNameList);
                        // The event is raised with null arguments, and only when the customer
                        // management list was present and at least one handler is attached.
                        if (SetDataCustomerManagementName != null)
                        {
                            SetDataCustomerManagementName(this, null);
                        }
                    }

                }
            }, parameters);
        }
    }
}
