/*
 * Holds one competitor entry from a survey result: its id, its name and how many answers chose it.
 * Each value raises a change notification under its own name when set.
 */
namespace CyvoBex.Models
{
	/// <summary>
	/// 競合企業選択結果取得Model
	/// </summary>
	public class SurveyCompetitorModel :ModelBase
	{
		private int? _competitorId;
		/// <summary>
		/// 競合企業ID
		/// </summary>
		public int? competitorId
		{
			get { return _competitorId; }
            set
            {
                _competitorId = value;
				RaisePropertyChanged("competitorId");
            }
		}

		private string _competitorName;
		/// <summary>
		/// 競合企業名前
		/// </summary>
		public string competitorName
		{
			get { return _competitorName; }
            set
            {
                _competitorName = value;
				RaisePropertyChanged("competitorName");
            }
		}

		/// <summary>
		/// This count is nullable like the id, so a competitor can arrive without a count, and
		/// consumers must tell null apart from zero.
		/// </summary>
		private int? _competitorAnswerCount;
		/// <summary>
		/// 競合企業選択数
		/// </summary>
		public int? competitorAnswerCount
		{
			get { return _competitorAnswerCount; }
            set
            {
                _competitorAnswerCount = value;
				RaisePropertyChanged("competitorAnswerCount");
            }
		}
	}
}
