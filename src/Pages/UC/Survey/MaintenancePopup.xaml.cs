/*
 * Shows survey statistics in a popup as a circle chart with up to six text rows. Setting DataList
 * fills the row titles title1 to title6 and makes the matching stack rows visible. ShowReport
 * builds a new chart from whatever DataList holds at that moment, so the list should be set first.
 * The control is its own binding context, so the XAML binds straight to these properties, and
 * closeButton dismisses it through MainPage.Shared.
 */
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class MaintenancePopup : UCBase
    {
        #region Properties
        private string _title;
        public string title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(title));
            }
        }

        public List<SurveyStatisticModel> _DataList;
        /// <summary>
        /// Setting the list rebuilds the row texts at once, before change notification fires. So
        /// bindings that react to DataList already see the new titles.
        /// </summary>
        public List<SurveyStatisticModel> DataList
        {
            get => _DataList;
            set
            {
                _DataList = value;
                InitDescription();
                OnPropertyChanged(nameof(DataList));
            }
        }

        private string _title1;
        public string title1
        {
            get => _title1;
            set
            {
                _title1 = value;
                OnPropertyChanged(nameof(title1));
            }
        }

        private string _title2;
        public string title2
        {
            get => _title2;
            set
            {
                _title2 = value;
                OnPropertyChanged(nameof(title2));
            }
        }

        private string _title3;
        public string title3
        {
            get => _title3;
            set
            {
                _title3 = value;
                OnPropertyChanged(nameof(title3));
            }
        }

        private string _title4;
        public string title4
        {
            get => _title4;
            set
            {
                _title4 = value;
                OnPropertyChanged(nameof(title4));
            }
        }

        private string _title5;
        public string title5
        {
            get => _title5;
            set
            {
                _title5 = value;
                OnPropertyChanged(nameof(title5));
            }
        }

        private string _title6;
        public string title6
        {
            get => _title6;
            set
            {
                _title6 = value;
                OnPropertyChanged(nameof(title6));
            }
        }

        /// <summary>
        /// Reads the Size300 application resource as text and parses it. A resource that doesn't
        /// parse as a double makes this throw on every read.
        /// </summary>
        public double widthRq => Double.Parse(Application.Current.Resources["Size300"].ToString());
        /// <summary>
        /// The height is always 100 more than the width, so a width of 300 gives a height of 400.
        /// </summary>
        public double heightRq => widthRq + 100;

        CircleChart circleChart;
        #endregion

        /// <summary>
        /// Maps list positions 0 to 5 onto rows 1 to 6, and items past the sixth are ignored. An
        /// item "Yes" with itemAnswerCount 3 becomes "Yes 3" followed by the localized people
        /// suffix. Rows are only switched visible here, never hidden.
        /// </summary>
        private void InitDescription()
        {
            // A null or empty list leaves every title and row exactly as it was.
            if (DataList == null || DataList.Count == 0)
                return;

            int count = DataList.Count;
            bool IsInit = false;
            for (int i = 0; i < count; i++)
            {
                var x = DataList[i];
                var value = x.item + " " + x.itemAnswerCount.ToString() + AppResources.Survey_Statistics_People;
                if (!IsInit)
                {
                    IsInit = true;
                }
                if (i == 0)
                {
                    title1 = value;
                    stack1.IsVisible = true;
                }
                else if (i == 1)
                {
                    title2 = value;
                    stack2.IsVisible = true;
                }
                else if (i == 2)
                {
                    title3 = value;
                    stack3.IsVisible = true;
                }
                else if (i == 3)
                {
                    title4 = value;
                    stack4.IsVisible = true;
                }
                else if (i == 4)
                {
                    title5 = value;
                    stack5.IsVisible = true;
                }
                else if (i == 5)
                {
                    title6 = value;
                    stack6.IsVisible = true;
                }
            }
        }

        #region Set Title
        public void SetTitle(string _title)
        {
            title = _title;
        }
        #endregion

        public MaintenancePopup()
        {
            // The context is set before InitializeComponent, so bindings created while the XAML
            // loads resolve against this instance.
            BindingContext = this;

            InitializeComponent();
        }

        #region Close Button
        public void closeButton(object sender, EventArgs e)
        {
            // Closes the modal with the FaceInFaceOut animation and passes no result.
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
        }
        #endregion

        #region Animation Report

        public void ShowReport(bool runAnimation = true)
        {
            // Each call clears the view and hands it a fresh CircleChart built from the current
            // DataList.
            chartView.Reset();
            circleChart = new CircleChart()
            {
                InnerChart = new Thickness(20, 10, 20, 5)
            };

            circleChart.SetData(DataList);
            chartView.SetData(circleChart);

            if (runAnimation)
            {
                // The delayed Ready(true) runs on a task that is not awaited, so ShowReport
                // returns about 400 ms before the chart is readied.
                Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(400);
                    chartView.Ready(true);
                });
            }
            else
            {
                chartView.Ready(false);
            }
        }
        #endregion
    }
}
