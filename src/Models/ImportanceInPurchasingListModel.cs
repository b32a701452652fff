/*
 * Holds one aggregated answer row and turns its answerPercentage into what a bar display needs:
 * two star-sized grid widths that together make one whole, and a color chosen at the 50 mark. Each
 * stored value is set through a property that raises a change notification under its own name. The
 * three derived properties are computed on every read and keep no state of their own.
 */
using Xamarin.Forms;

namespace CyvoBex.Models
{
	/// <summary>
	/// 購買時に重視するポイント集計
	/// </summary>
	public class ImportanceInPurchasingListModel : ModelBase
	{
		private string _itemNo; //Priority No
		private int _choiceId; //回答
		private string _item; //Ttile
		private int _choiceCount; //数
		/// <summary>
		/// Read as a whole-number percent from 0 to 100, and all the bar widths and the color below
		/// derive from it.
		/// </summary>
		private int _answerPercentage; //パーセンテージ数
		private bool _freeInputFlg; //フリー参加についてのパラメータ

		/// <summary>
		/// Item No.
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

		/// <summary>
		/// 回答
		/// </summary>
		public int choiceId
		{
			get { return _choiceId; }
			set
			{
				_choiceId = value;
				RaisePropertyChanged("choiceId");
			}
		}

		/// <summary>
		/// タイトル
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
		/// 数
		/// </summary>
		public int choiceCount
		{
			get { return _choiceCount; }
			set
			{
				_choiceCount = value;
				RaisePropertyChanged("choiceCount");
			}
		}

		/// <summary>
		/// パーセンテージ数
		/// </summary>
		public int answerPercentage
		{
			get { return _answerPercentage; }
			set
			{
				_answerPercentage = value;
				RaisePropertyChanged("answerPercentage");
			}
		}

		/// <summary>
		/// フリー参加についてのパラメータ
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

		/// <summary>
		/// 0 ～ 100 → 0 ～ 1
		/// </summary>
		public GridLength progessValue1
		{
			get
			{
                // The cast to double comes before the division so that 30 gives a 0.3 star width;
                // integer division would give 0.
                return new GridLength((double)answerPercentage / 100, GridUnitType.Star);
			}
		}

		/// <summary>
		/// 0 ～ 100 → 1 ～ 0
		/// </summary>
		public GridLength progessValue2
		{
			get
			{
				// With 30 this yields 0.7, so the two columns split the row 30:70.
				return new GridLength(1 - (double)answerPercentage / 100, GridUnitType.Star);
			}
		}

		/// <summary>
		/// "#FF6633":answerPercentage<50% 
		/// "#33CC99":other case
		/// </summary>
		public string progressColor
		{
			get
			{
				if (answerPercentage < 50)
				{
					return "#FF6633";
				}
				return "#33CC99";
			}
		}
    }
}
