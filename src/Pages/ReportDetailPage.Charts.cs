/*
 * Turns machine operation records from a GraphReportService into three dual-axis charts for the
 * month and week views: fuel, operating time and construction time. It also switches the page into
 * a daily view. The report buttons set CurrentReport and the anchor dates, then call
 * LoadDataFromServer. BuildChartDefine fills either the Month* or the Week* chart definitions and
 * total lists, picked by CurrentReport. CaculateChartSize works out chart and bar widths from the
 * page width, and ShowReport copies the definitions and widths into the chart controls and their
 * lists. BuildChartDefine must have succeeded for the current report type before ShowReport can
 * draw it; otherwise ShowReport falls back to HideAll.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using static CyvoBex.Pages.UC.Report.Chart;
using CyvoBex.Resources;
using CyvoBex.Services;
using Zenvilix.Libs.Converters;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
    public partial class ReportDetailPage : PageBase
    {        
        /// <summary>
        /// Serves two kinds of buttons. A string Tag of "Month", "Week" or "Date" picks the report
        /// type. A DateTime Tag drills down one level from the current report, to the tapped date.
        /// Either way it sets CurrentReport before calling LoadDataFromServer, so the reload sees
        /// the new report type.
        /// </summary>
        private void ReportTypeClicked(object sender, EventArgs e)
        {
            RButton btn = sender as RButton;
            string tag = btn.Tag as string;
            Log.WriteAction(Log.ActionName.Method, string.Concat("Report Button ", btn.Text, " Clicked"));
            // A non-empty string Tag is read as a report name; any other Tag goes to the
            // drill-down branch below.
            if (!string.IsNullOrEmpty(tag))
            {
                string t = btn.Tag as string;
                // A string that matches no case changes nothing and triggers no reload.
                switch (t)
                {
                    case "Month":
                        {
                            CurrentReport = ReportType.Month;
                            LoadDataFromServer(false);
                        }
                        break;
                    case "Week":
                        {
                            CurrentReport = ReportType.Week;
                            LoadDataFromServer(false);
                        }
                        break;
                    case "Date":
                        {                            
                            CurrentReport = ReportType.Date;
                            // Of the report-name buttons, only the daily report passes true to
                            // LoadDataFromServer.
                            LoadDataFromServer(true);
                        }
                        break;
                }
            }
            else
            {
                if (btn.Tag.GetType() == typeof(DateTime))
                {
                    DateTime t = (DateTime)btn.Tag;

                    // Drill-down has cases only for Month and Week, so a date button tapped while
                    // the daily report is shown does nothing.
                    switch (CurrentReport)
                    {
                        case ReportType.Month:
                            {
                                // From the month view, the tapped date becomes the week anchor and
                                // the page moves to the week report.
                                CurrentDate_Week = t;
                                CurrentReport = ReportType.Week;
                                LoadDataFromServer(false);
                            }
                            break;

                        case ReportType.Week:
                            {
                                // From the week view, the tapped date becomes the day anchor and
                                // the page moves to the daily report, which reloads with true like
                                // the "Date" button.
                                CurrentDate_Day = t;
                                CurrentReport = ReportType.Date;
                                LoadDataFromServer(true);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the report named by CurrentReport. For Month and Week it feeds the stored chart
        /// definitions, widths and total list into the three chart pairs, each a background plus a
        /// chart. For Date it hides every chart section and shows the daily content instead. With
        /// runAnimation set, the charts are made ready after a 400 ms delay; without it, they are
        /// made ready at once.
        /// </summary>
        private void ShowReport(bool runAnimation = true)
        {
            switch (CurrentReport)
            {
                case ReportType.Month:
                    {
                        ContentDailyReport.IsVisible = false;

                        // The definitions and total list for this report type must all be present,
                        // as BuildChartDefine leaves them after a successful load. If
                        // BuildChartDefine nulled them after a failed load, the page hides
                        // everything instead.
                        if (
                            MonthDefine_Operation != null
                            && MonthDefine_Operation != null
                            && MonthDefine_Construction != null
                            && MonthTotalList != null)
                        {
                            // Each background and chart is reset before SetData is called, so
                            // nothing from the previously shown report carries over.
                            ChartBackground_Operation.Reset();
                            Chart_Operation.Reset();
                            ChartBackground_Fuel.Reset();
                            Chart_Fuel.Reset();
                            ChartBackground_Construction.Reset();
                            Chart_Construction.Reset();

                            // MonthChartWidth comes from CaculateChartSize; on narrow screens it
                            // can be wider than the page, so the chart scrolls sideways.
                            Chart_Operation.WidthRequest = MonthChartWidth;
                            Chart_Fuel.WidthRequest = MonthChartWidth;
                            Chart_Construction.WidthRequest = MonthChartWidth;

                            // BuildChartDefine stores bar widths from MonthBarWidth; here the bar
                            // series get the width for the report actually shown. Operation and
                            // Construction have bars at indices 0 and 1 and a line at 2. Fuel has
                            // a bar at 0 and a line at 1. The line series therefore keep their
                            // width of 2.
                            MonthDefine_Operation.ChartData[0].StrockWidth = (int)MonthBarWidth;
                            MonthDefine_Operation.ChartData[1].StrockWidth = (int)MonthBarWidth;
                            MonthDefine_Fuel.ChartData[0].StrockWidth = (int)MonthBarWidth;
                            MonthDefine_Construction.ChartData[0].StrockWidth = (int)MonthBarWidth;
                            MonthDefine_Construction.ChartData[1].StrockWidth = (int)MonthBarWidth;

                            // Raises change notifications so bindings on these two page properties
                            // are read again for the new data.
                            OnPropertyChanged("ShowDEF");
                            OnPropertyChanged("DEFConsumpitonColWidth"); 

                            // The fuel sections and the second navigator button are hidden when
                            // IsCategory3 is true. The construction sections and the third
                            // navigator button follow ConstructionVisible.
                            grdDateNavigator2Button.IsVisible = !IsCategory3;
                            ContentChartReport_Operation1.IsVisible = true;
                            ContentChartReport_Fuel1.IsVisible = !IsCategory3;
                            ContentChartReport_Operation2.IsVisible = true;
                            ContentChartReport_Fuel2.IsVisible = !IsCategory3;                                
                            
                            grdDateNavigator3Button.IsVisible = ConstructionVisible;
                            ContentChartReport_Construction1.IsVisible = ConstructionVisible;
                            ContentChartReport_Construction2.IsVisible = ConstructionVisible;

                            // The Operation scroll view's size serves as the viewport for all
                            // three charts.
                            double vWidth = listChart_Operation.Bounds.Width;
                            double vHeight = listChart_Operation.Bounds.Height;

                            // Xamarin.Forms reports a width of -1 before the first layout pass.
                            // The viewport is then taken as the page width minus the scroll view's
                            // side margins, with the height read from the app resources.
                            if (listChart_Operation.Bounds.Width == -1)
                            {
                                vWidth = (this.Bounds.Width - listChart_Operation.Margin.Left - listChart_Operation.Margin.Right);
                                // The "SizeChartHeight" resource has to exist and its text has to
                                // parse as a number; otherwise this line throws.
                                vHeight = double.Parse(Application.Current.Resources["SizeChartHeight"].ToString());
                            }

                            // Operation
                            ChartBackground_Operation.SetData(MonthDefine_Operation);
                            // Scrolls back to the left edge without animation so the new data
                            // starts at its first label. The viewport rectangle then starts at the
                            // scroll view's ScrollX and spans one visible width.
                            listChart_Operation.ScrollToAsync(0, 0, false);
                            Chart_Operation.SetData(MonthDefine_Operation);
                            Chart_Operation.SetViewPort(new Rectangle(listChart_Operation.ScrollX, 0, vWidth, vHeight));
                            // The list is sized to show every row with no scrolling of its own.
                            // For example, 5 week rows plus the total row at a RowHeight of 40
                            // gives 240.
                            lvData_Operation.HeightRequest = lvData_Operation.RowHeight * MonthTotalList.Count;

                            // Fuel
                            ChartBackground_Fuel.SetData(MonthDefine_Fuel);
                            listChart_Fuel.ScrollToAsync(0, 0, false);
                            Chart_Fuel.SetData(MonthDefine_Fuel);
                            Chart_Fuel.SetViewPort(new Rectangle(listChart_Fuel.ScrollX, 0, vWidth, vHeight));
                            lvData_Fuel.HeightRequest = lvData_Fuel.RowHeight * MonthTotalList.Count;

                            // Work
                            ChartBackground_Construction.SetData(MonthDefine_Construction);
                            listChart_Construction.ScrollToAsync(0, 0, false);
                            Chart_Construction.SetData(MonthDefine_Construction);
                            Chart_Construction.SetViewPort(new Rectangle(listChart_Construction.ScrollX, 0, vWidth, vHeight));
                            lvData_Construction.HeightRequest = lvData_Construction.RowHeight * MonthTotalList.Count;

                            // DataList is switched to the same list whose row count sized the
                            // three tables above.
                            DataList = MonthTotalList;

                            // When animating, the backgrounds get Ready(false) and the charts
                            // Ready(true). Without animation, every layer gets Ready(false).
                            if (runAnimation)
                            {
                                // The delay runs in a started task, so ShowReport returns before
                                // any chart is made ready in this path.
                                Task.Factory.StartNew(async () =>
                                {
                                    await Task.Delay(400);
                                    ChartBackground_Operation.Ready(false);
                                    Chart_Operation.Ready(true);
                                    ChartBackground_Fuel.Ready(false);
                                    Chart_Fuel.Ready(true);
                                    ChartBackground_Construction.Ready(false);
                                    Chart_Construction.Ready(true);
                                });
                            }
                            else
                            {
                                ChartBackground_Operation.Ready(false);
                                Chart_Operation.Ready(false);

                                ChartBackground_Fuel.Ready(false);
                                Chart_Fuel.Ready(false);
                                ChartBackground_Construction.Ready(false);
                                Chart_Construction.Ready(false);
                            }
                        }
                        else
                        {
                            HideAll();
                        }

                        break;
                    }
                // Mirrors the month case with the Week* fields and widths. Here the total list
                // holds one row per day plus the total row, not one per week.
                case ReportType.Week:
                    {
                        ContentDailyReport.IsVisible = false;

                        if (
                            WeekDefine_Operation != null
                            && WeekDefine_Operation != null
                            && WeekDefine_Construction != null
                            && WeekTotalList != null)
                        {
                            ChartBackground_Operation.Reset();
                            Chart_Operation.Reset();
                            ChartBackground_Fuel.Reset();
                            Chart_Fuel.Reset();
                            ChartBackground_Construction.Reset();
                            Chart_Construction.Reset();

                            Chart_Operation.WidthRequest = WeekChartWidth;
                            Chart_Fuel.WidthRequest = WeekChartWidth;
                            Chart_Construction.WidthRequest = WeekChartWidth;

                            WeekDefine_Operation.ChartData[0].StrockWidth = (int)WeekBarWidth;
                            WeekDefine_Operation.ChartData[1].StrockWidth = (int)WeekBarWidth;
                            WeekDefine_Fuel.ChartData[0].StrockWidth = (int)WeekBarWidth;
                            WeekDefine_Construction.ChartData[0].StrockWidth = (int)WeekBarWidth;
                            WeekDefine_Construction.ChartData[1].StrockWidth = (int)WeekBarWidth;

                            OnPropertyChanged("ShowDEF");
                            OnPropertyChanged("DEFConsumpitonColWidth");

                            grdDateNavigator2Button.IsVisible = !IsCategory3;
                            ContentChartReport_Operation1.IsVisible = true;
                            ContentChartReport_Fuel1.IsVisible = !IsCategory3;
                            ContentChartReport_Operation2.IsVisible = true;
                            ContentChartReport_Fuel2.IsVisible = !IsCategory3;

                            grdDateNavigator3Button.IsVisible = ConstructionVisible; 
                            ContentChartReport_Construction1.IsVisible = ConstructionVisible;
                            ContentChartReport_Construction2.IsVisible = ConstructionVisible;

                            double vWidth = listChart_Operation.Bounds.Width;
                            double vHeight = listChart_Operation.Bounds.Height;

                            // Same pre-layout fallback as the month case: page width minus
                            // margins, and the chart height from resources.
                            if (listChart_Operation.Bounds.Width == -1)
                            {
                                vWidth = (this.Bounds.Width - listChart_Operation.Margin.Left - listChart_Operation.Margin.Right);
                                vHeight = double.Parse(Application.Current.Resources["SizeChartHeight"].ToString());
                            }

                            // Operation
                            ChartBackground_Operation.SetData(WeekDefine_Operation);
                            listChart_Operation.ScrollToAsync(0, 0, false);
                            Chart_Operation.SetData(WeekDefine_Operation);
                            Chart_Operation.SetViewPort(new Rectangle(listChart_Operation.ScrollX, 0, vWidth, vHeight));
                            lvData_Operation.HeightRequest = lvData_Operation.RowHeight * WeekTotalList.Count;

                            // Fuel
                            ChartBackground_Fuel.SetData(WeekDefine_Fuel);
                            listChart_Fuel.ScrollToAsync(0, 0, false);
                            Chart_Fuel.SetData(WeekDefine_Fuel);
                            Chart_Fuel.SetViewPort(new Rectangle(listChart_Fuel.ScrollX, 0, vWidth, vHeight));
                            lvData_Fuel.HeightRequest = lvData_Fuel.RowHeight * WeekTotalList.Count;

                            // Work
                            ChartBackground_Construction.SetData(WeekDefine_Construction);
                            listChart_Construction.ScrollToAsync(0, 0, false);
                            Chart_Construction.SetData(WeekDefine_Construction);
                            Chart_Construction.SetViewPort(new Rectangle(listChart_Construction.ScrollX, 0, vWidth, vHeight));
                            lvData_Construction.HeightRequest = lvData_Construction.RowHeight * WeekTotalList.Count;

                            // Setting DataList last means the tables are already sized for the
                            // week rows when the list changes.
                            DataList = WeekTotalList;
                        
                            if (runAnimation)
                            {
                                Task.Factory.StartNew(async () =>
                                {
                                    await Task.Delay(400);
                                    
                                    ChartBackground_Operation.Ready(false);                                    
                                    Chart_Operation.Ready(true);
                                    ChartBackground_Fuel.Ready(false);                                    
                                    Chart_Fuel.Ready(true);
                                    ChartBackground_Construction.Ready(false);                                    
                                    Chart_Construction.Ready(true);

                                });
                            }
                            else
                            {
                                ChartBackground_Operation.Ready(false);                                
                                Chart_Operation.Ready(false);

                                ChartBackground_Fuel.Ready(false);                                
                                Chart_Fuel.Ready(false);

                                ChartBackground_Construction.Ready(false);
                                Chart_Construction.Ready(false);
                            }

                        }
                        else
                        {
                            HideAll();
                        }

                        break;
                    }
                // The daily view uses none of the chart definitions, so it has no data check and
                // never calls HideAll.
                case ReportType.Date:                    
                    ContentDailyReport.IsVisible = true;
                    grdDateNavigator2Button.IsVisible = false;
                    ContentChartReport_Operation1.IsVisible = false;
                    ContentChartReport_Fuel1.IsVisible = false;
                    ContentChartReport_Operation2.IsVisible = false;
                    ContentChartReport_Fuel2.IsVisible = false;
                    grdDateNavigator3Button.IsVisible = false;
                    ContentChartReport_Construction1.IsVisible = false;
                    ContentChartReport_Construction2.IsVisible = false;
                    // ContentDailyReport is made ready only after every chart section has been
                    // hidden.
                    ContentDailyReport.Ready();
                    break;
            }
        }

        /// <summary>
        /// Parses an "hours:minutes" string into fractional hours, for example "7:30" gives 7 +
        /// 30/60 = 7.5. A null or empty string, or any text without exactly one colon such as
        /// "7:30:00", gives 0. A part that is not numeric makes double.Parse throw.
        /// </summary>
        public double ConvertTimeFormatToDouble(string time)
        {
            if (!string.IsNullOrEmpty(time))
            {
                string[] _time = time.Split(':');
                if (_time.Length == 2)
                {
                    // Each part is parsed with the current culture, and the minutes are divided by
                    // 60.
                    return double.Parse(_time[0]) + (double.Parse(_time[1]) / 60);
                }
            }

            return 0;
        }

        /// <summary>
        /// Formats fractional hours as "h:mm". For example, 1.6 gives 1 hour 36 minutes, so "1:36".
        /// Zero or a negative value gives "0:00".
        /// </summary>
        public string ConvertDoubleToTimeFormat(double h)
        {
            if (h > 0)
            {
                TimeSpan result = TimeSpan.FromHours(h);
                // The "h" specifier prints only the hours part of the TimeSpan, so 25 hours prints
                // as "1:00".
                return result.ToString(@"h\:mm");
            }

            return "0:00";
        }

        /// <summary>
        /// Works out the chart widths and bar widths for both the month and week views from the
        /// page width. It must run before ShowReport reads MonthChartWidth, MonthBarWidth,
        /// WeekChartWidth and WeekBarWidth. The month values need MonthDefine_Operation, because
        /// the day count comes from its first series.
        /// </summary>
        private void CaculateChartSize()
        {
            // The usable width is the page width minus the Operation scroll view's side margins,
            // the same figure ShowReport uses when layout has not run yet.
            double vWidth = (this.Bounds.Width - listChart_Operation.Margin.Left - listChart_Operation.Margin.Right);

            double vResult = 0;
            double width = 0;
            // With no month data, the month width and bar width keep whatever values they held
            // before.
            if (MonthDefine_Operation != null && MonthDefine_Operation.ChartData != null && MonthDefine_Operation.ChartData.Count > 0)
            {
                
                if (vWidth < 500)
                {
                    // Narrow screens fit 7 days per screen width and scroll for the rest. For
                    // example, 350 wide with 31 days gives 50 × 31 = 1550 wide, with bars fixed at
                    // 30.
                    vResult = vWidth / 7 * MonthDefine_Operation.ChartData[0].Values.Count; 
                    width = 30;
                } else
                {
                    vResult = vWidth;
                    // Wide screens fit the whole month in one width. For example, 620 wide with 31
                    // days gives 620 / 31 − 6 = 14 per bar.
                    width = vResult / MonthDefine_Operation.ChartData[0].Values.Count - 6;
                }

                MonthChartWidth = vResult;
                MonthBarWidth = width;
            }


            // The week chart always fills one screen width. On narrow screens each bar is three
            // fifths of a seventh of that width, for example 350 / 7 / 5 × 3 = 30. Wide screens
            // use a fixed 40.
            if (vWidth < 500)
            {
                width = vWidth / 7 / 5 * 3;
            } else
            {
                width = 40;
            }

            WeekChartWidth = vWidth;
            WeekBarWidth = width;
        }

        /// <summary>
        /// Builds the fuel, operation and construction chart definitions, plus the total-table
        /// list, from one service response. It stores them in the Month* or Week* fields according
        /// to CurrentReport, and returns whether it succeeded. All three charts share one x-axis
        /// label list and one time scale, which come from a single pass over OperatingPartialList.
        /// </summary>
        private bool BuildChartDefine(GraphReportService service, DateTime date)
        {
            // An error code other than OK, or a missing list or total, counts as failure.
            if (service.LastErrorCode != ErrorCode.OK 
                || service.MachineDetail == null 
                || service.OperatingPartialList == null 
                || service.OperatingWeekTotalList == null
                || service.Total == null)
            {
                // On failure only the fields of the current report type are cleared, which later
                // makes ShowReport call HideAll. In the daily view nothing is cleared, but false
                // is still returned.
                if (CurrentReport == ReportType.Month)
                {
                    MonthDefine_Operation = null;
                    MonthDefine_Fuel = null;
                    MonthDefine_Construction = null;
                    MonthTotalList = null;
                } else if (CurrentReport == ReportType.Week)
                {
                    WeekDefine_Operation = null;
                    WeekDefine_Fuel = null;
                    WeekDefine_Construction = null;
                    WeekTotalList = null;
                }

                    
                return false;
            }

            List<Axis> axises;

            Axis axisLeft;
            Axis axisRight;
            Axis axisBottom;

            List<ChartData> chartDatas;
            ChartData chartData;

            double leftMax = 0;
            double rightMax = 0;
            int iTemp = 0;

            // Holds the day of the month of each entry; the bottom axes of all three charts share
            // this one list.
            List<string> labels = new List<string>();

            // CHART GRAPH 1
            List<double> graph1Values = new List<double>();
            List<double> graph1Values2 = new List<double>();

            // CHART GRAPH 2
            List<double> graph2Values_Engine = new List<double>();
            List<double> graph2Values_Machine = new List<double>();
            List<double> graph2Values_Engine2 = new List<double>();

            double timeMax = 0;
            
            // CHART GRAPH 3
            List<double> graph3Values_Construction = new List<double>();
            List<double> graph3Values_Proportion = new List<double>();


            // Each entry of OperatingPartialList adds one x position to every series, so all
            // series and the labels keep the same length.
            for (int i = 0; i < service.OperatingPartialList.Count; i++)
            {
                labels.Add(service.OperatingPartialList[i].Date.Day.ToString());
                // Fuel Consumption
                graph1Values.Add(service.OperatingPartialList[i].FuelConsumption ?? 0);
                if (service.OperatingPartialList[i].FuelConsumption > leftMax && service.OperatingPartialList[i].FuelConsumption != null)
                {
                    leftMax = (double)service.OperatingPartialList[i].FuelConsumption;
                }

                // FUEL EFFICIENCY
                graph1Values2.Add(service.OperatingPartialList[i].FuelEffciency ?? 0);


                // Engine, machine and construction times are parsed from "h:mm" text. They share
                // one running maximum, timeMax, because the Operation and Construction charts both
                // use it for their left axis.
                graph2Values_Engine.Add(ConvertTimeFormatToDouble(service.OperatingPartialList[i].EngineOperatingTime));
                graph2Values_Machine.Add(ConvertTimeFormatToDouble(service.OperatingPartialList[i].MachineOperatingTime));
                if (ConvertTimeFormatToDouble(service.OperatingPartialList[i].EngineOperatingTime) > timeMax)
                {
                    timeMax = ConvertTimeFormatToDouble(service.OperatingPartialList[i].EngineOperatingTime);
                }

                if (ConvertTimeFormatToDouble(service.OperatingPartialList[i].MachineOperatingTime) > timeMax)
                {
                    timeMax = ConvertTimeFormatToDouble(service.OperatingPartialList[i].MachineOperatingTime);
                }

                if (service.OperatingPartialList[i].FuelEffciency > rightMax && service.OperatingPartialList[i].FuelEffciency != null)
                {
                    rightMax = (double)service.OperatingPartialList[i].FuelEffciency;
                }

                // Idle percentage and construction percentage are added as they come; they are
                // drawn against a fixed 0 to 100 right axis.
                graph2Values_Engine2.Add(service.OperatingPartialList[i].IdlePercentage);

                graph3Values_Construction.Add(ConvertTimeFormatToDouble(service.OperatingPartialList[i].ConstructionTime));
                if (ConvertTimeFormatToDouble(service.OperatingPartialList[i].ConstructionTime) > timeMax)
                {
                    timeMax = ConvertTimeFormatToDouble(service.OperatingPartialList[i].ConstructionTime);
                }

                graph3Values_Proportion.Add(service.OperatingPartialList[i].ConstructionPercentage);
            }

            // Rounds the fuel maximum up to the next multiple of 5 that lies above it. For
            // example, 12.3 gives 13, so (13 / 5 + 1) × 5 = 15, while 14 gives exactly 15. A
            // maximum of 0 gives 5, so the axis is never zero tall.
            iTemp = (int)Math.Floor(leftMax) + 1;

            if (iTemp % 5 == 0)
            {
                leftMax = iTemp;
            } else
            {
                leftMax = (iTemp / 5 + 1) * 5;
            }

            // The time maximum goes to the next whole hour above it: 7.5 gives 8, and 8 gives 9.
            iTemp = (int)Math.Floor(timeMax) + 1;
            timeMax = iTemp;

            // Fuel efficiency is rounded up to a multiple of 5 by the same rule as fuel
            // consumption.
            iTemp = (int)Math.Floor(rightMax) + 1;
            if (iTemp % 5 == 0)
            {
                rightMax = iTemp;
            } else
            {
                rightMax = (iTemp / 5 + 1) * 5;
            }

            // CHART GRAPH 1
            axises = new List<Axis>();
            // Each chart's axis list holds left, right and bottom in that order; the series below
            // pick their axes by these indices.
            axisLeft = new Axis();
            axisLeft.Display = DisplayPos.Left;
            axisLeft.MaxValue = leftMax;
            axisLeft.Name = AppResources.Report_FuelConsumption;
            axisLeft.Unit = string.Format(" ({0})", FormatUnitConvertor.GetUnitString(FormatUnitConvertor.UnitType.Volumne));
            axisLeft.Labels = new List<string>();
  
            axises.Add(axisLeft);

            // Six evenly spaced labels from 0 to the maximum. For example, a maximum of 15 gives
            // 0, 3, 6, 9, 12 and 15.
            for (int i = 0; i <= 5; i++)
            {
                axisLeft.Labels.Add((i * leftMax / 5).ToString());
            }

            axisRight = new Axis();
            axisRight.Display = DisplayPos.Right;
            axisRight.MaxValue = rightMax;
            axisRight.Name = AppResources.Report_FuelEffeciency;
            axisRight.Unit = string.Format(" ({0})", FormatUnitConvertor.GetUnitString(FormatUnitConvertor.UnitType.VolumeEffeciency));
            axisRight.Labels = new List<string>();
            
            axises.Add(axisRight);

            for (int i = 0; i <= 5; i++)
            {
                axisRight.Labels.Add((i * rightMax / 5).ToString());
            }


            // The bottom axis takes the shared day labels and has no title or unit.
            axisBottom = new Axis();
            axisBottom.Display = DisplayPos.Bottom;
            axisBottom.MaxValue = -1;
            axisBottom.Name = "";
            axisBottom.Unit = "";
            axisBottom.Labels = labels;
            axises.Add(axisBottom);

            chartDatas = new List<ChartData>();
            chartData = new ChartData();
            // Fuel consumption is drawn as bars on the left axis; fuel efficiency is a line on the
            // right axis at index 1.
            chartData.XAxis = axises[2];
            chartData.YAxis = axises[0];
            chartData.Type = ChartType.Bar;
            chartData.StrockColor = new SkiaSharp.SKColor(34, 184, 87);
            // ShowReport sets this bar width again from the shown report's width before drawing.
            chartData.StrockWidth = (int)MonthBarWidth;
            chartData.Values = graph1Values;
            // EnableWindowInfo is set on one series per chart: the fuel bars here, the machine
            // bars and the construction bars below.
            chartData.EnableWindowInfo = true;
            chartDatas.Add(chartData);

            chartData = new ChartData();
            chartData.XAxis = axises[2];
            chartData.YAxis = axises[1];
            chartData.Type = ChartType.Line;
            chartData.StrockColor = SkiaSharp.SKColor.FromHsv(200, 0, 0);
            chartData.StrockWidth = 2;
            chartData.Values = graph1Values2;
            chartDatas.Add(chartData);

            // The finished fuel chart goes to the month or week slot. It keeps the request date as
            // Tag and the raw entries as machineOperatons.
            if (CurrentReport == ReportType.Month)
            {
                MonthDefine_Fuel = new ChartDefine() { Axises = axises, ChartData = chartDatas, WindownInfoType = WindownInfoType.Fuel, Tag = date, machineOperatons = service.OperatingPartialList };
            } else if (CurrentReport == ReportType.Week)
            {
                WeekDefine_Fuel = new ChartDefine() { Axises = axises, ChartData = chartDatas, WindownInfoType = WindownInfoType.Fuel, Tag = date, machineOperatons = service.OperatingPartialList };
            }
            

            // CHART GRAPH 2
            axises = new List<Axis>();
            // The operation chart shares timeMax with the construction chart, so the two time axes
            // line up.
            axisLeft = new Axis();
            axisLeft.Display = DisplayPos.Left;
            axisLeft.MaxValue = timeMax;
            axisLeft.Name = AppResources.Report_Time;
            axisLeft.Unit = "";
            axisLeft.Labels = new List<string>();
            
            axises.Add(axisLeft);

            for (int i = 0; i <= 5; i++)
            {
                // The time labels are formatted as "h:mm". For example, a timeMax of 8 gives 0:00,
                // 1:36, 3:12, 4:48, 6:24 and 8:00.
                axisLeft.Labels.Add(ConvertDoubleToTimeFormat(i * timeMax / 5));
            }


            axisRight = new Axis();
            axisRight.Display = DisplayPos.Right;
            axisRight.MaxValue = 100;
            axisRight.Name = AppResources.Report_IdleRate;
            axisRight.Unit = " (%)";
            // The idle-rate axis is fixed at 0 to 100 percent, with hard-coded labels.
            axisRight.Labels = new List<string> { "0", "20", "40", "60", "80", "100" };
            axises.Add(axisRight);

            axisBottom = new Axis();
            axisBottom.Display = DisplayPos.Bottom;
            axisBottom.MaxValue = -1;
            axisBottom.Name = "";
            axisBottom.Unit = "";
            axisBottom.Labels = labels;
            axises.Add(axisBottom);

            chartDatas = new List<ChartData>();
            chartData = new ChartData();
            chartData.XAxis = axises[2];
            chartData.YAxis = axises[0];
            chartData.Type = ChartType.Bar;
            chartData.StrockColor = new SkiaSharp.SKColor(153, 204, 255);
            chartData.StrockWidth = (int)MonthBarWidth;
            // Engine time and machine time are two bar series on the same left time axis.
            chartData.Values = graph2Values_Engine;
            chartDatas.Add(chartData);

            chartData = new ChartData();
            chartData.XAxis = axises[2];
            chartData.YAxis = axises[0];
            chartData.Type = ChartType.Bar;
            chartData.StrockColor = SkiaSharp.SKColor.FromHsv(240, 100, 100);
            chartData.StrockWidth = (int)MonthBarWidth;
            chartData.Values = graph2Values_Machine;
            chartData.EnableWindowInfo = true;
            chartDatas.Add(chartData);

            chartData = new ChartData();
            chartData.XAxis = axises[2];
            chartData.YAxis = axises[1];
            chartData.Type = ChartType.Line;
            chartData.StrockColor = SkiaSharp.SKColor.FromHsv(200, 0, 0);
            chartData.StrockWidth = 2;
            // The idle percentage is a line on the right percentage axis.
            chartData.Values = graph2Values_Engine2;
            chartDatas.Add(chartData);

            if (CurrentReport == ReportType.Month)
            {
                MonthDefine_Operation = new ChartDefine() { Axises = axises, ChartData = chartDatas, WindownInfoType = WindownInfoType.Operation, Tag = date, machineOperatons = service.OperatingPartialList };
            } else if (CurrentReport == ReportType.Week)
            {
                WeekDefine_Operation = new ChartDefine() { Axises = axises, ChartData = chartDatas, WindownInfoType = WindownInfoType.Operation, Tag = date, machineOperatons = service.OperatingPartialList };
            }
           

            // The construction chart uses the same time axis as the operation chart, but its right
            // axis shows the construction percentage.
            axises = new List<Axis>();
            axisLeft = new Axis();
            axisLeft.Display = DisplayPos.Left;
            axisLeft.MaxValue = timeMax;
            axisLeft.Name = AppResources.Report_Time;
            axisLeft.Unit = "";
            axisLeft.Labels = new List<string>();
            
            axises.Add(axisLeft);

            for (int i = 0; i <= 5; i++)
            {
                axisLeft.Labels.Add(ConvertDoubleToTimeFormat(i * timeMax / 5));
            }

            axisRight = new Axis();
            axisRight.Display = DisplayPos.Right;
            axisRight.MaxValue = 100;
            axisRight.Name = AppResources.Report_ConstructionPercentage;
            axisRight.Unit = " (%)";
            axisRight.Labels = new List<string> { "0", "20", "40", "60", "80", "100" };
            axises.Add(axisRight);

            axisBottom = new Axis();
            axisBottom.Display = DisplayPos.Bottom;
            axisBottom.MaxValue = -1;
            axisBottom.Name = "";
            axisBottom.Unit = "";
            axisBottom.Labels = labels;
            axises.Add(axisBottom);

            chartDatas = new List<ChartData>();
            chartData = new ChartData();
            chartData.XAxis = axises[2];
            chartData.YAxis = axises[0];
            chartData.Type = ChartType.Bar;
            chartData.StrockColor = new SkiaSharp.SKColor(153, 204, 255);
            chartData.StrockWidth = (int)MonthBarWidth;
            // The engine-time values are reused as the first bar series, next to construction time
            // in the second.
            chartData.Values = graph2Values_Engine;
            chartDatas.Add(chartData);

            chartData = new ChartData();
            chartData.XAxis = axises[2];
            chartData.YAxis = axises[0];
            chartData.Type = ChartType.Bar;
            chartData.StrockColor = new SkiaSharp.SKColor(255, 103, 1);
            chartData.StrockWidth = (int)MonthBarWidth;
            chartData.Values = graph3Values_Construction;
            chartData.EnableWindowInfo = true;
            chartDatas.Add(chartData);

            chartData = new ChartData();
            chartData.XAxis = axises[2];
            chartData.YAxis = axises[1];
            chartData.Type = ChartType.Line;
            chartData.StrockColor = SkiaSharp.SKColor.FromHsv(200, 0, 0);
            chartData.StrockWidth = 2;
            chartData.Values = graph3Values_Proportion;
            chartDatas.Add(chartData);

            if (CurrentReport == ReportType.Month)
            {
                MonthDefine_Construction = new ChartDefine() { Axises = axises, ChartData = chartDatas, WindownInfoType = WindownInfoType.Construction, Tag = date, machineOperatons  = service.OperatingPartialList };
            }
            else if (CurrentReport == ReportType.Week)
            {
                WeekDefine_Construction = new ChartDefine() { Axises = axises, ChartData = chartDatas, WindownInfoType = WindownInfoType.Construction, Tag = date, machineOperatons = service.OperatingPartialList };
            }

            // The month table lists the weekly totals, and the week table lists the daily entries;
            // each ends with the overall total row. ShowReport sizes the tables to these counts.
            if (CurrentReport == ReportType.Month)
            {
                MonthTotalList = new List<Operation>(service.OperatingWeekTotalList);
                MonthTotalList.Add(service.Total);
            } else if (CurrentReport == ReportType.Week)
            {
                WeekTotalList = new List<Operation>(service.OperatingPartialList) ;
                WeekTotalList.Add(service.Total);
            }


            // Reached only after all three chart definitions and the total list for the current
            // report type have been stored.
            return true;
        }
    }
}
