/*
 * Draws a pie chart of survey answers with SkiaSharp, using Chart's scaling and text helpers.
 * SetData stores the list, and SetupDraw computes the scale factors, graph region, center and
 * radius from the canvas. DrawCharts then fills one slice per item clockwise from the top and
 * labels each slice above 10 percent halfway along its middle radius. SetupDraw must run before
 * DrawCharts, since the radius, center and scales start at zero. Each sweep is multiplied by
 * KAnimation, and drawing assigns each item's CircleGraphColor.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyvoBex.Pages.UC.Survey
{
    public class CircleChart : Chart
    {
        /// <summary>
        /// Items to draw. SetData sets this to null when given anything other than a
        /// List&lt;SurveyStatisticModel&gt;, and DrawCharts treats null as nothing to draw.
        /// </summary>
        public List<SurveyStatisticModel> data;
        public float Radius;
        private SKPoint Center;
        public WindowInfoTypes windowInfoType;
        /// <summary>
        /// Maps a percentage of the circle to a point on its rim, clockwise from the top: 0 gives
        /// (Center.X, Center.Y − Radius) and 25 gives (Center.X + Radius, Center.Y).
        /// </summary>
        public SKPoint GetPointByPercent(double percent)
        {
            var angle = -2 * Math.PI * percent / 100;
            var x = (float)(Center.X - Math.Sin(angle) * Radius);
            var y = (float)(Center.Y - Math.Cos(angle) * Radius);
            return new SKPoint(x, y);
        }
        public override void SetData(object define)
        {
            data = define as List<SurveyStatisticModel>;
        }

        /// <summary>
        /// Does not call the base SetupDraw, so LoadBitmap is not invoked. The scale factors are
        /// pixels per view unit; for example, a 1080 px canvas in a 360-unit view gives 3.
        /// </summary>
        public override void SetupDraw(SKCanvasView canvasView, SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            ConvertScaleX = (float)info.Width / (float)canvasView.Width;
            ConvertScaleY = (float)info.Height / (float)canvasView.Height;           
            GraphRegion = new SKRectI((int)ConvertToDevicePixel((float)InnerChart.Left, Chart.AxisTag.X), (int)ConvertToDevicePixel((float)InnerChart.Top, Chart.AxisTag.Y), info.Width - (int)ConvertToDevicePixel((float)InnerChart.Right, Chart.AxisTag.X), info.Height - (int)ConvertToDevicePixel((float)InnerChart.Bottom, Chart.AxisTag.Y));
            // The center is the canvas center, not the graph region's center, and both halvings
            // here use integer division.
            this.Center = new SKPoint((float)(info.Width / 2), (float)(info.Height / 2));
            // The radius is half the graph region's pixel height, so the vertical InnerChart
            // margins set the pie's size.
            this.Radius = this.GraphRegion.Height / 2;
        }

        SKColor sKColor1 = SKColor.Parse("#4B64D6");
        SKColor sKColor2 = SKColor.Parse("#FF812D");
        SKColor sKColor3 = SKColor.Parse("#8C7EEB");
        SKColor sKColor4 = SKColor.Parse("#ADADAD");
        SKColor sKColor5 = SKColor.Parse("#FF4A4A");
        SKColor sKColor6 = SKColor.Parse("#3DAC2D");

        public override void DrawCharts(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            canvas.Clear();
            if (this.data == null || this.data.Count == 0)
                return;

            SKRect oval = new SKRect();
            oval.Left = (float)((double)this.Center.X - (double)this.Radius);
            oval.Top = (float)((double)this.Center.Y - (double)this.Radius);
            oval.Right = (float)((double)this.Center.X + (double)this.Radius);
            oval.Bottom = (float)((double)this.Center.Y + (double)this.Radius);

            // Skia angles run clockwise from the positive x axis, so -90 starts the first slice at
            // the top, which matches GetPointByPercent at 0.
            float angle = -90f;
            // angleForText adds up unscaled percentages to place labels, while angle adds up the
            // animated sweep degrees.
            double angleForText = 0;
            var selectColor = 1;
            var count = data.Count;
            SKPoint[] centerPointArr = new SKPoint[count];

            for (int i = 0; i < count; i++)
            {
                var item = data[i];
                // selectColor runs from 1 to 6 to pick a palette color. At 7 the default branch
                // resets it to 0 without assigning a color, so that item keeps its existing
                // CircleGraphColor, and the increment restarts the cycle at 1.
                switch (selectColor)
                {
                    case 1:
                        item.CircleGraphColor = sKColor1;
                        break;
                    case 2:
                        item.CircleGraphColor = sKColor2;
                        break;
                    case 3:
                        item.CircleGraphColor = sKColor3;
                        break;
                    case 4:
                        item.CircleGraphColor = sKColor4;
                        break;
                    case 5:
                        item.CircleGraphColor = sKColor5;
                        break;
                    case 6:
                        item.CircleGraphColor = sKColor6;
                        break;
                    default:
                        selectColor = 0;
                        break;
                }
                selectColor++;

                // For example, 25 percent with KAnimation 0.5 gives a 45° sweep.
                float sweepAngle = (float)(360 * (double)item.answerPercentage * KAnimation / 100);

                using (SKPath path = new SKPath())
                {
                    using (SKPaint paint = new SKPaint())
                    {
                        path.MoveTo(Center);
                        // A full circle is built from a 350° arc and a 10° arc, instead of one
                        // 360° sweep whose start and end points would coincide.
                        if (sweepAngle == 360)
                        {
                            path.ArcTo(oval, angle, 350, false);
                            angle += 350;
                            path.ArcTo(oval, angle, 10, false);
                            angle += 10;
                        }
                        else
                        {
                            path.ArcTo(oval, angle, sweepAngle, false);
                        }
                        path.Close();
                        paint.Style = SKPaintStyle.Fill;
                        // Gray is used when the item has no color set.
                        paint.Color = item.CircleGraphColor ?? SKColors.Gray;
                        canvas.DrawPath(path, paint);
                        // The label anchor is the rim point in the middle of this slice's animated
                        // sweep; for example, after 30 percent of earlier slices, a 20 percent
                        // slice at full animation anchors at 40 percent.
                        var pointCenter = this.GetPointByPercent(angleForText + item.answerPercentage * KAnimation / 2);
                        centerPointArr[i] = pointCenter;
                        angleForText += item.answerPercentage;
                        angle += sweepAngle;
                    }
                }
            }

            // Label text wider than the radius minus 10 view units is wrapped.
            var maxWidth = (Radius - this.ConvertToDevicePixel(10, Chart.AxisTag.X));
            using (SKPaint paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Fill;
                paint.TextSize = this.ConvertToDevicePixel(14, Chart.AxisTag.X);
                paint.TextAlign = SKTextAlign.Center;
                paint.IsAntialias = true;
                paint.Typeface = this.SpecialTypeface;
                paint.Color = SKColor.Parse("#f2f2f2");
                for (int i = 0; i < count; i++)
                {
                    var item = data[i];
                    SKRect textSize = new SKRect();
                    var point = centerPointArr[i];
                    // Only slices above 10 percent get labels.
                    if (item.answerPercentage > 10)
                    {
                        // Each label is centered halfway between the slice's rim anchor and the
                        // circle center.
                        var centerX = (point.X + Center.X) / 2;

                        var centerY = (point.Y + Center.Y) / 2;

                        if (this.windowInfoType == WindowInfoTypes.PeriodicInspection)
                        {
                            // PeriodicInspection slices show the item number and the item name
                            // joined by a period.
                            var textNumber = item.itemNo + "." + item.item;
                            paint.MeasureText(textNumber, ref textSize);
                            if (textSize.Width > maxWidth)
                            {
                                var lines = SplitLines(textNumber, paint, maxWidth);
                                var textSize1 = paint.TextSize;
                                var lengthSplit = lines.Count();
                                // The wrapped block is centered on centerY by starting half its
                                // height above it, then stepping down one text size per line and
                                // using each step as a baseline.
                                var fullHeight = lengthSplit * textSize1;
                                centerY -= fullHeight / 2;
                                for (int j = 0; j < lengthSplit; j++)
                                {
                                    textNumber = lines[j].Value;
                                    centerY += textSize1;
                                    DrawTextWithDetectEncode(canvas, textNumber, centerX, centerY, paint, Align.Center, Align.Bottom);
                                }
                            }
                            else
                            {
                                DrawTextWithDetectEncode(canvas, textNumber, centerX, centerY, paint, Align.Center, Align.Center);
                            }
                        }
                        else
                        {
                            // Other slice types show the item name above the answer count; the
                            // count's height is read first, because textSize is then reused to
                            // measure the name.
                            var AnswerCount = item.itemAnswerCount + AppResources.Survey_Statistics_People;
                            paint.MeasureText(AnswerCount, ref textSize);
                            var textHeight = textSize.Height;
                            var value = item.item;
                            paint.MeasureText(value, ref textSize);
                            if (textSize.Width > maxWidth)
                            {
                                var lines = SplitLines(value, paint, maxWidth);
                                var textSize1 = paint.TextSize;
                                // The block height includes the count line so that name and count
                                // stay centered together; for example, two lines at 42 px with a
                                // 30 px count give 114, so drawing starts 57 above center.
                                var fullHeight = lines.Count() * textSize1 + textHeight;
                                centerY -= fullHeight / 2;
                                foreach (var line in lines)
                                {
                                    value = line.Value;
                                    centerY += textSize1;
                                    DrawTextWithDetectEncode(canvas, line.Value, centerX, centerY, paint, Align.Center, Align.Bottom);
                                }
                                // When the name was wrapped, half a text size of gap is added
                                // before the count.
                                centerY += textSize1 / 2;
                            }
                            else
                            {
                                // A single-line name gets its baseline half its height above the
                                // center, and the count's baseline sits half the count's height
                                // below the center.
                                var centerYTemp = centerY - textSize.Height / 2;
                                DrawTextWithDetectEncode(canvas, value, centerX, centerYTemp, paint, Align.Center, Align.Bottom);
                            }
                            AnswerCount = item.itemAnswerCount + Resources.AppResources.Survey_Statistics_People;
                            var y = centerY + textHeight / 2;
                            DrawTextWithDetectEncode(canvas, AnswerCount, centerX, y, paint, Align.Center, Align.Bottom);
                        }

                    }
                }
            }
        }
    }
}
