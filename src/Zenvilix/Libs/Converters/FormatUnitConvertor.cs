namespace Zenvilix.Libs.Converters
{
    /// <summary>
    /// The unit texts shown after the report figures (ISO units, the only ones GlobalData.Unit knows).
    /// </summary>
    public class FormatUnitConvertor
    {
        public enum UnitType
        {
            Volumne,
            VolumeEffeciency,
            VolumeDefconsumption,
            voltage,
            Weight,
            Distance
        }

        public static string GetUnitString(UnitType type)
        {
            switch (type)
            {
                case UnitType.Volumne:
                case UnitType.VolumeDefconsumption:
                    return "L";
                case UnitType.VolumeEffeciency:
                    return "L/h";
                case UnitType.voltage:
                    return "V";
                case UnitType.Weight:
                    return "t";
                case UnitType.Distance:
                    return "m";
            }
            return "";
        }
    }
}
