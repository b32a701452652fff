/*
 * Code-behind for a page that lists report history entries. The constructor builds the XAML
 * components and a sorting state, and LoadData sorts the list by report time and sets the title.
 * The sort button opens a modal popup on that sorting state. Selecting an entry downloads the
 * report's file contents through the blob API, when one is configured.
 */
using System;
using CyvoBex.Commons;
using CyvoBex.Libs.ServicesMessage.MessageApi.MessageIoTApi;
using Zenvilix.Libs;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#nullable enable

namespace CyvoBex.Pages {
    public partial class Sw2ReportHistoryPage : PageBase {
        public Sw2ReportHistoryPage() : base() {
            InitializeComponent();
            DataSorting = new DataSorting();
        }

        public override void LoadData() {
            base.LoadData();
            lvData.SortData(nameof(RReportHistory.ReportTimeUTC), true);
            topBar.Title = "Report & History";
        }

        void NotifyDataSortingChanged() {
            OnPropertyChanged(nameof(DataSorting));
        }

        void RaiseDataSortingChanged() {
            OnPropertyChanged(nameof(DataSorting));
        }

        public async void OnSortingClicked(object? sender, EventArgs e) {
            // Passing false pushes the popup without animation; it receives the page's own
            // SortInfo object.
            await Navigation.PushModalAsync(new SortingPopup(DataSorting.SortInfo, 0), false);
        }

        void ReportHistoryClicked(object? sender, EventArgs e) {
            // Does nothing when no item is selected or the selection is not an RReportHistory.
            if(lvData.SelectedItem is RReportHistory data) {
                // return if the storage service is not available
                if(CyvoBexRoot.BlobApi == null) {
                    return;
                }

                String str = data.ReportFileUrl;
                // The report's URL is first turned into a connection string, which DownloadFile
                // then uses to return the contents as text.
                String connectionString = CyvoBexRoot.BlobApi.GetConnectionString(str);
                string contents = CyvoBexRoot.BlobApi.DownloadFile(connectionString);
            }
        }
    }
}
