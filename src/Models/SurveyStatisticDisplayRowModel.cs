/*
 * Describes one row of a survey statistics list. The row is flagged as a header or a content row
 * and carries a question title, an average evaluation with its color code, and an optional
 * SurveyChoiceListModel. The color and bar properties are computed on each read from
 * colorEvaluation or from Choice.choicePercentage. Each one falls back to black or to a zero width
 * when its source is null.
 */
using Xamarin.Forms;

namespace CyvoBex.Models
{
    /// <summary>
    /// 各アンケートの統計情報.
    /// </summary>
    public class SurveyStatisticDisplayRowModel : ModelBase
    {
		private bool _IsRowHeader;
		/// <summary>
		/// Is Row Header
		/// </summary>
		public bool IsRowHeader
		{
			get { return _IsRowHeader; }
			set
			{
				_IsRowHeader = value;
				RaisePropertyChanged("IsRowHeader");
			}
		}

		private bool _IsRowContent;
		/// <summary>
		/// Is Row Content
		/// </summary>
		public bool IsRowContent
		{
			get { return _IsRowContent; }
			set
			{
				_IsRowContent = value;
				RaisePropertyChanged("IsRowContent");
			}
		}

		private int _Id;
		/// <summary>
		/// Id
		/// </summary>
		public int Id
		{
			get { return _Id; }
			set
			{
				_Id = value;
				RaisePropertyChanged("Id");
			}
		}

		private string _QuestionTitle;
		/// <summary>
		/// Question title
		/// </summary>
		public string QuestionTitle
		{
			get { return _QuestionTitle; }
			set
			{
				_QuestionTitle = value;
				RaisePropertyChanged("QuestionTitle");
			}
		}

		/// <summary>
		/// アンケート用パラメータ：総合満足度平均取得用
		/// </summary>
		private double? _averageEvaluation;

		/// <summary>
		/// アンケート用パラメータ：総合満足度平均取得用
		/// </summary>
		public double? averageEvaluation
		{
			get { return _averageEvaluation; }
			set
			{
				_averageEvaluation = value;
				RaisePropertyChanged("averageEvaluation");
			}
		}

		/// <summary>
		/// アンケート用パラメータ：総合満足度平均に対しての評価色
		/// </summary>
		private int? _colorEvaluation;

		/// <summary>
		/// アンケート用パラメータ：総合満足度平均に対しての評価色
		/// </summary>
		public int? colorEvaluation
		{
			get { return _colorEvaluation; }
			set
			{
				_colorEvaluation = value;
				RaisePropertyChanged("colorEvaluation");
			}
		}

		/// <summary>
		/// アンケート用パラメータ：総合満足度に対しての評価自動色
		/// </summary>
		public string titleColor
		{
			get
			{
				// A null code is handled first. The switch then maps 0 to black, 1 to green, and
				// every other value, such as 2 or -1, to red.
				if ((colorEvaluation == null))
				{
					return "#000000";
				}

				switch (colorEvaluation)
				{
					case 0:
						return "#000000";
					case 1:
						return "#009900";
					default:
						return "#FF0000";
				}
			}
		}

		private SurveyChoiceListModel _Choice;
		/// <summary>
		/// SurveyChoiceListModel
		/// </summary>
		public SurveyChoiceListModel Choice
		{
			get { return _Choice; }
			set
			{
				_Choice = value;
				RaisePropertyChanged("Choice");
			}
		}

		/// <summary>
		/// Choice Color
		/// </summary>
		public string choiceColor
		{
			get
			{
				if (Choice == null)
				{
					return "#000000";
				}

				// A choice below half is shown in red: 49 gives red, while 50 and above stay
				// black. This is the reverse of greatThanValue on the choice.
				if (Choice.choicePercentage < 50)
				{
					return "#FF0000";
				}
				return "#000000";
			}
		}

		/// <summary>
		/// 0 ～ 100% → 0 ～ 1
		/// </summary>
		public GridLength progessValue1
		{
			get
			{
				if (Choice == null)
				{
					// Returning the number 0 converts implicitly to an absolute GridLength of
					// zero, so a row without a choice draws no bar.
					return 0;
				}
				return new GridLength((double)Choice.choicePercentage / 100d, GridUnitType.Star);
			}
		}

		/// <summary>
		/// 0 ～ 100% → 1 ～ 0
		/// </summary>
		public GridLength progessValue2
		{
			get
			{
				if (Choice == null)
				{
					return 0;
				}
				// With a choicePercentage of 30 this gives 0.7 stars beside the 0.3 of
				// progessValue1, so the two columns split the row 30:70.
				return new GridLength(1 - Choice.choicePercentage / 100d, GridUnitType.Star);
			}
		}

		/// <summary>
		/// "#FF6633":choicePercentage < 50%
		/// "#33CC99":other case
		/// </summary>
		public string progressColor
		{
			get
			{
				if (Choice == null)
				{
					return "#000000";
				}

				if (Choice.choicePercentage < 50)
				{
					return "#FF6633";
				}

				return "#33CC99";
			}
		}
    }
}
