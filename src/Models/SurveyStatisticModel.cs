using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SkiaSharp;

namespace CyvoBex.Models
{
	public class SurveyStatisticModel : ModelBase
	{
		private bool _ShowChart;
		/// <summary>
		/// Display chart flg
		/// </summary>
		public bool ShowChart
		{
			get { return _ShowChart; }
			set
			{
				_ShowChart = value;
				RaisePropertyChanged("ShowChart");
			}
		}

		private string _itemNo;
		/// <summary>
		/// Item no
		/// </summary>
		public string itemNo
		{
			get { return _itemNo; }
			set
			{
				_itemNo = value;
				RaisePropertyChanged("itemNo");
			}
		}

		private string _itemId;
		/// <summary>
		/// Item id
		/// </summary>
		public string itemId
		{
			get { return _itemId; }
			set
			{
				_itemId = value;
				RaisePropertyChanged("itemId");
			}
		}

		private string _item;
		/// <summary>
		/// Item name
		/// </summary>
		public string item
		{
			get { return _item; }
			set
			{
				_item = value;
				RaisePropertyChanged("item");
			}
		}

		private double? _priority;
		/// <summary>
		/// Priority
		/// </summary>
		public double? priority
		{
			get { return _priority; }
			set
			{
				_priority = value;
				RaisePropertyChanged("priority");
			}
		}

		private double? _csPoint;
		/// <summary>
		/// CS Point
		/// </summary>
		public double? csPoint
		{
			get { return _csPoint; }
			set
			{
				_csPoint = value;
				RaisePropertyChanged("csPoint");
			}
		}

		private int? _summaryName;
		/// <summary>
		/// アンケート選択肢
		/// </summary>
		public int? summaryName
		{
			get { return _summaryName; }
			set
			{
				_summaryName = value;
				RaisePropertyChanged("summaryName");
			}
		}

		private int? _summaryCount;
		/// <summary>
		/// アンケート選択数
		/// </summary>
		public int? summaryCount
		{
			get { return _summaryCount; }
			set
			{
				_summaryCount = value;
				RaisePropertyChanged("summaryCount");
			}
		}

		private bool _freeInputFlg;
		/// <summary>
		/// 自由記入フラグ
		/// </summary>
		public bool freeInputFlg
		{
			get { return _freeInputFlg; }
			set
			{
				_freeInputFlg = value;
				RaisePropertyChanged("freeInputFlg");
			}
		}

		private double _answerPercentage;
		/// <summary>
		/// 回答数％
		/// </summary>
		public double answerPercentage
		{
			get
			{
				return _answerPercentage;
			}
			set
			{
				_answerPercentage = value;

				RaisePropertyChanged("answerPercentage");
				// choiceColor and displayAnswerPercentage depend on this value, so they are raised
				// here as well. progressColor and the two bar widths are raised too, so bindings
				// to them pick up the new values.
				RaisePropertyChanged("choiceColor");
				RaisePropertyChanged("displayAnswerPercentage");
				RaisePropertyChanged("progressColor");
				RaisePropertyChanged("progessValue1");
				RaisePropertyChanged("progessValue2");
			}
		}

		/// <summary>
		/// Convert anser percentage to string
		/// </summary>
		public string displayAnswerPercentage
		{
			// The value is floored, not rounded, so 49.9 shows "49%" but still counts as below 50
			// for the colours.
			get { return Math.Floor(answerPercentage) + "%"; }
		}

		private int? _itemAnswerCount;
		/// <summary>
		/// 回答数
		/// </summary>
		public int? itemAnswerCount
		{
			get { return _itemAnswerCount; }
			set
			{
				_itemAnswerCount = value;
				RaisePropertyChanged("itemAnswerCount");
			}
		}

		/// <summary>
		/// Public fields rather than properties, so setting them raises no notice and a binding
		/// will not update.
		/// </summary>
		public SKColor? CircleGraphColor;
		//アンケート統計人国間のリスト.

		public List<SurveyCompetitorModel> surveyCompetitors;

		/// <summary>
		/// 0 ～ 100% → 0 ～ 1
		/// </summary>
		public GridLength progessValue1
		{
			get
			{
				// Same split as the display row: 62.5 gives 0.625* and 0.375*. It assumes a value
				// from 0 to 100, since above 100 the second width is negative.
				return new GridLength(answerPercentage / 100d, GridUnitType.Star);
			}
		}

		/// <summary>
		/// 0 ～ 100% → 1 ～ 0
		/// </summary>
		public GridLength progessValue2
		{
			get
			{
				return new GridLength(1 - answerPercentage / 100d, GridUnitType.Star);
			}
		}

		/// <summary>
		/// "#FF6633":answerPercentage < 50%
		/// "#33CC99":other case
		/// </summary>
		public string progressColor
		{
			get
			{
				// The boundary is 50, the same in progressColor and choiceColor; 49.99 is still
				// below it.
				if (answerPercentage < 50)
				{
					return "#FF6633";
				}
				return "#33CC99";
			}
		}

		/// <summary>
		/// Choice color: answerPercentage >= 50% ? "#000000" : "#FF0000"
		/// </summary>
		public string choiceColor
		{
			get
			{
				if (answerPercentage < 50)
				{
					return "#FF0000";
				}

				return "#000000";
			}
		}
    }
}
