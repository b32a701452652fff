/*
 * Fetches one survey's service evaluation priority data for a user and year, builds a horizontal
 * chart definition from it and draws it in two layered chart views with a matching list.
 * LoadDataFromServer drives the flow: on a good reply it runs BuildChartDefine, then
 * CaculateChartSize, then ShowReport. ChartWidth, BarWidth and chartDefine are shared fields that
 * later steps and OnOrientationChanged read, so the chart must be built before it can be sized or
 * redrawn. Setting NoDataDisplay to true, or a failed request, hides every chart element.
 */
using CyvoBex.Services;
using CyvoBex.Services.SurveyStatistics;
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class ServiceEvaluationPriorityView : UCBase
    {

        #region variable
        public int surveyId;
        public string graphName { get { return CyvoBex.Resources.AppResources.Survey_Statistics_Graph_ServiceEvaluationPriority; } }

        private string _surveyName;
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

        private int _achievementFigures;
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

        public List<Models.SurveyStatisticModel> _DataList;
        public List<Models.SurveyStatisticModel> DataList
        {
            get
            {
                return _DataList;
            }
            set
            {
                _DataList = value;
                OnPropertyChanged("DataList");
            }
        }

        /// <summary>
        /// Setting this to true shows the no-data label and also clears and hides the charts;
        /// setting it to false only hides the label.
        /// </summary>
        private bool _noDataDisplay;
        public bool NoDataDisplay
        {
            get
            {
                return _noDataDisplay;
            }
            set
            {
                _noDataDisplay = value;
                lblNoData.IsVisible = value;

                if (value)
                    HideAll();
            }
        }

        /// <summary>
        /// Stays null until the first successful BuildChartDefine; OnOrientationChanged uses that
        /// to skip redrawing before any data has arrived.
        /// </summary>
        HorizontalChart.HorizontalChartDefine chartDefine = null;
        // 繪圖尺寸
        private double ChartWidth;
        /// <summary>
        /// Starts at 0 and is set by CaculateChartSize, which runs after BuildChartDefine, so
        /// ShowReport must copy it into the bar series.
        /// </summary>
        private double BarWidth = 0;
        #endregion

        #region construct
        public ServiceEvaluationPriorityView()
        {
            // Binding to itself lets the XAML bind to properties such as surveyName and DataList
            // on this control.
            BindingContext = this;
            InitializeComponent();
            // The template loader gets a reference back to this control as root.
            lvData.ItemTemplate = new DataTemplate(new ItemTemplateLoader { root = this }.LoadDataTemplate);

            // Starts with both the no-data label and the charts hidden until data is loaded.
            NoDataDisplay = false;
            HideAll();
        }
        #endregion

        #region method
        public int SurveyId;
        public string Year;
        ServiceEvaluationPriorityService service = null;
        /// <summary>
        /// 取得Server圖表資料
        /// </summary>
        public void LoadDataFromServer()
            {
            // Cancels the request held from a previous call before a new one replaces it; the
            // callback below reads the service field, so it always sees the newest instance.
            if (service != null)
                service.Cancel();
            service = new ServiceEvaluationPriorityService();
            // Parameters are the global user id plus the SurveyId and Year fields, which callers
            // must set before calling this method.
            Dictionary<string, string> parms = service.BuildParameters(GlobalData.Sw2UserId, SurveyId, Year);
            service.getData((sender, errorCode, data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    surveyName = service.surveyName;
                    achievementFigures = service.achievementFigures;
                    // The setter hides the chart when the server reports no data, so the checks
                    // below see the updated value.
                    NoDataDisplay = service.NoDataDisplay;

                    if (!NoDataDisplay)
                    {
                        // BuildChartDefine always returns true, so every data-bearing reply is
                        // sized and drawn with animation.
                        if (BuildChartDefine(service))
                        {                             
                            // 計算圖形大小
                            CaculateChartSize();
                            ShowReport(true);
                        }
                    }
                    else
                    {
                        // Reached only when the server reports no data; the charts are already
                        // hidden by the NoDataDisplay setter.
                        MessageBox.Show("", CyvoBex.Resources.AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                }
                else 
                {                    
                    // Any error code clears the charts but leaves the previous name, figures and
                    // DataList in place.
                    HideAll();
                }
            }, parms);            
        }

        // 螢幕轉向
        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);

            // Nothing to resize until a chart definition exists.
            if (chartDefine == null)
                return;

            if (NoDataDisplay)
            {
                HideAll();
                return;
            }

            // 重新計算圖
            CaculateChartSize();

            // Redraws at the new size without the delayed animation.
            ShowReport(false);
        }

        /// <summary>
        /// Resets both chart views so no stale drawing stays behind the hidden layouts.
        /// </summary>
        private void HideAll()
        {
            TopLegend.IsVisible = false;
            BottomLegend.IsVisible = false;
            ContentChart.IsVisible = false;
            ContentChart2.IsVisible = false;            
            ChartBackground.Reset();
            Chart_View.Reset();
        }
        private void Chart_Scrolled(object sender, ScrolledEventArgs e)
        {
        }

        /// <summary>
        /// Expects chartDefine, ChartWidth, BarWidth and DataList to be set already; index 0 of
        /// HorizontalChartData is the csPoint bar series.
        /// </summary>
        private void ShowReport(bool runAnimation = true)
        {
            ChartBackground.Reset();
            Chart_View.Reset();

            // 繪圖尺寸.寬度           
            Chart_View.WidthRequest = ChartWidth;
            // 設定柱狀圖寬度
            chartDefine.HorizontalChartData[0].StrockWidth = (int)BarWidth;


            // Raises change notifications for these two property names so the bound XAML re-reads
            // them.
            OnPropertyChanged("ShowDEF");
            OnPropertyChanged("DEFConsumpitonColWidth");

            TopLegend.IsVisible = true;
            BottomLegend.IsVisible = true;
            ContentChart.IsVisible = true;
            ContentChart2.IsVisible = true;
            // Each item gets twice the bar width plus 50 of padding; for example, 8 items with
            // BarWidth 20 give 8 * 2 * 20 + 50 = 370.
            ChartBackground.HeightRequest = DataList.Count * 2 * BarWidth + 50;
            
            Chart_View.HeightRequest = DataList.Count * 2 * BarWidth + 50;

            double w = Bounds.Width;
            double h = Bounds.Height;


            ChartBackground.SetData(chartDefine);
            Chart_View.SetData(chartDefine);
            Chart_View.SetViewPort(new Rectangle(0, 0, w, h));

            // set listview size
            lvData.HeightRequest = (lvData.RowHeight+1) * DataList.Count;

            if (runAnimation)
            {
                // Waits 400 ms on a background task, then marks both views ready, and only the
                // foreground chart is animated.
                Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(400);
                    ChartBackground.Ready(false);
                    Chart_View.Ready(true);
                });
            }
            else
            {
                ChartBackground.Ready(false);
                Chart_View.Ready(false);
            }
        }

        /// <summary>
        /// Every path ends by setting BarWidth to 20, so only ChartWidth depends on the width
        /// branches below.
        /// </summary>
        private void CaculateChartSize()
        {
            double width = Bounds.Width;            
            // 繪圖尺寸
            if (chartDefine != null && chartDefine.HorizontalChartData != null && chartDefine.HorizontalChartData.Count > 0)
            {
                double chartWidth, barWidth;
                if (width < 500)
                {
                    // Narrow screens give each value a seventh of the width; 350 wide with 10
                    // values gives 50 * 10 = 500, which is wider than the screen.
                    chartWidth = (width / 7) * chartDefine.HorizontalChartData[0].Values.Count;
                    barWidth = 30;
                }
                else
                {
                    // Wide screens use the full width.
                    chartWidth = width;
                    barWidth = chartWidth / chartDefine.HorizontalChartData[0].Values.Count - 6;
                }
                ChartWidth = chartWidth;
                BarWidth = barWidth;
            }
            
            // 柱狀圖
            if (width < 500)
                BarWidth = ((width / 7) / 5) * 3;
            else
                BarWidth = 40;

            BarWidth = 20; // 手工設定為20
        }

        /// <summary>
        /// Reads the service field, not srv. It needs at least one entry in surveyServices because
        /// index 0 seeds the lowest csPoint.
        /// </summary>
        private bool BuildChartDefine(ServiceEvaluationPriorityService srv)
        {            
            // 計算最大值和最小值            
            double max = 0;
            // Holds the largest csPoint. Like max, it starts at 0, so it stays 0 if every value is
            // negative.
            double maxRadio = 0;
            double low_Kw = service.surveyServices[0].csPoint.GetValueOrDefault();

            List<string> labels = new List<string>();
            List<double> RadioValues = new List<double>();
            List<double> ValuesCsPoint = new List<double>();

            for (int idx = 0; idx < service.surveyServices.Count; idx++)
            {
                labels.Add(service.surveyServices[idx].itemNo);

                double radio = service.surveyServices[idx].priority.GetValueOrDefault();
                double csPoint = service.surveyServices[idx].csPoint.GetValueOrDefault();
                RadioValues.Add(radio);
                ValuesCsPoint.Add(csPoint);
                if (radio > max)
                {
                    max = radio;
                }
                if (csPoint > maxRadio)
                {
                    maxRadio = csPoint;
                }
                if (csPoint < low_Kw)
                {
                    low_Kw = csPoint;
                }
            }                      

            // Pads the priority scale. An exact multiple of ten gives max + 0.1 (0.5 becomes 0.6);
            // otherwise the double division gives max + 0.2 (0.25 becomes 0.45).
            double max2 = max*100 + 10;            
            if (max2 % 10 == 0)
            {
                max = max2 / 100; // 取得最大值
            }
            else
            {
                max = (max2 / 10 + 1) * 10 / (double)100; // 取得最大值
            }            

            // The csPoint axis has 10 steps, 3 of them below the lowest value, leaving 7 to cover
            // the data range.
            int size = 10;
            double divNum = 3;  // 分割數
            // The step is the range divided by 7, raised to the next hundredth. For csPoints 2.4
            // to 4.5, 2.1 / 7 = 0.3, and truncate(30 + 1) / 100 gives 0.31; equal values give
            // 0.01.
            double div_KW = System.Math.Truncate((maxRadio - low_Kw) / (size - divNum) * 100 + 1) /100 ;    // 取小數點第二位
            low_Kw = low_Kw - (divNum * div_KW);            
            // Because the step is rounded up, 7 steps reach at least the highest csPoint; in the
            // example the axis runs from 1.47 to 4.57.
            maxRadio = low_Kw + (size * div_KW);

            // 設定座標軸
            List<HorizontalChart.Axis> axises = new List<HorizontalChart.Axis>();
            // Axis 0 is drawn at the bottom and scales the csPoint bars; its 11 labels split min
            // to max into tenths.
            HorizontalChart.Axis ToplAxis = new HorizontalChart.Axis();
            ToplAxis.Display = Chart.DisplayPos.Bottom;    // 出現場所
            ToplAxis.MaxValue = maxRadio;
            ToplAxis.MinValue = low_Kw;
            ToplAxis.Unit = "";                         // 單位
            ToplAxis.Labels = new List<string>();
            axises.Add(ToplAxis);
            for(int k = 0; k <= 10; k++)
            {
                ToplAxis.Labels.Add((k * (maxRadio - low_Kw) / 10 + low_Kw).ToString());
            }                       

            // Axis 1 is drawn at the top and scales the priority line from 0 to the padded max.
            HorizontalChart.Axis BottomAxis = new HorizontalChart.Axis();
            BottomAxis.Display = Chart.DisplayPos.Top;    // 出現場所
            BottomAxis.MaxValue = max;
            BottomAxis.Unit = "";                         // 單位
            BottomAxis.Labels = new List<string>();
            axises.Add(BottomAxis);
            for (int k = 0; k <= 10; k++)
            {
                BottomAxis.Labels.Add((k * max / 10).ToString());
            } 

            // Axis 2 is the left category axis, one label per item number, shared by both series.
            HorizontalChart.Axis VerticalAxis = new HorizontalChart.Axis();
            VerticalAxis.Display = Chart.DisplayPos.Left;    // 出現場所
            VerticalAxis.MaxValue = -1;
            VerticalAxis.Name = "";                         // 名稱
            VerticalAxis.Unit = "";                         // 單位
            VerticalAxis.Labels = labels;
            axises.Add(VerticalAxis);

            // 設定Chart
            List<HorizontalChart.HorizontalChartData> chartDatas = new List<HorizontalChart.HorizontalChartData>();

            HorizontalChart.HorizontalChartData chartsData = new HorizontalChart.HorizontalChartData();
            chartsData.XAxis = axises[0];
            chartsData.YAxis = axises[2];
            chartsData.Type = Chart.ChartType.Bar;                      // 繪製方式
            chartsData.StrockColor = new SKColor(75, 100, 214);     // 線的顏色
            // BarWidth may still be 0 here on the first load; ShowReport overwrites this width
            // after CaculateChartSize.
            chartsData.StrockWidth = (int)BarWidth;                            // 設定柱狀圖寬度
            chartsData.Values = ValuesCsPoint;                          // 資料
            chartsData.EnableWindowInfo = true;                         // 顯示視窗
            chartDatas.Add(chartsData);  

            // The second series is the priority line, plotted against the top axis.
            chartsData = new HorizontalChart.HorizontalChartData();
            chartsData.XAxis = axises[1];
            chartsData.YAxis = axises[2];
            chartsData.Type = Chart.ChartType.Line;                     // 繪製方式
            chartsData.StrockColor = new SKColor(255, 129, 45);     // 線的顏色
            chartsData.StrockWidth = 2;                                 // 寬度
            chartsData.Values = RadioValues;                            // 資料            
            chartDatas.Add(chartsData);
                         
            // 內容表格
            chartDefine = new HorizontalChart.HorizontalChartDefine()
            {
                Axises = axises,
                HorizontalChartData = chartDatas,
                WindownInfoType = Chart.WindowInfoTypes.ServiceEvaluationPriority,
                SurveyStatistics = service.surveyServices,
                InnerChart = new Thickness(30, 24, 20, 24)            // 上下左右 (橫條圖預設值)             
            };

            // Copies the service list into a new list so the bound list view gets a fresh
            // reference and a change notification.
            DataList = new List<Models.SurveyStatisticModel>(this.service.surveyServices);

            return true;
        }
        #endregion
    }
}
