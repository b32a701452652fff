/*
 * Draws a survey chart of vertical bars and marked lines onto a SkiaSharp canvas, with axes, grid
 * lines and a pop-up box that shows a statistic's count. SetData takes a VerticalChartDefine and
 * keeps its axes, series and box type. SetupDraw fixes the device-pixel scale and the plotting
 * rectangle GraphRegion, which the drawing and hit-test code reads, so both calls must have run
 * before anything is drawn. DrawAxis and DrawCharts render the frame and the series, each series
 * mapping values through its YAxis and value indices through its XAxis. HitTestForWindow finds the
 * value under a touch point, GetWindowInfoRect places the box beside it, and DrawWindowInfo paints
 * it with the bitmaps that LoadBitmap decodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CyvoBex.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    public class VerticalChart : Chart
    {
        /// <summary>
        /// Background images for the pop-up box, one per layout (box left of the point, above it,
        /// right of it); DrawWindowInfo stretches the one matching the layout into the rectangle
        /// from GetWindowInfoRect.
        /// </summary>
        SKBitmap bitmapWindowInfoLeft;
        SKBitmap bitmapWindowInfoMiddle;
        SKBitmap bitmapWindowInfoRight;

        public int Width, Height;
        public int BarWidth;
        public int AxisLineWidth;
        /// <summary>
        /// Series drawn by DrawCharts and searched by HitTestForWindow, both in list order, so
        /// later series paint over earlier ones while earlier ones win a hit test.
        /// </summary>
        public List<VerticalChartData> Charts;
        /// <summary>
        /// Axes drawn by DrawAxis; the series reference their own XAxis and YAxis objects
        /// separately.
        /// </summary>
        public List<Axis> Axises;
        /// <summary>
        /// When true, DrawAxis skips the left and right axes and the bottom axis name, and draws
        /// the bottom tick labels instead.
        /// </summary>
        public bool ForScrolling;
        /// <summary>
        /// With Hr, bars fill the whole gap between neighbouring label positions in both
        /// DrawBarChart and HitTestForWindow; otherwise they are StrockWidth wide and centred on
        /// the label position.
        /// </summary>
        public Chart.WindowInfoTypes windowInfoType;

        /// <summary>
        /// Box sizes in view units, converted to device pixels in GetWindowInfoRect; the middle
        /// layout is taller because that box sits above the point rather than beside it.
        /// </summary>
        const int CON_WindowInfo_Width = 40;
        const int CON_WindowInfo_Height = 30;
        const int CON_WindowInfo_Height_Middle = 59;
        const int CON_WindowInfo_YPoint = 0;

        /// <summary>
        /// Padding sizes in device pixels, fixed when LoadBitmap runs and reused for text measuring
        /// and offsets in the pop-up box.
        /// </summary>
        float SIZE_5, SIZE_10;

        #region 公開函式

        /// <summary>
        /// Decodes the three embedded box images from this assembly's manifest resources and
        /// computes the padding sizes; it must run before DrawWindowInfo, which draws these
        /// bitmaps.
        /// </summary>
        public override void LoadBitmap()
        {
            var assembly = this.GetType().GetTypeInfo().Assembly;
            var resourceId = "CyvoBex.Images.report_wd_info_left.png";

            // Each stream and its SKManagedStream wrapper are disposed right after decoding; the
            // decoded bitmap is kept in its field.
            using (Stream stream = assembly.GetManifestResourceStream(resourceId))
            {
                using (var m = new SKManagedStream(stream))
                    bitmapWindowInfoLeft = SKBitmap.Decode(m);
            }

            resourceId = "CyvoBex.Images.report_wd_info_right.png";
            using (Stream stream = assembly.GetManifestResourceStream(resourceId))
            {
                using (var m = new SKManagedStream(stream))
                    bitmapWindowInfoRight = SKBitmap.Decode(m);
            }

            resourceId = "CyvoBex.Images.report_wd_info_middle.png";
            using (Stream stream = assembly.GetManifestResourceStream(resourceId))
            {
                using (var m = new SKManagedStream(stream))
                    bitmapWindowInfoMiddle = SKBitmap.Decode(m);
            }

            SIZE_5 = ConvertToDevicePixel(5, AxisTag.X);
            SIZE_10 = ConvertToDevicePixel(10, AxisTag.X);
        }

        /// <summary>
        /// Only the axes, series and box type are read from the define; define must be a
        /// VerticalChartDefine, since for any other object the as-cast gives null and the next line
        /// throws.
        /// </summary>
        public override void SetData(object define)
        {
            VerticalChartDefine charDefine = define as VerticalChartDefine;

            Axises = charDefine.Axises;
            Charts = charDefine.VerticalChartData;
            windowInfoType = charDefine.WindownInfoType;
        }

        public override void SetupDraw(SKCanvasView canvasView, SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            base.SetupDraw(canvasView, info, surface, canvas);

            // Device pixels per view unit on each axis, e.g. a 1080-pixel surface on a
            // 360-unit-wide view gives a scale of 3.
            this.ConvertScaleX = (float)info.Width / (float)canvasView.Width;
            this.ConvertScaleY = (float)info.Height / (float)canvasView.Height;

            // The plotting rectangle is the whole surface inset by the InnerChart margins
            // converted to device pixels; for example, a 1080-wide surface with 20-unit left and
            // right margins at scale 3 gives Left 60 and Right 1020.
            GraphRegion = new SKRectI(
                (int)ConvertToDevicePixel((float)this.InnerChart.Left, Chart.AxisTag.X),
                (int)ConvertToDevicePixel((float)this.InnerChart.Top, Chart.AxisTag.Y),
                info.Width - (int)ConvertToDevicePixel((float)this.InnerChart.Right, Chart.AxisTag.X),
                info.Height - (int)ConvertToDevicePixel((float)this.InnerChart.Bottom, Chart.AxisTag.Y));
        }

        /// <summary>
        /// Places the pop-up box for a point at x, y and reports the chosen layout through
        /// bitMapPos, which DrawWindowInfo then uses to pick the background image.
        /// </summary>
        public override SKRect? GetWindowInfoRect(float x, float y, object tag, ref Chart.WindowInfoLayoutType bitMapPos, int? maxWidth = null)
        {
            // The box starts at a fixed minimum size and is widened below if the count text needs
            // more room.
            float info_width = ConvertToDevicePixel(CON_WindowInfo_Width, AxisTag.X);
            float info_height = ConvertToDevicePixel(CON_WindowInfo_Height, AxisTag.Y);
            float info_height_middle = ConvertToDevicePixel(CON_WindowInfo_Height_Middle, AxisTag.Y);

            // The box is widened to the count's text width plus SIZE_10 when that exceeds the
            // minimum; e.g. at scale 2 the minimum is 80, and text 70 wide gives 70 + 20 = 90, so
            // the box becomes 90 wide.
            CyvoBex.Models.SurveyStatisticModel stat = tag as CyvoBex.Models.SurveyStatisticModel;
            if (stat != null)
            {
                string content = stat.summaryCount.ToString();
                float width = GetWidthTextContent(content, SIZE_10);
                width += SIZE_10;
                if (width > info_width)
                {
                    info_width = width;
                }
            }

            //判斷資訊框左右位置
            float MaxWidth = ConvertToDevicePixel((float)CurrentViewPort.Left, AxisTag.X) + ConvertToDevicePixel((float)CurrentViewPort.Width, AxisTag.X);//這裡如果要改版型就要跟著調整
            // Layout preference: to the right of the point if the box ends before the viewport's
            // right edge, else to the left if there is room left of the point, else centred above
            // the point.
            if ((x + info_width) < MaxWidth)
            {
                bitMapPos = Chart.WindowInfoLayoutType.right;
                // Side layouts centre the box vertically on the point; y is then clamped so it
                // does not start above 0, and if it starts below GraphRegion.Height it is moved up
                // to end at that height.
                y = y - info_height * 0.5f;

                if (y < 0)
                {
                    y = 0;
                }

                if (y > GraphRegion.Height)
                {
                    y = GraphRegion.Height - info_height;
                }
            }
            else if ((x) > (info_width))
            {
                bitMapPos = Chart.WindowInfoLayoutType.left;
                x = x - info_width;
                y = y - info_height * 0.5f;

                if (y < 0)
                {
                    y = 0;
                }

                if (y > GraphRegion.Height)
                {
                    y = GraphRegion.Height - info_height;
                }
            }
            else//置中
            {
                bitMapPos = Chart.WindowInfoLayoutType.middle;
                x = x - info_width * 0.5f;
                // The middle layout puts the box's bottom edge at the point, so the box sits
                // directly above it.
                y = y - info_height_middle;

                if (y < 0)
                {
                    y = 0;
                }

                if (y > GraphRegion.Height)
                {
                    y = GraphRegion.Height - info_height_middle;
                }
            }

            // The middle layout uses its own taller height, matching the height the y clamping
            // above used.
            if (bitMapPos == Chart.WindowInfoLayoutType.middle)
            {
                return new SKRect(x, y, x + info_width, y + info_height_middle);
            }

            return new SKRect(x, y, x + info_width, y + info_height);
        }

        /// <summary>
        /// Paints the box background for the given layout, stretched into rect, then the
        /// statistic's summaryCount in white centred on the rectangle; a tag that is not a
        /// SurveyStatisticModel draws nothing.
        /// </summary>
        public override void DrawWindowInfo(SKCanvas canvas, object tag, SKRect rect, Chart.WindowInfoLayoutType pos)
        {
            SurveyStatisticModel stat = tag as SurveyStatisticModel;
            if (stat == null)
            {
                return;
            }

            float textX, textY;

            if (pos == Chart.WindowInfoLayoutType.left)
            {
                canvas.DrawBitmap(this.bitmapWindowInfoLeft, rect);

                textX = SIZE_5;
                textY = rect.Width;
#pragma warning disable CS0219 // Variable is assigned but its value is never used
                textY = ConvertToDevicePixel(23, AxisTag.X);
#pragma warning restore CS0219 // Variable is assigned but its value is never used
            }
            else if (pos == Chart.WindowInfoLayoutType.right)
            {
                canvas.DrawBitmap(this.bitmapWindowInfoRight, rect);

                textX = SIZE_10;
                textY = rect.Width;
                textY = SIZE_5;
            }
            else//middle
            {
                canvas.DrawBitmap(this.bitmapWindowInfoMiddle, rect);

                textX = SIZE_5;
                textY = rect.Width;
            }

            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Fill;
                paint.Color = new SKColor(255, 255, 255);
                paint.TextSize = ConvertToDevicePixel(10, AxisTag.X);
                paint.TextAlign = SKTextAlign.Center;
                paint.IsAntialias = true;

                string content = stat.summaryCount.ToString();
                // Text is centred on the rectangle's midpoint whatever the layout, so
                // GetWindowInfoRect's widening is what keeps long counts inside the box.
                DrawTextWithDetectEncode(canvas, content, rect.MidX, rect.MidY, paint, Align.Center, Align.Center);
            }
        }

        /// <summary>
        /// Returns the first value, over enabled series in list order, whose hit area contains
        /// location, and sets the series, value index and the anchor point for the pop-up box;
        /// returns false and leaves the ref arguments untouched when nothing is hit.
        /// </summary>
        public override bool HitTestForWindow(SKPoint location, ref object chartInstance, ref int indexOfValue, ref float xWind, ref float yWind)
        {
            foreach (VerticalChartData chart in Charts)
            {
                if (chart.EnableWindowInfo == false)
                {
                    continue;
                }

                Chart.ChartType type = chart.Type;
                switch (type)
                {
                    case Chart.ChartType.Bar:
                        // Bar hit width in device pixels, replaced in Hr mode by the gap between
                        // the first two label positions.
                        float strock_width = ConvertToDevicePixel(chart.StrockWidth, AxisTag.X);

                        if (windowInfoType == Chart.WindowInfoTypes.Hr)
                        {
                            if (chart.Values.Count > 1)
                            {
                                // In Hr mode a bar covers startX to startX + gap, the same span
                                // DrawBarChart fills, so the hit test checks that span and anchors
                                // the box at its centre; with a single value the plain StrockWidth
                                // is used instead.
                                int pos0 = chart.XAxis.LabelIndexPos(0, GraphRegion);
                                strock_width = chart.XAxis.LabelIndexPos(1, GraphRegion) - pos0;
                            }

                            for (int i = 0; i < chart.Values.Count; i++)
                            {
                                float y = chart.YAxis.ValueToPos(chart.Values[i], GraphRegion);
                                float startX = chart.XAxis.LabelIndexPos(i, GraphRegion);

                                // Only X is tested for bars, so a touch anywhere in the bar's
                                // column, above or below its top, selects it; the box is anchored
                                // at the bar's top.
                                if (location.X >= startX && location.X <= (startX + strock_width))
                                {
                                    xWind = startX + strock_width * 0.5f;
                                    yWind = y + 0;
                                    indexOfValue = i;
                                    chartInstance = chart;
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < chart.Values.Count; i++)
                            {
                                float y = chart.YAxis.ValueToPos(chart.Values[i], GraphRegion);
                                float startX = chart.XAxis.LabelIndexPos(i, GraphRegion);

                                // Non-Hr bars are StrockWidth wide and centred on the label
                                // position, so the hit span is half that width on each side.
                                if (location.X >= (startX - strock_width * 0.5f) && location.X <= (startX + strock_width * 0.5f))
                                {
                                    xWind = startX;
                                    yWind = y + 0;
                                    indexOfValue = i;
                                    chartInstance = chart;
                                    return true;
                                }
                            }
                        }

                        break;

                    case Chart.ChartType.Line:
                        // Points are hit inside a square 3 stroke widths across, centred on the
                        // point. Its half-width matches the outer marker radius drawn in DrawLineChart.
                        float strock_width2 = ConvertToDevicePixel(chart.StrockWidth, AxisTag.X) * 3f;
                        for (int i = 0; i < chart.Values.Count; i++)
                        {
                            float y = chart.YAxis.ValueToPos(chart.Values[i], GraphRegion);
                            float startX = chart.XAxis.LabelIndexPos(i, GraphRegion);

                            // The lower edge of the square is exclusive while the other three are
                            // inclusive.
                            if (location.X >= (startX - strock_width2 * 0.5f) && location.X <= (startX + strock_width2 * 0.5f) &&
                                location.Y >= (y - strock_width2 * 0.5f) && location.Y < (y + strock_width2 * 0.5f)
                                )
                            {
                                xWind = startX;
                                yWind = y + 0;
                                indexOfValue = i;
                                chartInstance = chart;
                                return true;
                            }
                        }

                        break;
                }
            }

            return false;
        }

        #endregion

        #region Chart

        /// <summary>
        /// An axis either spaces labels evenly across the region (Bottom) or spreads them from
        /// bottom to top and maps values to heights (Left or Right).
        /// </summary>
        public class Axis
        {
            public DisplayPos Display;
            public double MaxValue;
            public String Name;
            public String Unit;
            public List<String> Labels;
            public double? ColTextSize;

            public int LabelIndexPos(int index, SKRectI region)
            {
                if (Display == DisplayPos.Bottom)
                {
                    // Bottom axes split the width into one equal slot per label and return the
                    // slot centre; e.g. Left 0, Width 300, 3 labels gives slots of 100 and index 1
                    // at 0 + 100 + 50 = 150. Integer division drops any remainder.
                    int width = region.Width / Labels.Count;
                    return region.Left + index * width + width / 2;
                }
                else
                {
                    // Vertical axes put label 0 at the bottom and the last label at the top, e.g.
                    // Top 0, Height 200, 5 labels gives index 0 at 4 * 200 / 4 = 200 and index 4
                    // at 0. It needs two or more labels, since the divisor is Labels.Count - 1.
                    return region.Top + (Labels.Count - index - 1) * region.Height / (Labels.Count - 1);
                }
            }

            /// <summary>
            /// Maps a value to a y pixel with MaxValue at the region top and 0 at the bottom; only
            /// vertical axes support it, so a series' YAxis must be Left or Right.
            /// </summary>
            public int ValueToPos(double Value, SKRectI region)
            {
                if (Display == DisplayPos.Bottom)
                {
                    throw new Exception("Not Support");
                }

                double realHeight = region.Height;
                double hRatio = realHeight / MaxValue;
                // For example, Top 10, Height 200, MaxValue 50 and Value 20 give a ratio of 4 and
                // 10 + round(30 * 4) = 130; values above MaxValue land above the region top.
                return region.Top + (int)Math.Round((MaxValue - Value) * hRatio);
            }

            public void Setup()
            {
            }
        }

        /// <summary>
        /// One series: Values are indexed against XAxis label positions and scaled by YAxis, and
        /// StrockWidth is in view units, converted to device pixels when drawn.
        /// </summary>
        public class VerticalChartData
        {
            public Axis XAxis, YAxis;
            public ChartType Type;
            public List<double> Values;
            public int StrockWidth;
            public SKColor StrockColor;
            public bool EnableWindowInfo;
        }

        public class VerticalChartDefine
        {
            /// <summary>
            /// Only Axises, VerticalChartData and WindownInfoType are read by SetData.
            /// </summary>
            public object Tag;
            public List<VerticalChartData> VerticalChartData;
            public List<Axis> Axises;
            public WindowInfoTypes WindownInfoType;

            public List<SurveyStatisticModel> SurveyStatistics;
        }

        /// <summary>
        /// Draws the series as segments joining consecutive points, then a ring marker on every
        /// point, so markers sit on top of the segments.
        /// </summary>
        public override void DrawLineChart(SKCanvas canvas, object inputChartInstance)
        {
            VerticalChartData chartInstance = inputChartInstance as VerticalChartData;

            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                // The segments fade in with KAnimation through their alpha, while the markers are
                // always drawn fully opaque.
                paint.Color = new SKColor(chartInstance.StrockColor.Red, chartInstance.StrockColor.Green, chartInstance.StrockColor.Blue, (byte)(255 * KAnimation));
                paint.StrokeWidth = ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X);
                paint.StrokeCap = SKStrokeCap.Butt;

                using (SKPaint paint2 = new SKPaint())
                {
                    paint2.Style = SKPaintStyle.Fill;
                    paint2.Color = new SKColor(chartInstance.StrockColor.Red, chartInstance.StrockColor.Green, chartInstance.StrockColor.Blue, (byte)255);
                    paint.StrokeWidth = ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X);
                    float startX = 0;
                    float startY = 0;
                    // Only the first KAnimation share of points is drawn; e.g. 10 values at 0.45
                    // gives i < 4.5, so points 0 to 4. Each segment runs from the previous point,
                    // so index 0 draws no segment.
                    for (int i = 0; i < (KAnimation * chartInstance.Values.Count); i++)
                    {
                        float y = chartInstance.YAxis.ValueToPos(chartInstance.Values[i], GraphRegion);
                        float x = chartInstance.XAxis.LabelIndexPos(i, GraphRegion);
                        if (i > 0)
                        {
                            paint.StrokeWidth = ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X);
                            canvas.DrawLine(startX, startY, x, y, paint);
                        }

                        startX = x;
                        startY = y;
                    }

                    for (int i = 0; i < (KAnimation * chartInstance.Values.Count); i++)
                    {
                        float y = chartInstance.YAxis.ValueToPos(chartInstance.Values[i], GraphRegion);
                        float x = chartInstance.XAxis.LabelIndexPos(i, GraphRegion);

                        paint2.Color = new SKColor(chartInstance.StrockColor.Red, chartInstance.StrockColor.Green, chartInstance.StrockColor.Blue, (byte)255);
                        // A filled circle of radius 1.5 stroke widths in the series colour,
                        // covered by a white one of 1 stroke width, leaves a coloured ring with a
                        // white centre.
                        canvas.DrawCircle(x, y, ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X) * 1.5f, paint2);

                        paint2.Color = new SKColor(255, 255, 255, 255);
                        canvas.DrawCircle(x, y, ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X), paint2);
                    }
                }
            }
        }

        /// <summary>
        /// Draws each value as a thick vertical stroke from its scaled top down to
        /// GraphRegion.Bottom; scaling the value by KAnimation makes bars grow upward from the
        /// bottom.
        /// </summary>
        public override void DrawBarChart(SKCanvas canvas, object inputChartInstance)
        {
            VerticalChartData chartInstance = inputChartInstance as VerticalChartData;

            using (SKPaint paint = new SKPaint())
            {
                if (windowInfoType == Chart.WindowInfoTypes.Hr)
                {
                    // Hr bars take their width from the gap between the first two label positions,
                    // so a series with fewer than two values draws nothing in this mode.
                    if (chartInstance.Values.Count < 2)
                    {
                        return;
                    }

                    float x0 = chartInstance.XAxis.LabelIndexPos(0, GraphRegion);
                    float bar_width = chartInstance.XAxis.LabelIndexPos(1, GraphRegion) - x0;

                    paint.Style = SKPaintStyle.Stroke;
                    paint.Color = chartInstance.StrockColor;
                    paint.StrokeWidth = bar_width;
                    paint.StrokeCap = SKStrokeCap.Butt;

                    for (int i = 0; i < chartInstance.Values.Count; i++)
                    {
                        float y = chartInstance.YAxis.ValueToPos(chartInstance.Values[i] * KAnimation, GraphRegion);
                        float x = chartInstance.XAxis.LabelIndexPos(i, GraphRegion);

                        // With butt caps and a stroke as wide as the gap, a line at x + half the
                        // gap covers x to x + gap horizontally, the span HitTestForWindow checks.
                        canvas.DrawLine(x + bar_width * 0.5f, y, x + bar_width * 0.5f, (float)GraphRegion.Bottom, paint);
                    }

                    return;
                }

                paint.Style = SKPaintStyle.Stroke;
                paint.Color = chartInstance.StrockColor;
                paint.StrokeWidth = ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X);
                paint.StrokeCap = SKStrokeCap.Butt;

                for (int i = 0; i < chartInstance.Values.Count; i++)
                {
                    float y = chartInstance.YAxis.ValueToPos(chartInstance.Values[i] * KAnimation, GraphRegion);
                    float x = chartInstance.XAxis.LabelIndexPos(i, GraphRegion);

                    // Non-Hr bars are centred on the label position, StrockWidth wide.
                    canvas.DrawLine(x, y, x, (float)GraphRegion.Bottom, paint);
                }
            }
        }

        /// <summary>
        /// Dispatches each series by type in list order; types other than Bar and Line are not
        /// drawn.
        /// </summary>
        public override void DrawCharts(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            foreach (VerticalChartData chart in this.Charts)
            {
                switch (chart.Type)
                {
                    case ChartType.Bar:
                        DrawBarChart(canvas, chart);
                        break;

                    case ChartType.Line:
                        DrawLineChart(canvas, chart);
                        break;
                }
            }
        }

        /// <summary>
        /// paint draws axis lines and ticks, paint2 the light horizontal grid lines, paint1 the
        /// side labels and axis names, and paint0 the bottom tick labels, whose size an axis may
        /// override with ColTextSize.
        /// </summary>
        public override void DrawAxis(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.Color = new SKColor(145, 145, 145);
                paint.StrokeWidth = ConvertToDevicePixel(1, AxisTag.X);
                paint.StrokeCap = SKStrokeCap.Butt;

                using (SKPaint paint2 = new SKPaint())
                {
                    paint2.Style = SKPaintStyle.Stroke;
                    paint2.Color = new SKColor(245, 245, 245);
                    paint2.StrokeWidth = ConvertToDevicePixel(1, AxisTag.X);
                    paint2.StrokeCap = SKStrokeCap.Butt;

                    using (SKPaint paint1 = new SKPaint())
                    {
                        paint1.Style = SKPaintStyle.Fill;
                        paint1.Color = new SKColor(145, 145, 145);
                        paint1.TextSize = ConvertToDevicePixel(11, AxisTag.X);
                        paint1.TextAlign = SKTextAlign.Center;
                        paint1.IsAntialias = true;

                        using (SKPaint paint0 = new SKPaint())
                        {
                            paint0.Style = SKPaintStyle.Fill;
                            paint0.Color = new SKColor(145, 145, 145);
                            paint0.TextSize = ConvertToDevicePixel(11, AxisTag.X);
                            paint0.TextAlign = SKTextAlign.Center;
                            paint0.IsAntialias = true;

                            // Left and Right axes are drawn only when ForScrolling is false; a
                            // Bottom axis always draws its line, then either its tick labels
                            // (scrolling) or its name (not scrolling).
                            foreach (Axis axis in this.Axises)
                            {
                                switch (axis.Display)
                                {
                                    case DisplayPos.Left:
                                        if (this.ForScrolling == false)
                                        {
                                            float x = GraphRegion.Left;
                                            canvas.DrawLine(x, GraphRegion.Top, x, GraphRegion.Bottom, paint);//垂直軸

                                            for (int i = 0; i < axis.Labels.Count; i++)
                                            {
                                                int y = axis.LabelIndexPos(i, GraphRegion);

                                                // Each side label gets a 4-unit tick outside the
                                                // axis and a grid line across the whole region at
                                                // the same height.
                                                canvas.DrawLine(x - ConvertToDevicePixel(4, AxisTag.Y), axis.LabelIndexPos(i, GraphRegion), x, axis.LabelIndexPos(i, GraphRegion), paint);//垂直軸--刻度

                                                canvas.DrawLine(GraphRegion.Left, axis.LabelIndexPos(i, GraphRegion), GraphRegion.Right, axis.LabelIndexPos(i, GraphRegion), paint2);//水平的修飾線1

                                                DrawTextWithDetectEncode(canvas, axis.Labels[i], x - ConvertToDevicePixel(6, AxisTag.X), y, paint1, Align.Right, Align.Center);
                                            }

                                            canvas.Save();
                                            // Rotating -90 degrees about the canvas centre turns
                                            // text to read bottom-to-top; a point W/2 - textSize
                                            // above the centre in the rotated frame lands textSize
                                            // from the canvas's left edge, so the left axis name
                                            // sits along that edge.
                                            canvas.RotateDegrees(-90, (float)(info.Width / 2), (float)(info.Height / 2));

                                            using (SKPaint paint3 = new SKPaint())
                                            {
                                                paint3.TextSize = ConvertToDevicePixel(11, AxisTag.X);
                                                float u_width = paint3.MeasureText(axis.Unit);
                                            }

                                            DrawTextWithDetectEncode(canvas, axis.Name, info.Width / 2, info.Height / 2 - info.Width / 2 + paint1.TextSize, paint1, Align.Center, Align.Bottom);

                                            canvas.Restore();
                                        }
                                        break;

                                    case DisplayPos.Right:
                                        if (this.ForScrolling == false)
                                        {
                                            float x = GraphRegion.Right;
                                            canvas.DrawLine(x, GraphRegion.Top, x, GraphRegion.Bottom, paint);//垂直軸

                                            for (int i = 0; i < axis.Labels.Count; i++)
                                            {
                                                int y = axis.LabelIndexPos(i, GraphRegion);

                                                canvas.DrawLine(x, axis.LabelIndexPos(i, GraphRegion), x + ConvertToDevicePixel(4, AxisTag.Y), axis.LabelIndexPos(i, GraphRegion), paint);//垂直軸--刻度
                                                SKRect bound = new SKRect();
                                                paint1.MeasureText(axis.Labels[i], ref bound);

                                                DrawTextWithDetectEncode(canvas, axis.Labels[i], x + ConvertToDevicePixel(6, AxisTag.X), y, paint1, Align.Left, Align.Center);
                                            }

                                            canvas.Save();
                                            canvas.RotateDegrees(-90, (float)(info.Width / 2), (float)(info.Height / 2));

                                            // Mirrors the left case: an offset below the centre in
                                            // the rotated frame lands to the right, putting the
                                            // name 4 units inside the canvas's right edge.
                                            DrawTextWithDetectEncode(canvas, axis.Name, info.Width / 2, info.Height / 2 + info.Width / 2 - ConvertToDevicePixel(4, AxisTag.Y), paint1, Align.Center, Align.Bottom);

                                            canvas.Restore();
                                        }
                                        break;

                                    case DisplayPos.Bottom:
                                        {
                                            float y = GraphRegion.Bottom;
                                            canvas.DrawLine(GraphRegion.Left, y, GraphRegion.Right, y, paint);//水平軸

                                            if (this.ForScrolling)
                                            {
                                                if (axis.ColTextSize.HasValue)
                                                {
                                                    // ColTextSize is applied to paint0, which is created
                                                    // once per DrawAxis call, so a size set here also
                                                    // applies to any later Bottom axis in the same call.
                                                    paint0.TextSize = ConvertToDevicePixel((float)axis.ColTextSize.Value, AxisTag.X);
                                                }

                                                for (int i = 0; i < axis.Labels.Count; i++)
                                                {
                                                    int x = axis.LabelIndexPos(i, GraphRegion);

                                                    canvas.DrawLine(x, y, x, y + ConvertToDevicePixel(4, AxisTag.Y), paint);//水平軸--刻度

                                                    // Tick labels are drawn at the slot centres from
                                                    // LabelIndexPos, 8 units below the axis line plus
                                                    // half the text size.
                                                    DrawTextWithDetectEncode(canvas, axis.Labels[i], x, y + ConvertToDevicePixel(8, AxisTag.Y) + paint0.TextSize * 0.5f, paint0, Align.Center, Align.Bottom);
                                                }
                                            }
                                            else
                                            {
                                                // Adding the bottom margin back to
                                                // GraphRegion.Bottom gives roughly the canvas
                                                // height, so the axis name is drawn one text size
                                                // above the bottom edge.
                                                y += ConvertToDevicePixel((float)this.InnerChart.Bottom, AxisTag.Y);
                                                DrawTextWithDetectEncode(canvas, axis.Name, info.Width / 2, y - paint1.TextSize, paint1, Align.Center, Align.Bottom);
                                            }

                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
