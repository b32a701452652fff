/*
 * Lets the user pick a date range, fetches the inspection input history recorded under the current
 * employee's default company, facility and user ID, and shows each record as a list row; a row's
 * button opens a modal detail page for that record. The constructor wires the search button and
 * both date pickers to setters that keep the chosen dates in occFrom and occTo. btnSearchClicked
 * reads those fields at click time when it queries. SBOeShiftInspectionInputHistoryModelForList
 * wraps each record for display and derives icon file names from its status fields.
 */
using System;
using Newtonsoft.Json.Linq;
using Zenvilix.Libs.Commons;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Convertions;
using Zenvilix.Libs.DataRequests;
using Zenvilix.Libs.Engines;
using Zenvilix.Libs.Interfaces;
using Zenvilix.Libs.ModelControllers;
using Zenvilix.Libs.Models;
using Xamarin.Forms;
using CyvoBex.Dialogs;
using Zenvilix.Libs.Controllers.WebApis.APIs;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyvoBex.Pages
{
    public partial class SurveyHistoryPage : PageBase
    {

        public SurveyHistoryPage()
        {
            InitializeComponent();

            btnSearch.Clicked += btnSearchClicked;

            occ_from.DateSelected += (s, e) => {
                this.setOccFrom(occ_from.Date);
            };

            occ_to.DateSelected += (s, e) => {
                this.setOccTo(occ_to.Date);
            };

            // The default range runs from two months before now to two days after; opened on 15
            // March, it covers 15 January to 17 March. Going through the setters rather than the
            // fields also applies the pickers' font size and background.
            this.setOccFrom(DateTime.Now.AddMonths(-2));
            this.setOccTo(DateTime.Now.AddDays(2));

        }

        public async override void OnForeground()
        {
        }

        public async void btnDetailClicked(object sender, EventArgs e)
        {
            // Only RButton senders go on, and their Tag text must parse as an integer record ID,
            // or int.Parse throws.
            var button = (sender as Zenvilix.Libs.Controllers.RButton);

            if (button != null)
            {                
                InputHistoryHelper helper = new InputHistoryHelper();
                DataInspectionHelper.DataModel.EShiftInspectionInputHistory result = helper.GetEShiftInspectionInputHistorySBOByID(int.Parse(button.Tag.ToString()));

                // IsBusy is cleared in both branches; on success it is cleared only after the
                // modal push has finished.
                if (result != null)
                {
                    RModalPage modalPage = new RModalPage(new SurveyHistoryDetailPage(this.RootPage, result));
                    await RootPage.PushModalAsync(modalPage);
                    IsBusy = false;
                }
                else
                {
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// The setters are the only writers shown; btnSearchClicked passes occFrom and occTo as the
        /// query range.
        /// </summary>
        private DateTime? occFrom = null, occTo = null;
        private string occStatus = null;

        private ListItemData searchOptionData = new ListItemData();

        private void SetListValues()
        {
            var dataTable = searchOptionData.DataTable;

            if (dataTable != null)
            {
                
            }
        }

        

        private void setOccFrom(DateTime? dt)
        {
            occFrom = dt;
            // Size 14 is set first and dropped to 10 only for a null date, so a small translated
            // placeholder marks an empty picker; the background turns white only when a date is
            // present, and a null date leaves it as it was.
            occ_from.FontSize = 14;
            if (dt == null)
            {
                occ_from.FontSize = 10;
                occ_from.Placeholder = "Survey_Input_Date_Header".Translate();
            }
            else
            { 
                occ_from.BackgroundColor = Color.White;
            }
        }

        private void setOccTo(DateTime? dt)
        {
            occTo = dt;
            // Same handling as setOccFrom, applied to the end-of-range picker.
            occ_to.FontSize = 14;
            if (dt == null)
            {
                occ_to.FontSize = 10;
                occ_to.Placeholder = "Survey_Input_Date_Header".Translate();
            }
            else
            {
                occ_to.BackgroundColor = Color.White;
            }
        }

        private void setOccStatus(string name)
        {
            occStatus = name;
        }

        /// <summary>
        /// Builds one list model per row of searchOptionData's table and replaces the list source;
        /// a null table leaves the current items in place.
        /// </summary>
        private void setSurveyHistoryData()
        {
            var displayDatas = new List<SBOeShiftInspectionInputHistoryModelForList>();
            var dataTable = searchOptionData.DataTable;

            if (dataTable != null)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    var dr = dataTable.Rows[i];

                    var newModel = new SBOeShiftInspectionInputHistoryModelForList();
                    newModel.SetDataByDataRow(dr);

                    displayDatas.Add(newModel);
                }

                this.lvData.ItemsSource = displayDatas;
            }
        }
        public async void btnSearchClicked(object sender, EventArgs e)
        {

            InputHistoryHelper helper = new InputHistoryHelper();

            // The employee codes and the two dates are read fresh on every click, so changing a
            // picker affects only the next search.
            var models = helper.GetEShiftInspectionInputHistorySBO(UserManager.CurrentDirectoryEmployee.Values.DefaultComCode,
                UserManager.CurrentDirectoryEmployee.Values.DefaultFacCode, 
                UserManager.CurrentDirectoryEmployee.Values.DefaultUserID,occFrom,occTo);

            var displayDatas = new List<SBOeShiftInspectionInputHistoryModelForList>();

            foreach (var model in models.Items)
            {
               var newModel = new SBOeShiftInspectionInputHistoryModelForList();
               newModel.SetDataByModel(model);
               displayDatas.Add(newModel);
            }

            // A new list replaces the earlier results rather than adding to them.
            this.lvData.ItemsSource = displayDatas;

        }
    }

    public class SBOeShiftInspectionInputHistoryModelForList : CrudModelBase
    {
        public int? ID = null;
        public DateTime ProductionDate = default(DateTime);
        public string SurveyName = null;                
        public string ShiftName = null;
        public string Inspector = null;
        public string Status = null;
        public string Position = null;
        public bool IsDefectActionAdded = false;

        /// <summary>
        /// Only a status equal to "On Going" gives btn_stop.png; "Completed" and every other value
        /// give btn_play.png.
        /// </summary>
        public string StatusIcon
        {
            get
            {
                string retVal = null;

                if (Status.EqualsEx("On Going"))
                {
                    retVal = "btn_stop.png";
                }
                else if (Status.EqualsEx("Completed"))
                {
                    retVal = "btn_play.png";
                }
                else
                {
                    retVal = "btn_play.png";
                }

                return retVal;
            }
        }

        /// <summary>
        /// A flag set to true gives btn_stop.png; false gives btn_play.png.
        /// </summary>
        public string DefectStatusIcon
        {
            get
            {
                string retVal = null;

                if (IsDefectActionAdded==true)
                {
                    retVal = "btn_stop.png";
                }
                else
                {
                    retVal = "btn_play.png";                    
                }

                return retVal;
            }
        }
    }
}
