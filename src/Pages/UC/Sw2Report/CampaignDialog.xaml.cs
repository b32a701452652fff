/*
 * Shows a modal list of campaigns, filters it by campaign number and reports the tapped campaign
 * through a callback. Show builds a new instance, keeps it in the static msg and calls ShowModal,
 * which copies the supplied list into campaignList, marks the entry matching the selected ID and
 * queues the modal onto the main thread. Search rebuilds dataList from campaignList, and a tap
 * looks up the model by its row Tag before closing the modal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CampaignDialog : UCBase
    {
		public delegate void SelectedItemEvent(object obj);

		private SelectedItemEvent _callBack;

		public SelectedItemEvent callBack
		{
			get
			{
				return _callBack;
			}
			set
			{
				_callBack = value;
				OnPropertyChanged("callBack");
			}
		}

		private string _title;

		public string title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				OnPropertyChanged("title");
			}
		}

		private ObservableCollection<object> _dataList;
		public ObservableCollection<object> dataList
		{
			get
			{
				return _dataList;
			}
			set
			{
				_dataList = value;
				OnPropertyChanged("dataList");
			}
		}

		public static CampaignDialog msg;
		public CampaignDialog()
		{
			BindingContext = this;
			InitializeComponent();
			// Pressing Enter in the search box runs the same filter as the search button.
			txtSearch.Completed += btnSearchClicked;
		}

	    public static void Show(SelectedItemEvent Callback = null, string title = null, 
							object _data = null, object selectedItemID = null)
		{
			MainPage.Shared.SetEnableInteraction(false);
			msg = new CampaignDialog();
			msg.ShowModal(Callback, title, _data, selectedItemID);
			
			// The modal is queued with BeginInvokeOnMainThread, so interaction may be re-enabled
			// before it appears.
			MainPage.Shared.SetEnableInteraction(true);
		}

		public List<CampaignModel> campaignList { get; set; }
		public void ShowModal(SelectedItemEvent Callback = null, string title = null, 
								object _data = null, object _selectedItemID = null)
		{
			callBack = Callback;
			this.title = title;
			campaignList = new List<CampaignModel>();
			if (_data != null)
			{
				foreach (CampaignModel model in _data as List<CampaignModel>)
				{
					// The flag is written on the caller's objects before Clone, so the caller's
					// list is changed as well.
					model.isSelected = _selectedItemID != null && model.campaignNo.Equals(_selectedItemID);
					campaignList.Add(model.Clone());
				}
			}
			dataList = new ObservableCollection<object>(campaignList);
			Device.BeginInvokeOnMainThread(() =>
			{
				MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut);
			});
		}

		private void Close(object sender, EventArgs e)
		{
			MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
		}

		private void btnSearchClicked(object sender, EventArgs e)
		{
			if (campaignList == null || campaignList.Count == 0)
			{
				return;
			}
			// Matching is a case-insensitive substring test, so "ab" matches "XAB1", and empty or
			// null text keeps every campaign.
			dataList = new ObservableCollection<object>(campaignList.Where(o => {
				return o.campaignNo
						.ToLower()
						.Contains((txtSearch.Text ?? "").ToLower());
			}).ToList());
		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			RGridLayout layout = sender as RGridLayout;
			if (layout.Tag == null)
			{
				return;
			}
			var selectedID = layout.Tag.ToString();
			// This is the clone from campaignList, so the callback receives the copy, not the
			// caller's object.
			CampaignModel model = campaignList.First(o => o.campaignNo.Equals(selectedID));
			model.isSelected = true;
			callBack?.Invoke(model);
			MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
		}
    }
}
