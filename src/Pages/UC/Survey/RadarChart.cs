/*
 * Draws a radar chart of survey ratings on a SkiaSharp canvas and shows a popup for a tapped
 * question. SetData stores the records and counts the id-0 records as the questions. SetupDraw
 * then fixes the center and radius in device pixels, and the drawing and hit-test code places each
 * point through GetCoordinateByCornerAndLevel. DrawAxis draws the grid, the level numbers and the
 * question boxes, and DrawCharts fills the baseline polygon and can overlay one other series in
 * red. HitTestForWindow finds a tapped box, CalculationWindowInfoRect lays out the popup, and
 * DrawWindowInfo paints it with the bitmaps that LoadBitmap must decode first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC.Survey
{
    public class RadarChart : Chart
    {
        /// <summary>
        /// Distance in device pixels from the center to the ring where the question boxes sit
        /// (level totalChoices + 1). SetupDraw sets it, so it is 0 until then.
        /// </summary>
        public double radius = 0;

        /// <summary>
        /// Input passed to SetData.
        /// </summary>
        public class RadarChartDefine
        {
            public double radius;
            /// <summary>
            /// Number of rating levels. The grid draws one ring per level, from 1 to totalChoices.
            /// </summary>
            public int totalChoices;
            /// <summary>
            /// Records with id 0 are the baseline series, one per question in drawing order;
            /// records with any other id belong to a comparison series.
            /// </summary>
            public List<RadarChart.RadarChartData> Data;
            /// <summary>
            /// Series to overlay on the baseline. Null or 0 means only the baseline is shown.
            /// </summary>
            public int? id;
            /// <summary>
            /// Base color of the grid lines. DrawAxis replaces its alpha with the animation factor.
            /// </summary>
            public SKColor BgStrockColor;
        }
        /// <summary>
        /// One question's rating within one series.
        /// </summary>
        public class RadarChartData
        {
            public int id;
            /// <summary>
            /// Number drawn inside the question's box at the outer ring.
            /// </summary>
            public int itemNo;
            public string itemValue;
            /// <summary>
            /// Used directly as the level along the question's spoke, on the same scale as the grid
            /// rings.
            /// </summary>
            public double averageEvaluation;
            public SKColor colorValue;
            public SKColor textColor;
        }

        private int totalChoices;
        /// <summary>
        /// Count of id-0 records. Each one gets a spoke, and the spokes are spaced evenly around
        /// the circle.
        /// </summary>
        private int totalQuestions;
        private int? showDataById;
        private SKPoint center;
        private SKColor bgColor;
        private List<RadarChartData> Data;

        /// <summary>
        /// Size of a question box in view units. It is converted to device pixels whenever it is
        /// used.
        /// </summary>
        private const int Question_bound_h = 18;
        private const int Question_bound_w = 23;
        /// <summary>
        /// Size of the popup arrow bitmap in view units.
        /// </summary>
        private const int WindowInfoArrow_Width = 19;
        private const int WindowInfoArrow_Height = 16;
        private const int WindowInfoContent_Width = 190;
        private const int WindowInfoContent_Height = 37;

        private SKBitmap bitmapWindowInfoArrow;
        private SKBitmap bitmapWindowInfoArrowUp;
        private SKBitmap bitmapWindowInfoContent;

        /// <summary>
        /// Angle b starts straight up and turns clockwise: x uses sin, and y subtracts cos because
        /// canvas y grows downward. Level totalChoices + 1 lands exactly on radius. Example: 4
        /// questions, totalChoices 5, index 1, level 3 gives b = π/2, which puts the point
        /// radius·3/6 to the right of center.
        /// </summary>
        public SKPoint GetCoordinateByCornerAndLevel(int index, double level)
        {
            double b = 2 * Math.PI * index / totalQuestions;
            float x = (float)(center.X + Math.Sin(b) * radius * level / (totalChoices+1));
            float y = (float)(center.Y - Math.Cos(b) * radius * level / (totalChoices + 1));
            return new SKPoint(x, y);
        }

        /// <summary>
        /// The define must be a RadarChartDefine with non-null Data. The cast yields null
        /// otherwise, and the next line then throws.
        /// </summary>
        public override void SetData(object define)
        {
            RadarChartDefine o = define as RadarChartDefine;
            this.totalChoices = o.totalChoices;
            this.Data = o.Data;
            this.bgColor = o.BgStrockColor;
            this.totalQuestions = o.Data.Count(d => d.id == 0);
            this.showDataById = o.id;
        }
        /// <summary>
        /// ConvertScale maps view units to device pixels, so it must be set before any
        /// ConvertToDevicePixel call in this method or in the drawing methods.
        /// </summary>
        public override void SetupDraw(SKCanvasView canvasView, SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            base.SetupDraw(canvasView, info, surface, canvas);
            ConvertScaleX = (float)info.Width / (float)canvasView.Width;
            ConvertScaleY = (float)info.Height / (float)canvasView.Height;

            GraphRegion = new SKRectI(
               left: (int)ConvertToDevicePixel((float)InnerChart.Left, AxisTag.X),
               top: (int)ConvertToDevicePixel((float)InnerChart.Top, AxisTag.Y),
               right: info.Width - (int)ConvertToDevicePixel((float)InnerChart.Right, AxisTag.X),
               bottom: info.Height - (int)ConvertToDevicePixel((float)InnerChart.Bottom, AxisTag.Y));

            // The radius leaves 56 view units across the smaller side, which is 28 on each side,
            // so the question boxes at the outer ring stay on screen.
            center = new SKPoint(info.Width / 2, info.Height / 2);
            radius = (float)((Math.Min(info.Width, info.Height) - ConvertToDevicePixel(56f, AxisTag.X)) / 2f);
        }
        /// <summary>
        /// Decodes the three embedded PNGs used by DrawWindowInfo: a downward arrow, the content
        /// background and an upward arrow.
        /// </summary>
        public override void LoadBitmap()
        {
            var assembly = GetType().GetTypeInfo().Assembly;

            var resourceID = "CyvoBex.Images.periodic_window_info_arrow.png";
            using (Stream stream = assembly.GetManifestResourceStream(resourceID))
            {
                using (var s = new SKManagedStream(stream))
                {
                    bitmapWindowInfoArrow = SKBitmap.Decode(s);
                }
            }

            resourceID = "CyvoBex.Images.periodic_window_info_content.png";
            using (Stream stream = assembly.GetManifestResourceStream(resourceID))
            {
                using (var s = new SKManagedStream(stream))
                {
                    bitmapWindowInfoContent = SKBitmap.Decode(s);
                }
            }

            resourceID = "CyvoBex.Images.periodic_window_info_arrow_up.png";
            using (Stream stream = assembly.GetManifestResourceStream(resourceID))
            {
                using (var s = new SKManagedStream(stream))
                {
                    bitmapWindowInfoArrowUp = SKBitmap.Decode(s);
                }
            }
        }

        /// <summary>
        /// Draws each id-0 record's colored box on the outer ring (level totalChoices + 1),
        /// centered on its spoke, with itemNo centered inside. Boxes use list order, which is the
        /// same order as the spokes.
        /// </summary>
        public void DrawRactangle(SKCanvas canvas)
        {
            if (Data == null) return;
            var cornerData = Data.Where(o => o.id == 0).ToList();
            var total = cornerData.Count;
            if (total == 0)
            {
                return;
            }

            using (var strokePaint = new SKPaint())
            {
                strokePaint.Style = SKPaintStyle.Fill;

                using (var textPaint = new SKPaint())
                {
                    textPaint.Style = SKPaintStyle.Fill;
                    textPaint.TextSize = ConvertToDevicePixel(14f, AxisTag.X);
                    textPaint.TextAlign = SKTextAlign.Center;
                    textPaint.IsAntialias = true;							   
					textPaint.Typeface = NormalTypeface;

                    var Question_bound_w_d = ConvertToDevicePixel(Question_bound_w, AxisTag.X);
                    var Question_bound_h_d = ConvertToDevicePixel(Question_bound_h, AxisTag.Y);

                    for (int i = 0; i < total; i++)
                    {
                        textPaint.Color = cornerData[i].textColor;
                        strokePaint.Color = cornerData[i].colorValue;
                        SKPoint isKPoint = GetCoordinateByCornerAndLevel(i, (totalChoices) + 1);
                        string s = cornerData[i].itemNo.ToString();
                        canvas.DrawRect(new SKRect(
                            isKPoint.X - Question_bound_w_d/2,
                            isKPoint.Y - Question_bound_h_d/2,
                            isKPoint.X + Question_bound_w_d/2,
                            isKPoint.Y + Question_bound_h_d/2), strokePaint);
                        DrawTextWithDetectEncode(canvas, s, isKPoint.X, isKPoint.Y, textPaint, Align.Center, Align.Center);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a closed outline through the points: each point connects to the next, and the last
        /// connects back to the first. Each vertex gets a white dot over a black one 1.5 times
        /// larger, and the animation factor scales both dots.
        /// </summary>
        private void DrawChartLine(SKCanvas canvas, SKPaint linePaint, SKPaint pointPaint, SKPoint[] sKPoints, bool animation = true)
        {
            if (sKPoints == null || sKPoints.Length == 0) return;
            float kAnimation = animation ? KAnimation : 1f;
            var count = sKPoints.Length;
            for (int i = 0; i < count; i++)
            {
                var j = i == count - 1 ? 0 : i + 1;
                canvas.DrawLine(sKPoints[i], sKPoints[j], linePaint);
                // Point 0 is skipped here and dotted at the end, because the closing line from the
                // last point to point 0 is drawn later and would cover an earlier dot.
                if (i != 0)
                {
                    pointPaint.Color = SKColors.Black;
                    canvas.DrawCircle(sKPoints[i], ConvertToDevicePixel(2f, AxisTag.X) * 1.5f * kAnimation, pointPaint);
                    pointPaint.Color = SKColors.White;
                    canvas.DrawCircle(sKPoints[i], ConvertToDevicePixel(2f, AxisTag.X) * kAnimation, pointPaint);
                }
                if (i == count - 1)
                {
                    pointPaint.Color = SKColors.Black;
                    canvas.DrawCircle(sKPoints[0], ConvertToDevicePixel(2f, AxisTag.X) * 1.5f * kAnimation, pointPaint);
                    pointPaint.Color = SKColors.White;
                    canvas.DrawCircle(sKPoints[0], ConvertToDevicePixel(2f, AxisTag.X) * kAnimation, pointPaint);
                }
            }
        }

        /// <summary>
        /// Takes the records with the given id in list order and uses the i-th record's rating for
        /// spoke i. That series needs at least totalQuestions records. Returns null when Data is
        /// empty.
        /// </summary>
        private SKPoint[] getPointsValueByCompanyIdWidhAnimation(int id, bool isAnimation = true)
        {
            if (Data == null || Data.Count == 0)
            {
                return null;
            }
            var filterData = Data.Where(o => o.id == id).ToList();
            var _0Points = new SKPoint[totalQuestions];

            for (int i = 0; i < totalQuestions; i++)
            {
                var values0 = GetCoordinateByCornerAndLevel(i, filterData[i].averageEvaluation);
                // Pulls each point toward the center by KAnimation, so the polygon grows out from
                // the middle. Example: a point 60 px right of center with KAnimation 0.5 is drawn
                // 30 px right of center.
                var x = center.X + (values0.X - center.X) * (isAnimation ? KAnimation : 1f);
                var y = center.Y + (values0.Y - center.Y) * (isAnimation ? KAnimation : 1f);
                _0Points[i] = new SKPoint(x, y);
            }
            return _0Points;
        }


        /// <summary>
        /// isDrawByBackgroud picks the pass. With a comparison id set, the background pass fills
        /// the baseline and the other pass draws the red comparison outline. Without one, the
        /// baseline is drawn only in the non-background pass.
        /// </summary>
        public virtual void DrawCharts(SKImageInfo info, SKSurface surface, SKCanvas canvas, bool isDrawByBackgroud = false)
        {
            // The path runs from the center through every baseline point, back to point 0, then
            // back to the center. It is filled with translucent blue, and the black outline is
            // drawn on top.
            using (SKPath path = new SKPath() { FillType = SKPathFillType.EvenOdd })
            {
                using (var pathPaint = new SKPaint()
                {
                    IsAntialias = true,
                    Style = SKPaintStyle.StrokeAndFill,
                    Color = new SKColor(51, 179, 255, 70),
                    StrokeWidth = 5
                })
                {
                    using (var linePaint = new SKPaint()
                    {
                        Style = SKPaintStyle.Stroke,
                        StrokeWidth = ConvertToDevicePixel(2f, AxisTag.X),
                        StrokeCap = SKStrokeCap.Butt,
                        Color = SKColors.Black,
                    })
                    {
                        using (var pointPaint = new SKPaint()
                        {
                            Style = SKPaintStyle.Fill,
                            StrokeWidth = ConvertToDevicePixel(2f, AxisTag.X),
                        })
                        {
                            //company1
                            if (showDataById.HasValue && showDataById != 0)
                            {
                                if (isDrawByBackgroud)
                                {
                                    path.MoveTo(center);
                                    var _0Points = getPointsValueByCompanyIdWidhAnimation(0);
                                    for (int i = 0; i < totalQuestions; i++)
                                    {
                                        path.LineTo(_0Points[i]);
                                        if (i == totalQuestions - 1)
                                        {
                                            path.LineTo(_0Points[0]);
                                        }
                                    }
                                    path.LineTo(center);
                                    path.Close();
                                    canvas.DrawPath(path, pathPaint);
                                    DrawChartLine(canvas, linePaint, pointPaint, _0Points);
                                }
                            }
                            else
                            {
                                if (!isDrawByBackgroud)
                                {
                                    path.MoveTo(center);
                                    var _0Points = getPointsValueByCompanyIdWidhAnimation(0);
                                    for (int i = 0; i < totalQuestions; i++)
                                    {
                                        path.LineTo(_0Points[i]);
                                        if (i == totalQuestions - 1)
                                        {
                                            path.LineTo(_0Points[0]);
                                        }
                                    }
                                    path.LineTo(center);
                                    path.Close();
                                    canvas.DrawPath(path, pathPaint);
                                    DrawChartLine(canvas, linePaint, pointPaint, _0Points);
                                }
                            }

                            //company2
                            if (!isDrawByBackgroud && showDataById.HasValue && showDataById != 0)
                            {
                                // If no record has the comparison id, the method returns and draws
                                // nothing more.
                                if (!Data.Exists(o => o.id == (showDataById ?? default)))
                                {
                                    return;
                                }
                                // linePaint is local to this call, so turning it red affects only
                                // the comparison outline.
                                linePaint.Color = SKColors.Red;
                                var _1Points = getPointsValueByCompanyIdWidhAnimation((showDataById ?? default));
                                DrawChartLine(canvas, linePaint, pointPaint, _1Points);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Alpha follows KAnimation, so the grid fades in as the animation runs.
        /// </summary>
        public override void DrawAxis(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            //draw line
            using (var strokePaint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = new SKColor(bgColor.Red, bgColor.Green, bgColor.Blue, (byte)(255d * KAnimation)),
                StrokeWidth = ConvertToDevicePixel(1f, AxisTag.X),
                StrokeCap = SKStrokeCap.Butt,
            })
            {
                using (var textPaint = new SKPaint()
                {
                    Style = SKPaintStyle.Fill,
                    Color = new SKColor(0,
                                        102,
                                        204),
                    TextSize = ConvertToDevicePixel(14f, AxisTag.X),
                    TextAlign = SKTextAlign.Center,
                    IsAntialias = true,
                    Typeface = NormalTypeface
                })
                {
                    using (var strockPaint2 = new SKPaint()
                    {
                        Style = SKPaintStyle.Fill,
                        StrokeWidth = ConvertToDevicePixel(2f, AxisTag.X),
					})
                    {
                        // For each ring at level i + 1, joins consecutive spokes j - 1 and j, then
                        // closes the ring from the last spoke back to spoke 0. At least two
                        // questions are needed, because the inner loop starts at 1.
                        for (int i = 0; i < (totalChoices); i++)
                        {
                            SKPoint sKPoint;
                            SKPoint sKPointBefore = GetCoordinateByCornerAndLevel(0, i + 1);
                            for (int j = 1; j < totalQuestions; j++)
                            {
                                sKPoint = sKPointBefore;
                                sKPointBefore = GetCoordinateByCornerAndLevel(j, i + 1);
                                canvas.DrawLine(sKPoint, sKPointBefore, strokePaint);
                                if (j == (totalQuestions - 1))
                                {
                                    canvas.DrawLine(sKPointBefore, GetCoordinateByCornerAndLevel(0, i + 1), strokePaint);
                                }
                                // On the outermost ring, also draws the spokes from the center.
                                // The spoke to sKPoint covers corners 0 to n - 2, and the final
                                // branch adds corner n - 1.
                                if (i == (totalChoices) - 1)
                                {
                                    canvas.DrawLine(center, sKPoint, strokePaint);
                                    if (j == (totalQuestions - 1))
                                    {
                                        canvas.DrawLine(center, sKPointBefore, strokePaint);
                                    }
                                }
                            }
                        }

                        // Writes the level numbers 1 to totalChoices beside spoke 0, which points
                        // straight up, offset 10 units to the left.
                        for (int i = 0; i < (totalChoices); i++)
                        {
                            string s = (i + 1).ToString();
                            SKPoint isKPoint = GetCoordinateByCornerAndLevel(0, i + 1);
                            DrawTextWithDetectEncode(canvas, s,
                                isKPoint.X - ConvertToDevicePixel(10f, AxisTag.X),
                                isKPoint.Y,
                                textPaint, Align.Center, Align.Center);
                        }
                        // The question boxes are drawn last so they sit on top of the grid lines.
                        DrawRactangle(canvas);
                    }
                }
            }
        }

        /// <summary>
        /// The hit area is a square 1.5 times the box width on each side, centered on each question
        /// box. All questions are checked, so the last overlapping box wins. The ref outputs are
        /// changed only on a hit, and chartInstance is never set.
        /// </summary>
        public override bool HitTestForWindow(SKPoint location, ref object chartInstance, ref int indexOfValue, ref float xWind, ref float yWind)
        {
            if (Data == null || Data.Count == 0)
            {
                return false;
            }
            var Question_bound_w_device = ConvertToDevicePixel(Question_bound_w, AxisTag.X) * 1.5f;
            var result = false;
            for (int i = 0; i < totalQuestions; i++)
            {
                SKPoint isKPoint = GetCoordinateByCornerAndLevel(i, totalChoices + 1);
                if (Math.Abs(location.X - isKPoint.X) <= (Question_bound_w_device / 2)
                    && Math.Abs(location.Y - isKPoint.Y) <= (Question_bound_w_device / 2))
                {
                    xWind = isKPoint.X;
                    yWind = isKPoint.Y;
                    indexOfValue = i;
                    result = true;
                }
            }
            return result;
        }

        public void DrawWindowInfo(SKCanvas canvas, int index, SKRect sKRectArrow, SKRect sKRectContent, bool isUp)
        {
            // index is a position among the id-0 records, as returned by HitTestForWindow.
            var data = Data.Where(o => o.id == 0).ToList()[index];
            string sss = data.itemValue + Environment.NewLine + data.averageEvaluation.ToString();
            // The rectangles come from CalculationWindowInfoRect. The content bitmap is stretched
            // to fill whatever size was computed there.
            canvas.DrawBitmap(isUp ? bitmapWindowInfoArrowUp : bitmapWindowInfoArrow, sKRectArrow, null);
            canvas.DrawBitmap(bitmapWindowInfoContent, sKRectContent, null);

            DrawText(canvas, sss, sKRectContent);
        }

        /// <summary>
        /// Returns the arrow rectangle and writes the content rectangle and the flip flag through
        /// ref. The arrow is centered horizontally on (x, y), with its top at y, unless the popup
        /// has to flip upward.
        /// </summary>
        public SKRect CalculationWindowInfoRect(int index, float x, float y, ref SKRect skRectContent, ref bool isUp)
        {
            // This works out to 2·radius, which caps the popup at roughly the chart's diameter.
            var maxContentWidth = ((float)(6 * radius / 3));

            var data = Data.Where(o => o.id == 0).ToList()[index];
            string sss = data.itemValue + Environment.NewLine + data.averageEvaluation.ToString();

            using (var textPaint = new SKPaint()
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.White,
                TextSize = ConvertToDevicePixel(14f, AxisTag.X),
                TextAlign = SKTextAlign.Center,
                IsAntialias = true,
            })
            {
                // The width is measured from itemValue only. It is clamped to the cap, or widened
                // by one TextSize when it fits.
                List<TextWithTypeFace> textWithTypeFaces = detectStringInputByTypeFace(data.itemValue, textPaint);
                float strWidth = 0;
                foreach (var textWithTypeFace in textWithTypeFaces)
                {
                    strWidth += textWithTypeFace.width;
                }
                if (strWidth > maxContentWidth)
                {
                    strWidth = maxContentWidth;
                }
                else
                {
                    strWidth += textPaint.TextSize;
                }

                var sW = ConvertToDevicePixel(WindowInfoArrow_Width, AxisTag.X);
                var sH = ConvertToDevicePixel(WindowInfoArrow_Height, AxisTag.Y);

                var xStart = x - sW / 2;
                var yStart = y;

                // Line height is 1.2·TextSize, and incH is the height of all wrapped lines of the
                // full two-line text.
                var step = textPaint.TextSize * 1.2f;
                var totalValues = SplitLines(sss, textPaint, strWidth).Count();
                var incH = totalValues * step;

                // GraphRegion.Right plus the right inset brings this back to roughly the canvas's
                // right edge.
                var incWAll = GraphRegion.Right + ConvertToDevicePixel((float)InnerChart.Right, AxisTag.X);
                float incWL = 0;
                float yRTop = yStart + sH;
                int incW = 2;

                var incWt = textPaint.TextSize * 0.4f;
                var incWb = textPaint.TextSize * 0.2f;
                // Adds 0.4·TextSize of left padding and 0.2·TextSize of right padding. DrawText
                // later indents by the same 0.4.
                strWidth += incWt + incWb;
                // The popup is centered on x, shifted 2 px right, when it fits. Otherwise it is
                // pinned 2 px inside the right edge or placed at x = 2. Example: x = 50 and width
                // 200 overflow on the left, so the left edge is 2.
                if (x - (strWidth / 2) >= 0 && x + (strWidth / 2) <= incWAll)
                {
                    incWL = x - (strWidth / 2) + incW;
                }
                else if (x + (strWidth / 2) > incWAll)
                {
                    incWL = (incWAll - strWidth - incW);
                }
                else
                {
                    incWL = incW;
                }

                // The popup flips above the point when the text below the arrow would pass the
                // graph bottom. Example: y 1000, sH 48 and incH 96 give 1144, which exceeds a
                // bottom of 1100. The arrow top then moves to 952 and the content spans upward
                // from 856.
                isUp = yStart + sH + incH > GraphRegion.Bottom;
                if (isUp)
                {
                    yStart = y - sH;
                    yRTop = yStart - incH;
                }

                skRectContent.Left = incWL;
                skRectContent.Right = incWL + strWidth;
                skRectContent.Top = yRTop;
                // Adds half a TextSize below the last line as a bottom margin.
                skRectContent.Bottom = yRTop + incH + (textPaint.TextSize * 0.5f);

                return new SKRect(xStart, yStart, xStart + sW, yStart + sH);
            }
        }


        /// <summary>
        /// Wraps the text to the area width minus the 0.4·TextSize indent. It places each line's
        /// bottom one line height (1.2·TextSize) below the previous one, starting from area.Top.
        /// </summary>
        private void DrawText(SKCanvas canvas, string text, SKRect area)
        {
            using (var textPaint = new SKPaint()
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.White,
                TextSize = ConvertToDevicePixel(14f, AxisTag.X),
                TextAlign = SKTextAlign.Center,
                IsAntialias = true
            })
            {
                var incW = textPaint.TextSize * 0.4f;
                var step = textPaint.TextSize * 1.2f;
                var lines = SplitLines(text, textPaint, area.Width - incW);
                var total = lines.Count();
                float incH = area.Top;
                float initX = area.Left + incW;
                foreach (var line in lines)
                {
                    incH += step;
                    DrawTextWithDetectEncode(canvas, line.Value, initX,
                                   incH, textPaint,
                                  Align.Left, Align.Bottom);
                }
            }
        }
    }
}
