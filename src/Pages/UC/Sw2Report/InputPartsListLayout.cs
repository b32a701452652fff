using Xamarin.Forms;

namespace CyvoBex.Pages.UC.Sw2Report
{
    /// <summary>
    /// The Sw2 report input's parts list: the fields of its ten lines.
    /// </summary>
    public class InputPartsListLayout : StackLayout
    {
    }
}
