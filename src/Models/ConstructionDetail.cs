/*
 * Builds an editable report whose pavement trouble list is already filled with one entry per
 * choice, titled in the resource culture in force when the object is made. ResearchDate, the four
 * Use flags and ExtensionScrew raise PropertyChanged, and ResearchDate also refreshes its text
 * form; every other value is a plain auto-property that bound controls read only when they bind.
 * The three lists are created with the object and can't be replaced, so callers fill them in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CyvoBex.Resources;
using CyvoBex.Services;

namespace CyvoBex.Models
{
    /// <summary>
    /// One construction (paving) report: the machine, who researched it where and when, the measured
    /// values (numbers kept as the text typed, units as codes, -1 none), the pavement troubles, the
    /// A3 trouble shooting links and the photos. A history row holds only its date, researcher,
    /// location and ConstructionResultId (the report number).
    /// </summary>
    public class ConstructionDetail : ModelBase
    {
        /// <summary>How many pavement troubles the input page offers (Construction_PavementTrouble1-14).</summary>
        private const int PAVEMENT_TROUBLE_COUNT = 14;

        /// <summary>
        /// Example: choiceId 3 gives ChoiceId "3" and the title of the resource key
        /// Construction_PavementTrouble3; a key missing from the resources gives a null title.
        /// Titles are not looked up again if the language changes later.
        /// </summary>
        public ConstructionDetail()
        {
            // Runs from 1 to 14 inclusive, so the ChoiceIds are "1" to "14" in order.
            for (int choiceId = 1; choiceId <= PAVEMENT_TROUBLE_COUNT; choiceId++)
            {
                PavementTroubleList.Add(new PavementTrouble
                {
                    ChoiceId = choiceId.ToString(),
                    Title = AppResources.ResourceManager.GetString("Construction_PavementTrouble" + choiceId, AppResources.Culture)
                });
            }
        }

        public double SerialNumber { get; set; }
        public double? ConstructionResultId { get; set; }
        /// <summary>False: the report is shown read only.</summary>
        public bool EditableFlg { get; set; } = true;
        public double? HourMeter { get; set; }

        private DateTime? _ResearchDate;
        public DateTime? ResearchDate
        {
            get { return _ResearchDate; }
            set
            {
                _ResearchDate = value;
                RaisePropertyChanged("ResearchDate");
                // The display text is computed from the date, so without this second notification
                // a bound date label would keep the old text.
                RaisePropertyChanged("ResearchDateDisplay");
            }
        }

        /// <summary>The date as the server sends and takes it (researchDate, reportDate).</summary>
        public string ResearchDateDisplay
        {
            // A null date gives null rather than empty text; the invariant culture keeps the text
            // in the server's form whatever the device's language or calendar.
            get { return ResearchDate?.ToString(ServiceBase.DATE_FORMAT, CultureInfo.InvariantCulture); }
        }

        private string _ResearchLocation;
        public string ResearchLocation
        {
            get { return _ResearchLocation; }
            set { _ResearchLocation = value; RaisePropertyChanged("ResearchLocation"); }
        }

        /// <summary>
        /// The Use flags notify, so controls bound to them follow changes made in code.
        /// </summary>
        private bool _MaterialTemperatureUse;
        public bool MaterialTemperatureUse
        {
            get { return _MaterialTemperatureUse; }
            set { _MaterialTemperatureUse = value; RaisePropertyChanged("MaterialTemperatureUse"); }
        }

        private bool _PavementDistanceUse;
        public bool PavementDistanceUse
        {
            get { return _PavementDistanceUse; }
            set { _PavementDistanceUse = value; RaisePropertyChanged("PavementDistanceUse"); }
        }

        private bool _TampaRotationsUse;
        public bool TampaRotationsUse
        {
            get { return _TampaRotationsUse; }
            set { _TampaRotationsUse = value; RaisePropertyChanged("TampaRotationsUse"); }
        }

        private bool _ExtensionScrewUse;
        public bool ExtensionScrewUse
        {
            get { return _ExtensionScrewUse; }
            set { _ExtensionScrewUse = value; RaisePropertyChanged("ExtensionScrewUse"); }
        }

        private string _ExtensionScrew;
        public string ExtensionScrew
        {
            get { return _ExtensionScrew; }
            set { _ExtensionScrew = value; RaisePropertyChanged("ExtensionScrew"); }
        }

        /// <summary>
        /// From here on the values do not notify: setting one after the page has bound leaves the
        /// page showing the old value.
        /// </summary>
        public string ScmModel { get; set; }
        public string ManufacturerSerialNumber { get; set; }
        public string ResearchUser { get; set; }
        public string CustomerManagementName { get; set; }
        public string WorkVolume { get; set; }
        public string ReportCountry { get; set; }
        public string MaterialType { get; set; }
        public string MaterialTemperature { get; set; }
        public string OutsideAirTemperature { get; set; }
        public string PlateTemperature { get; set; }
        public string WorkType { get; set; }
        public string SpotSituation { get; set; }
        public string PavementDistance { get; set; }
        public string PavementWidth { get; set; }
        public string PavementWidthTo { get; set; }
        public string PavementThicknessLevelingL { get; set; }
        public string PavementThicknessLevelingC { get; set; }
        public string PavementThicknessLevelingR { get; set; }
        public string ConstructionSpeed { get; set; }
        public string LevelingCylinderScaleL { get; set; }
        public string LevelingCylinderScaleR { get; set; }
        public string ManualThicknessScaleL { get; set; }
        public string ManualThicknessScaleR { get; set; }
        public string StepAdjustmentScaleL { get; set; }
        public string StepAdjustmentScaleR { get; set; }
        public string Crown { get; set; }
        public string SlopeCrownL { get; set; }
        public string SlopeCrownR { get; set; }
        public string StretchMoldBoardHeightL { get; set; }
        public string StretchMoldBoardHeightR { get; set; }
        public string TampaRotations { get; set; }
        public string TampaAutoFunction { get; set; }
        public string VibratorRotations { get; set; }
        public string ScrewHeight { get; set; }
        public string ScrewSpeedScaleL { get; set; }
        public string ScrewSpeedScaleR { get; set; }
        public string ConveyorSpeedScaleL { get; set; }
        public string ConveyorSpeedScaleR { get; set; }
        public string ScrewFlowControlUse { get; set; }
        public string AgcUse { get; set; }
        public string AgcType { get; set; }
        public string TonnageMixedMaterials { get; set; }
        public string CustomerEvaluation { get; set; }
        public string RearSlopeL { get; set; }
        public string RearSlopeR { get; set; }
        public string RearAttackShrinkL { get; set; }
        public string RearAttackShrinkR { get; set; }
        public string RearAttackMiddleL { get; set; }
        public string RearAttackMiddleR { get; set; }
        public string RearAttackStretchL { get; set; }
        public string RearAttackStretchR { get; set; }
        /// <summary>
        /// The unit codes are nullable, so null and -1 can both appear; code testing for no unit
        /// has to handle both.
        /// </summary>
        public int? WorkVolumeUnit { get; set; }
        public int? MaterialTemperatureUnit { get; set; }
        public int? OutsideAirTemperatureUnit { get; set; }
        public int? PlateTemperatureUnit { get; set; }
        public int? ManualThicknessScaleUnit { get; set; }

        /// <summary>
        /// Already holds the 14 entries made by the constructor; adding troubles from a reply
        /// instead of updating these gives duplicate ChoiceIds.
        /// </summary>
        public List<PavementTrouble> PavementTroubleList { get; } = new List<PavementTrouble>();
        public List<A3TroubleShoot> A3TroubleShootList { get; } = new List<A3TroubleShoot>();
        /// <summary>
        /// Get-only and never null, so code can add to these lists without a null check.
        /// </summary>
        public List<ReportPhoto> ReportPhotoList { get; } = new List<ReportPhoto>();
    }
}
