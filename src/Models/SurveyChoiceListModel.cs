namespace CyvoBex.Models
{
    /// <summary>
    /// 選択肢リスト
    /// </summary>
    public class SurveyChoiceListModel : ModelBase
    {
		private string _choiceName; //選択肢
		private int _summaryCount; //件数
		/// <summary>
		/// Whole percent, expected 0 to 100, and used as such by the bar widths in
		/// SurveyStatisticDisplayRowModel.
		/// </summary>
		private int _choicePercentage; //割合

		/// <summary>
		/// 選択肢
		/// </summary>
		public string choiceName
		{
			get { return _choiceName; }
			set
			{
				_choiceName = value;
				RaisePropertyChanged("choiceName");
			}
		}

		/// <summary>
		/// 件数
		/// </summary>
		public int summaryCount
		{
			get { return _summaryCount; }
			set
			{
				_summaryCount = value;
				RaisePropertyChanged("summaryCount");
			}
		}

		/// <summary>
		/// 割合
		/// </summary>
		public int choicePercentage
		{
			get { return _choicePercentage; }
			set
			{
				_choicePercentage = value;
				RaisePropertyChanged("choicePercentage");
			}
		}

		/// <summary>
		/// 50%以上の場合、true返す
		/// </summary>
		public bool greatThanValue
		{
			// 50 counts as true, which matches the 50 threshold the display models use for their
			// colours; it is read-only and raises no notice of its own when choicePercentage
			// changes.
			get { return choicePercentage >= 50; }
		}
    }
}
