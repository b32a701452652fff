/*
 * Holds the filter input for a statistics request: a statistics code, location, dealer, customer
 * and model values, hide flags, and option lists for time, model, psm and region manager.
 * InitDataParam fills the four option lists with copies made by ComboboxModel.Clone. Later edits
 * to these items, such as selection changes, therefore do not touch the caller's items.
 */
using System.Collections.ObjectModel;

namespace CyvoBex.Models
{
    public class StatisticsInfoModel_Input
    {
        public int statisticsCd { get; set; }

        public string CountryAndStateSelected { get; set; }    // 実際の所属国、州
        public string stateCd { get; set; }
        public ObservableCollection<object> dataTimeFilter { get; set; }
        public string dealerName { get; set; }
        public bool HideDealerNameFlg { get; set; }
        public string customerName { get; set; }
        public bool HideCustomerNameFlg { get; set; }
        public ObservableCollection<object> dataModel { get; set; }
        public string modelValue { get; set; }
        public ObservableCollection<object> dataPsm { get; set; }
        public bool HidePsmFlg { get; set; }
        public ObservableCollection<object> dataRegionManager { get; set; }
        public bool HideRegionManagerFlg { get; set; }
        /// <summary>
        /// InitDataParam never sets this list or the other scalar properties, so they must be
        /// assigned directly.
        /// </summary>
        public ObservableCollection<object> AllDataCountry { get; set; }
        public bool HideTimerFilter { get; set; }

        /// <summary>
        /// A null argument leaves its matching property as it was. A non-null one replaces the
        /// property with a new collection, even when empty. For example, passing an empty _dataPsm
        /// with the others null sets only dataPsm, to an empty collection.
        /// </summary>
        public void InitDataParam(ObservableCollection<object> _dataTimeFilter, ObservableCollection<object> _dataModel
                                   , ObservableCollection<object> _dataPsm, ObservableCollection<object> _dataRegionManager)
        {
            if (_dataTimeFilter != null)
            {
                dataTimeFilter = null;
                dataTimeFilter = new ObservableCollection<object>();
                // The foreach casts every element to ComboboxModel, so an element of another type
                // throws InvalidCastException. A null element passes the cast but throws
                // NullReferenceException on Clone.
                foreach (ComboboxModel comboboxModel in _dataTimeFilter)
                {
                    dataTimeFilter.Add(comboboxModel.Clone());
                }
            }

            if (_dataModel != null)
            {
                // Replacing the collection instead of clearing it means anything still holding the
                // previous dataModel instance keeps the old items.
                dataModel = new ObservableCollection<object>();
                foreach (ComboboxModel comboboxModel in _dataModel)
                {
                    dataModel.Add(comboboxModel.Clone());
                }
            }

            if (_dataPsm != null)
            {
                dataPsm = new ObservableCollection<object>();
                foreach (ComboboxModel comboboxModel in _dataPsm)
                {
                    dataPsm.Add(comboboxModel.Clone());
                }
            }

            if (_dataRegionManager != null)
            {
                dataRegionManager = new ObservableCollection<object>();
                foreach (ComboboxModel comboboxModel in _dataRegionManager)
                {
                    dataRegionManager.Add(comboboxModel.Clone());
                }
            }
        }
    }
}
