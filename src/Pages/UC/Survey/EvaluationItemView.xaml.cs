/*
 * Shows a survey's per-item evaluation as a radar chart with a row list below it, plus a
 * single-select competitor dropdown that highlights one company's series on the chart.
 * LoadDataFromServer starts an EvaluationItemService request. On success, its callback fills the
 * dropdown options and calls BuildChartDefine, which turns the service's chart list into a
 * RadarChartDefine and the grid rows. Picking a dropdown entry replaces chartDefine with a copy
 * whose id names the chosen company. OpenCombobox places the dropdown as a modal under or over the
 * anchor grid, and OnSizeAllocated resizes the chart and re-lays an open dropdown when the view
 * size changes.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.SurveyStatistics;
using static CyvoBex.Pages.UC.Survey.RadarChart;
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class EvaluationItemView : UCBase
    {
        #region Define Value
        public int surveyId;
        /// <summary>
        /// Read-only label taken from the app's localized resources.
        /// </summary>
        public string graphName => AppResources.Survey_Statistics_Graph_EvaluationItem;

        private string _surveyName;
        private int _achievementFigures;

        private ComboboxModel _ComboboxSelected;

        private ModelComboboxSearchBox _ComboboxView;
        private bool _cbxChecked = false;

        /// <summary>
        /// Dropdown options; the first entry is always the blank "-1" item built in
        /// LoadDataFromServer, followed by one item per competitor.
        /// </summary>
        private ObservableCollection<object> _ComboboxData;

        private string _descriptionTxt;
        /// <summary>
        /// Rows bound to lvdataGrid: a leading row with both flags false, then a header row per
        /// own-company item followed by its choice rows.
        /// </summary>
        private ObservableCollection<object> _ChartListView;
        private RadarChartDefine _chartDefine;
        private double _chartHeight;

        /// <summary>
        /// Subtracted from screen coordinates when the dropdown rectangle is computed, so the
        /// dropdown follows the scroll offset.
        /// </summary>
        private double ScrollPositionX;
        private double ScrollPositionY;
        #endregion
        public string surveyName
        {
            get
            {
                return _surveyName;
            }
            set
            {
                _surveyName = value;
                OnPropertyChanged("surveyName");
            }
        }

        public int achievementFigures
        {
            get
            {
                return _achievementFigures;
            }
            set
            {
                _achievementFigures = value;
                OnPropertyChanged("achievementFigures");
            }
        }

        /// <summary>
        /// Never returns null: an empty ComboboxModel is created on first read, so bindings always
        /// have an object to read.
        /// </summary>
        public ComboboxModel ComboboxSelected
        {
            get
            {
                if (_ComboboxSelected == null)
                {
                    _ComboboxSelected = new ComboboxModel();
                }
                return _ComboboxSelected;
            }
            set
            {
                _ComboboxSelected = value;
                OnPropertyChanged("ComboboxSelected");
            }
        }

        /// <summary>
        /// Built lazily once, with single selection and the current ComboboxData as options, and
        /// the selection handler attached only that one time.
        /// </summary>
        public ModelComboboxSearchBox ComboboxView
        {
            get
            {
                if (_ComboboxView == null)
                {
                    _ComboboxView = new ModelComboboxSearchBox();
                    _ComboboxView.EnableMultipleSelect = false;
                    _ComboboxView.ModelOptions = ComboboxData;
                    _ComboboxView.modelSelectedEvent += (object sender, List<object> itemSelected) => {

                        // Only the first selected item counts, since multiple selection is turned
                        // off; an empty selection yields null.
                        ComboboxModel selectedCbx = (ComboboxModel)itemSelected.FirstOrDefault();
                        // Reference comparison, so picking the current item again leaves the chart
                        // untouched but still closes the modal below.
                        if (selectedCbx != _ComboboxSelected)
                        {
                            ComboboxSelected = selectedCbx;
                            // Null, the blank "-1" entry and "0" all clear the highlight by
                            // setting id to null.
                            if (selectedCbx == null || selectedCbx.InfoId.Equals("-1") || selectedCbx.InfoId.Equals("0"))
                            {
                                //default color
                                RadarChartDefine chartChange = chartDefine;
                                // A new RadarChartDefine is assigned instead of editing the
                                // current one, because only the chartDefine setter raises the
                                // change notification that lets the bound chart redraw; Data and
                                // totalChoices are carried over unchanged.
                                chartDefine = new RadarChartDefine()
                                {
                                    totalChoices = chartChange.totalChoices,
                                    Data = chartChange.Data,
                                    BgStrockColor =
                                            DefaultColor,
                                    id = null
                                };
                            }
                            else if (chartDefine.Data.Exists(o => o.id == int.Parse(selectedCbx.InfoId)))
                            {
                                // The selected competitor has a series in the chart data, so its
                                // id becomes the highlighted one; int.Parse works here because
                                // InfoId was built from competitorId.ToString().
                                RadarChartDefine chartChange = chartDefine;
                                chartDefine = new RadarChartDefine
                                {
                                    totalChoices = chartChange.totalChoices,
                                    Data = chartChange.Data,
                                    BgStrockColor =
                                        DefaultColor,
                                    id = int.Parse(selectedCbx.InfoId)
                                };
                            }
                            else
                            {
                                // The competitor is in the dropdown but has no chart series: the
                                // id is still set, and a no-data message is shown after that.
                                RadarChartDefine chartChange = chartDefine;
                                chartDefine = new RadarChartDefine
                                {
                                    totalChoices = chartChange.totalChoices,
                                    Data = chartChange.Data,
                                    BgStrockColor =
                                        DefaultColor,
                                    id = int.Parse(selectedCbx.InfoId)
                                };
                                MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                            }
                        }

                        // Closing the modal resets cbxChecked, which keeps the open flag in step
                        // with the dropdown's real state.
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            if (cbxChecked)
                            {
                                cbxChecked = false;
                            }
                        });
                    };
                }
                return _ComboboxView;
            }
        }

        public bool cbxChecked
        {
            get
            {
                return _cbxChecked;
            }
            set
            {
                _cbxChecked = value;
                OnPropertyChanged("cbxChecked");
            }
        }

        public ObservableCollection<object> ComboboxData
        {
            get
            {
                if (_ComboboxData == null)
                {
                    _ComboboxData = new ObservableCollection<object>();
                }
                return _ComboboxData;
            }
            set
            {
                _ComboboxData = value;
                // This always passes, because reading ComboboxView creates the view; the new list
                // is then handed to the already-built dropdown as its options.
                if (ComboboxView != null)
                {
                    ComboboxView.ModelOptions = _ComboboxData;
                }
                OnPropertyChanged("ComboboxData");
            }
        }

        public string descriptionTxt
        {
            get
            {
                return _descriptionTxt;
            }
            set
            {
                _descriptionTxt = value;
                OnPropertyChanged("descriptionTxt");
            }
        }

        public ObservableCollection<object> ChartListView
        {
            get
            {
                if (_ChartListView == null)
                {
                    _ChartListView = new ObservableCollection<object>();
                }
                return _ChartListView;
            }
            set
            {
                _ChartListView = value;
                OnPropertyChanged("ChartListView");
            }
        }

        public RadarChartDefine chartDefine
        {
            get
            {
                return _chartDefine;
            }
            set
            {
                _chartDefine = value;
                OnPropertyChanged("chartDefine");
            }
        }

        public double chartHeight
        {
            get
            {
                return _chartHeight;
            }
            set
            {
                _chartHeight = value;
                OnPropertyChanged("chartHeight");
            }
        }

        #region UI
        /// <summary>
        /// Layout constants in device-independent units used to place the dropdown; with
        /// ITEM_HEIGHT 36 and at most 10 visible rows, the list is never taller than 360.
        /// </summary>
        private double MARGIN_ROOT_ELEMENT = 2;
        private double MARGIN_BOTTOM = 2;
        private double MAX_ITEM_COMBOBOX_DISPLAY = 10;
        private double ITEM_HEIGHT = 36;
        private double MARGIN_TOP = 2;
        /// <summary>
        /// Colors for the radar chart: gray for the neutral background and strokes, green for items
        /// flagged best, red for items flagged worst, white for text drawn on colored cells.
        /// </summary>
        private SKColor DefaultColor = new SKColor(217, 217, 217);
        private SKColor DefaultTextAndLineColor = new SKColor(77, 77, 77);
        private SKColor DefaultBgColor = new SKColor(217, 217, 217);
        private SKColor MaxColor = new SKColor(0, 153, 0);
        private SKColor MinColor = new SKColor(255, 0, 0);
        private SKColor WhiteColor = new SKColor(255, 255, 255);
        #endregion

        public EvaluationItemView()
        {
            // BindingContext is set before InitializeComponent so the XAML bindings resolve
            // against this view as they are created.
            BindingContext = this;
            InitializeComponent();
            lvdataGrid.ItemTemplate = new DataTemplate(CreateEvaluationItemCell);
            lblNoData.IsVisible = false;
            // The list and chart stay hidden until BuildChartDefine succeeds.
            HideAll();
        }

        private void OpenSearchCombobox(object sender, EventArgs args)
        {
            // force refresh layout
            ComboboxView.IsClippedToBounds = false;
            ComboboxView.IsClippedToBounds = true;

            // The dropdown opens only when there is at least one option; the flag is flipped here
            // and flipped back by the close callback.
            if (ComboboxView != null && ComboboxData.Count > 0)
            {
                cbxChecked = !cbxChecked;
                OpenCombobox(grdCbx, ComboboxView, ComboboxData.Count, false, () =>
                {
                    cbxChecked = !cbxChecked;
                });
            }
        }

        /// <summary>
        /// Shows elementDisplay as a modal anchored to elementRoot, opening below it or, when
        /// isUpWard, above it; closeAction runs when the modal is dismissed.
        /// </summary>
        private void OpenCombobox(VisualElement elementRoot, UCBase elementDisplay, int totalItem, bool isUpWard, Action closeAction, REntry entryFocus = null)
        {
            // force refresh layout
            elementDisplay.IsClippedToBounds = false;
            elementDisplay.IsClippedToBounds = true;

            Point pointRootRelativeScreen = UIUtils.GetScreenCoordinates(elementRoot);
            double xDropdown = pointRootRelativeScreen.X - ScrollPositionX;
            double yDropdown = pointRootRelativeScreen.Y - ScrollPositionY;
            double heightDropdown;

            // Limit the max height display
            double heightContent = Math.Min(MAX_ITEM_COMBOBOX_DISPLAY * ITEM_HEIGHT, totalItem * ITEM_HEIGHT);

            // Caculate dropdown by direction (up/down)
            if (isUpWard)
            {
                // Upward: the height is limited by the space above the anchor, and the top edge
                // moves up by that height so the list ends at the anchor.
                heightDropdown = Math.Min(
                    pointRootRelativeScreen.Y - elementRoot.Bounds.Height - MARGIN_TOP - ScrollPositionY,
                     heightContent
                );

                yDropdown = yDropdown - heightDropdown + MARGIN_ROOT_ELEMENT;
            }
            else
            {
                double pageHeight = UIUtils.DeviceHeight(); // page height (visible + invisible)
                // Downward: the list starts MARGIN_ROOT_ELEMENT below the anchor's bottom edge and
                // is cut off at the page height less MARGIN_BOTTOM; for example, an anchor at Y
                // 500 with height 40 starts the list at 542.
                double dropdownFromY = pointRootRelativeScreen.Y + elementRoot.Bounds.Height + MARGIN_ROOT_ELEMENT;
                heightDropdown = Math.Min(
                    pageHeight - dropdownFromY - MARGIN_BOTTOM + (ScrollPositionY),
                    heightContent
                );

                yDropdown = dropdownFromY - ScrollPositionY;
            }


            // The width is the anchor's width widened by the horizontal scroll offset.
            MainPage.Shared.ShowModal(elementDisplay, new Rectangle(xDropdown, yDropdown, elementRoot.Bounds.Width + ScrollPositionX, heightDropdown), MainPage.AnimationType.FaceInFaceOut, true, () =>
            {
                // close
                closeAction?.Invoke();
            });

            if (entryFocus != null)
            {
                // Focus is set on the main thread 250 ms later, so it happens after ShowModal has
                // begun its fade-in.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(250);
                    entryFocus.Focus();
                });
            }
        }

        /// <summary>
        /// Repositions an already open dropdown after a size change, using only the downward
        /// layout. Coordinates are made relative to the main page grid by subtracting its X and Y.
        /// Nothing happens when there are no items.
        /// </summary>
        private void UpdateHeightDownCombobox(VisualElement elementRoot, VisualElement elementDisplay, int TotalItem)
        {
            if (TotalItem > 0)
            {
                Point pointRootRelativeScreen = UIUtils.GetScreenCoordinates(elementRoot);

                double heightPage = MainPage.Shared.Bounds.Height;
                double xPage = MainPage.Shared.getGridMain.X;
                double yPage = MainPage.Shared.getGridMain.Y;

                double dropdownFromY = pointRootRelativeScreen.Y + elementRoot.Bounds.Height + MARGIN_ROOT_ELEMENT - yPage;
                double availableHeight = heightPage - dropdownFromY - MARGIN_BOTTOM - yPage + (ScrollPositionY);

                double heightDropdown = Math.Min(MAX_ITEM_COMBOBOX_DISPLAY * ITEM_HEIGHT, TotalItem * ITEM_HEIGHT);

                double dropdownHeight = Math.Min(availableHeight, heightDropdown);

                // Create Rect
                var rect = new Rectangle(pointRootRelativeScreen.X - xPage - ScrollPositionX, dropdownFromY - ScrollPositionY, elementRoot.Width + ScrollPositionX, dropdownHeight);
                AbsoluteLayout.SetLayoutBounds(elementDisplay, rect);
            }
        }

        /// <summary>
        /// Returns false, leaving the view unchanged, when there is no service or no chart rows.
        /// The first chart entry sets the number of choices per axis.
        /// </summary>
        private bool BuildChartDefine(EvaluationItemService service)
        {
            if (service == null || service.SurveyChartList.Count == 0)
            {
                return false;
            }

            SurveyChartListModel OwnEnterprise = service.SurveyChartList.FirstOrDefault();

            if (OwnEnterprise == null)
            {
                return false;
            }

            RadarChartDefine chartData = new RadarChartDefine();
            List<RadarChartData> listChartData = new List<RadarChartData>();
            // The first row has neither the header nor the content flag set.
            List<SurveyStatisticDisplayRowModel> rowListTmp = new List<SurveyStatisticDisplayRowModel>() { new SurveyStatisticDisplayRowModel() { IsRowHeader = false, IsRowContent = false } };
            descriptionTxt = service.evaluationLvText;

            foreach (SurveyChartListModel item in service.SurveyChartList)
            {
                // Every company's entry goes into the chart data. colorEvaluation 0 maps to gray
                // with dark text, 1 to MaxColor, and any other value to MinColor, each with white
                // text.
                listChartData.Add(new RadarChartData()
                {
                    id = item.companyId,
                    itemNo = item.itemNo.GetValueOrDefault(),
                    itemValue = item.item,
                    averageEvaluation = item.averageEvaluation,
                    colorValue = item.colorEvaluation == 0 ? DefaultBgColor :
                        item.colorEvaluation == 1 ? MaxColor :
                        MinColor,
                    textColor = item.colorEvaluation == 0 ? DefaultTextAndLineColor : WhiteColor
                });

                // Only rows with companyId 0 add grid rows: one header row with the numbered
                // title, then one content row per choice.
                if (item.companyId == 0)
                {
                    // Init list for row in grid display
                    rowListTmp.Add(new SurveyStatisticDisplayRowModel()
                    {
                        IsRowHeader = true,
                        IsRowContent = false,
                        QuestionTitle = item.itemNo.ToString() + ". " + item.item,
                        averageEvaluation = item.averageEvaluation,
                        colorEvaluation = item.colorEvaluation
                    });

                    foreach (SurveyChoiceListModel ChoiceItem in item.choiceList)
                    {
                        // Init list for row in grid display
                        rowListTmp.Add(new SurveyStatisticDisplayRowModel()
                        {
                            IsRowHeader = false,
                            IsRowContent = true,
                            Choice = ChoiceItem
                        });
                    }
                }
            }
            // The whole list is assigned at once, so the binding sees a single collection change.
            ChartListView = new ObservableCollection<object>(rowListTmp);

            chartData.totalChoices = OwnEnterprise.choiceList.Count;
            chartData.Data = listChartData;
            chartData.BgStrockColor =
                DefaultColor;
            chartDefine = chartData;
            lvdataGrid.IsVisible = true;
            chart_rada.IsVisible = true;
            return true;
        }

        public void ReloadList()
        {
        }

        double ChartWidth = 0d;

        /// <summary>
        /// Limits the chart width to the view width, with a maximum of 400.
        /// </summary>
        private void CaculateChartSize()
        {
            double lesserSize = Bounds.Width;
            if (lesserSize > 400)
            {
                ChartWidth = 400d;
            }
            else
            {
                ChartWidth = lesserSize;
            }
        }

        /// <summary>
        /// Picks a chart height from the space left after two 52-unit bands, split into two halves
        /// (size4eachSide). Portrait example: height 600 and width 400 give (600-104)/2 = 248,
        /// which falls in the under-250 band, so 250. Landscape example: width 800 and height 400
        /// give 148, so 400-104-30 = 266.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A zero width, seen before the first real layout pass, leaves chartHeight unchanged.
            if (width > 0)
            {
                double size4eachSide = (height - 52 * 2) / 2;
                if (height > width)
                {
                    if (size4eachSide < 100)
                    {
                        chartHeight = size4eachSide;
                    }
                    else if (size4eachSide < 150)
                    {
                        // Between 100 and 150 the height jumps to a fixed 170, and between 150 and
                        // 250 to a fixed 250, instead of following the measured space.
                        chartHeight = 170;
                    }
                    else if (size4eachSide < 250)
                    {
                        chartHeight = 250;
                    }
                    else if (size4eachSide < 400)
                    {
                        chartHeight = Math.Min(width, size4eachSide);
                    }
                    else
                    {
                        chartHeight = Math.Min(width, 400);
                    }
                }
                else
                {
                    if (size4eachSide < 250)
                    {
                        chartHeight = height - 52 * 2 - 30;
                    }
                    else if (size4eachSide < 400)
                    {
                        chartHeight = size4eachSide;
                    }
                    else
                    {
                        chartHeight = 400;
                    }
                }
            }
            OnPropertyChanged("ChartHeight");

            // Update layout for combobox display (up/down)
            if (_ComboboxView != null && cbxChecked && ComboboxData.Count > 0)
            {
                UpdateHeightDownCombobox(grdCbx, ComboboxView, ComboboxData.Count);
            }
        }

        private void HideAll()
        {
            lvdataGrid.IsVisible = false;
            chart_rada.IsVisible = false;
        }

        EvaluationItemService srv;
        public int SurveyId;
        public string DealerCd;
        public string ModelType;
        public string ScmModel;
        public string ApplicableUsesCd;
        public string Year;
        /// <summary>
        /// Starts a fresh request with the current filter fields, cancelling any request still held
        /// in srv before replacing it. A result other than ErrorCode.OK leaves the view as it was.
        /// </summary>
        public void LoadDataFromServer()
        {
            if (srv != null)
            {
                srv.Cancel();
            }
            srv = new EvaluationItemService();
            var param = srv.BuildParameters(GlobalData.Sw2UserId, SurveyId, DealerCd, ModelType, ScmModel, ApplicableUsesCd, Year);

            srv.getEvaluationItem((ServiceBase sender, ErrorCode errorCode, Object data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // The survey name and achievement figures are updated on every OK result, even
                    // when there is nothing to show.
                    surveyName = srv.surveyName;
                    achievementFigures = srv.achievementFigures;
                    if (!srv.NoDataDisplay)
                    {
                        lblNoData.IsVisible = false;

                        // The blank "-1" entry comes first so the user can clear the highlight;
                        // each competitor follows, labeled with its id and name.
                        var CbxCompetitors = new List<ComboboxModel>()
                        {
                            new ComboboxModel()
                            {
                                InfoId = "-1",
                                InfoName = ""
                            }
                        };

                        foreach (var competitor in srv.competitorList)
                        {
                            CbxCompetitors.Add(new ComboboxModel()
                            {
                                InfoId = competitor.competitorId.ToString(),
                                InfoName = competitor.competitorId.ToString() + ". " + competitor.competitorName
                            });
                        }

                        // The options are set before the chart is built; a selection made before
                        // BuildChartDefine finishes would read a chartDefine that may be null.
                        ComboboxData = new ObservableCollection<object>(CbxCompetitors);
                        BuildChartDefine(srv);
                    }
                    else
                    {
                        // When there is no data, the no-data label is shown, the list and chart
                        // are hidden, and a message box with an empty title opens.
                        lblNoData.IsVisible = true;
                        HideAll();
                        MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }

                }


            }, param);
        }
    }
}
