/*
 * Sub-menu control that stores the graph type chosen from a tapped label's Tag in GraphType, then
 * raises GraphTypeClickedEvent.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using CyvoBex;
using CyvoBex.Commons;


namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyStatisticsSubMenu : UCBase
    {

        public event EventHandler GraphTypeClickedEvent;

        public GlobalData.GraphType GraphType;
        public SurveyStatisticsSubMenu()
        {
            InitializeComponent();
            BindingContext = this;
        }

        private void btnGraphTypeClicked(object sender, EventArgs e)
        {
            RLabel menuSelectedButton = sender as RLabel;

            if (menuSelectedButton != null)
            {
                // Tag must hold an integer; this throws if Tag is null or not numeric, and the
                // cast below accepts any number.
                int nTagNo = Int32.Parse(menuSelectedButton.Tag.ToString());

                GraphType = (GlobalData.GraphType)nTagNo;

                if (GraphTypeClickedEvent != null)
                {
                    // GraphType is already updated here, so handlers can read the new choice.
                    GraphTypeClickedEvent(sender, e);
                }

            }

        }

    }

}
