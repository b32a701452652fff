using Xamarin.Forms;

namespace CyvoBex.Pages.UC.Sw2Report
{
    /// <summary>
    /// The Sw2 report input's inspection results: a title and a check box (or a result box) per item.
    /// </summary>
    public class InputCheckboxListLayout : StackLayout
    {
    }
}
