/*
 * Describes a single inspection item: its id, its name and its result. Each setter stores the
 * value and then raises a change notice with the property's name.
 */
namespace CyvoBex.Models
{
    public class InspectionResultModel : ModelBase
    {
        /// <summary>
        /// Not nullable, so an id that was never set reads as 0 and cannot be told apart from a
        /// real id of 0.
        /// </summary>
        private int _inspectionItemId;
        public int inspectionItemId
        {
            set
            {
                _inspectionItemId = value;
                RaisePropertyChanged("inspectionItemId");
            }
            get
            {
                return _inspectionItemId;
            }
        }

        private string _inspectionName;
        public string inspectionName
        {
            set
            {
                _inspectionName = value;
                RaisePropertyChanged("inspectionName");
            }
            get
            {
                return _inspectionName;
            }
        }

        /// <summary>
        /// Typed as object, so a value of any type can be stored here. Readers must test the
        /// runtime type before they use it.
        /// </summary>
        private object _inspectionResult;
        public object inspectionResult
        {
            set
            {
                _inspectionResult = value;
                RaisePropertyChanged("inspectionResult");
            }
            get
            {
                return _inspectionResult;
            }
        }
    }
}
