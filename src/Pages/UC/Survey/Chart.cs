/*
 * Base class for SkiaSharp charts. It holds the view-to-pixel scale factors, graph region and
 * typefaces that subclasses share, and declares virtual hooks (SetData, SetupDraw, DrawCharts,
 * DrawAxis and the window-info methods) whose base bodies do nothing or return empty results. Its
 * concrete helpers measure, draw and wrap text that mixes Japanese and other characters.
 * detectStringInputByTypeFace splits a string into runs using Commons.Utility.IsJapanese and
 * measures each run with SpecialTypeface or NormalTypeface. GetWidthTextContent sums those widths,
 * DrawTextWithDetectEncode aligns and draws the runs, and SplitLines wraps text using the same
 * widths. A subclass must set the scale factors before any measuring, because Japanese runs get
 * padding scaled by ConvertScaleX.
 */
using Newtonsoft.Json;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC.Survey
{
    public class Chart
    {
        public enum ChartType
        {
          Bar = 0,
          Line = 1
        }
        public enum DisplayPos
        {
          None = 0,
          Left = 1,
          Right = 2,
          Bottom = 3,
          Top = 4
        }
        public enum AxisTag
        {
          X,
          Y
        }

        /// <summary>
        /// Used by DrawTextWithDetectEncode for both axes. Horizontally only Left and Center are
        /// distinct, and vertically only Center and Top; every other value falls to that switch's
        /// default branch.
        /// </summary>
        public enum Align
        {
            Left=0,
            Center=1,
            Right = 2,
            Top = 3,
            Bottom = 4
        }



        /// <summary>
        /// Margins in view units between the canvas edge and the graph region; a subclass converts
        /// them to pixels with ConvertToDevicePixel when it builds GraphRegion.
        /// </summary>
        public Thickness InnerChart;
        public Rectangle CurrentViewPort;
        public SKRectI GraphRegion;
        /// <summary>
        /// Pixels per view unit on each axis. Both stay 0 until a subclass's SetupDraw sets them,
        /// and until then ConvertToDevicePixel returns 0 and Japanese runs get no padding.
        /// </summary>
        public float ConvertScaleX;
        public float ConvertScaleY;
        /// <summary>
        /// Animation progress multiplier. CircleChart scales each slice's sweep and label angle by
        /// it, so 0 draws no slices and 1 draws full slices.
        /// </summary>
        public float KAnimation;
        public SKTypeface NormalTypeface;
        public SKTypeface SpecialTypeface;

        public Chart()
        {

            // NormalTypeface is assigned only on iOS, as the font matched for a Latin letter; on
            // other platforms it stays null.
            if (Device.RuntimePlatform == Device.iOS)
            {
               
                NormalTypeface = SKFontManager.Default.MatchCharacter('a');
            }
            // SpecialTypeface is the system font matched for this CJK character, and it is used
            // for every run classified as Japanese.
            SpecialTypeface = SKFontManager.Default.MatchCharacter('年');
        }

        /// <summary>
        /// Scales a length from view units to device pixels along the given axis; for example, 14
        /// with ConvertScaleX 3 gives 42.
        /// </summary>
        public float ConvertToDevicePixel(float width, Chart.AxisTag a)
        {
          return a == Chart.AxisTag.X ? width * this.ConvertScaleX : width * this.ConvertScaleY;
        }
        public virtual void LoadBitmap()
        {
        }

        public virtual void SetData(object define)
        {
        }

        public virtual void SetupDraw(SKCanvasView canvasView, SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            LoadBitmap();
        }

        public enum WindowInfoTypes
        {
          Radar,
          Hr,
          Bland,
          ServiceEvaluationPriority,
          MaintenanceReason,
          ImportanceInPurchasing,
          ExpectedService,
          PeriodicInspection
        }
        public enum WindowInfoLayoutType
        {
          left,
          middle,
          right
        }
        /// <summary>
        /// rectangle of the info window for a chart instance
        /// </summary>
        /// <param name="x">top point of related view in x</param>
        /// <param name="y">top point of related view in y</param>
        /// <param name="tag">data</param>
        /// <param name="bitMapPos">the position of window</param>
        /// <param name="maxWidth">the max width of window</param>
        /// <returns></returns>
        public virtual SKRect? GetWindowInfoRect(float x, float y, object tag, ref Chart.WindowInfoLayoutType bitMapPos, int? maxWidth = null)
        {
            // Base charts have no info window, so an empty nullable with no rectangle is returned.
            return new SKRect?();
        }
        /// <summary>
        /// draws the info window
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="tag"></param>
        /// <param name="rect"></param>
        /// <param name="pos"></param>
        public virtual void DrawWindowInfo(SKCanvas canvas, object tag, SKRect rect, Chart.WindowInfoLayoutType pos)
        {
        }
        /// <summary>
        /// for tap to show window or hide window if tap outside of the rectangle
        /// </summary>
        /// <param name="location">tapposition</param>
        /// <param name="chartInstance">the class chart to show window info</param>
        /// <param name="indexOfValue">value index</param>
        /// <param name="xWind"></param>
        /// <param name="yWind"></param>
        /// <returns></returns>
        public virtual bool HitTestForWindow(SKPoint location, ref object chartInstance, ref int indexOfValue, ref float xWind, ref float yWind)
        {
            // Base charts never report a hit.
            return false;
        }
        /// <summary>
        /// draws a bar chart
        /// </summary>
        /// <param name="canvas"></param>
        public virtual void DrawBarChart(SKCanvas canvas, object inputChartInstance)
        {
        }
        /// <summary>
        /// draws a line chart
        /// </summary>
        /// <param name="canvas"></param>
        public virtual void DrawLineChart(SKCanvas canvas, object inputChartInstance)
        {
        }
        /// <summary>
        /// to draw charts (bar/circle/line) need to overide
        /// </summary>
        /// <param name="info"></param>
        /// <param name="surface"></param>
        /// <param name="canvas"></param>
        public virtual void DrawCharts(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
        }
        /// <summary>
        /// to Draw axis and label
        /// </summary>
        /// <param name="info"></param>
        /// <param name="surface"></param>
        /// <param name="canvas"></param>
        public virtual void DrawAxis(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
        }
        /// <summary>
        /// get the width of text
        /// </summary>
        /// <param name="text">target string</param>
        /// <param name="fontSize">font size</param>
        /// <returns></returns>
        public float GetWidthTextContent(string text, float fontSize)
        {
            // Null or empty text measures 0 without creating a paint.
            if (string.IsNullOrEmpty(text))
                return 0;
            using (var paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Fill;
                paint.TextSize = fontSize;
                // Widths come from measuring each typeface run, so a Japanese run's width includes
                // its 6 × ConvertScaleX padding.
                var detectStrings = this.detectStringInputByTypeFace(text, paint);
                if (detectStrings == null)
                    return 0;
                var sum = 0f;
                foreach (var item in detectStrings)
                {
                    sum += item.width;
                }
                return sum;
            }
        }

        /// <summary>
        /// One run produced by detectStringInputByTypeFace: its text, whether it was classified
        /// Japanese, and its bounds width (plus padding for Japanese runs) and height. Both sizes
        /// are 0 when no paint was given.
        /// </summary>
        public class TextWithTypeFace
        {
            public string value { get; set; }
            public bool isJapanese { get; set; }
            public float width { get; set; }
            public float height { get; set; }
        }

        /// <summary>
        /// split string input by typeface, use to calculate how many space with input data
        /// each part is measured with the normal or the special typeface
        /// </summary>
        /// <param name="str">the input data</param>
        /// <param name="paint">option: if not null , type face will be config and get the boundaries inside</param>
        /// <returns></returns>
        public List<TextWithTypeFace> detectStringInputByTypeFace(string str, SKPaint paint = null)
        {
            if (string.IsNullOrEmpty(str))
                return null;
            var list = new List<TextWithTypeFace>();
            // The flag starts false and the buffer empty, so the first character never triggers a
            // flush; each run's classification is taken from its first character.
            var isJapanese = false;
            var sb = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                var isJapaneseThisChar = Commons.Utility.IsJapanese(str[i].ToString());
                // A run is flushed when the classification changes. For example, if IsJapanese
                // flags only the middle two characters of a five-character string, the result is
                // three runs of two, two and one characters.
                if (sb.Length > 0 && isJapaneseThisChar != isJapanese)
                {
                    var s = sb.ToString();
                    float width = 0;
                    float height = 0;
                    if (paint != null)
                    {
                        // This assignment changes the caller's paint; after the call it holds the
                        // typeface of the last run measured.
                        paint.Typeface = isJapanese ? this.SpecialTypeface : this.NormalTypeface;
                        var rect = new SKRect();
                        // Bounds-based measurement gives the ink extent of the run, not its
                        // advance width.
                        paint.MeasureText(s, ref rect);
                        width = rect.Width;
                        height = rect.Height;
                    }
                    list.Add(new TextWithTypeFace
                    {
                        value = s,
                        isJapanese = isJapanese,
                        width = width + (isJapanese ? 6 * ConvertScaleX : 0),
                        height = height,
                    });
                    sb = new StringBuilder();
                }

                sb.Append(str[i]);
                isJapanese = isJapaneseThisChar;
            }

            // The final run is never flushed inside the loop, so it is measured and added here.
            if (sb.Length > 0)
            {
                var s = sb.ToString();
                float width = 0;
                float height = 0;
                if (paint != null)
                {
                    paint.Typeface = isJapanese ? this.SpecialTypeface : this.NormalTypeface;
                    var rect = new SKRect();
                    paint.MeasureText(s, ref rect);
                    width = rect.Width;
                    height = rect.Height;
                }
                list.Add(new TextWithTypeFace
                {
                    value = s,
                    isJapanese = isJapanese,
                    width = width + (isJapanese ? 6 * ConvertScaleX : 0),
                    height = height
                });
            }
            return list;
        }

        /// <summary>
        /// Draws text as typeface runs laid side by side, placed so the whole string aligns to
        /// (offsetX, offsetY). The paint's Typeface is changed for each run and is left on the last
        /// run's typeface.
        /// </summary>
        public void DrawTextWithDetectEncode(SKCanvas canvas, string text, float offsetX, float offsetY, SKPaint paint,  Align horizontal= Align.Center, Align vertical = Align.Bottom)
        {
            // Null or empty text yields null here, and nothing is drawn.
            var detectStrings = this.detectStringInputByTypeFace(text, paint);
            if (detectStrings == null)
                return;

            var sum = 0f;
            var maxHeight = 0f;
            foreach (var item in detectStrings)
            {
                sum += item.width;
                if (maxHeight < item.height)
                {
                    maxHeight = item.height;
                }
            }

            var x = 0f;
            var y = 0f;

            // The total width includes the Japanese padding. Center shifts left by half of it, and
            // Right, or any value other than Left and Center, shifts by all of it; for example, a
            // total of 120 with offsetX 200 and Center gives x = 140.
            switch (horizontal)
            {
              case Align.Left:
                x = offsetX;
                break;
              case Align.Center:
                x = offsetX - sum / 2f;
                break;
              default:
                x = offsetX - sum;
                break;
            }

            // For Bottom and the default, offsetY is the baseline. Center moves the baseline down
            // by half the tallest run's height and Top by the full height, so the text hangs below
            // offsetY.
            switch (vertical)
            {
              case Align.Center:
                y = offsetY + maxHeight / 2f;
                break;
              case Align.Top:
                y = offsetY + maxHeight;
                break;
              default:
                y = offsetY;
                break;
            }
            foreach (var text1 in detectStrings)
            {
                paint.Typeface = text1.isJapanese ? this.SpecialTypeface : this.NormalTypeface;
                // Each run advances by its measured advance width, not by the padded bounds width
                // used for alignment.
                var width = paint.MeasureText(text1.value);
                // The run's midpoint is passed as x, which places the run correctly only when the
                // paint's TextAlign is Center, as CircleChart sets it.
                canvas.DrawText(text1.value, x + width / 2, y, paint);
                x += width;
            }
        }

        /// <summary>
        /// One wrapped line from SplitLines: its text, including a trailing separator, and its
        /// accumulated width.
        /// </summary>
        public class Line
        {
            public String Value { get; set; }
            public float Width { get; set; }
        }
        /// <summary>
        /// Word-wraps text to maxWidth pixels. It first breaks on newlines, then on a separator
        /// that is an empty string when the device language is ja and a space otherwise. Token
        /// widths come from GetWidthTextContent at the paint's TextSize, while the separator width
        /// comes from the paint itself.
        /// </summary>
        public Line[] SplitLines(String text, SKPaint paint, float maxWidth)
        {
            string spaceBylanguage = GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.ja ? "" : " ";
            float spaceWidth = paint.MeasureText(spaceBylanguage);
            return text.Split('\n').SelectMany(line =>
            {
                List<Line> textLine = new List<Line>();
                String[] arr = line.Split(new[] { spaceBylanguage }, StringSplitOptions.None);
                StringBuilder sb = new StringBuilder();
                float lenSb = 0;
                foreach (String item in arr)
                {
                    // Each token costs its width plus one separator. For example, with maxWidth
                    // 100, a separator of 5 and token widths 40, 50 and 30, the first two share a
                    // line of width 100 and the 30 starts a new line of width 35.
                    float widthText = GetWidthTextContent(item, paint.TextSize);
                    float lenTranslate = widthText + spaceWidth;
                    String str = item + spaceBylanguage;
                    // The fit test adds only the token's width, not its trailing separator, so a
                    // line can end exactly at maxWidth. When the buffer is empty this test passes
                    // only for a token wider than maxWidth, so the branch that emits the current
                    // line never emits an empty one.
                    if (lenSb + widthText > maxWidth)
                    {
                        // An over-wide token is cut at the longest prefix that fits, after the
                        // current line, below maxWidth minus 0.4 × TextSize. Prefixes are tried
                        // from one character short downward; the prefix ends the current line and
                        // the remainder starts the next.
                        if(widthText > maxWidth)
                        {
                            int j = item.Length;
                            for(int i = j - 1; i > 0; i--)
                            {
                                var item2 = item.Substring(0, i);
                                var w = GetWidthTextContent(item2, paint.TextSize);
                                if(w + lenSb < maxWidth - paint.TextSize * 0.4f)
                                {
                                    sb.Append(item2);
                                    lenSb = w + spaceWidth;
                                    textLine.Add(new Line { Value = sb.ToString(), Width = lenSb });

                                    var item3 = item.Substring(i, j - i);
                                    sb = new StringBuilder(item3 + spaceBylanguage);
                                    lenSb = GetWidthTextContent(item3, paint.TextSize) + spaceWidth;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            textLine.Add(new Line { Value = sb.ToString(), Width = lenSb });
                            sb = new StringBuilder(str);
                            lenSb = lenTranslate;
                        }
                    }
                    else
                    {
                        sb.Append(str);
                        lenSb += lenTranslate;
                    }
                }
                // The last buffered line of each newline-separated segment is always emitted, even
                // when it is empty.
                textLine.Add(new Line { Value = sb.ToString(), Width = lenSb });
                return textLine.ToArray();
            }).ToArray();
        }

    }
}
