namespace Zenvilix.Libs.Converters
{
    /// <summary>
    /// The unit text of a measured figure in the app's unit system (GlobalData.Unit has ISO only).
    /// </summary>
    public class FormatUnitConvertor
    {
        public enum UnitType
        {
            Distance,
            Volumne,
            VolumeEffeciency,
            VolumeDefconsumption,
            voltage,
            Weight
        }

        public static string GetUnitString(UnitType type)
        {
            switch (type)
            {
                case UnitType.Distance: return "km";
                case UnitType.Volumne: return "L";
                case UnitType.VolumeEffeciency: return "L/h";
                case UnitType.VolumeDefconsumption: return "L";
                case UnitType.voltage: return "V";
                case UnitType.Weight: return "t";
                default: return "";
            }
        }
    }
}
