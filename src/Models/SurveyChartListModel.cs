/*
 * Holds one chart item of survey results for a company: the item's text and number, its average
 * evaluation with a color code, and the per-choice breakdown as SurveyChoiceListModel entries.
 * Each value is exposed through a property that raises a change notification when set.
 */
using System.Collections.Generic;

namespace CyvoBex.Models
{
    /// <summary>
    /// Chartリスト.
    /// </summary>
    public class SurveyChartListModel : ModelBase
    {
		private int _companyId;
		private int? _itemNo;
		private string _item;
		private double _averageEvaluation;
		private int _colorEvaluation;
		private List<SurveyChoiceListModel> _choiceList;

		/// <summary>
		/// 企業ID
		/// </summary>
		public int companyId
		{
			get { return _companyId; }
			set
			{
				_companyId = value;
				RaisePropertyChanged("companyId");
			}
		}

		/// <summary>
		/// 項目NO
		/// </summary>
		public int? itemNo
		{
			get { return _itemNo; }
			set
			{
				_itemNo = value;
				RaisePropertyChanged("itemNo");
			}
		}

		/// <summary>
		/// 項目(Text)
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

		/// <summary>
		/// Averge評価
		/// </summary>
		public double averageEvaluation
		{
			get { return _averageEvaluation; }
			set
			{
				_averageEvaluation = value;
				RaisePropertyChanged("averageEvaluation");
			}
		}


		/// <summary>
		/// 評価色
		/// </summary>
		public int colorEvaluation
		{
			get { return _colorEvaluation; }
			set
			{
				_colorEvaluation = value;
				RaisePropertyChanged("colorEvaluation");
			}
		}

		/// <summary>
		/// 選択肢Listリスト
		/// </summary>
		public List<SurveyChoiceListModel> choiceList
		{
			get
			{
				// The list is created on first read so callers can add choices without a null
				// check. Creating it here raises no change notification, unlike assigning a list
				// through the setter.
				if (_choiceList == null)
				{
					_choiceList = new List<SurveyChoiceListModel>();
				}
				return _choiceList;
			}
			set
			{
				_choiceList = value;
				RaisePropertyChanged("choiceList");
			}
		}
    }
}
