/*
 * A modal picker lets the user rank up to three choices as gold, silver and bronze. The
 * constructor turns the given choices into RankModel rows and pre-ranks those found in
 * selectedList, copying them into ResultList. Each row tap either unranks a choice and renumbers
 * the rest, or appends it at the next rank. Once three choices are ranked, the modal closes and
 * the callback receives ResultList. The static Show builds a view and passes the callback to
 * ShowModal, which queues display on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Commons;
using CyvoBex.Models;

using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC
{
	[XamlCompilationAttribute(XamlCompilationOptions.Compile)]
	public partial class AnketoRankView : UCBase
	{
		public class RankModel : ModelBase
		{
			private string _Choice;
			public string Choice
			{
				get => _Choice;
				set
				{
					_Choice = value;
					RaisePropertyChanged("Choice");
				}
			}

			private int _ChoiceId;
			public int ChoiceId
			{
				get => _ChoiceId;
				set
				{
					_ChoiceId = value;
					RaisePropertyChanged("ChoiceId");
				}
			}

			/// <summary>
			/// A value of -1 means unranked, and 1 to 3 are rank positions; the setter also raises
			/// ImgSource so the medal icon refreshes with it.
			/// </summary>
			private int _RateIndex = -1;
			public int RateIndex
			{
				get => _RateIndex;
				set
				{
					_RateIndex = value;
					RaisePropertyChanged("RateIndex");
					RaisePropertyChanged("ImgSource");
				}
			}

			/// <summary>
			/// Any value other than 1, 2 or 3 falls back to the unranked icon.
			/// </summary>
			public string ImgSource
			{
				get
				{
					if (RateIndex == -1)
					{
						return "unrank.png";
					}

					if (RateIndex == 1)
					{
						return "gold.png";
					}

					if (RateIndex == 2)
					{
						return "silver.png";
					}

					if (RateIndex == 3)
					{
						return "bronze.png";
					}

					return "unrank.png";
				}
			}
		}

		ObservableCollection<object> _DataList;
		public ObservableCollection<object> DataList
		{
			get
			{
				if (_DataList == null)
				{
					_DataList = new ObservableCollection<object>();
				}
				return _DataList;
			}
			set
			{
				_DataList = value;
				this.OnPropertyChanged("DataList");

				// Only the setter pushes the collection to the list control; the lazy getter
				// creates an empty collection without binding it.
				lsData.DataItemsSource = _DataList;
			}
		}

		/// <summary>
		/// The order of this list is the rank order: index 0 is gold, index 1 silver, index 2
		/// bronze.
		/// </summary>
		private List<ChoiceModel> ResultList;

		private RankSelectionCallback _Callback;
		public RankSelectionCallback Callback
		{
			get => _Callback;
			set
			{
				_Callback = value;
			}
		}

		public static AnketoRankView msg;

		public AnketoRankView(List<ChoiceModel> dataList, List<ChoiceModel> selectedList)
		{
			InitializeComponent();

			this.BindingContext = this;

			ResultList = new List<ChoiceModel>();

			// With an empty dataList, DataList is never assigned, so its getter later yields an
			// empty collection and HeightRq is 50.
			if (dataList.Count > 0)
			{
				var items = new List<RankModel>();

				// processing the selected item
				var isProcess = selectedList != null && selectedList.Count > 0;
				int goldId = -1, silverId = -1, bronzeId = -1;
				if (isProcess)
				{
					// Rank follows position in selectedList; entries whose ChoiceId is not in
					// dataList are skipped and not cloned into ResultList.
					for (int i = 0; i < selectedList.Count; i++)
					{
						var temp = dataList.FirstOrDefault(x => x.ChoiceId == selectedList[i].ChoiceId);

						if (temp != null)
						{
							if (i == 0)
							{
								goldId = selectedList[i].ChoiceId;
							}
							else if (i == 1)
							{
								silverId = selectedList[i].ChoiceId;
							}
							else if (i == 2)
							{
								bronzeId = selectedList[i].ChoiceId;
							}

							ResultList.Add(temp.Clone());
						}
					}
				}

				foreach (var item in dataList)
				{
					items.Add(new RankModel
					{
						Choice = item.Choice,
						ChoiceId = item.ChoiceId,
						RateIndex = isProcess ?
							(item.ChoiceId == goldId ? 1 : item.ChoiceId == silverId ? 2 : item.ChoiceId == bronzeId ? 3 : -1) : -1,
					});
				}
				DataList = new ObservableCollection<object>(items);
			}
		}

		public GridLength WidthRq
		{
			get => new GridLength(0.8 * UIUtils.DeviceWidth());
		}

		public GridLength HeightRq
		{
			// Each row takes 40 units plus 50, capped at the device height; for example, 5 rows
			// give 250.
			get => new GridLength(Math.Min(DataList.Count * 40 + 50, UIUtils.DeviceHeight()));
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Re-raising these makes the bound width and height recompute after each resize.
			OnPropertyChanged("WidthRq");
			OnPropertyChanged("HeightRq");
		}

		#region Public Method.
		public static void Show(List<ChoiceModel> dataList, List<ChoiceModel> selectedList, RankSelectionCallback Callback = null)
		{
			MainPage.Shared.SetEnableInteraction(false);

			msg = new AnketoRankView(dataList, selectedList);
			msg.ShowModal(Callback);

			MainPage.Shared.SetEnableInteraction(true);
		}

		public void ShowModal(RankSelectionCallback Callback = null)
		{
			this.Callback = Callback;

			Device.BeginInvokeOnMainThread(() =>
			{
				MainPage.Shared.ShowModal(this);
			});
		}
		#endregion

		/// <summary>
		/// The flag blocks re-entry while a tap is handled, including any event raised by clearing
		/// SelectedItem.
		/// </summary>
		private bool isProcessing;
		private void Handle_RowSelectedEvent(object sender, object item)
		{
			if (isProcessing)
			{
				return;
			}

			isProcessing = true;

			if (item is RankModel model)
			{
				ProcessRankSelected(model.ChoiceId);
			}

			// Clearing the selection lets the same row be tapped again to toggle its rank.
			lsData.SelectedItem = null;

			isProcessing = false;
		}

		private void ProcessRankSelected(int selectedId)
		{
			if (DataList == null)
			{
				return;
			}

			// Tapping a ranked choice removes it and shifts later ones up; for example, with [A,
			// B], tapping A makes B rank 1.
			var data = ResultList.FirstOrDefault(p => p.ChoiceId == selectedId);
			if (data != null)
			{
				var item = DataList.Cast<RankModel>().FirstOrDefault(p => p.ChoiceId == selectedId);
				item.RateIndex = -1;

				ResultList.Remove(data);

				var length = ResultList.Count;

				for (int i = 0; i < length; i++)
				{
					var tempItem = DataList.Cast<RankModel>().FirstOrDefault(p => p.ChoiceId == ResultList[i].ChoiceId);
					tempItem.RateIndex = i + 1;
				}
			}
			else
			{
				// Once three are chosen, further new picks are ignored.
				if (ResultList.Count >= 3)
				{
					return;
				}
				var item = DataList.Cast<RankModel>().FirstOrDefault(p => p.ChoiceId == selectedId);
				item.RateIndex = ResultList.Count + 1;

				ResultList.Add(new ChoiceModel
				{
					Choice = item.Choice,
					ChoiceId = item.ChoiceId,
				});
			}

			// The modal is closed before the callback runs, and the callback receives this
			// instance and the ranked list.
			if (ResultList.Count >= 3)
			{
				MainPage.Shared.CloseModal();

				if (Callback != null)
				{
					Callback.Invoke(this, ResultList);
				}
			}
		}

		private void BtnCloseClicked(Object sender, EventArgs e)
		{
			MainPage.Shared.CloseModal();
		}

		public delegate void RankSelectionCallback(AnketoRankView instance, List<ChoiceModel> resultList);
	}
}
