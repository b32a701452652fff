namespace CyvoBex.Models
{
    /// <summary>
    /// One of the pavement troubles the input page offers (sent as pavementTrouble + ChoiceId, 1 or 0).
    /// ChoiceId runs from 1, so a trouble stands at ConstructionDetail.PavementTroubleList[ChoiceId - 1].
    /// </summary>
    public class PavementTrouble : ModelBase
    {
        /// <summary>The height of the A3 trouble shooting links of a checked trouble.</summary>
        private const double A3_TROUBLE_SHOOT_HEIGHT = 30;

        public string ChoiceId { get; set; }

        public string Title { get; set; }

        private bool _Checked;
        public bool Checked
        {
            get { return _Checked; }
            set
            {
                _Checked = value;
                RaisePropertyChanged("Checked");
                RaisePropertyChanged("CheckImage");
                RaisePropertyChanged("A3TroubleShootHeight");
            }
        }

        public string CheckImage
        {
            get { return Checked ? "rec_checkbox_on.png" : "rec_checkbox_off.png"; }
        }

        /// <summary>The links of a trouble are shown only while it is checked.</summary>
        public double A3TroubleShootHeight
        {
            get { return Checked ? A3_TROUBLE_SHOOT_HEIGHT : 0; }
        }
    }
}
