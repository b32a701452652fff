/*
 * Draws a horizontally scrollable SkiaSharp chart for one periodic-service item, either on a time
 * axis or on a calendar-day axis. Setting ItemSource or GraphType stores the service or the parsed
 * graph type. BuildChartDefine then builds the tick columns, the current and replacement
 * positions, the replacement history and the total canvas width. ShowReport fills the labels,
 * hands that definition to a new ChartBuilder, sizes the scroll content and calls Ready, which
 * drives KAnimation and invalidates the canvas. Painting, hit-testing and the info window all go
 * through ChartBuilder, offset by the scroll position FromX.
 */
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenvilix.Libs.Controllers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using CyvoBex.Resources;
using CyvoBex.Commons;
using static CyvoBex.Pages.UC.PeriodicService.ChartBuilder;
using CyvoBex.Models;

namespace CyvoBex.Pages.UC.PeriodicService
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartViewControl : UCBase
    {
        /// <summary>
        /// Only a PeriodicService value is passed on to the PeriodicService property; any other new
        /// value, including null, leaves the current service and chart as they are.
        /// </summary>
        public static readonly BindableProperty ItemSourceProperty =
           BindableProperty.Create("ItemSource", typeof(object), typeof(ChartViewControl), null, BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
           {
               var ucControl = (ChartViewControl)bindable;
               if (newValue is CyvoBex.Models.PeriodicService)
               {
                   ucControl.PeriodicService = newValue as CyvoBex.Models.PeriodicService;
               }
           });
        /// <summary>
        /// The new value's ToString must name a GraphTypes member, or be its number, or Enum.Parse
        /// throws. A null value leaves CurrentReport unchanged.
        /// </summary>
        public static readonly BindableProperty GraphTypeProperty =
           BindableProperty.Create("GraphType", typeof(object), typeof(ChartViewControl), null, BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
           {
               var ucControl = (ChartViewControl)bindable;
               if (newValue != null)
               {
                   ucControl.CurrentReport = (PeriodicServiceDetail.GraphTypes)Enum.Parse(typeof(PeriodicServiceDetail.GraphTypes), newValue.ToString());
               }
           });
        public object ItemSource
        {
            get { return GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }
        public object GraphType
        {
            get { return GetValue(GraphTypeProperty); }
            set { SetValue(GraphTypeProperty, value); }
        }
        CyvoBex.Models.PeriodicService _PeriodicService;
        /// <summary>
        /// Each assignment rebuilds the chart definition at once. A null service makes
        /// BuildChartDefine clear chartDefine and return false, so ShowReport, which reads the
        /// service, is skipped.
        /// </summary>
        public CyvoBex.Models.PeriodicService PeriodicService
        {
            get => _PeriodicService;
            set
            {
                _PeriodicService = value;
                if (BuildChartDefine())
                {
                    ShowReport(false);
                }
            }
        }
        PeriodicServiceDetail.GraphTypes _currentReport;
        /// <summary>
        /// Switching between the time and day axes also sets IsFirstRun, so the next paint
        /// re-centers the scroll on the new axis.
        /// </summary>
        PeriodicServiceDetail.GraphTypes CurrentReport
        {
            get => _currentReport;
            set
            {
                _currentReport = value;
                this.OnPropertyChanged("CurrentReport");
                IsFirstRun = true;
                if (BuildChartDefine())
                {
                    ShowReport(false);
                }
            }
        }
        /// <summary>
        /// Horizontal padding of 15 on each side. It is subtracted from the usable width for step
        /// sizes and added back to the scroll content width in ShowReport.
        /// </summary>
        Thickness innerChart = new Thickness(15d, 0d);

        /// <summary>
        /// Step widths are fixed here, before any service arrives. Touches reach DrawCanvas_Touch
        /// through RScroll's TouchInsideEvent rather than through the canvas itself.
        /// </summary>
        public ChartViewControl()
        {
            InitializeComponent();
            CalculateStepWidth();
            DrawCanvas.EnableTouchEvents = true;
            IsFirstRun = true;

            RScroll.EnableTouch = true;
            RScroll.TouchInsideEvent += DrawCanvas_Touch;
        }
        /// <summary>
        /// BuildChartDefine reads UIUtils.DeviceWidth, so rotating changes the visible range and
        /// needs a rebuild plus re-centering. Before the first paint, nothing is done because that
        /// paint centers anyway.
        /// </summary>
        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);
            if (!IsFirstRun)
            {
                IsScrollToCenter = true;
                if (BuildChartDefine())
                {
                    ShowReport(false);
                }
            }
        }
        double CanvasWidth;
        /// <summary>
        /// Number of axis units (time units or days) that fit in half the visible width; it sets
        /// the minimum range before and after the current value.
        /// </summary>
        float HalfScreenToValue;
        float StepTimeWidth, StepDateWidth;
        /// <summary>
        /// Uses the shorter screen side, so the result is the same in either orientation and is not
        /// recomputed on rotation. Example: a 360-point view on a device under 500 gives
        /// StepTimeWidth 18 (20 time columns per view) and StepDateWidth 2 (180 days per view).
        /// Larger devices fit 30 and 300.
        /// </summary>
        void CalculateStepWidth()
        {
            var deviceWidth = Math.Min(UIUtils.DeviceWidth(), UIUtils.DeviceHeight());
            var viewWidth = deviceWidth - RScroll.Margin.Left - RScroll.Margin.Right - innerChart.Left - innerChart.Right;
            if (deviceWidth < 500)
            {
                StepTimeWidth = (float)viewWidth / 20f;
                StepDateWidth = (float)viewWidth / 180f;
            }
            else
            {
                StepTimeWidth = (float)viewWidth / 30f;
                StepDateWidth = (float)viewWidth / 300f;
            }
        }
        /// <summary>
        /// Builds a fresh ChartBuilder on every call, with the viewport taken from the control's
        /// current bounds. chartDefine must be non-null, which ShowReport ensures by running only
        /// after BuildChartDefine returned true.
        /// </summary>
        public void SetData(ChartDefine chartDefine)
        {
            ChartDefinePeriodic = new ChartBuilder(chartDefine.PeriodicData.PeriodicServiceNotice.GetValueOrDefault()) { InnerChart = innerChart, CurrentViewPort = new Rectangle(0d, 0d, this.Bounds.Width, this.Bounds.Height) };
            ChartDefinePeriodic.SetData(chartDefine);
        }
        /// <summary>
        /// Valid only after SetData has created ChartDefinePeriodic.
        /// </summary>
        public void SetViewPort(Rectangle rect)
        {
            ChartDefinePeriodic.CurrentViewPort = rect;
        }
        ChartBuilder ChartDefinePeriodic;
        SKRect WindowInforRect;
        SKRect WindowInfoContent;
        int WindowInforIndex;
        SKRect oldWindowInforRect;
        SKRect oldWindowInfoContent;
        bool IsReady, IsFirstRun, IsScrollToCenter, IsWindowInfoShowing;
        /// <summary>
        /// Cancels any running "ChartAnimation" first, including an info-window slide started in
        /// DrawCanvas_Touch, since it uses the same name. The animated path moves KAnimation from 0
        /// to 1 over 500 ms in 16 ms frames. Otherwise KAnimation is set to 1 on the main thread.
        /// </summary>
        public void Ready(bool runAnimation)
        {
            IsReady = false;
            ChartDefinePeriodic.KAnimation = 0f;
            this.AbortAnimation("ChartAnimation");
            IsReady = true;
            if (runAnimation)
            {
                new Animation((d) =>
                {
                    ChartDefinePeriodic.KAnimation = (float)d;
                    DrawCanvas.InvalidateSurface();
                }, 0, 1, Easing.CubicInOut).Commit(this, "ChartAnimation", 16, 500);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ChartDefinePeriodic.KAnimation = 1f;
                    DrawCanvas.InvalidateSurface();
                });
            }
        }
        /// <summary>
        /// Clearing IsReady makes the paint handler only clear the canvas until Ready is called
        /// again.
        /// </summary>
        public void Reset()
        {
            IsReady = false;
            IsWindowInfoShowing = false;
            DrawCanvas.InvalidateSurface();
        }
        /// <summary>
        /// Order matters: SetupDraw must run before the scroll setup and the drawing calls, and the
        /// info window is drawn last so it sits on top. Before Ready, the canvas is just cleared.
        /// </summary>
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var info = args.Info;
            var surface = args.Surface;
            var canvas = surface.Canvas;
            canvas.Clear();
            if (IsReady)
            {
                ChartDefinePeriodic.SetupDraw(DrawCanvas, info, surface, canvas, ScaleWidth);
                if (IsFirstRun || IsScrollToCenter)
                {
                    SetUpScrollPosition();
                    IsFirstRun = false;
                    IsScrollToCenter = false;
                }
                ChartDefinePeriodic.DrawAxis(info, surface, canvas, FromX);
                ChartDefinePeriodic.DrawMarker(info, surface, canvas, this.PeriodicService, FromX);
                if (IsWindowInfoShowing)
                {
                    ChartDefinePeriodic.DrawWindowInfo(canvas, WindowInforRect, WindowInfoContent, this.PeriodicService, WindowInforIndex, CurrentReport, FromX);
                }
            }
        }
        /// <summary>
        /// Puts the builder's center x in the middle of the viewport. Example: center 900 in a
        /// 400-wide scroll view scrolls to 700; a negative result is clamped to 0. The scroll is
        /// not awaited.
        /// </summary>
        void SetUpScrollPosition()
        {
            var currentPoint = ChartDefinePeriodic.GetCenterPosX();
            var scrollPos = currentPoint - RScroll.Width / 2;
            if (scrollPos < 0) scrollPos = 0;
            RScroll.ScrollToAsync(scrollPos, RScroll.ScrollY, false);
        }

        float FromX;
        /// <summary>
        /// FromX is the offset every draw and hit-test call uses. Ready(false) redraws at full
        /// KAnimation, so scrolling never replays the grow-in animation.
        /// </summary>
        void Chart_Scrolled(object sender, ScrolledEventArgs e)
        {
            FromX = (float)RScroll.ScrollX;
            Ready(false);
        }

        /// <summary>
        /// Needs a non-null PeriodicService and a built chartDefine. Example sizing: CanvasWidth
        /// 1000 plus 30 of padding gives a 1030-wide stack; with a 370-wide canvas, ScaleWidth is
        /// about 2.78. The animated path waits 400 ms on a background task before Ready(true).
        /// </summary>
        void ShowReport(bool runAnimation = true)
        {
            lbTitle.Text = PeriodicService.ReplacementPartName;
            if (CurrentReport == PeriodicServiceDetail.GraphTypes.Time)
            {
                lblTimeUtilTitle.Text = AppResources.PeriodicService_TimeUntilNextReplacement + " : ";
                // A null hour value is shown as "-h".
                lbTimeUtil.Text = string.Format("{0}h", PeriodicService.TimeUtilNextReplacementTime != null ? PeriodicService.TimeUtilNextReplacementTime.ToString() : "-");
            }
            else
            {
                lblTimeUtilTitle.Text = AppResources.PeriodicService_DaysUntilNextReplacement + " : ";
                // Exactly 1 or -1 days uses the singular texts. A null day count fails this test
                // and falls through to print "-".
                if (PeriodicService.TimeUtilNextReplacementDay == 1 || PeriodicService.TimeUtilNextReplacementDay == -1)
                {
                    lbTimeUtil.Text = string.Format("{0} {1} {2}", AppResources.PeriodicService_About1day, PeriodicService.TimeUtilNextReplacementDay, AppResources.PeriodicService_Day);
                }
                else
                {
                    lbTimeUtil.Text = string.Format("{0} {1} {2}", AppResources.PeriodicService_AboutNday, PeriodicService.TimeUtilNextReplacementDay != null ? PeriodicService.TimeUtilNextReplacementDay.ToString() : "-", AppResources.PeriodicService_Days);
                }
            }
            this.Reset();
            this.SetData(chartDefine);

            Content_Graph.IsVisible = true;
            stack.WidthRequest = CanvasWidth + ChartDefinePeriodic.InnerChart.Left + ChartDefinePeriodic.InnerChart.Right;
            DrawCanvas.WidthRequest = UIUtils.DeviceWidth() - RScroll.Margin.Left - RScroll.Margin.Right;
            ScaleWidth = (float)(stack.WidthRequest / DrawCanvas.WidthRequest);
            if (runAnimation)
            {
                Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(400);
                    Ready(true);
                });
            }
            else
            {
                Ready(false);
            }
        }

        float ScaleWidth;
        ChartBuilder.ChartDefine chartDefine;
        /// <summary>
        /// Returns false, with chartDefine set to null, only when there is no service. Otherwise it
        /// builds one axis column per step and sets CanvasWidth for the chosen report type.
        /// </summary>
        bool BuildChartDefine()
        {
            if (this.PeriodicService == null)
            {
                chartDefine = null;
                return false;
            }

            var chartAxis = new ChartBuilder.Axis();
            chartAxis.ColDatas = new List<ChartBuilder.ColData>();

            var totalWidth = UIUtils.DeviceWidth();
            var viewWith = (totalWidth - this.RScroll.Margin.Left - this.RScroll.Margin.Right) - innerChart.Left - innerChart.Right;

            if (CurrentReport == PeriodicServiceDetail.GraphTypes.Time)
            {
                // Each column spans MinuteUnit = 50 units of CurrentTime. Example: view 360 and
                // step 18 give HalfScreenToValue 10, so half a screen is 500 units.
                HalfScreenToValue = (float)(viewWith / (2 * StepTimeWidth));
                const int MinuteUnit = 50;
                var rangeGetData = 5;
                double maxTimeX;
                //check have ReplacmentSchedule?
                if (PeriodicService.ReplacementScheduleTime >= PeriodicService.CurrentTime + HalfScreenToValue * MinuteUnit)
                {
                    maxTimeX = PeriodicService.ReplacementScheduleTime.Value;
                }
                else
                {
                    maxTimeX = PeriodicService.CurrentTime + HalfScreenToValue * MinuteUnit;
                }
                // Guarantees at least one full screen of axis.
                if (maxTimeX < 2 * HalfScreenToValue * MinuteUnit) maxTimeX = 2 * HalfScreenToValue * MinuteUnit;

                int roundMaxX = (int)Math.Floor((double)(maxTimeX));
                // Rounds up to a multiple of 100 so the last column is a labeled one. Example:
                // 1750 becomes 1800, while 1700 stays as it is.
                if (roundMaxX % (MinuteUnit * 2) != 0)
                {
                    maxTimeX = ((roundMaxX / (MinuteUnit * 2)) + 1) * (MinuteUnit * 2);
                }
                // The loop is inclusive, so 1700 gives 35 columns: even ones are tall and labeled
                // 0, 100, …, 1700, and odd ones are short and unlabeled.
                for (int i = 0, numRow = (int)(maxTimeX / MinuteUnit); i <= numRow; i++)
                {
                    var colData = new ChartBuilder.ColData();
                    if (i % 2 == 0)
                    {
                        colData.Height = 2 * rangeGetData;
                        colData.Value = (MinuteUnit * i).ToString();
                    }
                    else
                    {
                        colData.Height = rangeGetData;
                        colData.Value = "";
                    }
                    chartAxis.ColDatas.Add(colData);
                }
                chartAxis.MinValue = 0;
                chartAxis.MaxValue = (int)maxTimeX;
                chartAxis.XAxisHeight = 15f;

                var chartData = new ChartBuilder.ChartData();
                chartData.axis = chartAxis;
                chartData.CurrentValue = PeriodicService.CurrentTime;
                chartData.ReplacementValue = PeriodicService.ReplacementScheduleTime;
                if (PeriodicService.ReplacementHistoryList != null && PeriodicService.ReplacementHistoryList.Count > 0)
                {
                    chartData.lstHistory = new Dictionary<int, double>();
                    foreach (var item in PeriodicService.ReplacementHistoryList)
                    {
                        // History entries without an hour are skipped.
                        if (item.ReplacementHour != null)
                        {
                            // A null ReplacementNo falls back to 1. If two entries end up with the
                            // same number, the later one is kept.
                            chartData.lstHistory[item.ReplacementNo ?? 1] = item.ReplacementHour.Value;
                        }
                    }
                }
                chartDefine = new ChartBuilder.ChartDefine()
                {
                    Axis = chartAxis,
                    ChartData = chartData,
                    PeriodicData = this.PeriodicService,
                    dataType = CurrentReport
                };
                // Width runs from the first tick to the last; in the example, 34 × 18 = 612.
                CanvasWidth = (chartAxis.ColDatas.Count - 1) * StepTimeWidth;
            }
            else
            {
                // Each column is one day. The start date comes from the first history entry in
                // list order. If there is none, it is the scheduled day when the replacement is
                // overdue.
                HalfScreenToValue = (float)(viewWith / (2 * StepDateWidth));
                DateTime? minDate = null;
                DateTime? maxDate = null;
                int RangGetData = 5;
                int UnitRange = 30;
                if (PeriodicService.ReplacementHistoryList != null && PeriodicService.ReplacementHistoryList.Count > 0)
                {
                    minDate = PeriodicService.ReplacementHistoryList[0].ReplacementDate;
                }
                if (minDate == null)
                {
                    if (PeriodicService.TimeUtilNextReplacementDay < 0)
                    {
                        minDate = PeriodicService.ReplacementScheduleDay;
                    }
                }
                // Forces the start at least half a screen before today. Example: step 2 in a 360
                // view gives 90 days.
                if (minDate == null || PeriodicService.CurrentDay.Subtract(minDate.Value).Days < HalfScreenToValue)
                {
                    minDate = PeriodicService.CurrentDay.AddDays(-HalfScreenToValue);
                }
                // A null day count makes this false, so the axis ends half a screen after today.
                if (PeriodicService.TimeUtilNextReplacementDay >= HalfScreenToValue)
                {
                    maxDate = PeriodicService.ReplacementScheduleDay;
                }
                else
                {
                    maxDate = PeriodicService.CurrentDay.AddDays(HalfScreenToValue);
                }
                // Both distances from today are rounded up to multiples of 30 days, so today falls
                // on a labeled column. Example: 90 days back stays 90; 200 days ahead becomes 210,
                // giving numRow 300, 301 columns and CanvasWidth 600.
                int roundMinDay = PeriodicService.CurrentDay.Subtract(minDate.Value).Days;
                if (roundMinDay % UnitRange != 0)
                {
                    roundMinDay = ((roundMinDay / UnitRange) + 1) * UnitRange;
                    minDate = PeriodicService.CurrentDay.AddDays(-roundMinDay);
                }
                int roundMaxDate = maxDate.Value.Subtract(PeriodicService.CurrentDay).Days;
                if (roundMaxDate % UnitRange != 0)
                {
                    roundMaxDate = ((roundMaxDate / UnitRange) + 1) * UnitRange;
                    maxDate = PeriodicService.CurrentDay.AddDays(roundMaxDate);
                }
                int numRow = maxDate.Value.Subtract(minDate.Value).Days;

                for (int i = 0; i <= numRow; i++)
                {
                    var colData = new ChartBuilder.ColData();
                    if (i % UnitRange == 0)
                    {
                        colData.Height = RangGetData * 2;
                        var currentDate = minDate.Value.AddDays(i);
                        colData.Value = Utility.FormatDateTime(currentDate, AppResources.PeriodicService_FormartMonthDate);
                    }
                    else
                    {
                        // Every 15th day gets a tall unlabeled tick, every 3rd day (UnitRange /
                        // 10) a short one, and the rest zero height.
                        colData.Height = i % (UnitRange / 2) == 0 ? RangGetData * 2 : (i % (UnitRange / 10) == 0 ? RangGetData : 0);
                        colData.Value = "";
                    }
                    chartAxis.ColDatas.Add(colData);
                }
                chartAxis.MinValue = 0;
                chartAxis.MaxValue = numRow;
                chartAxis.XAxisHeight = 15f;

                var chartData = new ChartBuilder.ChartData();
                chartData.axis = chartAxis;
                // All date values are whole-day offsets from minDate, matching the column index.
                chartData.CurrentValue = PeriodicService.CurrentDay.Subtract(minDate.Value).Days;
                if (PeriodicService.ReplacementScheduleDay != null)
                {
                    chartData.ReplacementValue = PeriodicService.ReplacementScheduleDay.Value.Subtract(minDate.Value).Days;
                }

                if (PeriodicService.ReplacementHistoryList != null && PeriodicService.ReplacementHistoryList.Count > 0)
                {
                    chartData.lstHistory = new Dictionary<int, double>();
                    foreach (var item in PeriodicService.ReplacementHistoryList)
                    {
                        if (item.ReplacementDate != null)
                        {
                            // As in time mode, a null ReplacementNo keys as 1 and a later
                            // duplicate overwrites an earlier one; the value is a day offset.
                            chartData.lstHistory[item.ReplacementNo ?? 1] = item.ReplacementDate.Value.Subtract(minDate.Value).Days;
                        }
                    }
                }
                chartDefine = new ChartBuilder.ChartDefine()
                {
                    Axis = chartAxis,
                    ChartData = chartData,
                    PeriodicData = this.PeriodicService,
                    dataType = CurrentReport
                };
                CanvasWidth = (chartAxis.ColDatas.Count - 1) * StepDateWidth;
            }
            return true;
        }
        /// <summary>
        /// Hit-testing uses FromX, so a tap maps to chart coordinates whatever the scroll position.
        /// A miss hides the window.
        /// </summary>
        void DrawCanvas_Touch(object sender, Point e)
        {
            int index = 0;
            float xAxis = 0f, yAxis = 0f;
            var intersectPoint = ChartDefinePeriodic.HitTestForWindow(e, FromX, ref index, ref xAxis, ref yAxis);
            if (intersectPoint)
            {
                SKRect rect, refRectContent = default(SKRect);
                rect = ChartDefinePeriodic.GetWindowInfoRect(xAxis, yAxis, FromX, ref refRectContent);
                if (IsWindowInfoShowing)
                {
                    //old position
                    oldWindowInforRect = WindowInforRect;
                    oldWindowInfoContent = WindowInfoContent;
                    // Tapping the point whose window is already shown toggles it off.
                    if (oldWindowInforRect == rect)
                    {
                        IsWindowInfoShowing = false;
                        DrawCanvas.InvalidateSurface();
                        return;
                    }
                    new Animation((d) =>
                    {
                        // Only the left edges are interpolated. Top, width and height jump
                        // straight to the new values, and the shown index switches at the halfway
                        // point of the 300 ms slide.
                        WindowInforRect.Left = oldWindowInforRect.Left + (rect.Left - oldWindowInforRect.Left) * (float)d;
                        WindowInforRect.Top = rect.Top;
                        WindowInforRect.Right = WindowInforRect.Left + rect.Width;
                        WindowInforRect.Bottom = WindowInforRect.Top + rect.Height;

                        WindowInfoContent.Left = oldWindowInfoContent.Left + (refRectContent.Left - oldWindowInfoContent.Left) * (float)d;
                        WindowInfoContent.Top = refRectContent.Top;
                        WindowInfoContent.Right = WindowInfoContent.Left + refRectContent.Width;
                        WindowInfoContent.Bottom = WindowInfoContent.Top + refRectContent.Height;

                        if (d > 0.5)
                        {
                            WindowInforIndex = index;
                        }
                        DrawCanvas.InvalidateSurface();
                    }, 0, 1, Easing.CubicInOut).Commit(this, "ChartAnimation", 16, 300);
                }
                else
                {
                    // The first show appears at once, without animation.
                    WindowInforRect = rect;
                    WindowInfoContent = refRectContent;
                    WindowInforIndex = index;
                    IsWindowInfoShowing = true;
                    DrawCanvas.InvalidateSurface();
                }
            }
            else
            {
                IsWindowInfoShowing = false;
                DrawCanvas.InvalidateSurface();
            }
        }
    }
}
