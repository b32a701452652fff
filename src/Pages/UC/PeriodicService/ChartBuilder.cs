/*
 * Draws a horizontal periodic-service timeline on a SkiaSharp canvas, with an axis line, tick
 * labels, markers for the current, replacement and history values, and a tap-triggered info
 * window. The constructor decodes the marker bitmaps from embedded resources. SetData supplies the
 * axis and chart values, and SetupDraw derives the device-pixel scale factors and regions that
 * every later call reads, so both must run before any drawing or hit test. DrawAxis stores the
 * tick bottom in AxisOX.Y, and DrawMarker seats the current and replacement markers on it, so
 * DrawAxis must run first on each pass. Scroll offsets arrive in view units and are converted to
 * device pixels inside each method.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC.PeriodicService
{
    /// <summary>
    /// Keeps layout state between calls: the scale factors and the two regions set in SetupDraw are
    /// read by every drawing and hit-test method below.
    /// </summary>
    public class ChartBuilder
    {
        /// <summary>
        /// Chart content area in device pixels, inset by InnerChart on all sides; its right edge
        /// scales with scaleW, so the content can be wider than the visible canvas, and all values
        /// are mapped across this span.
        /// </summary>
        public SKRectI GraphRegion;
        /// <summary>
        /// Visible window in device pixels, running from 0 to the canvas width, with the same top
        /// and bottom insets as GraphRegion, so both regions have the same height.
        /// </summary>
        public SKRectI GraphRegionDraw;

        /// <summary>
        /// Device pixels per view unit on each axis, computed in SetupDraw; both are zero before
        /// that call, so every converted size comes out as zero.
        /// </summary>
        public float ConvertScaleX;
        public float ConvertScaleY;

        public ChartData Chart;

        public Axis AxisOX;

        public float KAnimation;
        /// <summary>
        /// Chart margins in view units; each side is converted with the scale of its own axis.
        /// </summary>
        public Thickness InnerChart;
        public Rectangle CurrentViewPort;

        /// <summary>
        /// Selects the replacement bitmap in the constructor and the line and label colours in
        /// DrawMarker.
        /// </summary>
        public int ServicesNotice;
        public PeriodicServiceDetail.GraphTypes DataType;

        private SKBitmap bitmapPeriodicCurrent;
        private SKBitmap bitmapPeriodicReplace;
        private SKBitmap bitmapPeriodicHistoryInfo;
        private SKBitmap bitmapPeriodicWindowInfoArrow;
        private SKBitmap bitmapPeriodicWindowInfoContent;

        /// <summary>
        /// Bitmap sizes are in view units and are converted to device pixels each time they are
        /// drawn.
        /// </summary>
        private const int Marker_Height = 56;
        private const int Marker_Width = 21;

        private const int History_Height = 26;
        private const int History_Width = 21;

        private const int WindowInfoArrow_Width = 19;
        private const int WindowInfoArrow_Height = 16;

        private const int WindowInfoContent_Width = 190;
        private const int WindowInfoContent_Height = 37;


        /// <summary>
        /// Assigned only on iOS; on other platforms it stays null when it is passed to the paints
        /// below.
        /// </summary>
        private SKTypeface NormalTypeface;

        public ChartBuilder(int serviceNotice)
        {
            ServicesNotice = serviceNotice;

            if (Device.RuntimePlatform == Device.iOS)
            {
                NormalTypeface = SKFontManager.Default.MatchCharacter('a');
            }
            // Each image is a manifest resource of this assembly; the streams are disposed after
            // decoding, while the decoded bitmaps are kept in fields for the lifetime of the
            // builder.
            var assemblyName = "CyvoBex.Images.periodic_current.png";
            using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(assemblyName))
            using (SKManagedStream skStream = new SKManagedStream(stream))
            {
                bitmapPeriodicCurrent = SKBitmap.Decode(skStream);
            }

            // A value of 1 picks periodic_fuel_pre_replace, 0 picks periodic_fuel_main_replace,
            // and any other value picks periodic_engine_replace.
            if (ServicesNotice == 1) { assemblyName = "CyvoBex.Images.periodic_fuel_pre_replace.png"; }
            else if (ServicesNotice == 0) { assemblyName = "CyvoBex.Images.periodic_fuel_main_replace.png"; }
            else { assemblyName = "CyvoBex.Images.periodic_engine_replace.png"; }

            using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(assemblyName))
            using (SKManagedStream skStream = new SKManagedStream(stream))
            {
                bitmapPeriodicReplace = SKBitmap.Decode(skStream);
            }

            assemblyName = "CyvoBex.Images.periodic_history_info.png";
            using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(assemblyName))
            using (SKManagedStream skStream = new SKManagedStream(stream))
            {
                bitmapPeriodicHistoryInfo = SKBitmap.Decode(skStream);
            }

            assemblyName = "CyvoBex.Images.periodic_window_info_arrow.png";
            using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(assemblyName))
            using (SKManagedStream skStream = new SKManagedStream(stream))
            {
                bitmapPeriodicWindowInfoArrow = SKBitmap.Decode(skStream);
            }

            assemblyName = "CyvoBex.Images.periodic_window_info_content.png";
            using (Stream stream = GetType().GetTypeInfo().Assembly.GetManifestResourceStream(assemblyName))
            using (SKManagedStream skStream = new SKManagedStream(stream))
            {
                bitmapPeriodicWindowInfoContent = SKBitmap.Decode(skStream);
            }
        }

        /// <summary>
        /// Copies only references, so later changes to the define's axis or chart data are visible
        /// here; define.PeriodicData and ChartData.axis are not read.
        /// </summary>
        public void SetData(ChartDefine define)
        {
            AxisOX = define.Axis;
            Chart = define.ChartData;
            DataType = define.dataType;
        }

        /// <summary>
        /// scaleW widens GraphRegion relative to the canvas, which gives the scrollable width;
        /// GraphRegionDraw always matches the visible canvas width.
        /// </summary>
        public void SetupDraw(SKCanvasView canvasView, SKImageInfo info, SKSurface surface, SKCanvas canvas, float scaleW)
        {
            // Example: a 1080-pixel surface in a 360-unit view gives a scale of 3.0, so a 20-unit
            // margin becomes 60 pixels.
            ConvertScaleX = info.Width / (float)canvasView.Width;
            ConvertScaleY = info.Height / (float)canvasView.Height;

            int chartLeft = (int)ConvertToDevicePixel((float)InnerChart.Left, AxisTag.X);

            // Example: width 1080, scaleW 2 and a right margin of 20 units at scale 3 give 2160 -
            // 60 = 2100.
            int chartRight = (int)(info.Width * scaleW) - (int)ConvertToDevicePixel((float)InnerChart.Right, AxisTag.X);

            GraphRegion = new SKRectI(
                chartLeft,
                (int)ConvertToDevicePixel((float)InnerChart.Top, AxisTag.Y),
                chartRight,
                info.Height - (int)ConvertToDevicePixel((float)InnerChart.Bottom, AxisTag.Y));

            GraphRegionDraw = new SKRectI(
                0,
                (int)ConvertToDevicePixel((float)InnerChart.Top, AxisTag.Y),
                info.Width,
                info.Height - (int)ConvertToDevicePixel((float)InnerChart.Bottom, AxisTag.Y));
        }

        /// <summary>
        /// Multiplies by the scale factor for the chosen axis; sizes and offsets throughout are
        /// passed through here to go from view units to pixels.
        /// </summary>
        public float ConvertToDevicePixel(float width, AxisTag a)
        {
            if (a == AxisTag.X)
                return width * ConvertScaleX;
            else
                return width * ConvertScaleY;
        }

        /// <summary>
        /// Clamps the centre x of centre-aligned text so it stays between 0 and the content's right
        /// edge plus the right margin. Example: a 60-pixel label at x 10 moves to 30. The
        /// right-hand check is skipped whenever the left-hand clamp applies.
        /// </summary>
        public float CalculatePosOfTextIfOutsideContent(float posX, float textWidth)
        {
            float halfTextWidth = textWidth / 2;

            if (posX - halfTextWidth < 0)
            {
                posX = halfTextWidth;
            }
            else
            {
                if (posX + halfTextWidth > GraphRegion.Right + ConvertToDevicePixel((float)InnerChart.Right, AxisTag.X))
                {
                    posX = GraphRegion.Right + ConvertToDevicePixel((float)InnerChart.Right, AxisTag.X) - halfTextWidth;
                }
            }
            return posX;
        }
        /// <summary>
        /// Maps the current value to a device x and divides by ConvertScaleX to return view units;
        /// a null CurrentValue is treated as 0.
        /// </summary>
        public double GetCenterPosX()
        {
            return AxisOX.ValuePos((float)Chart.CurrentValue.GetValueOrDefault(), GraphRegion) / ConvertScaleX;
        }

        /// <summary>
        /// Returns the arrow rectangle centred on x with its top at y, and writes the content box
        /// just below it through skRectContent. CurrentScroll is converted to pixels and added to
        /// both rectangles after placement.
        /// </summary>
        public SKRect GetWindowInfoRect(float x, float y, float CurrentScroll, ref SKRect skRectContent)
        {
            float width = ConvertToDevicePixel(WindowInfoArrow_Width, AxisTag.X);
            float height = ConvertToDevicePixel(WindowInfoArrow_Height, AxisTag.Y);

            float contentWidth = ConvertToDevicePixel(WindowInfoContent_Width, AxisTag.X);
            float contentHeight = ConvertToDevicePixel(WindowInfoContent_Height, AxisTag.Y);
            // For the Time graph type the content box is 10 units narrower.
            if (DataType == PeriodicServiceDetail.GraphTypes.Time)
                contentWidth = ConvertToDevicePixel(WindowInfoContent_Width - 10, AxisTag.X);
            CurrentScroll = ConvertToDevicePixel(CurrentScroll, AxisTag.X);

            float left = x - width / 2;
            float top = y;
            float right = x + width / 2;
            float bottom = y + height;


            skRectContent = new SKRect();
            // The content box is centred on x when it fits within the visible window, pinned to
            // the right edge when it overflows on the right, and otherwise pinned at 0. Example:
            // width 570 and x 100 reach -185 on the left, so the box spans 0 to 570.
            if (x - contentWidth / 2 >= 0 && x + contentWidth / 2 <= GraphRegionDraw.Right)
            {
                skRectContent.Left = x - contentWidth / 2;
                skRectContent.Top = bottom;
                skRectContent.Right = x + contentWidth / 2;
                skRectContent.Bottom = bottom + contentHeight;
            }
            else if (x + contentWidth / 2 > GraphRegionDraw.Right)
            {
                skRectContent.Left = GraphRegionDraw.Right - contentWidth;
                skRectContent.Top = bottom;
                skRectContent.Right = GraphRegionDraw.Right;
                skRectContent.Bottom = bottom + contentHeight;
            }
            else
            {
                skRectContent.Left = 0;
                skRectContent.Top = bottom;
                skRectContent.Right = contentWidth;
                skRectContent.Bottom = bottom + contentHeight;
            }
            // The scroll is added after clamping, so the clamping works in visible coordinates and
            // the result is in content coordinates.
            skRectContent.Left += CurrentScroll;
            skRectContent.Right += CurrentScroll;
            return new SKRect(left + CurrentScroll, top, right + CurrentScroll, bottom);
        }
        /// <summary>
        /// Draws nothing unless tag is a PeriodicService. index is used directly in
        /// ReplacementHistoryList, so it must be within that list's range.
        /// </summary>
        public void DrawWindowInfo(SKCanvas canvas, SKRect rect1, SKRect rect2, object tag, int index, PeriodicServiceDetail.GraphTypes dataType, float fromX)
        {
            var periodicData = tag as CyvoBex.Models.PeriodicService;

            if (periodicData == null)
            {
                return;
            }

            string strTitle = "";
            string strValue = "";
            float textXTitle = 0;
            float textValueX = 0;
            float textValueY = 0;
            float xXTile = 0;
            float xValue = 0;
            float yOffsetIcon = 0;

            // Subtracting the converted fromX undoes the scroll that GetWindowInfoRect added when
            // the same value is passed, which returns both rectangles to visible coordinates.
            rect1.Left = rect1.Left - ConvertToDevicePixel(fromX, AxisTag.X);
            rect1.Right = rect1.Right - ConvertToDevicePixel(fromX, AxisTag.X);
            rect2.Left = rect2.Left - ConvertToDevicePixel(fromX, AxisTag.X);
            rect2.Right = rect2.Right - ConvertToDevicePixel(fromX, AxisTag.X);

            // Time shows the replacement hour with an "h" suffix; any other type shows the
            // replacement date in the Report_DateFormat pattern.
            if (dataType == PeriodicServiceDetail.GraphTypes.Time)
            {
                strTitle = string.Format("{0}", AppResources.PeriodicService_ReplacementTime);
                strValue = string.Format(": {0}h", periodicData.ReplacementHistoryList[index].ReplacementHour);
            }
            else
            {
                strTitle = string.Format("{0}", AppResources.PeriodicService_ReplacementDay);
                strValue = string.Format(": {0}", Utility.FormatDateTime(periodicData.ReplacementHistoryList[index].ReplacementDate, AppResources.Report_DateFormat));
            }
            // Both bitmaps are stretched to fill their rectangles.
            canvas.DrawBitmap(bitmapPeriodicWindowInfoArrow, rect1);
            canvas.DrawBitmap(bitmapPeriodicWindowInfoContent, rect2);

            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Fill;
                paint.Color = new SKColor(255, 255, 255);
                paint.TextSize = ConvertToDevicePixel(12, AxisTag.X);
                paint.TextAlign = SKTextAlign.Center;
                paint.IsAntialias = true;

                // Japanese uses a typeface matched on a CJK character and its own horizontal
                // offsets, plus a 1-unit vertical offset for the value text; the offsets are in
                // view units.
                if (GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.ja)
                {
                    paint.Typeface = SKFontManager.Default.MatchCharacter('年');
                    xXTile = 115;
                    xValue = 130;
                    yOffsetIcon = 1;
                }
                else if (GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.id)
                {
                    paint.Typeface = NormalTypeface;
                    xXTile = 145;
                    xValue = 140;
                }
                else
                {
                    paint.Typeface = NormalTypeface;
                    xXTile = 135;
                    xValue = 140;
                }

                SKRect textBoundary = new SKRect();
                paint.MeasureText(strTitle, ref textBoundary);
                // textXTitle is the x used later for the value text, not the title: Time uses
                // xXTile and the other type uses xValue.
                if (dataType == PeriodicServiceDetail.GraphTypes.Time)
                    textXTitle = rect2.Left + ConvertToDevicePixel(xXTile, AxisTag.X);
                else
                    textXTitle = rect2.Left + ConvertToDevicePixel(xValue, AxisTag.X);
                // Places the baseline at the vertical middle of the content box plus half the
                // measured text height, which centres the text vertically.
                textValueY = rect2.Top + (rect2.Bottom - rect2.Top) / 2 + textBoundary.Height / 2;
                // With centre alignment, adding half the measured width makes the title start 10
                // units inside the box's left edge.
                canvas.DrawText(strTitle, (rect2.Left + ConvertToDevicePixel(10, AxisTag.X)) + textBoundary.Width / 2, textValueY, paint);
            }
            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Fill;
                paint.Color = new SKColor(255, 255, 255);
                // Japanese value text is drawn at 16 units, other languages at 12.
                if (GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.ja)
                    paint.TextSize = ConvertToDevicePixel(16, AxisTag.X);
                else
                    paint.TextSize = ConvertToDevicePixel(12, AxisTag.X);
                paint.TextAlign = SKTextAlign.Center;
                paint.IsAntialias = true;
                paint.Typeface = NormalTypeface;


                SKRect textBoundary = new SKRect();
                paint.MeasureText(strValue, ref textBoundary);
                // The value shares the title's baseline, shifted down by yOffsetIcon, which is
                // nonzero only for Japanese.
                canvas.DrawText(strValue, textXTitle, textValueY + ConvertToDevicePixel(yOffsetIcon, AxisTag.Y), paint);
            }
        }
        /// <summary>
        /// Returns false when there is no history. The ref outputs are written only on a hit, and
        /// because the loop does not stop at the first match, the last matching entry wins when hit
        /// zones overlap.
        /// </summary>
        public bool HitTestForWindow(Point location, float fromX, ref int indexOfValue, ref float xWind, ref float yWind)
        {
            if (Chart.lstHistory == null || Chart.lstHistory.Count == 0)
            {
                return false;
            }
            // On iOS the location is scaled from view units to pixels and is not shifted by fromX;
            // on other platforms it is left unscaled and only shifted by the converted fromX.
            if (Device.RuntimePlatform == Device.iOS)
            {
                location.X = ConvertToDevicePixel((float)location.X, AxisTag.X);
                location.Y = ConvertToDevicePixel((float)location.Y, AxisTag.Y);
            }
            else
            {
                location.X = (location.X + ConvertToDevicePixel(fromX, AxisTag.X));
            }

            int i = 0;
            var isTapped = false;
            // The hit zone is 1.5 times the 21-unit history marker width. Example: at scale 3 it
            // is 94.5 pixels, or ±47.25 around each marker.
            var checkSize = ConvertToDevicePixel(21, AxisTag.X) * 1.5f;

            // i counts the dictionary's enumeration order, and that count is what is returned as
            // indexOfValue.
            foreach (var point in Chart.lstHistory.Values)
            {
                float skPoint = (float)point;
                float x = AxisOX.ValuePos(skPoint, GraphRegion);
                if (location.X >= (x - checkSize / 2) && location.X <= (x + checkSize / 2))
                {
                    // xWind is made visible-relative by subtracting the scroll; yWind is half of
                    // GraphRegion's height using integer division.
                    xWind = x - ConvertToDevicePixel(fromX, AxisTag.X);
                    yWind = GraphRegion.Height / 2;
                    indexOfValue = i;
                    isTapped = true;
                }
                i++;
            }
            return isTapped;
        }
        /// <summary>
        /// Draws the axis line across the vertical middle of the visible window, then the ticks and
        /// labels of every column inside the scrolled view, and finally stores the tick bottom in
        /// AxisOX.Y.
        /// </summary>
        public void DrawAxis(SKImageInfo info, SKSurface surface, SKCanvas canvas, float scrollX)
        {
            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.Color = new SKColor(210, 210, 210);
                paint.StrokeWidth = ConvertToDevicePixel(AxisOX.XAxisHeight, AxisTag.X);
                paint.StrokeCap = SKStrokeCap.Butt;

                float posY = GraphRegionDraw.Height / 2;

                scrollX = ConvertToDevicePixel(scrollX, AxisTag.X);

                float left = GraphRegion.Left;
                float right = GraphRegionDraw.Right;
                // The unscrolled case with no extra width draws the line from GraphRegion.Left to
                // GraphRegion.Right.
                if (scrollX == 0 && GraphRegion.Right == GraphRegionDraw.Width - (int)ConvertToDevicePixel((float)InnerChart.Right, AxisTag.X))
                {
                    right = GraphRegion.Right;
                }
                else if (scrollX < 0) //move to left
                {
                    // A negative scroll moves the line's start to the right by the scroll amount.
                    left = GraphRegion.Left - scrollX;
                }
                else //move to right
                {
                    // A positive scroll moves the start left, clamped at 0; once the content end
                    // falls inside the view, the line stops there. Example: region 60 to 2100,
                    // width 1080 and scroll 1200 give a line from 0 to 900.
                    left = (left - scrollX) > 0 ? left - scrollX : 0;
                    if ((scrollX + GraphRegionDraw.Width) >= GraphRegion.Right)
                    {
                        right = GraphRegion.Right - scrollX;
                    }
                }
                canvas.DrawLine(left, posY, right, posY, paint);

                using (SKPaint axisOXTextPaint = new SKPaint())
                using (SKPaint paintLineIndex = new SKPaint())
                {
                    axisOXTextPaint.Style = SKPaintStyle.Fill;
                    axisOXTextPaint.Color = new SKColor(179, 179, 179);
                    axisOXTextPaint.TextSize = ConvertToDevicePixel(11, AxisTag.X);
                    axisOXTextPaint.TextAlign = SKTextAlign.Center;
                    axisOXTextPaint.IsAntialias = true;
                    axisOXTextPaint.Typeface = NormalTypeface;

                    paintLineIndex.Style = SKPaintStyle.Stroke;
                    paintLineIndex.Color = new SKColor(179, 179, 179);
                    paintLineIndex.StrokeWidth = ConvertToDevicePixel(1, AxisTag.X);
                    paintLineIndex.StrokeCap = SKStrokeCap.Butt;



                    // Ticks start at the bottom edge of the axis stroke; the label row is placed
                    // using the height of the first column only, so ColDatas needs at least one
                    // entry.
                    float yOfLineIndex = posY + paint.StrokeWidth / 2;
                    float yOfLableIndex = (yOfLineIndex + ConvertToDevicePixel((float)AxisOX.ColDatas[0].Height, AxisTag.Y));
                    for (int i = 0, size = AxisOX.ColDatas.Count; i < size; i++)
                    {
                        // Positions come back in content coordinates; the visibility test compares
                        // them with the scrolled window, and drawing subtracts scrollX.
                        float x = AxisOX.LabelIndexPos(i, GraphRegion);
                        if (scrollX <= x && x <= GraphRegionDraw.Right + scrollX)
                        {


                            //Line index
                            canvas.DrawLine(x - scrollX, yOfLineIndex, x - scrollX, yOfLineIndex + ConvertToDevicePixel((float)AxisOX.ColDatas[i].Height, AxisTag.Y), paintLineIndex);

                            // Only the first and last labels are clamped, so that they are not cut
                            // off at the content edges; the clamp works before the scroll is
                            // subtracted.
                            if (i == 0 || i == (size - 1))
                            {
                                SKRect textBoundary = new SKRect();
                                axisOXTextPaint.MeasureText(AxisOX.ColDatas[i].Value, ref textBoundary);
                                x = CalculatePosOfTextIfOutsideContent(x, textBoundary.Width);
                            }

                            //Label index
                            canvas.DrawText(AxisOX.ColDatas[i].Value,
                               x - scrollX,
                               yOfLableIndex + ConvertToDevicePixel(8, AxisTag.Y) + axisOXTextPaint.TextSize / 2,
                               axisOXTextPaint);

                        }
                    }

                    // save axis y position to draw value
                    AxisOX.Y = yOfLineIndex + ConvertToDevicePixel((float)AxisOX.ColDatas[0].Height, AxisTag.Y);
                }
            }
        }
        /// <summary>
        /// Draws nothing unless tag is a PeriodicService. Each marker is skipped only when its
        /// content x is left of the scroll offset; no right-side check is made.
        /// </summary>
        public void DrawMarker(SKImageInfo info, SKSurface surface, SKCanvas canvas, object tag, float scrollX)
        {
            var periodicData = tag as CyvoBex.Models.PeriodicService;

            if (periodicData == null)
            {
                return;
            }
            scrollX = ConvertToDevicePixel(scrollX, AxisTag.X);
            // A ServicesNotice of 2 selects the first colour of each pair and any other value the
            // second; cl colours the connecting line and colorText the replacement label.
            SKColor cl = ServicesNotice == 2 ? SKColor.Parse("#FF6600") : SKColor.Parse("#33CC99");
            SKColor colorText = ServicesNotice == 2 ? SKColor.Parse("#EB0C0C") : SKColor.Parse("#000000");
            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.Color = cl;
                paint.StrokeWidth = ConvertToDevicePixel(AxisOX.XAxisHeight, AxisTag.X);
                paint.StrokeCap = SKStrokeCap.Butt;

                // Integer half of GraphRegion's height, which equals the axis line's y in DrawAxis
                // because both regions share the same top and bottom insets.
                float posY = GraphRegion.Height / 2;

                //Draw line connect marker
                if (Chart.CurrentValue != null && Chart.ReplacementValue != null)
                {
                    // The connecting segment is drawn when both values exist and at least one end
                    // is not left of the scroll; its other end may lie off-screen.
                    float valueXCurrent = AxisOX.ValuePos((float)Chart.CurrentValue, GraphRegion);
                    float valueXTotalReplace = AxisOX.ValuePos((float)Chart.ReplacementValue, GraphRegion);
                    if (Math.Max(valueXCurrent, valueXTotalReplace) >= scrollX)
                    {

                        canvas.DrawLine(
                            valueXCurrent - scrollX, posY,
                            valueXTotalReplace - scrollX, posY,
                            paint);
                    }
                }

                //Draw icon for currentValue
                float MarkerWidth = ConvertToDevicePixel(Marker_Width, AxisTag.X);
                // The current and replacement bitmaps have their bottom edge on AxisOX.Y, the tick
                // bottom saved by DrawAxis.
                float MarkerHeight = ConvertToDevicePixel(Marker_Height, AxisTag.Y);
                if (Chart.CurrentValue != null)
                {
                    float valueXCurrent = AxisOX.ValuePos((float)Chart.CurrentValue, GraphRegion);
                    if (valueXCurrent >= scrollX)
                    {
                        canvas.DrawBitmap(bitmapPeriodicCurrent,
                            new SKRect(valueXCurrent - scrollX - MarkerWidth / 2, AxisOX.Y - (MarkerHeight),
                            valueXCurrent - scrollX + MarkerWidth / 2, AxisOX.Y));
                    }
                }


                //Draw icon and label for replacementValue 
                if (Chart.ReplacementValue != null)
                {
                    // The replacement marker has a label drawn 3 units above the top of its
                    // bitmap.
                    float valueXReplace = AxisOX.ValuePos((float)Chart.ReplacementValue, GraphRegion);
                    if (valueXReplace >= scrollX)
                    {
                        canvas.DrawBitmap(bitmapPeriodicReplace,
                       new SKRect(valueXReplace - scrollX - MarkerWidth / 2, AxisOX.Y - (MarkerHeight),
                        valueXReplace - scrollX + MarkerWidth / 2, AxisOX.Y));

                        //Label
                        using (SKPaint markerLabelPaint = new SKPaint())
                        {
                            markerLabelPaint.Style = SKPaintStyle.Fill;
                            markerLabelPaint.Color = colorText;
                            markerLabelPaint.TextSize = ConvertToDevicePixel(12, AxisTag.X);
                            markerLabelPaint.TextAlign = SKTextAlign.Center;
                            markerLabelPaint.IsAntialias = true;
                            markerLabelPaint.Typeface = NormalTypeface;

                            string label = "";
                            // Time shows ReplacementScheduleTime as plain text; any other type
                            // shows ReplacementScheduleDay in the PeriodicService_FormartMonthDate
                            // pattern.
                            if (DataType == PeriodicServiceDetail.GraphTypes.Time)
                            {
                                label = periodicData.ReplacementScheduleTime.ToString();
                            }
                            else
                            {
                                label = Utility.FormatDateTime(periodicData.ReplacementScheduleDay, AppResources.PeriodicService_FormartMonthDate);
                            }

                            SKRect textBoundary = new SKRect();
                            markerLabelPaint.MeasureText(label, ref textBoundary);

                            // The label x is clamped in content coordinates before the scroll is
                            // subtracted; the reassigned value is used only for the text.
                            valueXReplace = CalculatePosOfTextIfOutsideContent(valueXReplace, textBoundary.Width);
                            canvas.DrawText(label,
                                                valueXReplace - scrollX,
                                                AxisOX.Y - (MarkerHeight) - ConvertToDevicePixel(3, AxisTag.Y),
                                                markerLabelPaint);
                        }
                    }
                }

                // Draw icon, label for HIstory
                if (Chart.lstHistory != null && Chart.lstHistory.Count > 0)
                {
                    // Each history entry draws its key as white text centred inside a bitmap whose
                    // bottom sits on the axis line, unlike the current and replacement markers,
                    // which sit on AxisOX.Y.
                    using (SKPaint markerLabelPaint = new SKPaint())
                    {
                        markerLabelPaint.Style = SKPaintStyle.Fill;
                        markerLabelPaint.Color = new SKColor(255, 255, 255);
                        markerLabelPaint.TextSize = ConvertToDevicePixel(12, AxisTag.X);
                        markerLabelPaint.TextAlign = SKTextAlign.Center;
                        markerLabelPaint.IsAntialias = true;
                        markerLabelPaint.Typeface = NormalTypeface;

                        SKRect textBoundary = new SKRect();
                        var markerWidth = ConvertToDevicePixel(History_Width, AxisTag.X);
                        var markerHeight = ConvertToDevicePixel(History_Height, AxisTag.Y);
                        foreach (KeyValuePair<int, double> obj in Chart.lstHistory)
                        {
                            // The dictionary value supplies the position and the integer key
                            // supplies the label.
                            float valueXReplace = AxisOX.ValuePos((float)obj.Value, GraphRegion);
                            if (valueXReplace >= scrollX)
                            {
                                canvas.DrawBitmap(bitmapPeriodicHistoryInfo,
                                    new SKRect(valueXReplace - scrollX - markerWidth / 2, posY - (markerHeight),
                                     valueXReplace - scrollX + markerWidth / 2, posY));

                                string label = obj.Key.ToString();

                                markerLabelPaint.MeasureText(label, ref textBoundary);
                                canvas.DrawText(label,
                                                    valueXReplace - scrollX,
                                                    posY - (markerHeight) / 2,
                                                    markerLabelPaint);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// One axis column: Value is the label text, and Height is the tick length in view units,
        /// converted when drawn.
        /// </summary>
        public class ColData
        {
            public string Value { get; set; }

            public double Height { get; set; }
        }

        /// <summary>
        /// Maps values linearly from MinValue to MaxValue across a region and spaces the ColDatas
        /// ticks evenly; Y is written by DrawAxis for DrawMarker to read.
        /// </summary>
        public class Axis
        {
            public int MaxValue;
            public int MinValue;

            public float XAxisHeight;

            public List<ColData> ColDatas;
            public float StepWidth;
            public float Y;

            public float LabelIndexPos(int index, SKRectI region)
            {
                // The first tick sits at Left and the last at Right. Example: 5 columns over 800
                // pixels give a step of 200, so index 3 is at Left + 600. A single column makes
                // the divisor zero.
                float stepWidth = (float)region.Width / (float)(ColDatas.Count - 1);

                return region.Left + index * stepWidth;
            }
            public float ValuePos(float value, SKRectI region)
            {
                // The offset is divided by MaxValue - MinValue, so the scale spans the region for
                // any range. Equal MaxValue and MinValue give a division by zero, which yields
                // Infinity or NaN rather than an exception. Example: Min 0, Max 1000, value 250
                // and width 800 give Left + 200.
                float width = (((value - MinValue) * 1.0f) / ((MaxValue - MinValue) * 1.0f)) * region.Width;
                return region.Left + width;
            }
        }

        /// <summary>
        /// CurrentValue and ReplacementValue are optional and each is drawn only when set;
        /// lstHistory maps an integer label to an axis value, and its enumeration order defines the
        /// hit-test indices.
        /// </summary>
        public class ChartData
        {
            public Axis axis;
            public List<double> Values;
            public double? CurrentValue;
            public double? ReplacementValue;
            public Dictionary<int, double> lstHistory;
        }

        /// <summary>
        /// The bundle passed to SetData; only Axis, ChartData and dataType are copied from it.
        /// </summary>
        public class ChartDefine
        {
            public ChartData ChartData;
            public Axis Axis;
            public CyvoBex.Models.PeriodicService PeriodicData;
            public PeriodicServiceDetail.GraphTypes dataType;
        }

        /// <summary>
        /// Selects which scale factor ConvertToDevicePixel applies: X for widths and horizontal
        /// offsets, Y for heights and vertical offsets.
        /// </summary>
        public enum AxisTag
        {
            X = 0,
            Y
        }
    }
}
