/*
 * Builds the control's visual content from its XAML, compiled ahead of time, whenever an instance
 * is created.
 */
using Zenvilix.Libs.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CyvoBex.Pages.UC.Survey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EvaluationItemView : UCBase
    {
        public EvaluationItemView()
        {
            // Loads the markup so named elements exist before any other code uses them.
            InitializeComponent();
        }
    }
}
