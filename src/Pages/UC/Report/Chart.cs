/*
 * Draws report charts with SkiaSharp: bar and line series plotted against value axes, the axis
 * lines, grid and labels, and a popup box with the figures of one operation. The caller first
 * passes a ChartDefine to SetData, then calls SetupDraw on each paint to fix the pixel scale and
 * GraphRegion, then calls DrawAxis and DrawCharts. For a touch, HitTestForWindow finds the data
 * point under the finger and returns its pixel position. GetWindowInfoRect turns that position
 * into a box and a layout, and DrawWindowInfo paints the box in that layout. Every pixel
 * computation reads ConvertScaleX/Y and GraphRegion, so SetupDraw must run before any of them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using CyvoBex.Commons;

namespace CyvoBex.Pages.UC.Report
{
    /// <summary>
    /// Keeps the series, the axes and the per-paint geometry, and loads the popup bitmaps and
    /// typefaces once when it is constructed.
    /// </summary>
    public class Chart
    {
        public enum AxisTag
        {
            X, Y
        }

        /// <summary>
        /// Chooses which labels and Operation values DrawWindowInfo shows in the popup rows.
        /// </summary>
        public enum WindownInfoType
        {
            Fuel, Operation, Construction
        }

        /// <summary>
        /// DrawAxis draws Left and Right axes as vertical value axes with tick labels and Bottom as
        /// the horizontal category axis; None has no case there and is skipped.
        /// </summary>
        public enum DisplayPos
        {
            None, Left, Right, Bottom
        };

        public int Width, Height;
        public int BarWidth, AxisLineWidth;
        public SKRectI GraphRegion;
        /// <summary>
        /// Device pixels per view unit, set in SetupDraw from the surface size over the canvas view
        /// size.
        /// </summary>
        public float ConvertScaleX;
        public float ConvertScaleY;
        public List<ChartData> Charts;
        public List<Axis> Axises;
        /// <summary>
        /// Animation factor: it scales bar heights, limits how many line points are drawn and sets
        /// the line alpha.
        /// </summary>
        public float KAnimation;
        /// <summary>
        /// When true, DrawAxis draws only the bottom axis and its labels; when false it draws only
        /// the Left/Right axes and their labels, though the bottom axis line is drawn in both
        /// cases.
        /// </summary>
        public bool ForScrolling;

        /// <summary>
        /// Margins in view units around the plot area; SetupDraw converts them to pixels to build
        /// GraphRegion.
        /// </summary>
        public Thickness InnerChart;
        /// <summary>
        /// Visible part of the chart in view units; GetWindowInfoRect uses its right edge to decide
        /// whether the popup fits right of a point.
        /// </summary>
        public Xamarin.Forms.Rectangle CurrentViewPort;
        public WindownInfoType WindownInforType = WindownInfoType.Fuel;

        SKBitmap bitmapWindowInfoLeft;
        SKBitmap bitmapWindowInfoMiddle;
        SKBitmap bitmapWindowInfoRight;

        /// <summary>
        /// SpecialTypeface draws name and label text, NormalTypeface draws numbers and ASCII
        /// segments.
        /// </summary>
        SKTypeface NormalTypeface;
        SKTypeface SpecialTypeface;

        public Chart()
        {

            // On a Japanese device the label typeface is matched to a kanji so the font manager
            // returns a font that has Japanese glyphs.
            if (Device.RuntimePlatform == Device.iOS)
            {   
                NormalTypeface = SKFontManager.Default.MatchCharacter('a');
                SpecialTypeface = SKFontManager.Default.MatchCharacter('a');
                if (GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.ja)
                {
                    SpecialTypeface = SKFontManager.Default.MatchCharacter('年');
                }
            }
            else if(Device.RuntimePlatform == Device.Android)
            {
                if (GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.ja)
                {
                    SpecialTypeface = SKFontManager.Default.MatchCharacter('年');
                }
            }

            {
                // Each block decodes one embedded PNG into a bitmap kept for the object's life;
                // the left, right and middle bitmaps match the three layouts GetWindowInfoRect can
                // choose.
                string resourceFilename = "CyvoBex.Images.report_wd_info_left.png";
                using (var fileStream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(resourceFilename))
                using (var stream = new SKManagedStream(fileStream))
                {
                    bitmapWindowInfoLeft = SKBitmap.Decode(stream);
                }
            }

            {
                string resourceFilename = "CyvoBex.Images.report_wd_info_right.png";
                using (var fileStream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(resourceFilename))
                using (var stream = new SKManagedStream(fileStream))
                {
                    bitmapWindowInfoRight = SKBitmap.Decode(stream);
                }
            }

            {
                string resourceFilename = "CyvoBex.Images.report_wd_info_middle.png";
                using (var fileStream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(resourceFilename))
                using (var stream = new SKManagedStream(fileStream))
                {
                    bitmapWindowInfoMiddle = SKBitmap.Decode(stream);
                }
            }
        }

        /// <summary>
        /// One axis: where it is drawn, its top value for scaling, the title and unit drawn rotated
        /// beside it, and its tick labels.
        /// </summary>
        public class Axis
        {
            public DisplayPos Display;
            public double MaxValue;
            public string Name;
            public string Unit;
            public List<string> Labels;

            /// <summary>
            /// Maps a label index to a pixel: an x centre for a bottom axis, or a y position for a
            /// vertical axis; series use it with their XAxis to place each value.
            /// </summary>
            public int LabelIndexPos(int index, SKRectI region)
            {
                if (Display == DisplayPos.Bottom)
                {
                    // Splits the width into equal integer slots and returns the slot centre, e.g.
                    // Left 0, Width 300, 3 labels: slot 100, index 1 gives 0 + 100 + 50 = 150.
                    int barTickness = region.Width / Labels.Count;
                    return region.Left + index * barTickness + barTickness / 2;
                }
                else
                {
                    // Spreads labels from bottom to top with the first at region.Bottom and the
                    // last at region.Top, so it needs at least two labels; e.g. Top 10, Height
                    // 200, 5 labels: index 0 gives 10 + 4*200/4 = 210 and index 4 gives 10.
                    int pos = region.Top + ((Labels.Count - index - 1) * region.Height) / (Labels.Count - 1);
                    return pos;
                }
            }

            /// <summary>
            /// Converts a value on a vertical axis to a y pixel, with 0 at region.Bottom and
            /// MaxValue at region.Top; a bottom axis throws.
            /// </summary>
            public int ValueToPos(double Value, SKRectI region)
            {
                if (Display == DisplayPos.Bottom)
                    throw new Exception("Not Support");

                // Pixels per unit of value; e.g. Height 200, MaxValue 100, Top 10, Value 25: 2
                // pixels per unit, 75 units below the top, y = 10 + 150 = 160.
                double ValuePerPixel = (double)region.Height / MaxValue;
                double hValue = MaxValue - Value;
                return region.Top + (int)Math.Round(hValue * ValuePerPixel);
            }


            public void Setup()
            {
            }
        }

        public enum ChartType
        {
            Bar, Line
        }
        /// <summary>
        /// One series: the axes that place it, bar or line style, its values in label order, the
        /// stroke width in view units (bar width or line width) and whether touching it opens the
        /// popup.
        /// </summary>
        public class ChartData
        {
            public Axis XAxis;
            public Axis YAxis;
            public ChartType Type;
            public List<double> Values;
            public int StrockWidth;
            public SKColor StrockColor;
            public bool EnableWindowInfo;
        }

        public class ChartDefine
        {
            public object Tag;
            public List<ChartData> ChartData;
            public List<Axis> Axises;
            public WindownInfoType WindownInfoType;
            public List<CyvoBex.Models.Operation> machineOperatons;
        }

        /// <summary>
        /// Takes only the axes, the series and the popup type from the definition; the stored lists
        /// are used directly by the draw and hit-test methods.
        /// </summary>
        public void SetData(ChartDefine define)
        {
            Axises = define.Axises;
            Charts = define.ChartData;
            WindownInforType = define.WindownInfoType;
        }

        /// <summary>
        /// Must run on each paint before any drawing or hit test, since it sets the scale factors
        /// and GraphRegion from the current surface size.
        /// </summary>
        public void SetupDraw(SKCanvasView canvasView, SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            // E.g. a surface 1080 pixels wide on a view 360 units wide gives a scale of 3 pixels
            // per unit.
            ConvertScaleX = (float)info.Width / (float)canvasView.Width;
            ConvertScaleY = (float)info.Height / (float)canvasView.Height;

            // Insets the whole surface by the InnerChart margins converted to pixels, truncated to
            // integers; with scale 3 and a left margin of 40 the plot starts at x = 120.
            GraphRegion = new SKRectI((int)ConvertToDevicePixel((float)InnerChart.Left, AxisTag.X), (int)ConvertToDevicePixel((float)InnerChart.Top, AxisTag.Y), info.Width - (int)ConvertToDevicePixel((float)InnerChart.Right, AxisTag.X), info.Height - (int)ConvertToDevicePixel((float)InnerChart.Bottom, AxisTag.Y));
        }

        public float ConvertToDevicePixel(float width, AxisTag a)
        {
            if (a == AxisTag.X)
                return width * ConvertScaleX;
            else
                return width * ConvertScaleY;
        }

        /// <summary>
        /// Popup sizes in view units, converted with the current scale; the middle layout is taller
        /// than the left/right layouts.
        /// </summary>
        const int CON_WindowInfo_Width = 170;
        const int CON_WindowInfo_Height = 50;
        const int CON_WindowInfo_Height_Middle = 59;

        const int CON_WindowInfo_YPoint = 0;
        /// <summary>
        /// Chooses the popup box for a point at pixel (x, y) and reports the layout through
        /// bitMapPos, which DrawWindowInfo then needs to pick the bitmap and text padding.
        /// </summary>
        public SKRect GetWindowInfoRect(float x, float y, ref ChartView.WindowInfoLayoutType bitMapPos)
        {
            float width = ConvertToDevicePixel(CON_WindowInfo_Width, AxisTag.X);
            float height = ConvertToDevicePixel(CON_WindowInfo_Height, AxisTag.Y);
            float height_middle = ConvertToDevicePixel(CON_WindowInfo_Height_Middle, AxisTag.Y);

            float oY, oX;
            // Right edge of the visible viewport in pixels, so the test below is made against what
            // is on screen and not the whole scrolled chart.
            float graphMaxX = ConvertToDevicePixel((float)CurrentViewPort.Left, AxisTag.X) + 
                              ConvertToDevicePixel((float)CurrentViewPort.Width, AxisTag.X);
            // With the box 510 pixels wide (scale 3), a point at x = 100 takes the right layout
            // only if 610 is left of the viewport edge; otherwise the left layout is used if the
            // box fits between 0 and x, and the middle layout centred above the point is the last
            // choice.
            if (x + width < graphMaxX)//Show Right
            {
                bitMapPos = ChartView.WindowInfoLayoutType.right;
                oX = x;
                oY = (y - height / 2);
                if (oY < 0)
                    oY = 0;
                // Keeps the box from starting above the surface; if its top would fall below
                // GraphRegion.Height it is moved up by the box height.
                if (oY > GraphRegion.Height)
                    oY = GraphRegion.Height - height;
            }
            else if (x > width)
            {
                bitMapPos = ChartView.WindowInfoLayoutType.left;
                oX = (x - width);
                oY = (y - height / 2);
                if (oY < 0)
                    oY = 0;
                if (oY > GraphRegion.Height)
                    oY = GraphRegion.Height - height;
            }
            else
            {
                // The middle box sits above the point with its bottom edge at y, not centred on it
                // as the left and right boxes are.
                bitMapPos = ChartView.WindowInfoLayoutType.middle;
                oX = x - width / 2;
                oY = (y - height_middle);
                if (oY < 0)
                    oY = 0;
                if (oY > GraphRegion.Height)
                    oY = GraphRegion.Height - height_middle;
            }

            if (bitMapPos == ChartView.WindowInfoLayoutType.middle)
                return new SKRect(oX, oY, oX + width, oY + height_middle);
            else
                return new SKRect(oX, oY, oX + width, oY + height);
        }

        /// <summary>
        /// True when at least one character is printable ASCII (32 to 126); e.g. "abc" and "x年"
        /// give true, a string of only kanji gives false, and an empty string gives false.
        /// </summary>
        bool IsRomaji(string text)
        {
            int min = 32;
            int max = 126;
            var a = text.ToCharArray().Where(e => e >= min && e <= max);
            if(a != null && a.Count() > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Paints the popup for one Operation inside rect: the bitmap for the layout, then two or
        /// three rows with a label on the left and a value on the right.
        /// </summary>
        public void DrawWindowInfo(SKCanvas canvas, object tag, SKRect rect, ChartView.WindowInfoLayoutType pos)
        {
            Models.Operation oper = new Models.Operation();
            oper = tag as Models.Operation;
            // Any tag that is not an Operation draws nothing, not even the background bitmap.
            if (oper == null)
                return;

            // padding is the label start from rect.Left, and paddingBottom is the value's right
            // edge from rect.Left; the left and right bitmaps mirror 7 and 23 units, and the
            // middle one uses 15 on both sides.
            float padding = 0, paddingBottom = 0 ;
            if (pos == ChartView.WindowInfoLayoutType.left)
            {
                canvas.DrawBitmap(bitmapWindowInfoLeft, rect);
                padding = ConvertToDevicePixel(7, AxisTag.X);
                paddingBottom = rect.Width - ConvertToDevicePixel(23, AxisTag.X);
            }
            else if (pos == ChartView.WindowInfoLayoutType.right)
            {
                canvas.DrawBitmap(bitmapWindowInfoRight, rect);
                padding = ConvertToDevicePixel(23, AxisTag.X);
                paddingBottom = rect.Width - ConvertToDevicePixel(7, AxisTag.X);
            }else
            {
                canvas.DrawBitmap(bitmapWindowInfoMiddle, rect);
                padding = ConvertToDevicePixel(15, AxisTag.X);
                paddingBottom = rect.Width - padding;
            }
            

            using (var LabelPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = new SKColor(255, 255, 255),
                TextSize = ConvertToDevicePixel(10, AxisTag.X),
                TextAlign = SKTextAlign.Center,
                IsAntialias = true,
            })
            {
            // Labels use the language-matched typeface and values the normal one; both paints are
            // white text, 10 units high and centre-aligned, which is why every x below adds or
            // subtracts half the measured width.
            LabelPaint.Typeface = SpecialTypeface;


            using (var ValuePaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = new SKColor(255, 255, 255),
                TextSize = ConvertToDevicePixel(10, AxisTag.X),
                TextAlign = SKTextAlign.Center,
                IsAntialias = true,
            })
            {
            ValuePaint.Typeface = NormalTypeface;

            {
                SKRect textRect = new SKRect();
                string Text;
                float yLabel;
                float yLabelPoint = 0;
                float MarginBottom = ConvertToDevicePixel(20, AxisTag.X);
                // Three rows fit when the third row will be drawn (the same test as further down),
                // so the first row starts at 18 units; with only two rows it starts at 25 units,
                // which centres them better in the box.
                if ((WindownInforType == WindownInfoType.Operation) ||
                    (WindownInforType == WindownInfoType.Fuel && oper.DEFConsumpiton.HasValue) ||
                    (WindownInforType == WindownInfoType.Construction)
                   )
                {
                    yLabelPoint = 18;
                }
                else
                {
                    yLabelPoint = 25;
                }
                // Row positions are offsets from the top of the box in view units, converted to
                // pixels; each later row adds 15 units.
                yLabel = ConvertToDevicePixel(yLabelPoint, AxisTag.Y) + rect.Top;
                if (WindownInforType == WindownInfoType.Fuel)
                {
                    Text = (string)CyvoBex.Resources.AppResources.Report_WI_FuelConsumption; ;
                    LabelPaint.MeasureText(Text, ref textRect);
                    // Centre-aligned text drawn at padding + width/2 begins exactly at padding,
                    // and lifting the baseline by half the text height centres the text vertically
                    // on the row line.
                    canvas.DrawText(Text, rect.Left + padding + textRect.Width / 2, yLabel - textRect.Height / 2, LabelPaint);
                }
                else
                {
                    Text = (string)CyvoBex.Resources.AppResources.Report_WI_EngineOperationTime; ;
                    LabelPaint.Typeface = SpecialTypeface;

                    LabelPaint.MeasureText(Text, ref textRect);

                    float h = yLabel - textRect.Height / 2;
                    float w = rect.Left + padding;
                    // A label that contains ';' is drawn piece by piece, so ASCII pieces use the
                    // normal typeface and other pieces use the label typeface, each starting where
                    // the previous one ended.
                    string []texts = Text.Split(';');
                    if(texts.Length > 1)
                    {
                        foreach(var t in texts)
                        {
                            if (IsRomaji(t))
                            {
                                LabelPaint.Typeface = NormalTypeface;
                                LabelPaint.MeasureText(t, ref textRect);
                                canvas.DrawText(t, w + textRect.Width / 2f, h, LabelPaint);
                                // ASCII pieces get a 2 pixel gap after them, and other pieces do
                                // not.
                                w += textRect.Width + 2;
                            }
                            else
                            {
                                LabelPaint.Typeface = SpecialTypeface;
                                LabelPaint.MeasureText(t, ref textRect);
                                canvas.DrawText(t, w + textRect.Width / 2f, h, LabelPaint);
                                w += textRect.Width;
                            }
                        }
                    }
                    else
                    {
                        canvas.DrawText(Text, w + textRect.Width/2, h, LabelPaint);
                    }
                }

                if (WindownInforType == WindownInfoType.Fuel)
                {
                    Text = Utility.FormatNumber(oper.FuelConsumption) ;
                }
                else
                {
                    Text = oper.EngineOperatingTime;
                }
                ValuePaint.MeasureText(Text, ref textRect);
                // Centring at paddingBottom - width/2 right-aligns every value on paddingBottom.
                canvas.DrawText(Text, rect.Left + paddingBottom - textRect.Width / 2, yLabel - textRect.Height / 2, ValuePaint);

                //Machine usage time
                yLabelPoint += 15;
                // Second row: fuel efficiency, machine operation time or construction time, chosen
                // by the popup type.
                yLabel = ConvertToDevicePixel(yLabelPoint, AxisTag.Y) + rect.Top;
                if (WindownInforType == WindownInfoType.Fuel)
                {
                    Text = (string)CyvoBex.Resources.AppResources.Report_WI_FuelEffeciency;
                }
                else if(WindownInforType == WindownInfoType.Operation)
                {
                    Text = (string)CyvoBex.Resources.AppResources.Report_WI_MachineOperationTime;
                }
                else
                {
                    Text = (string)CyvoBex.Resources.AppResources.Report_WI_ConstructionTime;
                }

                LabelPaint.MeasureText(Text, ref textRect);
                canvas.DrawText(Text, rect.Left + padding + textRect.Width / 2, yLabel - textRect.Height / 2, LabelPaint);

                if (WindownInforType == WindownInfoType.Fuel)
                {
                    Text = Utility.FormatNumber(oper.FuelEffciency);
                }
                else if (WindownInforType == WindownInfoType.Operation)
                {
                    Text = oper.MachineOperatingTime;
                }
                else
                {
                    Text = oper.ConstructionTime;
                }
                ValuePaint.MeasureText(Text, ref textRect);
                canvas.DrawText(Text, rect.Left + paddingBottom - textRect.Width / 2, yLabel - textRect.Height / 2, ValuePaint);

                // The third row is drawn for Operation (idle rate) and Construction (construction
                // percentage), and for Fuel only when a DEF consumption value exists.
                if (WindownInforType == WindownInfoType.Construction ||
                    WindownInforType == WindownInfoType.Operation ||
                    (WindownInforType == WindownInfoType.Fuel && oper.DEFConsumpiton.HasValue)
                   )
                {
                    yLabelPoint += 15;
                    yLabel = ConvertToDevicePixel(yLabelPoint, AxisTag.Y) + rect.Top;
                    if (WindownInforType == WindownInfoType.Fuel)
                    {
                        Text = (string)CyvoBex.Resources.AppResources.Report_WI_DEFConsumption;
                    }
                    else if (WindownInforType == WindownInfoType.Operation)
                    {
                        Text = (string)CyvoBex.Resources.AppResources.Report_WI_IdleRate;
                    }else
                    {
                        Text = (string)CyvoBex.Resources.AppResources.Report_WI_ConstructionPercentage;
                    }
                    LabelPaint.MeasureText(Text, ref textRect);
                    canvas.DrawText(Text, rect.Left + padding + textRect.Width / 2, yLabel - textRect.Height / 2, LabelPaint);

                    if (WindownInforType == WindownInfoType.Fuel)
                    {
                        Text = Utility.FormatNumber(oper.DEFConsumpiton);
                    } else if (WindownInforType == WindownInfoType.Construction)
                    {
                        Text = Utility.FormatNumber(oper.ConstructionPercentage);
                    }
                    else
                    {
                        Text = Utility.FormatNumber(oper.IdlePercentage);
                    }
                    ValuePaint.MeasureText(Text, ref textRect);
                    canvas.DrawText(Text, rect.Left + paddingBottom - textRect.Width / 2, yLabel - textRect.Height / 2, ValuePaint);
                }

            }
            }
            }
        }

        /// <summary>
        /// Finds the first window-info-enabled series value under the touch point, in list and
        /// index order; on a hit it fills the ref outputs with the value's pixel position, its
        /// index and its series, and returns true; otherwise it returns false and leaves them
        /// unchanged.
        /// </summary>
        public bool HitTestForWindow(SKPoint location, ref ChartData chartInstance, ref int indexOfValue, 
                                     ref float xWind, ref float yWind)
        {
            foreach (ChartData c in Charts)
            {
                if (c.EnableWindowInfo == false)
                    continue;
                float valuePos,valuePosNext;
               
                switch (c.Type)
                {
                    case ChartType.Bar:
                        {
                            // A bar is hit anywhere in its column, since only x is tested against
                            // the bar's width; yWind is the top of the bar.
                            float barWidth = ConvertToDevicePixel(c.StrockWidth, AxisTag.X);
                            for (int valueIndex = 0; valueIndex < c.Values.Count; valueIndex++)
                            {
                                valuePos = c.YAxis.ValueToPos(c.Values[valueIndex], GraphRegion);
                                valuePosNext = c.XAxis.LabelIndexPos(valueIndex, GraphRegion);
                                float max = valuePosNext + barWidth / 2;
                                float min = valuePosNext - barWidth / 2;
                                if (location.X >= min && location.X <= max)
                                {
                                    xWind = valuePosNext;
                                    yWind = valuePos+0;
                                    indexOfValue = valueIndex;
                                    chartInstance = c;
                                    return true;
                                }
                            }
                        }
                        // Moves on to the next series when no bar matched.
                        continue;
                    case ChartType.Line:
                        // A line point is hit only inside a square centred on it whose side is 1.5
                        // times the converted stroke width; the bottom edge of the square is
                        // excluded.
                        float circleWith = ConvertToDevicePixel(c.StrockWidth, AxisTag.X) * 1.5f;
                        for (int valueIndex = 0; valueIndex < c.Values.Count; valueIndex++)
                        {
                            valuePos = c.YAxis.ValueToPos(c.Values[valueIndex], GraphRegion);
                            valuePosNext = c.XAxis.LabelIndexPos(valueIndex, GraphRegion); ;

                            float max = valuePosNext + circleWith / 2;
                            float min = valuePosNext - circleWith / 2;
                            float max1 = valuePos + circleWith / 2;
                            float min1 = valuePos - circleWith / 2;

                            if (location.X >= min && location.X <= max &&
                                location.Y >= min1 && location.Y < max1)
                            {
                                xWind = valuePosNext;
                                yWind = valuePos + 0;
                                indexOfValue = valueIndex;
                                chartInstance = c;
                                return true;
                            }
                        }
                        continue;

                    default:
                        continue;
                }
            }

            return false;
        }

        /// <summary>
        /// Draws a line series as segments between consecutive points, then a ring at each point: a
        /// coloured circle 1.5 stroke widths in radius with a white circle one stroke width in
        /// radius on top.
        /// </summary>
        public void DrawLineChart(SKCanvas canvas, ChartData charInstance)
        {
            using (var DataLinePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor((charInstance.StrockColor.Red), (charInstance.StrockColor.Green), (charInstance.StrockColor.Blue), (byte)(255d * KAnimation)),
                StrokeWidth = ConvertToDevicePixel(charInstance.StrockWidth, AxisTag.X),
                StrokeCap = SKStrokeCap.Butt
            })
            using (var DataLinePaintForPoint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = new SKColor((charInstance.StrockColor.Red), (charInstance.StrockColor.Green), (charInstance.StrockColor.Blue), (byte)255),
            })
            {
            DataLinePaint.StrokeWidth = ConvertToDevicePixel(charInstance.StrockWidth, AxisTag.X);

            float prevX = 0, prevY = 0;
            // Only the first KAnimation share of points is drawn; e.g. 0.5 with 10 values draws
            // indices 0 to 4, so the line grows from left to right.
            for (int valueIndex = 0; valueIndex < KAnimation * charInstance.Values.Count; valueIndex++)
            {
                float valuePos = charInstance.YAxis.ValueToPos(charInstance.Values[valueIndex], GraphRegion);
                float valuePosNext = charInstance.XAxis.LabelIndexPos(valueIndex, GraphRegion);
                // The first point only seeds prevX/prevY; each later point draws a segment back to
                // the previous one.
                if (valueIndex > 0)
                {
                    DataLinePaint.StrokeWidth = ConvertToDevicePixel(charInstance.StrockWidth, AxisTag.X);
                    canvas.DrawLine(prevX, prevY, valuePosNext, valuePos, DataLinePaint);
                }
                prevX = valuePosNext;
                prevY = valuePos;
            }

            //Paint Circle
            for (int valueIndex = 0; valueIndex < KAnimation * charInstance.Values.Count; valueIndex++)
            {
                var valuePosY = charInstance.YAxis.ValueToPos(charInstance.Values[valueIndex], GraphRegion);
                var valuePosX = charInstance.XAxis.LabelIndexPos(valueIndex, GraphRegion);
                DataLinePaintForPoint.Color = new SKColor((charInstance.StrockColor.Red), (charInstance.StrockColor.Green), (charInstance.StrockColor.Blue), (byte)255);
                canvas.DrawCircle(valuePosX, valuePosY, ConvertToDevicePixel(charInstance.StrockWidth, AxisTag.X) * 1.5f, DataLinePaintForPoint);
                DataLinePaintForPoint.Color = new SKColor((255), (255), (255), (byte)255);
                canvas.DrawCircle(valuePosX, valuePosY, ConvertToDevicePixel(charInstance.StrockWidth, AxisTag.X), DataLinePaintForPoint);
            }
            }
        }


        /// <summary>
        /// Draws each value as a vertical line from its scaled height down to the bottom of the
        /// plot, with the stroke width acting as the bar width.
        /// </summary>
        public void DrawBarChart(SKCanvas canvas, ChartData charInstance)
        {
            using (var DataLinePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = charInstance.StrockColor,
                StrokeWidth = ConvertToDevicePixel(charInstance.StrockWidth, AxisTag.X),
                StrokeCap = SKStrokeCap.Butt
            })
            {
            for (int valueIndex = 0; valueIndex < charInstance.Values.Count; valueIndex++)
            {

                // Scaling the value rather than the pixel makes bars grow from the bottom; e.g.
                // value 80 at KAnimation 0.5 is drawn at the height of 40.
                var valuePosY = charInstance.YAxis.ValueToPos(charInstance.Values[valueIndex] * KAnimation, GraphRegion);
                var valuePosX = charInstance.XAxis.LabelIndexPos(valueIndex, GraphRegion);
                canvas.DrawLine(valuePosX, valuePosY, valuePosX, GraphRegion.Bottom, DataLinePaint);
            }
            }
        }


        /// <summary>
        /// Draws series in list order, so later series paint over earlier ones.
        /// </summary>
        public void DrawCharts(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            foreach (var c in Charts)
            {
                switch (c.Type)
                {
                    case ChartType.Bar:
                        DrawBarChart(canvas, c);
                        break;
                    case ChartType.Line:
                        DrawLineChart(canvas, c);
                        break;
                }
            }
        }



        /// <summary>
        /// Ve cac line bao quay chart
        /// </summary>
        public void DrawAxis(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            // Draws each axis by its Display position: a dark axis line with 4-unit ticks, light
            // grid lines for the left axis, tick labels, and the axis name and unit rotated
            // alongside.
            using (var AxiXPaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(145, 145, 145),
                StrokeWidth = ConvertToDevicePixel(1, AxisTag.X),
                StrokeCap = SKStrokeCap.Butt
            })
            using (var LabelDataLinePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(245, 245, 245),
                StrokeWidth = ConvertToDevicePixel(1, AxisTag.X),
                StrokeCap = SKStrokeCap.Butt
            })
            using (var LabelPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = new SKColor(145, 145, 145),
                TextSize = ConvertToDevicePixel(11, AxisTag.X),
                TextAlign = SKTextAlign.Center,
                IsAntialias = true,

            })
            {
            foreach (var a in Axises)
            {

                switch (a.Display)
                {
                    case DisplayPos.Left:
                        // The left axis is drawn only in the fixed (non-scrolling) view, so its
                        // labels stay still while the scrolling view draws the bottom axis.
                        if (!ForScrolling)
                        {
                            LabelPaint.Typeface = NormalTypeface;

                            var rX = GraphRegion.Left;
                            canvas.DrawLine(rX, GraphRegion.Top, rX, GraphRegion.Bottom, AxiXPaint);
                            {

                                for (int i = 0; i < a.Labels.Count; i++)
                                {
                                    var posYAxit = a.LabelIndexPos(i, GraphRegion);
                                    canvas.DrawLine(rX - ConvertToDevicePixel(4, AxisTag.Y), a.LabelIndexPos(i, GraphRegion), rX, a.LabelIndexPos(i, GraphRegion), AxiXPaint);
                                    // A light grid line runs across the whole plot at each
                                    // left-axis label; the right axis draws ticks only.
                                    canvas.DrawLine(GraphRegion.Left, a.LabelIndexPos(i, GraphRegion), GraphRegion.Right, a.LabelIndexPos(i, GraphRegion), LabelDataLinePaint);

                                    SKRect LabelSize = new SKRect();
                                    LabelPaint.MeasureText(a.Labels[i], ref LabelSize);
                                    // Labels are centred 6 units left of the axis plus half their
                                    // width, so their right edge sits 6 units from the line; the
                                    // baseline is moved down by half the height to centre the text
                                    // on the tick.
                                    canvas.DrawText(a.Labels[i], (rX - ConvertToDevicePixel(6, AxisTag.X) - LabelSize.Width / 2), posYAxit + LabelSize.Height / 2, LabelPaint);
                                }
                            }
                            //AxiXTag
                            canvas.Save();
                            // Rotating -90 degrees about the surface centre turns text to read
                            // bottom to top; a point (cx, cy - cx + textSize) lands at (textSize,
                            // cy), which is near the left edge and vertically centred.
                            canvas.RotateDegrees(-90, info.Width / 2, info.Height / 2);


                            //DeviceLanguage
                            LabelPaint.Typeface = SpecialTypeface;
                            float unitWidth = 0;

                            // The unit is measured with a default paint of the same size, not with
                            // LabelPaint and its typeface.
                            using (var p = new SKPaint())
                            {
                                p.TextSize = ConvertToDevicePixel(11, AxisTag.X);
                                unitWidth = p.MeasureText(a.Unit);
                            }

                            canvas.DrawText(a.Name, info.Width / 2, (info.Height / 2) - (info.Width / 2) + LabelPaint.TextSize, LabelPaint);
                            SKRect AxixnameBounds = new SKRect();
                            LabelPaint.MeasureText(a.Name, ref AxixnameBounds);

                            LabelPaint.Typeface = NormalTypeface;
                            // The unit's centre is placed half the name's width plus half its own
                            // width right of the centre, so it follows the centred name.
                            float xUnit = info.Width / 2 +AxixnameBounds.Width/2f + unitWidth/2;
                            canvas.DrawText(a.Unit, xUnit, (info.Height / 2) - (info.Width / 2) + LabelPaint.TextSize, LabelPaint);

                            canvas.Restore();
                        }

                        break;
                    case DisplayPos.Right:
                        {
                            if (!ForScrolling)
                            {
                                LabelPaint.Typeface = NormalTypeface;
                                var rX = GraphRegion.Right;
                                canvas.DrawLine(rX, GraphRegion.Top, rX, GraphRegion.Bottom, AxiXPaint);

                                for (int i = 0; i < a.Labels.Count; i++)
                                {
                                    var posYAxit = a.LabelIndexPos(i, GraphRegion);
                                    canvas.DrawLine(rX, a.LabelIndexPos(i, GraphRegion), rX + ConvertToDevicePixel(4, AxisTag.Y), a.LabelIndexPos(i, GraphRegion), AxiXPaint);

                                    SKRect LabelSize = new SKRect();
                                    LabelPaint.MeasureText(a.Labels[i], ref LabelSize);
                                    canvas.DrawText(a.Labels[i], rX + ConvertToDevicePixel(6, AxisTag.X) + LabelSize.Width / 2, posYAxit + LabelSize.Height / 2, LabelPaint);

                                }

                                //AxiXTag
                                canvas.Save();
                                canvas.RotateDegrees(-90, info.Width / 2, info.Height / 2);

                                //DeviceLanguage
                                LabelPaint.Typeface = SpecialTypeface;
                                float unitWidth = 0;
                                // For the right axis the same rotation puts (cx, cy + cx - 4
                                // units) at (Width - 4 units, cy), placing the name beside the
                                // right edge of the surface.
                                canvas.DrawText(a.Name, info.Width / 2, (info.Height / 2) + (info.Width / 2) - ConvertToDevicePixel(4, AxisTag.Y), LabelPaint);
                                SKRect AxixnameBounds = new SKRect();
                                LabelPaint.MeasureText(a.Name, ref AxixnameBounds);
                                using (SKPaint p = new SKPaint())
                                {
                                    p.TextSize = ConvertToDevicePixel(11, AxisTag.X);
                                    unitWidth = p.MeasureText(a.Unit);
                                }
                                LabelPaint.Typeface = NormalTypeface;

                                float xUnit = info.Width / 2 + AxixnameBounds.Width / 2f + unitWidth / 2;
                                canvas.DrawText(a.Unit, xUnit, (info.Height / 2) + (info.Width / 2) - ConvertToDevicePixel(4, AxisTag.Y), LabelPaint);
                                canvas.Restore();
                            }

                        }
                        break;
                    // The bottom axis line is always drawn, and its ticks and labels are drawn
                    // only when ForScrolling is true.
                    case DisplayPos.Bottom:
                        {
                            LabelPaint.Typeface = NormalTypeface;
                            var rY = GraphRegion.Bottom;
                            canvas.DrawLine(GraphRegion.Left, rY, GraphRegion.Right, rY, AxiXPaint);
                            if (ForScrolling)
                                for (int i = 0; i < a.Labels.Count; i++)
                                {
                                    int s = a.LabelIndexPos(i, GraphRegion);
                                    canvas.DrawLine(s, rY, s, rY + ConvertToDevicePixel(4, AxisTag.Y), AxiXPaint);
                                    // Each label is centred on its slot, with its baseline 8 units
                                    // plus half the text size below the axis line.
                                    canvas.DrawText(a.Labels[i], s, rY + ConvertToDevicePixel(8, AxisTag.Y) + LabelPaint.TextSize / 2, LabelPaint);
                                }
                        }
                        break;
                }

            }
            }

        }

    }
}
