using System.Threading.Tasks;
using CyvoBex.Commons;
using CyvoBex.DataSource.Repository;
using CyvoBex.DataSource.Repository.Interfaces;
using CyvoBex.Models;
using CyvoBex.Pages.Orders;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConstructionHistoryPage : PageBase
    { 
        private ConstructionRsarhMetadataRepository rsarhMetadataRepo { get; set; }
        
        public ConstructionHistoryPage()
        {
            InitializeComponent();

            lvData.ItemTemplate = CreateItemTemplate();
            
            this.rsarhMetadataRepo = new ConstructionRsarhMetadataRepository();

            
            lvData.SelectionMethodExec = async (pModel) =>
            {
                // Rows are expected to be RsarhMetadataModel; any other item gives null here and
                // then fails when RsarhKey is read below.
                var rsrhMetadataModel=pModel as RsarhMetadataModel;

                // The order is loaded again on every tap, so the edit page gets its current state
                // rather than a copy held by this page.
                var order = await new ConstructionOrderRepository().ItemGetAsyncByKey(this.topBar.OrderKey);

                // Navigation is marshalled to the main thread because pushing a page must happen
                // on the UI thread, and this runs after awaited repository calls.
                Device.BeginInvokeOnMainThread(async () => await this.Navigation.PushAsync(new ResearchEditPage() { OrderKey = this.topBar.OrderKey, ResearchKey = rsrhMetadataModel.RsarhKey, Model = order }, DataSource.Const.AnimateNavigation));
            };
        }

        /// <summary>
        /// Each bind replaces the whole item source with the rows for the order currently shown in
        /// the top bar.
        /// </summary>
        protected override async Task BindData()
        {
            var lst = await this.rsarhMetadataRepo.ItemsGetByOrderKeyAsync(this.topBar.OrderKey);
            this.lvData.ItemsSource = lst;
        }

        private DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new Grid();
                layout.Style = (Style)GetStaticResource("ListViewCellLayoutStyle");
                // Star weights 0.25, 0.5 and 0.25 give the date and location columns a quarter of
                // the width each and the user column half.
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
                layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });

                var dateLabel = new RLabel();
                Grid.SetColumn(dateLabel, 0);
                dateLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
                // A dynamic resource is used so the minimum height follows later changes to
                // "Size40".
                dateLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size40");
                dateLabel.SetBinding(Label.TextProperty, new Binding("ResearchDateDisplay"));
                dateLabel.HorizontalTextAlignment = TextAlignment.Center;
                layout.Children.Add(dateLabel);

                var userLabel = new RLabel();
                Grid.SetColumn(userLabel, 1);
                userLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
                userLabel.SetBinding(Label.TextProperty, new Binding("ResearchUser"));
                userLabel.HorizontalTextAlignment = TextAlignment.Start;
                layout.Children.Add(userLabel);

                var locationLabel = new RLabel();
                Grid.SetColumn(locationLabel, 2);
                locationLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
                locationLabel.SetBinding(Label.TextProperty, new Binding("ResearchLocation"));
                locationLabel.HorizontalTextAlignment = TextAlignment.Start;
                layout.Children.Add(locationLabel);

                // The separator spans all three columns and sits at the bottom of the cell. It is
                // input-transparent so taps on it still reach the row.
                var separator = new BoxView();
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 3);
                separator.InputTransparent = true;
                separator.HeightRequest = 1d;
                separator.BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor");
                separator.VerticalOptions = LayoutOptions.End;
                separator.HorizontalOptions = LayoutOptions.Fill;
                separator.Margin = new Thickness(0d);
                layout.Children.Add(separator);

                return new RViewCell { View = layout };
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page-level key overrides
        /// an application-wide one. Returns null when neither has the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
