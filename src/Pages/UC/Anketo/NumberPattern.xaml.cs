/*
 * Lets the user enter a number through a pop-up number view and stores it as the question's
 * free-text answer, or clears that answer. The control is its own binding context, so its XAML
 * binds to Question and ScreenMode.
 */
using CyvoBex.Models;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Anketo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NumberPattern : UCBase
	{
		QuestionModel _Question;
		public QuestionModel Question
		{
			get { return _Question; }
			set
			{
				_Question = value;
				OnPropertyChanged();
			}
		}
		ScreenMode _ScreenMode;
		public ScreenMode ScreenMode { get { return _ScreenMode; } set
			{
				_ScreenMode = value;
				OnPropertyChanged();
			}
		}


		public NumberPattern(QuestionModel question, ScreenMode enableEdit)
		{
			// ScreenMode is set before InitializeComponent, so it already holds the passed value
			// when the XAML is built.
			ScreenMode = enableEdit;

			InitializeComponent();
			BindingContext = this;
			Question = question;
		}

		void ShowNumberView(object sender, EventArgs e)
		{
			NumberView.Show((instance, result) =>
			{

				if (!string.IsNullOrEmpty(result))
				{
					try
					{
						CultureInfo culture = new CultureInfo("en-US");


						// Parsing and output both use en-US, so "1,234.5" is stored as "1234.5";
						// input that does not parse leaves the answer unchanged.
						if (double.TryParse(result, NumberStyles.Number, culture, out double dVal))
						{
							Question.AnswerFreeInput = dVal.ToString(culture);
						}

					}
					catch
					{

					}
				}
			});
		}

		void btnClearClicked(object sender, EventArgs e)
		{
			Question.AnswerFreeInput = string.Empty;


		}


	}
}
