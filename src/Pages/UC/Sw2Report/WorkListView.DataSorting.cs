using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using Zenvilix.Modules.Layouts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkListView : UCBase
    {
        /// <summary>
        /// Plain auto-property: setting it raises no change notice; bindings see a new value only
        /// after RaiseDataSortingChanged runs.
        /// </summary>
        public DataSorting DataSorting { get; set; }

        private void RaiseDataSortingChanged()
        {
            // Name must match the property exactly, or bound views never refresh.
            OnPropertyChanged("DataSorting");
        }
    }
}
