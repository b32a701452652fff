/*
 * Draws a horizontal survey chart of bar and line series with SkiaSharp, with its axes, labels and
 * an info popup for a touched value. SetData copies the axes, series and popup type from a
 * HorizontalChartDefine. SetupDraw then fixes the device-pixel scales and GraphRegion. DrawAxis
 * and DrawCharts take each row's y from Axis.LabelIndexPos and each value's x from
 * Axis.ValueToPos. HitTestForWindow maps a touch to a series and value index, GetWindowInfoRect
 * sizes and places the popup, and DrawWindowInfo paints it over the bitmap loaded by LoadBitmap.
 * GetWindowInfoRect stores PaddingLeft and DrawWindowInfo reads it, so the rect must be computed
 * before the popup is drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CyvoBex.Models;
using CyvoBex.Resources;
using SkiaSharp;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC.Survey
{
    /// <summary>
    /// 調査問題の内容を表示するグラフ
    /// </summary>
    public class HorizontalChart : Chart
    {
        //吹き出しの画像 BMP
        SKBitmap bitmapWindowInfo;

        public int Width;                   // Width on Screen in pixel
        public int Height;                  // Height on Screen in pixel 

        public int BarWidth;
        public int AxisLineWidth;

        /// <summary>
        /// Series drawn by DrawCharts and searched by HitTestForWindow in list order, so a later
        /// series paints over an earlier one and an earlier one wins a hit test.
        /// </summary>
        public List<HorizontalChartData> Charts;
        /// <summary>
        /// Axes drawn by DrawAxis; each one's Display picks its branch there.
        /// </summary>
        public List<Axis> Axises;
        /// <summary>
        /// When true, DrawAxis skips the whole left axis and the bottom axis's ticks, grid lines,
        /// labels and name, keeping only the bottom baseline; the top axis is still drawn in full.
        /// </summary>
        public bool ForScrolling;
        /// <summary>
        /// Chooses the popup's size and content in GetWindowInfoRect and DrawWindowInfo. When it is
        /// ServiceEvaluationPriority, it also hides the name and legend line of the top and bottom
        /// axes.
        /// </summary>
        public WindowInfoTypes windowInfoType;

        /// <summary>
        /// グラフ軸情報
        /// </summary>
        public class Axis
        {
            /// <summary>
            /// Left makes the axis a vertical row axis; any other value makes LabelIndexPos spread
            /// labels across the width.
            /// </summary>
            public DisplayPos Display;
            /// <summary>
            /// With MinValue, the value range that ValueToPos spreads over the region's width.
            /// </summary>
            public double MaxValue;
            public double MinValue;
            public String Name;             //軸の名前
            public String Unit;             //単位
            /// <summary>
            /// Color and width of the short legend line drawn beside the axis name on the top and
            /// bottom axes.
            /// </summary>
            public SKColor StrockColor;
            public int StrockWidth;
            /// <summary>
            /// The label count alone sets the spacing that LabelIndexPos returns.
            /// </summary>
            public List<String> Labels;     // Values to display

            /// <summary>
            /// Returns the device-pixel position of label slot index: a y for a Left axis, an x
            /// otherwise. Series rows use the same slots, so value i sits on label i's row.
            /// </summary>
            public int LabelIndexPos(int index, SKRectI region)
            {
                // Left axes leave a gap of one step above the first label and below the last. With
                // Top 0, Height 300 and 2 labels, the slots fall at 100 and 200. The multiply
                // happens before the integer division, so the result is truncated only once.
                if (Display == DisplayPos.Left)
                {
                    return region.Top + (index + 1) * region.Height / (Labels.Count + 1);
                }
                else
                {
                    // Needs at least two labels, since the divisor is Count - 1. The first label
                    // sits on region.Left, and the last sits at or just left of region.Right
                    // because of integer truncation. With Width 400 and 5 labels, space is 100 and
                    // the slots fall at Left+0, 100, 200, 300 and 400.
                    int space = region.Width / (Labels.Count - 1);
                    return region.Left + index * space;
                }
            }

            /// <summary>
            /// Maps a value linearly onto the region's width. Values below MinValue are pinned to
            /// region.Left. Values above MaxValue are not pinned and land right of region.Right.
            /// </summary>
            public int ValueToPos(double Value, SKRectI region)
            {
                if (Value < MinValue)
                {
                    Value = MinValue;
                }
                // region.Width is an int divided by a double, so scale keeps its fraction. With
                // Min 0, Max 100, Width 400 and Left 50, scale is 4 and a value of 25 maps to 50 +
                // 100 = 150.
                double scale = region.Width / (MaxValue - MinValue);
                return region.Left + (int)Math.Round((Value - MinValue) * scale);
            }

            public void Setup()
            {

            }

        }

        /// <summary>
        /// 横棒グラフ表示データ情報
        /// </summary>
        public class HorizontalChartData
        {
            /// <summary>
            /// XAxis turns each value into an x through ValueToPos; YAxis gives value i its row y
            /// through LabelIndexPos.
            /// </summary>
            public Axis XAxis;
            public Axis YAxis;
            public ChartType Type;
            /// <summary>
            /// Index i pairs with YAxis label slot i and, when used, with ShowTouchAbles[i].
            /// </summary>
            public List<double> Values;         //values to be display in chart

            /// <summary>
            /// Bar thickness or line width in layout units, converted to device pixels wherever it
            /// is used. Line point markers are drawn at 1.5 times this width.
            /// </summary>
            public int StrockWidth;
            public SKColor StrockColor;

            /// <summary>
            /// When false, HitTestForWindow skips the series, so tapping it never yields a popup.
            /// </summary>
            public bool EnableWindowInfo;  //windowinfo表示許可
            
            // If one of the point does not need to update when give user's HIT event, then change it to falst from list
            public List<bool> ShowTouchAbles;

        }

        /// <summary>
        /// グラフに関する設定
        /// </summary>
        public class HorizontalChartDefine
        {
            public Object Tag;                                      //any exterior tags                                      
            public List< HorizontalChartData> HorizontalChartData;        //表示グラフのデータ
            public List<Axis> Axises;                               //グラフ軸
            /// <summary>
            /// Copied into windowInfoType by SetData.
            /// </summary>
            public WindowInfoTypes WindownInfoType;                 //表示タイプ
            public List<SurveyStatisticModel> SurveyStatistics;     //表示アイテムが他のアイテムから選ばれた交差アイテムと選択されなかった項目
            public Thickness InnerChart;                            //グラフ　InnerDesign
            public Rectangle? ViewPort;
        }

        /// <summary>
        /// Must run before GetWindowInfoRect and DrawWindowInfo, which use the popup bitmap and the
        /// two size fields set here.
        /// </summary>
        public override void LoadBitmap()
        {
            string resourceID = "CyvoBex.Images.report_wd_info_right.png";
            // Reads the PNG embedded in this type's assembly and decodes it into the popup
            // background, which DrawWindowInfo stretches to each popup rect.
            using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(resourceID))
            {
                using (var skstream = new SKManagedStream(stream))
                {
                    bitmapWindowInfo = SKBitmap.Decode(skstream);
                }
            }

             // Computed once here and not again in SetupDraw, so they keep the conversion that
             // applies when LoadBitmap runs.
             SIZE_5 =  ConvertToDevicePixel(5,AxisTag.X);

             SIZE_10 = ConvertToDevicePixel(10, AxisTag.X);
            
        }

        /// <summary>
        /// Expects a HorizontalChartDefine. Any other object leaves _Define null, and the next line
        /// then throws.
        /// </summary>
        public override void SetData(Object define)
        {
            var _Define = define as HorizontalChartDefine;
            Axises = _Define.Axises;
            Charts = _Define.HorizontalChartData;
            windowInfoType = _Define.WindownInfoType;

            // The margins stored here are turned into GraphRegion by SetupDraw, so SetData must
            // run before it.
            InnerChart = _Define.InnerChart;

          
        }

        /// <summary>
        /// Rebuilds the pixel scales and GraphRegion for the current surface. Everything that
        /// positions content reads GraphRegion, so this must run before drawing or hit testing.
        /// </summary>
        public override void SetupDraw(SkiaSharp.Views.Forms.SKCanvasView canvasView,SKImageInfo info,SKSurface surface,SKCanvas canvas)
        {
            base.SetupDraw(canvasView,info,surface,canvas);
            // Device pixels per view unit on each axis. A view 360 units wide on a 1080-pixel
            // surface gives ConvertScaleX 3.
            ConvertScaleX = (info.Width / (float)canvasView.Width);
            ConvertScaleY = (info.Height / (float)canvasView.Height);

            // GraphRegion is the surface minus the four InnerChart margins in device pixels. On a
            // 1080-pixel surface whose left and right margins convert to 120 and 60, it spans x
            // 120 to 1020.
            GraphRegion = new SKRectI(
                      (int)ConvertToDevicePixel((float)InnerChart.Left, AxisTag.X),
                      (int)ConvertToDevicePixel((float)InnerChart.Top, AxisTag.Y),
                      info.Width - (int)ConvertToDevicePixel((float)InnerChart.Right, AxisTag.X),
                      info.Height - (int)ConvertToDevicePixel((float)InnerChart.Bottom, AxisTag.Y));
        }

        /// <summary>
        /// Popup base size in layout units; GetWindowInfoRect converts it and may widen it.
        /// </summary>
        const int CON_WindowInfo_Width = 40;
        const int CON_WindowInfo_Height = 30;
        const int CON_WindowInfo_Height_Middle = 59;
        const int CON_WindowInfo_YPoint = 0;

        /// <summary>
        /// 5 and 10 layout units in device pixels, used as popup text size and padding.
        /// </summary>
        float SIZE_5;
        float SIZE_10;

        /// <summary>
        /// Written by GetWindowInfoRect and read by DrawWindowInfo as the left inset of the
        /// priority popup's labels.
        /// </summary>
        float PaddingLeft;

        /// <summary>
        /// Returns the popup rect in device pixels for a touch point already mapped by
        /// HitTestForWindow. It first sizes the popup from windowInfoType and the statistic, then
        /// places it right of x or against GraphRegion's right edge.
        /// </summary>
        public override SKRect? GetWindowInfoRect(float x, float y, Object tag, ref  WindowInfoLayoutType bitMapPos, int? maxWidth = null)
        {
            float windowWidth = ConvertToDevicePixel(CON_WindowInfo_Width, AxisTag.X);
            float windowHeight = ConvertToDevicePixel(CON_WindowInfo_Height, AxisTag.Y);

            // Priority popups hold two text rows, so they are twice as wide and 5 × SIZE_10 high.
            if (windowInfoType == WindowInfoTypes.ServiceEvaluationPriority)
            {
                windowWidth = windowWidth * 2.0f;
                windowHeight = 5 * SIZE_10;
            }

            SurveyStatisticModel Statistic = tag as SurveyStatisticModel;

            // A tag that is not a SurveyStatisticModel keeps the base size; DrawWindowInfo then
            // draws nothing for it.
            if (Statistic != null)
            {
                if (windowInfoType == WindowInfoTypes.ServiceEvaluationPriority)
                {
                    // Each row is measured as the label plus " : " plus the value, at SIZE_10, and
                    // the wider row decides the width.
                    string text = AppResources.Survey_Statistics_Priority + " : " + Statistic.priority.ToString();

                    var width1 = GetWidthTextContent(text,  SIZE_10);

                    text = AppResources.Survey_Statistics_CSPoint + " : " + Statistic.csPoint.ToString();

                    var width2 = GetWidthTextContent(text,  SIZE_10);


                    // PaddingLeft is reset on every call, so the scaling below never compounds
                    // across calls.
                    PaddingLeft = SIZE_10;
                    float paddingRight = SIZE_5;

                    float maxTextWidth = width1 > width2 ? width1 : width2;


                    // The popup grows only when the text, both paddings and 10 extra pixels do not
                    // fit. With windowWidth 240, SIZE_10 30, SIZE_5 15 and widest text 250: 305 >
                    // 240, scale ≈ 1.04, PaddingLeft ≈ 31.25, and the new width is 250 + 31.25 +
                    // 15 + 10 = 306.25.
                    if ((maxTextWidth+PaddingLeft + paddingRight + 10) > windowWidth)
                    {
                        var scale = maxTextWidth / windowWidth;

                       PaddingLeft *=  scale;

                       windowWidth = (float)(maxTextWidth+PaddingLeft + paddingRight +10);
                    }
                }
                else if (windowInfoType == WindowInfoTypes.ImportanceInPurchasing || windowInfoType == WindowInfoTypes.ExpectedService)
                {
                    // Count popups show one number; they widen only when that number plus SIZE_10
                    // + SIZE_5 of padding exceeds the base width, and their height stays the base
                    // height.
                    string text = Statistic.itemAnswerCount.ToString();
                    var width = GetWidthTextContent(text, SIZE_10);

                    float w = width + (SIZE_10 + SIZE_5);

                    if (w > windowWidth)
                    {
                        windowWidth = w;
                    }
                }


            }

            // Right edge of CurrentViewPort in device pixels; the popup opens right of the touch
            // only if it ends before this edge.
            var PlotRight = ConvertToDevicePixel((float)CurrentViewPort.Left, AxisTag.X) +
                ConvertToDevicePixel((float)CurrentViewPort.Width, AxisTag.X);



            // Set to left on every path, whichever placement is chosen below.
            bitMapPos = WindowInfoLayoutType.left;

            float xpos;
            float ypos;

            // If the popup fits, its left edge sits on the touch x; otherwise its right edge sits
            // on GraphRegion.Right.
            if (x + windowWidth < PlotRight)
            {
                xpos = x;

                // Centered on the touch y and pinned at the top. With y 100 and height 90, ypos is
                // 55; with y 30, it becomes 0.
                ypos = y - windowHeight / 2;

                if (ypos < 0)
                {
                    ypos = 0;
                }

                // Moved up only when the top itself starts below GraphRegion.Height, in which case
                // the bottom ends at that height.
                if (ypos > GraphRegion.Height)
                {
                    ypos = GraphRegion.Height - windowHeight;
                }

            }
            else
            {
                // Right-aligned to the plot; the vertical rules match the other branch.
                xpos = GraphRegion.Right - windowWidth;

                ypos = y - windowHeight / 2;

                if (ypos < 0)
                {
                    ypos = 0;
                }

                if (ypos > GraphRegion.Height)
                {
                    ypos = GraphRegion.Height - windowHeight;
                }
            }

            return new SKRect(xpos, ypos, xpos + windowWidth, ypos + windowHeight);
        }

        /// <summary>
        /// Paints the popup into the rect from GetWindowInfoRect: the bitmap stretched to the rect,
        /// then white text from the statistic.
        /// </summary>
        public override void DrawWindowInfo(SKCanvas canvas, Object tag, SKRect rect, WindowInfoLayoutType pos)
        {
            //read statistic data.
            SurveyStatisticModel Statistic = tag as SurveyStatisticModel;

            // Without a statistic nothing is drawn, not even the bitmap.
            if (Statistic == null)
            {
                return;
            }

            //set up the bmp
            canvas.DrawBitmap(bitmapWindowInfo, rect);

            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Fill;
                paint.Color = new SKColor(255, 255, 255);
                // All popup text uses the SIZE_10 size that GetWindowInfoRect measured with.
                paint.TextSize = SIZE_10;
                paint.TextAlign = SKTextAlign.Center;                
                paint.IsAntialias = true;
                paint.Typeface = NormalTypeface;


                SKRect bounds = new SKRect();



                //draw text
                string text;

                if (windowInfoType == WindowInfoTypes.ServiceEvaluationPriority)
                {
            
                    // Two rows straddle the vertical middle: the upper row's bottom sits 5 units
                    // above it, and the lower row's bottom sits 5 units plus one text height below
                    // it.
                    float midY = rect.MidY;

                    
                    float y = midY - ConvertToDevicePixel(5, AxisTag.Y);

                    //上段   
                    text = AppResources.Survey_Statistics_Priority + ":";

                    paint.MeasureText(text, ref bounds);

                    // Labels start at the PaddingLeft stored by GetWindowInfoRect, while values
                    // end SIZE_5 from the right edge, so a widened popup keeps label and value
                    // apart.
                    DrawTextWithDetectEncode(
                       canvas,
                    text,
                    rect.Left + this.PaddingLeft,
                    y,
                    paint,
                    Chart.Align.Left,
                    Chart.Align.Bottom);

                   

                    text = Statistic.priority.ToString();

                    // Priority value, right-aligned on the same bottom line as its label.
                    DrawTextWithDetectEncode(
                     canvas,
                    text,
                    rect.Right - this.SIZE_5,
                    y,
                    paint,
                    Chart.Align.Right,
                    Chart.Align.Bottom);

                    //下段
                    text = AppResources.Survey_Statistics_CSPoint + ":";
                    paint.MeasureText(text, ref bounds);

                    // bounds now holds the lower label's measured height, which pushes this row's
                    // bottom one text height below the middle gap.
                    float yy = midY + ConvertToDevicePixel(5, AxisTag.Y) + bounds.Height;

                    DrawTextWithDetectEncode(
                       canvas,
                    text,
                    rect.Left + PaddingLeft,
                    yy,
                    paint,
                    Chart.Align.Left,
                    Chart.Align.Bottom);

                 

                    text = Statistic.csPoint.ToString();

                    DrawTextWithDetectEncode(canvas,
                    text,
                    rect.Right - this.SIZE_5,
                    yy,
                    paint,
                    Chart.Align.Right,
                    Chart.Align.Bottom);
                   

                }


                else if (windowInfoType == WindowInfoTypes.ImportanceInPurchasing || windowInfoType == WindowInfoTypes.ExpectedService)
                {


                    // Count popups show the answer count centered in the rect.
                    text = Statistic.itemAnswerCount.ToString();

                    DrawTextWithDetectEncode(
                       canvas,
                    text,
                    rect.MidX,
                    rect.MidY,
                    paint,
                    Chart.Align.Center,
                    Chart.Align.Center);

                }

            }
        }

        /// <summary>
        /// Finds the first enabled series point under location and writes its series, index and
        /// pixel position to the ref arguments. Returns false and leaves them unchanged when
        /// nothing matches.
        /// </summary>
        public override bool HitTestForWindow(SKPoint location,ref Object chartInstance, ref int indexOfValue, ref float xWind ,ref float yWind)
        {
            foreach (var chartInstance1 in Charts)
            {
                if (chartInstance1.EnableWindowInfo==false)
                {
                    continue;
                }

                var type = chartInstance1.Type;

                // Bars match on y alone: any touch within half a bar thickness of the row's center
                // line hits, whatever its x.
                if (type == ChartType.Bar)
                {
                    var strokeWidth = ConvertToDevicePixel(chartInstance1.StrockWidth, AxisTag.X);

                    for (int i = 0; i < chartInstance1.Values.Count; i++)
                    {
                        float valueX = chartInstance1.XAxis.ValueToPos(chartInstance1.Values[i], GraphRegion);
                        float indexY = chartInstance1.YAxis.LabelIndexPos(i, GraphRegion);

                        if (location.Y >= indexY - strokeWidth / 2 && location.Y <= indexY + strokeWidth / 2)
                        {
                            // The popup anchor is the bar's end, not the touch point.
                            xWind = valueX;
                            yWind = indexY + 0;
                            indexOfValue = i;
                            chartInstance = chartInstance1;

                            return true;

                        }
                    }
                }
                else if (type == ChartType.Line)
                {
                    var strokeWidth = ConvertToDevicePixel(chartInstance1.StrockWidth, AxisTag.X);

                    // Line points match inside a square 1.5 stroke widths across, centered on the
                    // point. A 10-pixel stroke gives ±7.5 pixels, and the lower y edge is
                    // exclusive.
                    var barHeight = strokeWidth* 1.5f;

                    for (int i = 0; i < chartInstance1.Values.Count; i++)
                    {
                        float valueX = chartInstance1.XAxis.ValueToPos(chartInstance1.Values[i], GraphRegion);
                        float indexY = chartInstance1.YAxis.LabelIndexPos(i, GraphRegion);

                        if (location.X >= valueX - barHeight / 2 && location.X <= valueX + barHeight / 2 &&
                            (location.Y >= indexY - barHeight / 2 && location.Y < indexY + barHeight / 2))
                        {
                            xWind = valueX;
                            yWind = indexY + 0;
                            indexOfValue = i;
                            chartInstance = chartInstance1;

                            return true;

                        }
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// Draws one line series: segments between consecutive points, then a ring marker at each
        /// point. Any argument that is not HorizontalChartData leaves chartInstance null, and its
        /// first use throws.
        /// </summary>
        public override void DrawLineChart(SKCanvas canvas, Object inputChartInstance)
        {
            HorizontalChartData chartInstance = inputChartInstance as HorizontalChartData;

            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;

                // Segment opacity follows KAnimation, so at 0.5 the lines are drawn at alpha 127.
                paint.Color = new SKColor(chartInstance.StrockColor.Red, chartInstance.StrockColor.Green, chartInstance.StrockColor.Blue, (byte)(255 * this.KAnimation));

                paint.StrokeWidth = ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X);
                paint.StrokeCap = SKStrokeCap.Butt;

                using (SKPaint paintCircle = new SKPaint())
                {
                    paintCircle.Style = SKPaintStyle.Fill;
                    // Markers are always drawn fully opaque, whatever the animation progress.
                    paintCircle.Color = new SKColor(chartInstance.StrockColor.Red, chartInstance.StrockColor.Green, chartInstance.StrockColor.Blue, (byte)(255));

                    paint.StrokeWidth = ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X);

                    float oldValueX = 0;
                    float oldValueY = 0;

                    // Reveals points progressively: with 5 values and KAnimation 0.5, the test i <
                    // 2.5 draws points 0 to 2.
                    for (int i = 0; i < this.KAnimation * chartInstance.Values.Count; i++)
                    {
                        float valueX = chartInstance.XAxis.ValueToPos(chartInstance.Values[i], GraphRegion);
                        float indexY = chartInstance.YAxis.LabelIndexPos(i, GraphRegion);

                        // A segment needs a previous point, so the first point only records its
                        // position.
                        if (i > 0)
                        {
                            paint.StrokeWidth = ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X);
                            canvas.DrawLine(oldValueX, oldValueY, valueX, indexY, paint);
                        }

                        oldValueX = valueX;
                        oldValueY = indexY;

                    }

                    // A separate pass after all segments, so each marker covers the line ends that
                    // meet at it.
                    for (int i = 0; i < this.KAnimation * chartInstance.Values.Count; i++)
                    {
                        float valueX = chartInstance.XAxis.ValueToPos(chartInstance.Values[i], GraphRegion);
                        float indexY = chartInstance.YAxis.LabelIndexPos(i, GraphRegion);

                        paintCircle.Color = new SKColor(chartInstance.StrockColor.Red, chartInstance.StrockColor.Green,
                        chartInstance.StrockColor.Blue, (byte)(255));
                        // A colored disc 1.5 stroke widths in radius under a white disc one stroke
                        // width in radius leaves a colored ring around a white center.
                        canvas.DrawCircle(valueX, indexY, ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X) * 1.5f, paintCircle);

                        paintCircle.Color = new SKColor(255, 255, 255, (byte)(255));
                        canvas.DrawCircle(valueX, indexY, ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.X), paintCircle);

                    }
                }

            }
        }


        /// <summary>
        /// Draws one bar series as thick horizontal strokes from GraphRegion.Left to each value,
        /// plus an optional white corner marker on bars flagged in ShowTouchAbles.
        /// </summary>
        public override void DrawBarChart(SKCanvas canvas, Object inputChartInstance)
        {
            HorizontalChartData chartInstance = inputChartInstance as HorizontalChartData;

            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;

                paint.Color = chartInstance.StrockColor;

                // The stroke width is the bar's thickness around the row's center line; the butt
                // cap keeps the bar from running past the value.
                paint.StrokeWidth = ConvertToDevicePixel(chartInstance.StrockWidth, AxisTag.Y);
                paint.StrokeCap = SKStrokeCap.Butt;

                for (int i = 0; i < chartInstance.Values.Count; i++)
                {
                    // Bars grow with the animation because the value itself is scaled. A value of
                    // 80 at KAnimation 0.5 is drawn as 40, which ValueToPos pins to MinValue if it
                    // falls below.
                    float valueX = chartInstance.XAxis.ValueToPos(chartInstance.Values[i] * this.KAnimation, GraphRegion);
                    float indexY = chartInstance.YAxis.LabelIndexPos(i, GraphRegion);

                    canvas.DrawLine(GraphRegion.Left, indexY, valueX, indexY, paint);

                    // Once ShowTouchAbles has entries, it must have one for every value index,
                    // because it is read with the same i.
                    if (chartInstance.ShowTouchAbles != null && chartInstance.ShowTouchAbles.Count>0 && chartInstance.ShowTouchAbles[i] == true)
                    {
                        using (SKPaint paintTouchRight = new SKPaint())
                        {
                            paintTouchRight.Style = SKPaintStyle.Fill;

                            paintTouchRight.Color =SKColors.White;

                            paintTouchRight.StrokeWidth = ConvertToDevicePixel(1, AxisTag.Y);
                            paintTouchRight.StrokeCap = SKStrokeCap.Butt;

                            using (SKPath path = new SKPath { FillType = SKPathFillType.EvenOdd })
                            {
                                // h is half the bar thickness. The triangle's vertical edge lies 2
                                // units inside the bar end and runs from the center line down to 2
                                // units above the bar's lower edge; its slanted edge returns to
                                // the center line, leaving a small white corner in the bar's lower
                                // right.
                                var h = paint.StrokeWidth / 2;

                                path.MoveTo(new SKPoint(valueX - ConvertToDevicePixel(2,AxisTag.X), indexY));
                                path.LineTo(new SKPoint(valueX - ConvertToDevicePixel(2, AxisTag.X), indexY + h- ConvertToDevicePixel(2, AxisTag.X)));
                                path.LineTo(new SKPoint(valueX - h+ ConvertToDevicePixel(2, AxisTag.X), indexY + h - ConvertToDevicePixel(2, AxisTag.X)));
                                path.LineTo(new SKPoint(valueX - ConvertToDevicePixel(2, AxisTag.X), indexY));
                                path.Close();
                                      
                                canvas.DrawPath(path,paintTouchRight);

                                }

                        }
                        }
                   
                }

            }
        }

        /// <summary>
        /// グラフ表示
        /// </summary>
        public override void DrawCharts(SKImageInfo info,SKSurface surface,SKCanvas canvas)
        {
            // Series are drawn in list order by Type; any other Type is skipped.
            foreach (var chart in this.Charts)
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
        /// Draws every axis in Axises: baselines, ticks, labels, grid lines, names and legend
        /// lines. The text paint is shared across all axes in the loop.
        /// </summary>
        public override void DrawAxis(SKImageInfo info,SKSurface surface,SKCanvas canvas)
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                // Grey for axis lines and ticks; paintAxisline below is the lighter color of the
                // vertical grid lines.
                paint.Color = new SKColor(145,145,145);
                paint.StrokeWidth = ConvertToDevicePixel(1,AxisTag.X);
                paint.StrokeCap = SKStrokeCap.Butt;


                //paintAxisline
                using (SKPaint paintAxisline = new SKPaint())
                {
                    paintAxisline.Style = SKPaintStyle.Stroke;
                    paintAxisline.Color = SKColor.Parse("#e6e6e6");

                    paintAxisline.StrokeWidth = ConvertToDevicePixel(1, AxisTag.X);
                    paintAxisline.StrokeCap = SKStrokeCap.Butt;


           

                using (SKPaint paintText = new SKPaint())
                {
                    paintText.Style = SKPaintStyle.Fill;
                    paintText.Color = new SKColor(145, 145, 145);
                    // Axis text is 11 units high and starts with the default typeface.
                    paintText.TextSize = ConvertToDevicePixel(11,AxisTag.X);
                    paintText.TextAlign = SKTextAlign.Center;
                    paintText.IsAntialias = true;
    
                    // The Bottom case sets paintText.Typeface and never resets it, so axes after a
                    // Bottom axis in the list also draw their text in NormalTypeface.
                    foreach (var axis in this.Axises)
                    {
                        switch (axis.Display)
                        {
                            case DisplayPos.Left:
                                if (!this.ForScrolling)
                                {
                                    int leftAxisPos = this.GraphRegion.Left;
                                    canvas.DrawLine(leftAxisPos, this.GraphRegion.Top, leftAxisPos, this.GraphRegion.Bottom, paint);
                                    for (int i = 0; i < axis.Labels.Count; i++)
                                    {
                                        // Each label sits on its row: a 4-unit tick left of the
                                        // axis line and right-aligned text 6 units further left.
                                        int yPos = axis.LabelIndexPos(i, this.GraphRegion);

                                        canvas.DrawLine(leftAxisPos - ConvertToDevicePixel(4, AxisTag.Y), yPos, leftAxisPos, yPos, paint);

                                        DrawTextWithDetectEncode(canvas, axis.Labels[i], leftAxisPos - ConvertToDevicePixel(6, AxisTag.X), yPos, paintText, Align.Right, Align.Center);
                                    }

                                  
                                    // Save and Restore bracket the rotation so later axes and
                                    // series are drawn unrotated.
                                    canvas.Save();

                                    canvas.RotateDegrees(-90, info.Width / 2, info.Height / 2);

                                    float unitWidth = 0;
                                    // After a -90° turn about the center, a y of -(W-H)/2 + k in
                                    // the rotated frame lands at screen x = k. The name therefore
                                    // reads bottom to top, centered vertically, at about half the
                                    // left margin minus 4 units plus half the text size.
                                    DrawTextWithDetectEncode(canvas, axis.Name,  info.Width / 2, (float)(-(info.Width - info.Height) / 2 + ConvertToDevicePixel((float)InnerChart.Left, AxisTag.X) / 2 -  ConvertToDevicePixel(4, AxisTag.Y)+ paintText.TextSize /2), paintText, Align.Center, Align.Bottom);
                                 

                                    SKRect nameBounds = new SKRect();

                                    paintText.MeasureText(axis.Name, ref nameBounds);

                                    // The unit is measured with a fresh paint of the same size but
                                    // the default typeface.
                                    using (SKPaint paintText1 = new SKPaint())
                                    {
                                        paintText1.TextSize = ConvertToDevicePixel(11, AxisTag.X);
                                        unitWidth = paintText1.MeasureText(axis.Unit);
                                    }

                                    // Centered half a name width plus half a unit width past the
                                    // name's center, so on screen the unit follows just above the
                                    // name on the same rotated line.
                                    DrawTextWithDetectEncode(canvas, axis.Unit, info.Width / 2 + (nameBounds.Width / 2) + unitWidth / 2, (float)(-(info.Width - info.Height) / 2 + ConvertToDevicePixel((float)InnerChart.Left, AxisTag.X) / 2 - ConvertToDevicePixel(4, AxisTag.Y) + paintText.TextSize / 2), paintText, Align.Center, Align.Bottom);

                                    canvas.Restore();
                                }

                                break;

                            case DisplayPos.Bottom:
                                {
                                    // Set here and kept for every later axis in the loop.
                                    paintText.Typeface = NormalTypeface;  

                                    var axisYPos = GraphRegion.Bottom;
                                    // The bottom baseline is drawn even when scrolling; ticks,
                                    // grid and labels are not.
                                    canvas.DrawLine(GraphRegion.Left, axisYPos, GraphRegion.Right, axisYPos, paint);

                                    if (!this.ForScrolling)
                                    {
                                        // Ticks hang 4 units below the baseline, and each label's
                                        // bottom sits 8 units plus half a text height below it.
                                        var secondLineLebelY = axisYPos + ConvertToDevicePixel(4, AxisTag.Y);
                                        //small line
                                        var firstLineLebelY = axisYPos + ConvertToDevicePixel(8,AxisTag.Y) + paintText.TextSize / 2;

                                        for (int i = 0; i < axis.Labels.Count; i++)
                                        {
                                            // Each label slot gets a tick, a light grid line up to
                                            // GraphRegion.Top and a centered label.
                                            int xPos = axis.LabelIndexPos(i, GraphRegion);

                                            //帯
                                            canvas.DrawLine(xPos, axisYPos, xPos, secondLineLebelY, paint);

                                            //上に立てる線
                                            canvas.DrawLine(xPos, axisYPos, xPos, GraphRegion.Top, paintAxisline);

                                            DrawTextWithDetectEncode(canvas, axis.Labels[i], xPos, firstLineLebelY, paintText, Align.Center, Align.Bottom);

                                        }

                                        //意味の線

                                        if (this.windowInfoType != WindowInfoTypes.ServiceEvaluationPriority)
                                        {

                                            // The name is drawn midway between the label row and
                                            // the surface bottom, with a legend line in the axis
                                            // color ending 2 units left of it.
                                            SKRect nameBounds = new SKRect();
                                            paintText.MeasureText(axis.Name, ref nameBounds);

                                            // The half text height added to the midpoint puts the
                                            // name's bottom half a line below y, so the legend
                                            // line at y meets the text's middle.
                                            DrawTextWithDetectEncode(canvas, axis.Name, info.Width / 2, (info.Height + firstLineLebelY) / 2 + paintText.TextSize / 2, paintText, Align.Center, Align.Bottom);

                                            var x = info.Width / 2 - nameBounds.Width / 2 - ConvertToDevicePixel(2, AxisTag.X);
                                            var y = (info.Height + firstLineLebelY) / 2;

                                            using (SKPaint paintNamline = new SKPaint())
                                            {
                                                paintNamline.Style = SKPaintStyle.Stroke;
                                                paintNamline.Color = axis.StrockColor;

                                                paintNamline.StrokeWidth = ConvertToDevicePixel(axis.StrockWidth, AxisTag.X);
                                                paintNamline.StrokeCap = SKStrokeCap.Butt;

                                                // The legend line is 15 units long and ends at x.
                                                canvas.DrawLine(x - ConvertToDevicePixel(15, AxisTag.X), y, x, y, paintNamline);
                                            }
                                        }

                                    }
                                }

                                break;

                            case DisplayPos.Top:
                                {
                                    // The top axis ignores ForScrolling and always draws its ticks
                                    // and labels.
                                    var axisYPos = GraphRegion.Top;
                                    canvas.DrawLine(GraphRegion.Left, axisYPos, GraphRegion.Right, axisYPos, paint);
                                    // Ticks rise 4 units above the line, and each label's bottom
                                    // sits 8 units above it.
                                    var firstLabelY = axisYPos - ConvertToDevicePixel(4, AxisTag.Y);
                                    var secondLabelY = axisYPos - ConvertToDevicePixel(8, AxisTag.Y);

                                    for (int i = 0; i < axis.Labels.Count; i++)
                                    {

                                        int xPos = axis.LabelIndexPos(i, GraphRegion);

                                        canvas.DrawLine(xPos, axisYPos, xPos, firstLabelY, paint);

                                        DrawTextWithDetectEncode(canvas, axis.Labels[i], xPos, secondLabelY, paintText, Align.Center, Align.Bottom);
                                    }

                                    //意味の線

                                    if (windowInfoType != WindowInfoTypes.ServiceEvaluationPriority)
                                    {

                                        SKRect nameBounds = new SKRect();
                                        paintText.MeasureText(axis.Name, ref nameBounds);

                                        // The name's bottom sits halfway between the surface top
                                        // and the label row.
                                        DrawTextWithDetectEncode(canvas, axis.Name, info.Width / 2, secondLabelY / 2, paintText, Align.Center, Align.Bottom);

                                        var x = info.Width / 2 - nameBounds.Width / 2 - ConvertToDevicePixel(2, AxisTag.X);
                                        // Half a text height above the name's bottom, so the
                                        // legend line meets the text's middle.
                                        var y = (secondLabelY - paintText.TextSize) / 2;

                                        using (SKPaint paintNamline = new SKPaint())
                                        {
                                            paintNamline.Style = SKPaintStyle.Stroke;
                                            paintNamline.Color = axis.StrockColor;

                                            paintNamline.StrokeWidth = ConvertToDevicePixel(axis.StrockWidth, AxisTag.X);
                                            paintNamline.StrokeCap = SKStrokeCap.Butt;

                                            canvas.DrawLine(x - ConvertToDevicePixel(15, AxisTag.X), y, x, y, paintNamline);
                                        }
                                    }

                                }

                                break;
 
                            default:
                                break;
                        }
                    }
                }
            }

            }
        }
    }
}
