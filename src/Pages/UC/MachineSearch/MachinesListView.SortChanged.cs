/*
 * Adds to the partial MachinesListView a helper that announces a change to its DataSorting
 * property through OnPropertyChanged.
 */
using CyvoBex.Commons;
using CyvoBex.Pages.IA.search;
using CyvoBex.Pages.UC.MachineAssets;
using CyvoBex.Pages.UC.Maintenance;
using CyvoBex.Service.Models;
using CyvoBex.Service.Models.IdentityUser;
using CyvoBex.Service.Models.Machines;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.MachineSearch
{
    public partial class MachinesListView : UCBase
    {
        /// <summary>
        /// nameof keeps the announced name matched to DataSorting if that property is renamed,
        /// where a typed string would silently go stale.
        /// </summary>
        private void NotifyDataSortingChanged() => OnPropertyChanged(nameof(DataSorting));
    }
}
