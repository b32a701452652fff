/*
 * Holds the bindable state behind a construction input form, and its setters raise
 * OnPropertyChanged so the XAML bindings refresh. Selection setters copy the chosen item's InfoId
 * into ConstructionDetail, so that object must be assigned before any pick. Picking a report
 * country filters the full material-type and work-type lists to that country and hands the results
 * to their combobox views. Those views are built lazily and close the shared modal after each
 * pick. The tab property shows one of four panels and resets scrolling, and the unit properties
 * turn an int code into a pair of check flags.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
    public partial class ConstructionInputPage : PageBase
    {
        private ConstructionDetailService srvDetail;
        private ConstructionRegisterService srvRegister;
        private static double screenHeight;
        private double SerialNumber;
        private double? ConstructionResultId;
        private bool bEdtCusEvaFocused;
        private bool _PavementWidthToFlg;
        private ConstructionDetail _ConstructionDetail;
        private double _ScrollPositionX;
        private double _ScrollPositionY;
        private int _WorkVolumeUnit;
        private bool _IsWorkVolumeUnitM3Checked;
        private bool _IsWorkVolumeUnitTonChecked;
        private ComboboxModel _ReportCountrySelected;
        private ModelComboboxSearchBox _ReportCountryComboboxView;
        private ObservableCollection<object> _DataReportCountry;
        /// <summary>
        /// Cleared in the CloseModal callback after a report country is picked.
        /// </summary>
        private bool _cbxReportCountryChecked;
        private bool _IsReportCountrySelected;
        private string _ConstructionUnit;
        /// <summary>
        /// Id of the report country whose lists were last filtered. Picking the same country again
        /// skips the reset and refilter, so the existing material and work type choices survive.
        /// </summary>
        private string sPreReportCountry;
        private ComboboxModel _MaterialTypeSelected;
        private ModelComboboxSearchBox _MaterialTypeComboboxView;
        /// <summary>
        /// Unfiltered material types across every country. DataMaterialType holds only the subset
        /// whose InfoReportCountryId matches the chosen country.
        /// </summary>
        private List<ComboboxModel> _DataAllMaterialType;
        private ObservableCollection<object> _DataMaterialType;
        private bool _cbxMaterialTypeChecked;
        private ComboboxModel _WorkTypeSelected;
        private ModelComboboxSearchBox _WorkTypeComboboxView;
        /// <summary>
        /// Unfiltered work types across every country, narrowed into DataWorkType the same way when
        /// a new report country is picked.
        /// </summary>
        private List<ComboboxModel> _DataAllWorkType;
        private ObservableCollection<object> _DataWorkType;
        private bool _cbxWorkTypeChecked;
        private int _ManualThicknessScaleUnit;
        private bool _IsManualThicknessScaleUnitPChecked;
        private bool _IsManualThicknessScaleUnitOthersChecked;
        private ComboboxModel _TampaAutoFunctionSelected;
        private ModelComboboxSearchBox _TampaAutoFunctionComboboxView;
        private ObservableCollection<object> _DataTampaAutoFunction;
        private bool _cbxTampaAutoFunctionChecked;
        private ComboboxModel _ScrewHeightSelected;
        private ModelComboboxSearchBox _ScrewHeightComboboxView;
        private ObservableCollection<object> _DataScrewHeight;
        private bool _cbxScrewHeightChecked;
        private ComboboxModel _ScrewFlowControlUseSelected;
        private ModelComboboxSearchBox _ScrewFlowControlUseComboboxView;
        private ObservableCollection<object> _DataScrewFlowControlUse;
        private bool _cbxScrewFlowControlUseChecked;
        private ComboboxModel _AgcUseSelected;
        private ModelComboboxSearchBox _AgcUseComboboxView;
        private ObservableCollection<object> _DataAgcUse;
        private bool _cbxAgcUseChecked;
        private ComboboxModel _AgcTypeSelected;
        private ModelComboboxSearchBox _AgcTypeComboboxView;
        private ObservableCollection<object> _DataAgcType;
        private bool _cbxAgcTypeChecked;
        private bool _IsAgcNonused;
        private ModelComboboxSearchBox _ExtensionScrewComboboxView;
        private ObservableCollection<object> _DataExtensionScrew;
        private bool _cbxExtensionScrewChecked;
        private bool _IsVisibleA3TroubleShoot;

        /// <summary>
        /// Lies outside both unit code sets. Assigning it to WorkVolumeUnit or
        /// ManualThicknessScaleUnit lands in the default branch, which clears both check flags.
        /// </summary>
        private const int UNIT_TYPE_NO_SELECT = -1;
        public const int UNIT_TYPE_M3 = 0;
        public const int UNIT_TYPE_TON = 1;
        /// <summary>
        /// Reuses the values 0 and 1 from the work volume codes but is read only by
        /// ManualThicknessScaleUnit. The two code sets compare equal without meaning the same unit.
        /// </summary>
        public const int UNIT_TYPE_P = 0;
        public const int UNIT_TYPE_OTHERS = 1;
        /// <summary>
        /// Each max length equals its integral digits plus its decimal digits plus one (7 + 3 + 1 =
        /// 11, and 4 + 1 + 1 = 6). A change to a digit count leaves that relation broken unless the
        /// matching max length changes with it.
        /// </summary>
        private const int NUMBER_OF_DIGITS_INTEGRAL = 7;
        private const int NUMBER_OF_DIGITS_DECIMAL = 3;
        private const int _MAX_LENGTH_DECIMAL_ENTRY = 11;
        private const int NUMBER_OF_DIGITS_INTEGRAL_CROWN = 4;
        private const int NUMBER_OF_DIGITS_DECIMAL_CROWN = 1;
        private const int _MAX_LENGTH_DECIMAL_ENTRY_CROWN = 6;

        /// <summary>
        /// Set back to zero on every tab change, along with the scroll view's jump to the top.
        /// </summary>
        private double _lastScrollX;
        private double _lastScrollY;
        private bool bSaveClicked;
        private bool busy;

        public bool PavementWidthToFlg
        {
            get { return _PavementWidthToFlg; }
            set
            {
                _PavementWidthToFlg = value;
                // With a "to" value, the first column spans only itself and the two extra columns
                // get auto and star widths. Without one, the first column spans all three and the
                // others shrink to zero width, so a single field fills the row.
                if (_PavementWidthToFlg)
                {
                    PavementWidthCol0.SetValue(Grid.ColumnSpanProperty, 1);
                    PavementWidthToCol1.Width = new GridLength(1d, GridUnitType.Auto);
                    PavementWidthToCol2.Width = new GridLength(1d, GridUnitType.Star);
                }
                else
                {
                    PavementWidthCol0.SetValue(Grid.ColumnSpanProperty, 3);
                    PavementWidthToCol1.Width = new GridLength(0d);
                    PavementWidthToCol2.Width = new GridLength(0d);
                }
                OnPropertyChanged("PavementWidthToFlg");
            }
        }

        /// <summary>
        /// Every selection setter writes into this object, so it must be non-null before
        /// ReportCountrySelected, MaterialTypeSelected or WorkTypeSelected is assigned.
        /// </summary>
        public ConstructionDetail ConstructionDetail
        {
            get { return _ConstructionDetail; }
            set
            {
                _ConstructionDetail = value;
                OnPropertyChanged("ConstructionDetail");
            }
        }

        /// <summary>
        /// Setting a tab first jumps the scroll view to the origin without animation, zeroes the
        /// stored scroll and re-enables scrolling, so each tab opens at its top.
        /// </summary>
        private Tabs CurrentTabIndex
        {
            get { return _CurrentTabIndex; }
            set
            {
                _CurrentTabIndex = value;
                ConstructionScroll.ScrollToAsync(0d, 0d, false);
                _lastScrollX = 0d;
                _lastScrollY = 0d;
                ConstructionScroll.EnableScroll = true;
                // Each case paints its own frame red and disables it, and leaves the other three
                // enabled in the inactive color. It then makes exactly one of grdContent,
                // paintTabView, imageTabView and grdRear visible. A value that matches no case
                // changes only the field and the scroll.
                switch (value)
                {
                    case Tabs.tab1:
                        frameTab1.BackgroundColor = Color.Red;
                        frameTab2.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab3.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab4.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab1.IsEnabled = false;
                        frameTab2.IsEnabled = true;
                        frameTab3.IsEnabled = true;
                        frameTab4.IsEnabled = true;
                        grdContent.IsVisible = true;
                        paintTabView.IsVisible = false;
                        imageTabView.IsVisible = false;
                        grdRear.IsVisible = false;
                        break;
                    case Tabs.tab2:
                        frameTab2.BackgroundColor = Color.Red;
                        frameTab1.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab3.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab4.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab2.IsEnabled = false;
                        frameTab1.IsEnabled = true;
                        frameTab3.IsEnabled = true;
                        frameTab4.IsEnabled = true;
                        grdContent.IsVisible = false;
                        paintTabView.IsVisible = true;
                        imageTabView.IsVisible = false;
                        grdRear.IsVisible = false;
                        break;
                    case Tabs.tab3:
                        frameTab3.BackgroundColor = Color.Red;
                        frameTab2.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab1.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab4.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab3.IsEnabled = false;
                        frameTab1.IsEnabled = true;
                        frameTab2.IsEnabled = true;
                        frameTab4.IsEnabled = true;
                        grdContent.IsVisible = false;
                        paintTabView.IsVisible = false;
                        imageTabView.IsVisible = true;
                        grdRear.IsVisible = false;
                        break;
                    case Tabs.tab4:
                        frameTab4.BackgroundColor = Color.Red;
                        frameTab2.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab3.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab1.BackgroundColor = Color.FromHex("#5A5A5A");
                        frameTab4.IsEnabled = false;
                        frameTab2.IsEnabled = true;
                        frameTab3.IsEnabled = true;
                        frameTab1.IsEnabled = true;
                        grdContent.IsVisible = false;
                        paintTabView.IsVisible = false;
                        imageTabView.IsVisible = false;
                        grdRear.IsVisible = true;
                        break;
                }
                OnPropertyChanged("CurrentTabIndex");
            }
        }

        public double ScrollPositionX
        {
            get { return _ScrollPositionX; }
            set
            {
                _ScrollPositionX = value;
                OnPropertyChanged("ScrollPositionX");
            }
        }

        public double ScrollPositionY
        {
            get { return _ScrollPositionY; }
            set
            {
                _ScrollPositionY = value;
                OnPropertyChanged("ScrollPositionY");
            }
        }

        public double PaintImageWidth
        {
            // Read and parsed from the application resources on every get. double.Parse throws if
            // the resource text is not a number.
            get { return double.Parse(Application.Current.Resources["SizePaintBgImageWidth"].ToString()); }
        }

        public double PaintImageHeight
        {
            // Scales the width by the aspect ratio; for example, a width of 800 with a ratio of
            // 0.75 gives 600.
            get { return PaintImageWidth * PaintBgImageAspectRatio; }
        }

        public double PaintWidth
        {
            get { return double.Parse(Application.Current.Resources["SizePaintWidth"].ToString()); }
        }

        public double PaintHeight
        {
            // Adds a fixed 100 to the scaled height; for example, a width of 600 and a ratio of
            // 0.5 give 300 + 100 = 400.
            get { return PaintWidth * PaintAspectRatio + 100d; }
        }

        public int WorkVolumeUnit
        {
            get { return _WorkVolumeUnit; }
            set
            {
                _WorkVolumeUnit = value;
                // Keeps the two check flags mutually exclusive. A code of 0 checks m3, 1 checks
                // ton, and any other value, such as UNIT_TYPE_NO_SELECT (-1), clears both.
                switch (value)
                {
                    case UNIT_TYPE_M3:
                        IsWorkVolumeUnitM3Checked = true;
                        IsWorkVolumeUnitTonChecked = false;
                        break;
                    case UNIT_TYPE_TON:
                        IsWorkVolumeUnitM3Checked = false;
                        IsWorkVolumeUnitTonChecked = true;
                        break;
                    default:
                        IsWorkVolumeUnitM3Checked = false;
                        IsWorkVolumeUnitTonChecked = false;
                        break;
                }
                // Raised after the flags change, so bound views reread the code and both flags
                // together.
                OnPropertyChanged("WorkVolumeUnit");
                OnPropertyChanged("IsWorkVolumeUnitM3Checked");
                OnPropertyChanged("IsWorkVolumeUnitTonChecked");
            }
        }

        public bool IsWorkVolumeUnitM3Checked
        {
            get { return _IsWorkVolumeUnitM3Checked; }
            set
            {
                _IsWorkVolumeUnitM3Checked = value;
                OnPropertyChanged("IsWorkVolumeUnitM3Checked");
            }
        }

        public bool IsWorkVolumeUnitTonChecked
        {
            get { return _IsWorkVolumeUnitTonChecked; }
            set
            {
                _IsWorkVolumeUnitTonChecked = value;
                OnPropertyChanged("IsWorkVolumeUnitTonChecked");
            }
        }

        public ComboboxModel ReportCountrySelected
        {
            get { return _ReportCountrySelected; }
            set
            {
                _ReportCountrySelected = value;
                // Reads back through the property after assigning the field. On null it clears the
                // country id and the selected flag, and sets the unit text to "" rather than null.
                // Otherwise it copies the id and the country's ConstructionUnit.
                if (ReportCountrySelected == null)
                {
                    ConstructionDetail.ReportCountry = null;
                    IsReportCountrySelected = false;
                    ConstructionUnit = "";
                }
                else
                {
                    ConstructionDetail.ReportCountry = _ReportCountrySelected.InfoId;
                    IsReportCountrySelected = true;
                    ConstructionUnit = _ReportCountrySelected.ConstructionUnit;
                }
                OnPropertyChanged("ReportCountrySelected");
            }
        }

        public ModelComboboxSearchBox ReportCountryComboboxView
        {
            get
            {
                // Built once on first read and then reused. The selection handler is attached only
                // at that moment, so it never gets attached twice.
                if (_ReportCountryComboboxView == null)
                {
                    _ReportCountryComboboxView = new ModelComboboxSearchBox();
                    _ReportCountryComboboxView.EnableMultipleSelect = false;
                    // The view keeps this collection reference. Replacing DataReportCountry later
                    // does not reach it, unlike the material and work type lists, which are
                    // reassigned to their views below.
                    _ReportCountryComboboxView.ModelOptions = DataReportCountry;
                    _ReportCountryComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        ReportCountrySelected = (ComboboxModel)itemSelected.FirstOrDefault();
                        // Only a change of country resets the dependent pickers. Picking the same
                        // country twice leaves MaterialTypeSelected and WorkTypeSelected as they
                        // were.
                        if (ReportCountrySelected.InfoId != sPreReportCountry)
                        {
                            sPreReportCountry = ReportCountrySelected.InfoId;

                            ResetMaterialTypeCombobox();
                            DataMaterialType = new ObservableCollection<object>();
                            // Filters the full list by country id, so DataAllMaterialType must be
                            // loaded before a country is picked.
                            DataMaterialType = new ObservableCollection<object>(DataAllMaterialType.Where(o => o.InfoReportCountryId == ReportCountrySelected.InfoId));
                            // Reading MaterialTypeComboboxView builds the view if it does not
                            // exist yet, so the filtered list is assigned to it here.
                            if (MaterialTypeComboboxView != null)
                            {
                                MaterialTypeComboboxView.ModelOptions = DataMaterialType;
                            }

                            ResetWorkTypeCombobox();
                            DataWorkType = new ObservableCollection<object>();
                            // Filters the same way as the material types, so DataAllWorkType must
                            // also be loaded before a country is picked.
                            DataWorkType = new ObservableCollection<object>(DataAllWorkType.Where(o => o.InfoReportCountryId == ReportCountrySelected.InfoId));
                            if (WorkTypeComboboxView != null)
                            {
                                WorkTypeComboboxView.ModelOptions = DataWorkType;
                            }
                        }
                        // The selection is stored before the modal closes. The callback passed to
                        // CloseModal then unchecks the report country box.
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            cbxReportCountryChecked = false;
                        });
                    };
                }
                return _ReportCountryComboboxView;
            }
        }

        public ObservableCollection<object> DataReportCountry
        {
            get { return _DataReportCountry; }
            set
            {
                _DataReportCountry = value;
                OnPropertyChanged("DataReportCountry");
            }
        }

        public bool cbxReportCountryChecked
        {
            get { return _cbxReportCountryChecked; }
            set
            {
                _cbxReportCountryChecked = value;
                OnPropertyChanged("cbxReportCountryChecked");
            }
        }

        public bool IsReportCountrySelected
        {
            get { return _IsReportCountrySelected; }
            set
            {
                _IsReportCountrySelected = value;
                OnPropertyChanged("IsReportCountrySelected");
            }
        }

        public string ConstructionUnit
        {
            get { return _ConstructionUnit; }
            set
            {
                _ConstructionUnit = value;
                OnPropertyChanged("ConstructionUnit");
            }
        }

        public ComboboxModel MaterialTypeSelected
        {
            get { return _MaterialTypeSelected; }
            set
            {
                _MaterialTypeSelected = value;
                // Stores null when the selection is cleared, and the item's InfoId otherwise.
                ConstructionDetail.MaterialType = _MaterialTypeSelected == null ? null : _MaterialTypeSelected.InfoId;
                OnPropertyChanged("MaterialTypeSelected");
            }
        }

        public ModelComboboxSearchBox MaterialTypeComboboxView
        {
            get
            {
                if (_MaterialTypeComboboxView == null)
                {
                    _MaterialTypeComboboxView = new ModelComboboxSearchBox();
                    _MaterialTypeComboboxView.EnableMultipleSelect = false;
                    _MaterialTypeComboboxView.ModelOptions = DataMaterialType;
                    // Takes the first selected item, since multiple select is off. On an empty
                    // selection FirstOrDefault yields null, which the setter writes through as a
                    // null MaterialType.
                    _MaterialTypeComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        MaterialTypeSelected = (ComboboxModel)itemSelected.FirstOrDefault();
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            cbxMaterialTypeChecked = false;
                        });
                    };
                }
                return _MaterialTypeComboboxView;
            }
        }

        public List<ComboboxModel> DataAllMaterialType
        {
            get { return _DataAllMaterialType; }
            set
            {
                _DataAllMaterialType = value;
                OnPropertyChanged("DataAllMaterialType");
            }
        }

        public ObservableCollection<object> DataMaterialType
        {
            get { return _DataMaterialType; }
            set
            {
                _DataMaterialType = value;
                OnPropertyChanged("DataMaterialType");
            }
        }

        public bool cbxMaterialTypeChecked
        {
            get { return _cbxMaterialTypeChecked; }
            set
            {
                _cbxMaterialTypeChecked = value;
                OnPropertyChanged("cbxMaterialTypeChecked");
            }
        }

        public ComboboxModel WorkTypeSelected
        {
            get { return _WorkTypeSelected; }
            set
            {
                _WorkTypeSelected = value;
                // Stores null when the selection is cleared, and the item's InfoId otherwise, in
                // the same way as the material type.
                ConstructionDetail.WorkType = _WorkTypeSelected == null ? null : _WorkTypeSelected.InfoId;
                OnPropertyChanged("WorkTypeSelected");
            }
        }

        public ModelComboboxSearchBox WorkTypeComboboxView
        {
            get
            {
                if (_WorkTypeComboboxView == null)
                {
                    _WorkTypeComboboxView = new ModelComboboxSearchBox();
                    _WorkTypeComboboxView.EnableMultipleSelect = false;
                    _WorkTypeComboboxView.ModelOptions = DataWorkType;
                    _WorkTypeComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        WorkTypeSelected = (ComboboxModel)itemSelected.FirstOrDefault();
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            cbxWorkTypeChecked = false;
                        });
                    };
                }
                return _WorkTypeComboboxView;
            }
        }

        public List<ComboboxModel> DataAllWorkType
        {
            get { return _DataAllWorkType; }
            set
            {
                _DataAllWorkType = value;
                OnPropertyChanged("DataAllWorkType");
            }
        }

        public ObservableCollection<object> DataWorkType
        {
            get { return _DataWorkType; }
            set
            {
                _DataWorkType = value;
                OnPropertyChanged("DataWorkType");
            }
        }

        public bool cbxWorkTypeChecked
        {
            get { return _cbxWorkTypeChecked; }
            set
            {
                _cbxWorkTypeChecked = value;
                OnPropertyChanged("cbxWorkTypeChecked");
            }
        }

        public int ManualThicknessScaleUnit
        {
            get { return _ManualThicknessScaleUnit; }
            set
            {
                _ManualThicknessScaleUnit = value;
                // Uses the same mapping as WorkVolumeUnit with its own codes: 0 checks P, 1 checks
                // others, and -1 or any other value clears both.
                switch (value)
                {
                    case UNIT_TYPE_P:
                        IsManualThicknessScaleUnitPChecked = true;
                        IsManualThicknessScaleUnitOthersChecked = false;
                        break;
                    case UNIT_TYPE_OTHERS:
                        IsManualThicknessScaleUnitPChecked = false;
                        IsManualThicknessScaleUnitOthersChecked = true;
                        break;
                    default:
                        IsManualThicknessScaleUnitPChecked = false;
                        IsManualThicknessScaleUnitOthersChecked = false;
                        break;
                }
                OnPropertyChanged("ManualThicknessScaleUnit");
                OnPropertyChanged("IsManualThicknessScaleUnitPChecked");
                OnPropertyChanged("IsManualThicknessScaleUnitOthersChecked");
            }
        }

        public bool IsManualThicknessScaleUnitPChecked
        {
            get { return _IsManualThicknessScaleUnitPChecked; }
            set
            {
                _IsManualThicknessScaleUnitPChecked = value;
                OnPropertyChanged("IsManualThicknessScaleUnitPChecked");
            }
        }
    }
}
