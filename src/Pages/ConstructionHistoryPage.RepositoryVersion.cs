/*
 * Lists the research metadata entries for the order named by the top bar and opens an editor for a
 * tapped entry. BindData and the selection handler both read that same order key.
 */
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

            
            // Each selection loads the order again, so the edit page gets the stored order along
            // with the order and research keys.
            lvData.SelectionMethodExec = async (pModel) =>
            {
                var rsrhMetadataModel=pModel as RsarhMetadataModel;

                var order = await new ConstructionOrderRepository().ItemGetAsyncByKey(this.topBar.OrderKey);

                // The push is posted to the main thread because the code runs after an awaited
                // load.
                Device.BeginInvokeOnMainThread(async () => await this.Navigation.PushAsync(new ResearchEditPage() { OrderKey = this.topBar.OrderKey, ResearchKey = rsrhMetadataModel.RsarhKey, Model = order }, DataSource.Const.AnimateNavigation));
            };
        }

        protected override async Task BindData()
        {
            var lst = await this.rsarhMetadataRepo.ItemsGetByOrderKeyAsync(this.topBar.OrderKey);
            this.lvData.ItemsSource = lst;
        }

        private object GetStaticResource(string key)
        {
            object value;
            // Page resources take precedence over application resources, and null means neither
            // has the key.
            if (this.Resources != null && this.Resources.TryGetValue(key, out value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
