/*
 * A Xamarin.Forms user control that binds to itself and turns one daily operation record into
 * formatted text, shows or hides parts of its grid, and draws a 24-hour activity chart with
 * SkiaSharp. Setting DailyData raises change notices for every derived text property so the
 * bindings refresh. Ready picks which canvases are visible and invalidates them, which leads to
 * OnCanvasViewPaintSurface. That handler reads the 96-character NippoData string as quarter-hour
 * flags and draws one labelled hour cell per column with four slots beneath it. In landscape one
 * canvas holds hours 0–23; in portrait two canvases hold 0–11 and 12–23.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SkiaSharp.Views.Forms;
using SkiaSharp;

using CyvoBex.Pages.UC;
using CyvoBex.Models;
using CyvoBex.Commons;
using CyvoBex.Resources;


using static Zenvilix.Libs.Converters.FormatUnitConvertor;
using static Zenvilix.Libs.Controllers.RContentPage;


namespace CyvoBex.Pages.UC.Report
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DailyReport : UCBase
	{
		// 日報データ
		private Operation _DailyData;

		/// <summary>
		/// Starting levels, so the level images have names such as "monitor_fuel_bar_6" and
		/// "DEF_level_5" before anything sets them.
		/// </summary>
		private int _FuelLevel = 6;
		private int _DEFLevel = 5;

		private int _MachineModeCategory = 0;

		public DailyReport()
		{
			// The context is set before InitializeComponent so that the XAML bindings resolve
			// against this control's own properties.
			this.BindingContext = this;
			InitializeComponent();
		}

		

		/// <summary>
		/// The getter creates an empty Operation when none is held, so the formatted properties
		/// below can read DailyData without a null check. A null set is stored, but the next get
		/// replaces it.
		/// </summary>
		public Operation DailyData
		{
			get
			{
				if ( _DailyData == null)
				{
					_DailyData = new Operation();
				}
				return _DailyData;
			}
			set
			{
				_DailyData = value;
				// PatternType 2 gives col1 half a star share of the width. Any other pattern, or a
				// null record, collapses col1 to zero width.
				if( _DailyData != null && _DailyData.PatternType == 2)
				{
					this.col1.Width = new GridLength(0.5f, GridUnitType.Star);
				}
				else
				{
					this.col1.Width = new GridLength(0.0f);
				}

				// Only these derived properties are re-announced, so a new text property built
				// from DailyData must be added here or its binding will not refresh.
				this.OnPropertyChanged(nameof(DailyData));
				this.OnPropertyChanged(nameof(this.FuelConsumption));
				this.OnPropertyChanged(nameof(this.FuelEffciency));
				this.OnPropertyChanged(nameof(this.DEFConsumpiton));
				this.OnPropertyChanged(nameof(this.BatteryVoltage));
				this.OnPropertyChanged(nameof(this.AlternatorVoltage));
				this.OnPropertyChanged(nameof(this.TonsMaterialHandling));
				this.OnPropertyChanged(nameof(this.ConstructionDistance));
			}
		}

		public int MachineModeCategory
		{
			get { return _MachineModeCategory; }
			set
			{
				// Modes 1 and 2 show the fuel header and fuel rows at 35 units each. Any other
				// value collapses both rows to height 0.
				_MachineModeCategory = value;

				// 油圧・自走以外であれば、燃料情報を非表示にする
				if ( value != 1 &&
					 value != 2)
				{
					fuelHeaderArea.Height = new GridLength(0);
					fuelArea.Height = new GridLength(0);
				}
				else
				{
					fuelHeaderArea.Height = new GridLength(35);
					fuelArea.Height = new GridLength(35);
				}

				this.OnPropertyChanged(nameof(MachineModeCategory));
			}
		}

		/// <summary>
		/// 表示単位(NOT USE)
		/// </summary>
		public string DisplayUnit
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Fuel Consumption
		/// </summary>
		public string FuelConsumption
		{
			get
			{
				if ( !DailyData.FuelConsumption.HasValue)
				{
					return "";
				}
				return String.Format("{0} {1}", Utility.FormatNumber(DailyData.FuelConsumption), GetUnitString(UnitType.Volumne));
			}
		}

		/// <summary>
		/// Fuel effeciency
		/// </summary>
		public string FuelEffciency
        {
			get
			{
				return String.Format("{0} {1}", Utility.FormatNumber(DailyData.FuelEffciency), GetUnitString(UnitType.VolumeEffeciency));
			}
		}

		/// <summary>
		/// DEF Consumption
		/// </summary>
		public string DEFConsumpiton
		{
			get
			{
				if (DailyData.DEFConsumpiton == null)
				{
					return "";
				}

				return String.Format("{0} {1}", Utility.FormatNumber(DailyData.DEFConsumpiton), GetUnitString(UnitType.VolumeDefconsumption));
			}
		}
		/// <summary>
		/// Battery Voltage
		/// </summary>
		public string BatteryVoltage
        {
			get
			{
				if (DailyData.BatteryVoltage == null)
				{
					return "";
				}
				// Voltages use their own pattern, which asks for two to three decimal places. The
				// other values use FormatNumber's default.
				return String.Format("{0} {1}", Utility.FormatNumber(DailyData.BatteryVoltage, "##,###,##0.00#"), GetUnitString(UnitType.voltage));
			}
		}
		/// <summary>
		/// Alternator Voltage
		/// </summary>
		public string AlternatorVoltage
		{
			get
			{
				if (DailyData.AlternatorVoltage == null)
				{
					return "";
				}
				return String.Format("{0} {1}", Utility.FormatNumber(DailyData.AlternatorVoltage, "##,###,##0.00#"), GetUnitString(UnitType.voltage));
			}
		}

		/// <summary>
		/// Tons Material Handling
		/// </summary>
		public string TonsMaterialHandling
        {
			get
			{
				if (DailyData.TonsMaterialHandling == null)
				{
					return "";
				}
				return String.Format("{0} {1}", Utility.FormatNumber(DailyData.TonsMaterialHandling), GetUnitString(UnitType.Weight));
			}
		}

		/// <summary>
		/// Construction Distance
		/// </summary>
		public string ConstructionDistance
		{
			get
			{
				if (DailyData.ConstructionDistance == null)
				{
					return "";
				}
				return String.Format("{0} {1}", Utility.FormatNumber(DailyData.ConstructionDistance), GetUnitString(UnitType.Distance));
			}
		}

		/// <summary>
		/// Data内容の取得(NOT USE)
		/// </summary>
		public void SetData()
		{

		}

		float ConvertScaleX;
		/// <summary>
		/// Stores the ratio of surface pixels to view units. For example, a 720-pixel surface in a
		/// 360-unit view gives 2.
		/// </summary>
		public void SetupDraw(SKCanvasView canvasView, SKImageInfo info, SKSurface surface, SKCanvas canvas)
		{
			this.ConvertScaleX = ((float)info.Width / (float)canvasView.Width);
		}

		/// <summary>
		/// Scales a size in view units to canvas pixels. With a ratio of 2, the 14-unit text size
		/// becomes 28 pixels.
		/// </summary>
		public float ConvertToDevicePixel( float width)
        {
			return width * ConvertScaleX;
		}

		void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			var canvasView = sender as SKCanvasView;

			var info = args.Info;
			var canvas = args.Surface.Canvas;

			int MinColumnIndex;
			int MaxColumnIndex;

			var normal = SKColor.Parse("#0000ff");
			var emply = SKColor.Parse("#ffffff");
			var back = SKColor.Parse("#999999");
			var enable = SKColor.Parse("#C2C2C2");

			SKRect textBounds = new SKRect();

			// UI画面の寸法が確定しないと取得できないので、ここで確定させる
			this.ConvertScaleX = ((float)info.Width / (float)canvasView.Width);

			// ViewのViewingがLandscapeの場合は、0～23の一枚だけにする
			if (this.CurrentOrientation == DeviceOrientation.Landscape)
			{
				// In landscape only DrawCanvas1 paints. DrawCanvas2 returns before clearing or
				// drawing.
				if (canvasView == DrawCanvas1)
				{
					MinColumnIndex = 0;
					MaxColumnIndex = 23;
				}
				else
				{
					return;
				}
			}
			else
			{
				// Viewingがportrateの場合は、0～11と12～23の二枚を表示する
				if (canvasView == DrawCanvas1)
				{
					MinColumnIndex = 0;
					MaxColumnIndex = 11;
				}
				else
				{
					MinColumnIndex = 12;
					MaxColumnIndex = 23;
				}
			}

			canvas.Clear();

			// 罫線の幅
			var l = ConvertToDevicePixel( 1.0f);

			// セルの高さ
			var h = ((float)info.Height - l * 3) / 2;

			// セルの幅
			var w = ((float)info.Width - l) / (MaxColumnIndex - MinColumnIndex + 1) - l;

			// Width of one quarter-hour slot: four slots and their rules fill the cell plus one
			// rule. For example, with w = 57.8 and l = 2, sw = 59.8/4 − 2 ≈ 12.96.
			var sw = (w + l) / 4 - l;

			// 背景色で塗りつぶす
            using ( var paintFull = new SKPaint { Style = SKPaintStyle.Fill, Color = back })
            {
				canvas.DrawRect(0, 0, info.Width, info.Height, paintFull);
            }

			using (var paintCell = new SKPaint { Style = SKPaintStyle.Fill, Color = back })
			using (var paint1 = new SKPaint { Style=SKPaintStyle.Fill, Color = new SKColor(0, 0, 0), TextSize = ConvertToDevicePixel(14.0f), TextAlign = SKTextAlign.Center, IsAntialias = true, Typeface = SKFontManager.Default.MatchCharacter('a') })
			{
				// 96文字の稼働データをフラグの配列に変換(1:稼働, 0:未稼動)
				var dataFlags = new List<bool>();
				// A null string, or one shorter than 96 characters, makes every slot draw as
				// inactive.
				var isValidData = !String.IsNullOrEmpty(this.DailyData.NippoData) && this.DailyData.NippoData.Length >= 96;

				for ( int i=0; i<96; i++)
				{
					// Only the character "1" marks a quarter hour as active. Any other character
					// counts as inactive.
					dataFlags.Add( isValidData && this.DailyData.NippoData.Substring(i, 1).Equals("1") ? true : false);
				}

				// セルごとのループ
				for (int i = MinColumnIndex; i <= MaxColumnIndex; i++)
				{
					// 左上の座標
					var x = l + (w + l) * (i - MinColumnIndex);

					// 時間軸
					var rectCell = new SKRect(x, l, x + w, l + h);

					paintCell.Color = enable;
					canvas.DrawRect(rectCell, paintCell);

					// The text is drawn at a baseline half the measured text height below the
					// cell's middle, which centres the hour label vertically.
					paint1.MeasureText(i.ToString(), ref textBounds);
					canvas.DrawText(i.ToString(), rectCell.Left + w / 2, l + h / 2 + textBounds.Height / 2, paint1);

                    for (var j=0; j<4; j++)
                    {
						// Hour i, quarter j reads flag i*4+j. For example, hour 13, slot 2 reads
						// index 54, and hour 23, slot 3 reads 95, the last flag.
						if (dataFlags[i*4+j])
						{
							paintCell.Color = normal;
						}
						else
						{
							paintCell.Color = emply;
						}

						// The slot row starts below the hour row and its separating rule (y = 2l +
						// h) and is as tall as the hour row.
						rectCell = new SKRect(x + (l + sw) * j, l * 2 + h, x + (l + sw) * j + sw, l * 2 + h + h);
						canvas.DrawRect(rectCell, paintCell);
                    }
				}
			}
		}

		public void Ready()
		{
			// Ready compares device width with height to decide, while the paint handler looks at
			// CurrentOrientation to choose its column range.
			if ( UIUtils.DeviceWidth() > UIUtils.DeviceHeight() )
			{
				this.DrawCanvas1.IsVisible = true;
				this.DrawCanvas2.IsVisible = false;
				DrawCanvas1.InvalidateSurface();
			}
			else
			{
				this.DrawCanvas1.IsVisible = true;
				this.DrawCanvas2.IsVisible = true;
				DrawCanvas1.InvalidateSurface();
				// Both canvases are invalidated so each repaints its own half of the day.
				DrawCanvas2.InvalidateSurface();
			}
		}

		public int FuelLevel
        {
			get
			{
				return _FuelLevel;
			}
			set
			{
				_FuelLevel = value;
				this.OnPropertyChanged(nameof(FuelLevel));
				this.OnPropertyChanged(nameof(FuelImagePath));
			}
		}

		public string FuelImagePath
        {
			get
			{
				// Builds an image resource name from the level. Because the FuelLevel setter also
				// announces FuelImagePath, the bound image updates whenever the level changes.
				return "monitor_fuel_bar_" + FuelLevel.ToString();
			}
        }

		public int DEFLevel
		{
			get
			{
				return _DEFLevel;
			}
			set
			{
				_DEFLevel = value;
				this.OnPropertyChanged(nameof(DEFLevel));
				this.OnPropertyChanged(nameof(DEFImagePath));
			}
		}

		public string DEFImagePath
		{
			get
			{
				// Built the same way as the fuel image name, and refreshed by the DEFLevel setter.
				return "DEF_level_" + DEFLevel.ToString();
			}
		}

		private void btnHelpClicked(object sender, EventArgs e)
		{
			// Shows the help text for tons material handling in an OK-only question dialog with no
			// callbacks.
			MessageBox.Show("", AppResources.Report_Daily_tonsMaterialHandling_Help, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
		}
	}
}
