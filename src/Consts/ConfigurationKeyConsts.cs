namespace CyvoBex.Consts
{
    /// <summary>
    /// Code values the services compare with the server's fields.
    /// </summary>
    public static class ConfigurationKeyConsts
    {
        /// <summary>
        /// The server's machineModelCategory: haul trucks (1) report fuel, excavators (2) fuel and DEF
        /// (GraphReportService; the other services test the same numbers).
        /// </summary>
        public enum MachineModelCategory
        {
            HaulTruck = 1,
            Excavator = 2
        }

        /// <summary>The server's imageType of imageUploador: 2, a construction report's photo (ImageUploaderService).</summary>
        public enum ImageType
        {
            Image = 2
        }
    }
}
