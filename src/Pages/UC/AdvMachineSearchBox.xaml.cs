/*
 * Holds the state behind an advanced machine search panel: text ranges, hour meter and date
 * ranges, check flags, one multi-select picker and three single-select pickers. Every property
 * setter raises a change notification so the bound XAML view stays in step. Each picker view is
 * created on first read and subscribes to its own selection event, which writes the chosen item's
 * InfoName into a text property. The single-select handlers then close the shared modal and clear
 * the matching checkbox flag. Setting CustomerInfoOpened or RangeAreaOpened to true scrolls
 * ScrollViewAvd to the first child of a layout after a short delay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CyvoBex.Models;
using CyvoBex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvMachineSearchBox : UCBase
    {
        /// <summary>
        /// Backing fields for the bindable properties below; the getters for the customer manager
        /// number and manufacturer serial ranges turn an empty string into null.
        /// </summary>
        string _CustomerManagerNoFrom;
        string _CustomerManagerNoTo;
        string _ManufacturerSNFrom;
        string _ManufacturerSNTo;
        string _HourMeterFrom;
        string _HourMeterTo;
        string _DealerName;
        DateTime? _WarningDateFrom;
        DateTime? _WarningDateTo;
        DateTime? _SurveyInputDateFrom;
        DateTime? _SurveyInputDateTo;
        string _WarningCode;
        bool _IsFavorite;
        bool _IsCompletedSurvey;
        bool _ConstructionInput;
        bool _ExcavatorChecked;
        bool _RoadMachineChecked;
        bool _CustomerInfoOpened;
        bool _RangeAreaOpened;
        string _customerName;
        string _ScmModel;
        /// <summary>
        /// Created on first read of ScmModelComboboxView and then kept for the life of this
        /// control.
        /// </summary>
        ModelComboboxSearchBox _ScmModelComboboxView;
        ObservableCollection<object> _DataScmModel;
        bool _cbxChecked;
        /// <summary>
        /// Stays null until ToukatsubuSelected is first read or assigned; the getter replaces null
        /// with a new empty model.
        /// </summary>
        ComboboxModel _ToukatsubuSelected;
        ModelComboboxSearchBox _ToukatsubuComboboxView;
        ObservableCollection<object> _DataToukatsubuFilter;
        List<ComboboxModel> _DataToukatsubu;
        bool _cbxToukatsubuChecked;
       
        ComboboxModel _KyotenSelected;
        ModelComboboxSearchBox _KyotenComboboxView;
        ObservableCollection<object> _DataKyotenFilter;
        List<ComboboxModel> _DataKyoten;
        bool _cbxKyotenChecked;
        
        ComboboxModel _ServiceKoujyouSelected;
        ModelComboboxSearchBox _ServiceKoujyouComboboxView;
        ObservableCollection<object> _DataServiceKoujyouFilter;
        List<ComboboxModel> _DataServiceKoujyou;
        bool _cbxServiceKoujyouChecked;
        public event EventHandler SearchClicked;
        public event EventHandler ResetSearchClicked;
        public event EventHandler SetDataCustomerManagementName;
        //17時間検索範囲変更による追加
        double ScrollPositionX = 0;
        double ScrollPositionY = 0;
        MachineSearchInfoService service;
        bool _IsOpenSearchMachineFavoritesBox;
        int ItemFavoritesCount;
        MachineFavoriteListService svc;

        /// <summary>
        /// The getter returns null for both null and "", so callers see one "not set" value; for
        /// example, after the view sets "" the getter returns null. The setter stores the raw value
        /// and notifies the view.
        /// </summary>
        public string CustomerManagerNoFrom
        {
            get
            {
                if (!string.IsNullOrEmpty(_CustomerManagerNoFrom)) return _CustomerManagerNoFrom;
                else
                    return null;
            }
            set
            {
                _CustomerManagerNoFrom = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same null-for-empty rule as CustomerManagerNoFrom.
        /// </summary>
        public string CustomerManagerNoTo
        {
            get
            {
                if (!string.IsNullOrEmpty(_CustomerManagerNoTo)) return _CustomerManagerNoTo;
                else
                    return null;
            }
            set
            {
                _CustomerManagerNoTo = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same null-for-empty rule as CustomerManagerNoFrom.
        /// </summary>
        public string ManufacturerSNFrom
        {
            get
            {
                if (!string.IsNullOrEmpty(_ManufacturerSNFrom)) return _ManufacturerSNFrom;
                else
                    return null;
            }
            set
            {
                _ManufacturerSNFrom = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Same null-for-empty rule as CustomerManagerNoFrom.
        /// </summary>
        public string ManufacturerSNTo
        {
            get
            {
                if (!string.IsNullOrEmpty(_ManufacturerSNTo)) return _ManufacturerSNTo;
                else
                    return null;
            }
            set
            {
                _ManufacturerSNTo = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Unlike the customer manager number and serial ranges, the hour meter bounds return
        /// exactly what was stored, so "" comes back as "".
        /// </summary>
        public string HourMeterFrom
        {
            get { return _HourMeterFrom; }
            set
            {
                _HourMeterFrom = value;
                OnPropertyChanged();
            }
        }
        public string HourMeterTo
        {
            get { return _HourMeterTo; }
            set
            {
                _HourMeterTo = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Returns null for an empty name, as the range properties above do.
        /// </summary>
        public string DealerName
        {
            get
            {
                if (!string.IsNullOrEmpty(_DealerName)) return _DealerName;
                else
                    return null;
            }
            set
            {
                _DealerName = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Nullable, so null means the lower date bound was not chosen.
        /// </summary>
        public DateTime? WarningDateFrom
        {
            get { return _WarningDateFrom; }
            set
            {
                _WarningDateFrom = value;
                OnPropertyChanged();
            }
        }
        public DateTime? WarningDateTo
        {
            get { return _WarningDateTo; }
            set
            {
                _WarningDateTo = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Nullable, so null means the lower survey input date bound was not chosen.
        /// </summary>
        public DateTime? SurveyInputDateFrom
        {
            get { return _SurveyInputDateFrom; }
            set
            {
                _SurveyInputDateFrom = value;
                OnPropertyChanged();
            }
        }
        public DateTime? SurveyInputDateTo
        {
            get { return _SurveyInputDateTo; }
            set
            {
                _SurveyInputDateTo = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Returns null for an empty code, so "" and null read the same.
        /// </summary>
        public string WarningCode
        {
            get
            {
                if (!string.IsNullOrEmpty(_WarningCode)) return _WarningCode;
                else
                    return null;
            }
            set
            {
                _WarningCode = value;
                OnPropertyChanged();
            }
        }
        public bool IsFavorite
        {
            get { return _IsFavorite; }
            set
            {
                _IsFavorite = value;
                OnPropertyChanged();
            }
        }

        public bool IsCompletedSurvey
        {
            get { return _IsCompletedSurvey; }
            set
            {
                _IsCompletedSurvey = value;
                OnPropertyChanged();
            }
        }
        public bool ConstructionInput
        {
            get { return _ConstructionInput; }
            set
            {
                _ConstructionInput = value;
                OnPropertyChanged();
            }
        }
        public bool ExcavatorChecked
        {
            get { return _ExcavatorChecked; }
            set
            {
                _ExcavatorChecked = value;
                OnPropertyChanged();
            }
        }
        public bool RoadMachineChecked
        {
            get { return _RoadMachineChecked; }
            set
            {
                _RoadMachineChecked = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// When set to true, a scroll toward stackRange starts. The call is not awaited, so the
        /// setter returns at once and the scroll happens after the 100 ms delay. Setting false only
        /// stores the value and notifies.
        /// </summary>
        public bool CustomerInfoOpened
        {
            get { return _CustomerInfoOpened; }
            set
            {
                _CustomerInfoOpened = value;
                OnPropertyChanged();
                if(value)
                {
                    ScrollToElementAsync(stackRange);
                }
            }
        }

  
        /// <summary>
        /// Waits 100 ms so the opened layout can be laid out, then takes the first child of root.
        /// Only a StackLayout or Grid root is handled; any other element type, or a layout with no
        /// children, returns without scrolling. The scroll is posted to the main thread and
        /// animated, with ScrollToPosition.End lining that child up with the end of the visible
        /// area.
        /// </summary>
        public async Task ScrollToElementAsync(Element root)
        {
            await Task.Delay(100); // Wait a tiny bit for label to come into view
            View firstElement = null;
            if (root is StackLayout)
                firstElement = (root as StackLayout).Children.FirstOrDefault();
            else if (root is Grid)
                firstElement = (root as Grid).Children.FirstOrDefault();
            if (firstElement == null)
                return;

            if (firstElement != null)
            {
                // ScrollToAsync touches the UI, so it runs through the main-thread dispatcher; the
                // awaited delay above may resume on another thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ScrollViewAvd.ScrollToAsync(firstElement, ScrollToPosition.End, true);
                });
            }

        }
        /// <summary>
        /// Setting true scrolls toward stackSearchBtn so the search button comes into view after
        /// the range area expands. The call is not awaited, as in CustomerInfoOpened.
        /// </summary>
        public bool RangeAreaOpened
        {
            get { return _RangeAreaOpened; }
            set
            {
                _RangeAreaOpened = value;
                OnPropertyChanged();
                if (value)
                {
                    ScrollToElementAsync(stackSearchBtn);
                }
            }
        }
        public string customerName
        {
            get { return _customerName; }
            set
            {
                _customerName = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Holds the comma-joined InfoName values of the picked models; for example, picking two
        /// items named A and B gives "A,B", and an empty selection gives "".
        /// </summary>
        public string ScmModel
        {
            get { return _ScmModel; }
            set
            {
                _ScmModel = value;
                OnPropertyChanged("ScmModel");
            }
        }
        /// <summary>
        /// Multi-select picker allowing up to 500 picks. Its options are the DataScmModel instance
        /// that exists when the picker is first built.
        /// </summary>
        public ModelComboboxSearchBox ScmModelComboboxView
        {
            get
            {
                if (_ScmModelComboboxView == null)
                {
                    _ScmModelComboboxView = new ModelComboboxSearchBox();
                    _ScmModelComboboxView.EnableMultipleSelect = true;
                    _ScmModelComboboxView.MaxlenghtSelected = 500;
                    _ScmModelComboboxView.ModelOptions = DataScmModel;
                    //event ItemSelectionChanged
                    _ScmModelComboboxView.modelSelectedEvent += (object sender, List<object> itemSelected) =>
                    {
                        List<ComboboxModel> tmpSelected = new List<ComboboxModel>();
                        // The foreach casts each item to ComboboxModel, so the option list must
                        // hold only ComboboxModel objects; any other object raises
                        // InvalidCastException here.
                        foreach (ComboboxModel item in itemSelected)
                        {
                            tmpSelected.Add(item);
                        }
                        ScmModel = string.Join(",", tmpSelected.Select(o => o.InfoName).ToList());
                    };
                }
                return _ScmModelComboboxView;
            }
        }
        /// <summary>
        /// The getter never returns null. The setter does not update
        /// ScmModelComboboxView.ModelOptions, so once the picker exists it keeps showing the
        /// collection it got at creation; add to or clear that instance to change its options.
        /// </summary>
        public ObservableCollection<object> DataScmModel
        {
            get
            {
                if (_DataScmModel == null)
                {
                    _DataScmModel = new ObservableCollection<object>();
                }
                return _DataScmModel;
            }
            set
            {
                _DataScmModel = value;
                OnPropertyChanged("DataModelCombobox");
            }
        }        
        public bool cbxChecked
        {
            get { return _cbxChecked; }
            set
            {
                _cbxChecked = value;
                OnPropertyChanged("cbxChecked");
            }
        }
        /// <summary>
        /// Text shown for the Toukatsubu choice; the picker's selection handler writes the chosen
        /// item's InfoName here.
        /// </summary>
        public string Toukatsubu
        {
            get { return _Toukatsubu; }
            set
            {
                _Toukatsubu = value;
                OnPropertyChanged("Toukatsubu");
            }
        }
        /// <summary>
        /// Never returns null. Reading it before any selection, or after null is assigned, creates
        /// and stores a new empty ComboboxModel.
        /// </summary>
        public ComboboxModel ToukatsubuSelected
        {
            get
            {
                if (_ToukatsubuSelected == null)
                {
                    _ToukatsubuSelected = new ComboboxModel();
                }
                return _ToukatsubuSelected;
            }
            set
            {
                _ToukatsubuSelected = value;
                OnPropertyChanged("ToukatsubuSelected");
            }
        }
        /// <summary>
        /// Single-select picker for Toukatsubu, built on first read with DataToukatsubuFilter as
        /// its options.
        /// </summary>
        public ModelComboboxSearchBox ToukatsubuComboboxView
        {
            get
            {
                if (_ToukatsubuComboboxView == null)
                {
                    _ToukatsubuComboboxView = new ModelComboboxSearchBox();
                    _ToukatsubuComboboxView.EnableMultipleSelect = false;
                    _ToukatsubuComboboxView.ModelOptions = DataToukatsubuFilter;
                    //event ItemSelectionChanged
                    _ToukatsubuComboboxView.modelSelectedEvent += (object sender, List<object> itemSelected) =>
                    {
                        if (entryToukatsubu.IsFocused) entryToukatsubu.Unfocus();
                        ToukatsubuSelected = itemSelected.FirstOrDefault() as ComboboxModel;
                        Toukatsubu = ToukatsubuSelected.InfoName;
                        // The callback passed to CloseModal unchecks cbxToukatsubuChecked if it is
                        // set.
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () => {
                            if (cbxToukatsubuChecked) cbxToukatsubuChecked = false;
                        });

                    };
                }
                return _ToukatsubuComboboxView;
            }
        }
        /// <summary>
        /// The getter never returns null. The setter pushes the new collection into the picker; if
        /// the picker does not exist yet, reading ToukatsubuComboboxView creates it with this new
        /// collection first.
        /// </summary>
        public ObservableCollection<object> DataToukatsubuFilter
        {
            get
            {
                if (_DataToukatsubuFilter == null)
                {
                    _DataToukatsubuFilter = new ObservableCollection<object>();
                }
                return _DataToukatsubuFilter;
            }
            set
            {
                _DataToukatsubuFilter = value;
                OnPropertyChanged("DataToukatsubuFilter");
                ToukatsubuComboboxView.ModelOptions = _DataToukatsubuFilter;
            }
        }
        /// <summary>
        /// Kept separate from DataToukatsubuFilter; the picker reads only the filter collection, so
        /// changing this list does not change the picker's options.
        /// </summary>
        public List<ComboboxModel> DataToukatsubu
        {
            get
            {
                if (_DataToukatsubu == null)
                {
                    _DataToukatsubu = new List<ComboboxModel>();
                }
                return _DataToukatsubu;
            }
            set
            {
                _DataToukatsubu = value;
                OnPropertyChanged("DataToukatsubu");
            }
        }
        /// <summary>
        /// Cleared by the picker's selection handler after the modal closes.
        /// </summary>
        public bool cbxToukatsubuChecked
        {
            get { return _cbxToukatsubuChecked; }
            set
            {
                _cbxToukatsubuChecked = value;
                OnPropertyChanged("cbxToukatsubuChecked");
            }
        }
        /// <summary>
        /// Text for the Kyoten choice, filled from the selected item's InfoName in the same way as
        /// Toukatsubu.
        /// </summary>
        public string Kyoten
        {
            get { return _Kyoten; }
            set
            {
                _Kyoten = value;
                OnPropertyChanged("Kyoten");
            }
        }
        /// <summary>
        /// Never returns null; a new empty ComboboxModel is created whenever the backing field is
        /// null at read time.
        /// </summary>
        public ComboboxModel KyotenSelected
        {
            get
            {
                if (_KyotenSelected == null)
                {
                    _KyotenSelected = new ComboboxModel();
                }
                return _KyotenSelected;
            }
            set
            {
                _KyotenSelected = value;
                OnPropertyChanged("KyotenSelected");
            }
        }
        /// <summary>
        /// Single-select Kyoten picker with the same flow as the Toukatsubu picker: unfocus
        /// entryKyoten, take the first item, copy its InfoName into Kyoten, then close the modal
        /// and uncheck cbxKyotenChecked.
        /// </summary>
        public ModelComboboxSearchBox KyotenComboboxView
        {
            get
            {
                if (_KyotenComboboxView == null)
                {
                    _KyotenComboboxView = new ModelComboboxSearchBox();
                    _KyotenComboboxView.EnableMultipleSelect = false;
                    _KyotenComboboxView.ModelOptions = DataKyotenFilter;
                    //event ItemSelectionChanged
                    _KyotenComboboxView.modelSelectedEvent += (object sender, List<object> itemSelected) =>
                    {
                        if (entryKyoten.IsFocused) entryKyoten.Unfocus();
                        // An empty selection gives null here, and the KyotenSelected getter then
                        // supplies an empty model, so the next line does not throw.
                        KyotenSelected = itemSelected.FirstOrDefault() as ComboboxModel;
                        Kyoten = KyotenSelected.InfoName;
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () => {
                            if (cbxKyotenChecked) cbxKyotenChecked = false;
                        });

                    };
                }
                return _KyotenComboboxView;
            }
        }
        /// <summary>
        /// The setter replaces the picker's options with the new collection and creates the picker
        /// if needed.
        /// </summary>
        public ObservableCollection<object> DataKyotenFilter
        {
            get
            {
                if (_DataKyotenFilter == null)
                {
                    _DataKyotenFilter = new ObservableCollection<object>();
                }
                return _DataKyotenFilter;
            }
            set
            {
                _DataKyotenFilter = value;
                OnPropertyChanged("DataKyotenFilter");
                KyotenComboboxView.ModelOptions = _DataKyotenFilter;
            }
        }
        /// <summary>
        /// The full Kyoten list, held apart from DataKyotenFilter, which is the collection the
        /// picker actually shows.
        /// </summary>
        public List<ComboboxModel> DataKyoten
        {
            get
            {
                if (_DataKyoten == null)
                {
                    _DataKyoten = new List<ComboboxModel>();
                }
                return _DataKyoten;
            }
            set
            {
                _DataKyoten = value;
                OnPropertyChanged("DataKyoten");
            }
        }
        /// <summary>
        /// Reset to false by the Kyoten selection handler once the modal has closed.
        /// </summary>
        public bool cbxKyotenChecked
        {
            get { return _cbxKyotenChecked; }
            set
            {
                _cbxKyotenChecked = value;
                OnPropertyChanged("cbxKyotenChecked");
            }
        }
        /// <summary>
        /// Text for the ServiceKoujyou choice, filled from the selected item's InfoName.
        /// </summary>
        public string ServiceKoujyou
        {
            get { return _ServiceKoujyou; }
            set
            {
                _ServiceKoujyou = value;
                OnPropertyChanged("ServiceKoujyou");
            }
        }
        /// <summary>
        /// Never returns null; a null backing field is replaced by a new empty ComboboxModel on
        /// read.
        /// </summary>
        public ComboboxModel ServiceKoujyouSelected
        {
            get
            {
                if (_ServiceKoujyouSelected == null)
                {
                    _ServiceKoujyouSelected = new ComboboxModel();
                }
                return _ServiceKoujyouSelected;
            }
            set
            {
                _ServiceKoujyouSelected = value;
                OnPropertyChanged("ServiceKoujyouSelected");
            }
        }
        /// <summary>
        /// Single-select ServiceKoujyou picker following the same steps as the Toukatsubu and
        /// Kyoten pickers.
        /// </summary>
        public ModelComboboxSearchBox ServiceKoujyouComboboxView
        {
            get
            {
                if (_ServiceKoujyouComboboxView == null)
                {
                    _ServiceKoujyouComboboxView = new ModelComboboxSearchBox();
                    _ServiceKoujyouComboboxView.EnableMultipleSelect = false;
                    _ServiceKoujyouComboboxView.ModelOptions = DataServiceKoujyouFilter;
                    //event ItemSelectionChanged
                    _ServiceKoujyouComboboxView.modelSelectedEvent += (object sender, List<object> itemSelected) =>
                    {
                        if (entryServiceKoujyou.IsFocused) entryServiceKoujyou.Unfocus();
                        // With an empty selection this stores null, and the getter substitutes an
                        // empty model before InfoName is read.
                        ServiceKoujyouSelected = itemSelected.FirstOrDefault() as ComboboxModel;
                        ServiceKoujyou = ServiceKoujyouSelected.InfoName;
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () => {
                            if (cbxServiceKoujyouChecked) cbxServiceKoujyouChecked = false;
                        });

                    };
                }
                return _ServiceKoujyouComboboxView;
            }
        }
        /// <summary>
        /// The setter replaces the picker's options and creates the picker if needed, as the other
        /// filter collections do.
        /// </summary>
        public ObservableCollection<object> DataServiceKoujyouFilter
        {
            get
            {
                if (_DataServiceKoujyouFilter == null)
                {
                    _DataServiceKoujyouFilter = new ObservableCollection<object>();
                }
                return _DataServiceKoujyouFilter;
            }
            set
            {
                _DataServiceKoujyouFilter = value;
                OnPropertyChanged("DataServiceKoujyouFilter");
                ServiceKoujyouComboboxView.ModelOptions = _DataServiceKoujyouFilter;
            }
        }
        /// <summary>
        /// The full ServiceKoujyou list; the picker shows DataServiceKoujyouFilter, not this list.
        /// </summary>
        public List<ComboboxModel> DataServiceKoujyou
        {
            get
            {
                if (_DataServiceKoujyou == null)
                {
                    _DataServiceKoujyou = new List<ComboboxModel>();
                }
                return _DataServiceKoujyou;
            }
            set
            {
                _DataServiceKoujyou = value;
                OnPropertyChanged("DataServiceKoujyou");
            }
        }
        /// <summary>
        /// Cleared by the ServiceKoujyou selection handler after the modal closes.
        /// </summary>
        public bool cbxServiceKoujyouChecked
        {
            get { return _cbxServiceKoujyouChecked; }
            set
            {
                _cbxServiceKoujyouChecked = value;
                OnPropertyChanged("cbxServiceKoujyouChecked");
            }
        }
    }
}
