namespace CyvoBex
{
    /// <summary>
    /// Code values the return-machine services send and compare with the server's fields.
    /// </summary>
    public static class SmrDefConstant
    {
        /// <summary>deviceLanguage as the services send it (GlobalData.DeviceLanguages: ja = 1).</summary>
        public enum LanguageType
        {
            Japanese = 1
        }

        /// <summary>
        /// The server's machineModelCategory: construction machines (1) report fuel, commercial
        /// machines (2) fuel and DEF.
        /// </summary>
        public enum MachineModelCategory
        {
            Kenki = 1,
            Shouki = 2
        }
    }
}
