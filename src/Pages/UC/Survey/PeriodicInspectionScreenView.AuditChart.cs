/*
 * Loads inspection audit data from an embedded sample JSON file and draws it as a ring chart of
 * per-year score segments, with year and score labels. PageLoader stores the page parameters,
 * deserializes the audit and stores it under a shared Parameters key. It then gives each year a
 * chart colour and hands DrawChartScore to the chart view as its drawing callback. DrawChartScore
 * reads the audit back from that same key, so PageLoader must run first. Each redraw replaces the
 * labels the previous draw added to the description grid and rebinds the list of years.
 */
using Zenvilix.Libs;
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
	[XamlCompilation(XamlCompilationOptions.Skip)]
	public partial class PeriodicInspectionScreenView: UCBase
	{
		#region YearsDataModel class
		/// <summary>
		/// Must be De-Serialized - Properties
		/// </summary>
		public class YearsDataModel
		{
            /// <summary>
            /// These hold raw strings as read from deserialized data; color is a hex string that
            /// the Color property converts again on every read.
            /// </summary>
            public string Year { get; set; }
            public string Score { get; set; }
			public string color { get; set; }
		    public Xamarin.Forms.Color Color { get { return Color.FromHex(color); } }

		}
		#endregion

		/// <summary>
		/// Holds the labels added to grdDescrip by the last draw, so the next draw can remove them
		/// first; without this, each repaint would stack another set.
		/// </summary>
		private readonly List<View> yearLabels = new List<View>();

		#region Constructor
		/// <summary>
		/// constructor
		/// </summary>
		public PeriodicInspectionScreenView()
		{
			InitializeComponent();
		}
		#endregion

		#region virtual events
		/// <summary>
		/// Calls on Screen Loading / ReLoading
		/// </summary>
		/// <param name="vParams">Params passes in Navigations</param>
		public override void PageLoader(object vParams)
		{
			base.PageLoader(vParams);
		   
            // A navigation parameter that is not an RResult falls back to getTestResult, so the
            // stored screen parameters hold an RResult either way.
            RResult result;
            if (vParams.GetType() != typeof(RResult))
            {
                result = getTestResult();
            }
            else
            {
                result = (RResult)vParams;
            }
			// Update local variables
			Parameters.ScreenLoadationParams = result;

			// set GRID Ux
			GridUx();

			// Both try blocks swallow errors silently: if loading, parsing or colouring fails, the
			// chart callback below is never assigned.
			try
			{
				string filename = "CyvoBex.Pages.UC.Survey.InpecAuditData.json";
				var data = DataAccess.GetSampleData(filename);
				try
				{
                    var periodicInspectionAudit = DataAccess.DeserializeObject<PeriodicInspectionAudit>(data);
                    Parameters.SetData(RConsts.MDL_PERIODIC_INSPEC_SCORE, periodicInspectionAudit);
                    // The years are coloured before the draw callback is attached, because
                    // DrawChartScore parses each year's colour string.
                    SetPeriodicInspectionData((PeriodicInspectionAudit)Parameters.GetData(RConsts.MDL_PERIODIC_INSPEC_SCORE));
                    chartView.DrawChartData = DrawChartScore;
				}
				catch { }

			}
			catch { }

			this.Title = GetText("Inspection results");
		}
		#endregion

		#region private Methods
		/// <summary>
		/// set UX for Grid properties
		/// </summary>
		private void GridUx()
		{
		}
		
        private void SetPeriodicInspectionData(PeriodicInspectionAudit periodicInspectionAudit)
        {
            foreach (PeriodicInspectionAudit.Year year in periodicInspectionAudit.Years)
            {
                // A year's colour sits in the chart colour array at the same index as its date in
                // the base-year array; a date missing from that array gives index -1 and throws,
                // and PageLoader's catch swallows it.
                year.initializeColors(RConsts.INSPEC_ARR_CHART_COLORS[Array.IndexOf(RConsts.INSPEC_ARR_BASE_YEAR_DEF, year.date)]);
            }
        }

        #region Graph Activities
        /// <summary>
        /// This method draws Circle chane , -- Must in CyvoBex --
        /// </summary>
        /// <param name="canvas">The canvas at a specific coordinate system.</param>
        /// <param name="info">The size of canvas</param>
        public void DrawChartScore(SKCanvas canvas, SKImageInfo info)
        {
            // Must be for each canvas because we dont want to use #global
            var RADIUS = 12f;
            // The segment ring radius is 40% of the width, and the marker ring sits further in to
            // leave room for the 12-unit markers; for a 400-wide canvas, radius = 200 - 40 = 160
            // and radius2 = 200 - 60 - 24 = 116.
            var radius = info.Width / 2 - 0.10f * info.Width;
            var radius2 = info.Width / 2 - 0.15f * info.Width - 2*RADIUS;

            var test = Parameters.GetData(RConsts.MDL_PERIODIC_INSPEC_SCORE) as PeriodicInspectionAudit;
            canvas.Clear(SKColors.Transparent);
            // Centring the origin lets segments and markers be placed by polar coordinates around
            // (0,0).
            canvas.Translate(info.Width / 2, info.Height / 2); //set the point (0,0) to center

            SKColor[] COLORS_GRAPH_SEGMENTS_CHART = new SKColor[test.Years.Count + 1];
            SKColor color;

            // This holds one more entry than there are years: the start of the first segment plus
            // the end angle of each year's segment.
            var chartPoints = new float[test.Years.Count + 1];
            double totalScore = 0;

            for (var j = 0; j < test.Years.Count; j++)
            {
                totalScore += double.Parse(test.Years[j].score);
                color = SKColor.Parse(test.Years[j].color);
                COLORS_GRAPH_SEGMENTS_CHART[j] = color;                
            }

            chartPoints[0] = 0;
            for (var i = 1; i <= test.Years.Count; i++)
            {
                // Boundary angles accumulate in degrees; scores 30, 10 and 20 give a total of 60
                // and points 0, 180, 240 and 360, so the last point closes the circle.
                chartPoints[i] = chartPoints[i - 1] + (float)(double.Parse(test.Years[i - 1].score) / totalScore) * 360;
            }

            DrawPeriodicInspectionChart(canvas, radius, COLORS_GRAPH_SEGMENTS_CHART, chartPoints);

            foreach (View oldLabel in yearLabels)
                grdDescrip.Children.Remove(oldLabel);
            yearLabels.Clear();

            foreach (PeriodicInspectionAudit.Year year in test.Years)
            {
                //draw years circles
                float angle = year.calcAngle(chartPoints) * (float)Math.PI / 180f; //inradians
                // The sine is negated because canvas y grows downwards, and both axes are shifted
                // by -RADIUS.
                int xAxis = (int)(radius2 * Math.Cos(angle) - RADIUS);
                int yAxis = (int)(radius2 * Math.Sin(angle) * (-1) - RADIUS);
                SKPaint paint = new SKPaint();
                canvas.DrawCircle(xAxis, yAxis, RADIUS, paint);

                //draw labels (years)
                if (year.angle > 1 && year.angle < 179)
                {
                    // Outside the bands near 0, 180 and 360 degrees, the year label is lifted a
                    // further half RADIUS above the marker; inside those bands it takes the
                    // marker's offset.
                    year.loc.X = (int)(radius2 * Math.Cos(angle) - RADIUS);
                    year.loc.Y = (int)(radius2 * Math.Sin(angle) * (-1) - 1.5 * RADIUS);
                }
                else if (year.angle > 182 && year.angle < 359)
                {
                    year.loc.X = (int)(radius2 * Math.Cos(angle) * 1 - RADIUS);
                    year.loc.Y = (int)(radius2 * Math.Sin(angle) * (-1) - 1.5 * RADIUS);
                }
                else
                {
                    year.loc.X = (int)(radius2 * Math.Cos(angle) - RADIUS);
                    year.loc.Y = (int)(radius2 * Math.Sin(angle) * (-1) - RADIUS);
                }
                Label label = new Label();
                label.Text = year.date;
                label.FontSize = 12;
                label.Rotation = 30;
                label.TextColor = new Color(255, 255, 255);
                Label valuelabel = new Label();
                valuelabel.Text = year.score;
                valuelabel.HorizontalOptions = LayoutOptions.Center;
                valuelabel.FontSize = 12;
                valuelabel.TextColor = new Color(255, 255, 255);
                // Labels are added on every draw; the previous set is removed from grdDescrip
                // before the loop.
                grdDescrip.Children.Add(label, Math.Max(0, year.loc.X + info.Width / 2), Math.Max(0, year.loc.Y + 30 + info.Height / 2));
                // Positions move from the centred origin to top-left based values by adding half
                // the canvas size, plus 30 vertically, and are clamped at 0.
                grdDescrip.Children.Add(valuelabel, Math.Max(0, xAxis + info.Width / 2), Math.Max(0, yAxis + 30 + info.Height / 2));
                yearLabels.Add(label);
                yearLabels.Add(valuelabel);
            }

            // The list is rebound to the same years on every draw.
            lvdata.DataSource = test.Years; 
           

        }
        #endregion

        #endregion

    }
}
