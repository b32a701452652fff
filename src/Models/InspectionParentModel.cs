/*
 * Groups a list of inspection results under one string heading as bindable properties. Each setter
 * stores the value and then notifies under the property's literal name.
 */
using System.Collections.Generic;

namespace CyvoBex.Models
{
    public class InspectionParentModel : ModelBase
    {
        private string _inspectionParent;
        public string inspectionParent
        {
            set
            {
                _inspectionParent = value;
                RaisePropertyChanged("inspectionParent");
            }
            get
            {
                return _inspectionParent;
            }
        }

        /// <summary>
        /// Assigning a new list raises a notification. Adding to or removing from the current
        /// List&lt;T&gt; raises nothing, because List&lt;T&gt; has no change events.
        /// </summary>
        private List<InspectionResultModel> _inspectionResultList;
        public List<InspectionResultModel> inspectionResultList
        {
            set
            {
                _inspectionResultList = value;
                RaisePropertyChanged("inspectionResultList");
            }
            get
            {
                return _inspectionResultList;
            }
        }
    }
}
