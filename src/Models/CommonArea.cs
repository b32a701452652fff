namespace CyvoBex.Models
{
    /// <summary>
    /// Hands an area between ReturnMachineAreaRegisterPage and ReturnMachineAreaMapPage: the register
    /// page sets it before opening the map, the map page writes the chosen centre and radius into it,
    /// and the register page reads and clears it when it shows again.
    /// </summary>
    public static class CommonArea
    {
        public static CustomerAreaModel CustomerArea { get; set; }
    }
}
