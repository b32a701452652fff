/*
 * Part of the MapView search page. It builds the map layout from a data template and registers two
 * search endpoints, each with a matching picker filter. It also writes search-bar text from code
 * while a flag marks the change as programmatic.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Communication.Models;
using Zenvilix.Libs.Commons;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Net;
using Zenvilix.Libs.Net.RestEasy;
using Zenvilix.Libs.Utilities;
using Zenvilix.Communication.Models.Requests;
using Zenvilix.Communication.Models.Responses;
using CyvoBex.Commons;
using static CyvoBex.Commons.Enums;
using System.Net.Http;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : UCBase
    {
        public MapView()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so the XAML-built elements already exist when
            // init is called.
            init();
        }

        protected override void _LoadDataTemplate()
        {
            
            // BuildControl returns the root grid and also hands back grdMapView and rDummyView
            // through out parameters.
            grdRoot = (Xamarin.Forms.Grid)DataTemplateUtils.BuildControl(this.dataTemplate, "grdRoot", out grdMapView, out rDummyView);
            this.ExCellCount = 8;
            SearchStringUrl = new List<string>();
            // The filters below reuse these URLs in the same order: the first filter uses the
            // first URL and the second uses the second.
            SearchStringUrl.Add("api/MapView/SerialNumber/SerialNumberString");
            SearchStringUrl.Add("api/MapView/CustomerManagementName/SerialNumberString");
            SearchNoDataFilters = new List<Filter>();
            SearchNoDataFilters.Add(this.AddFilter("名称をチェックする", Enums.FilterType.SearchPickerListFilter, "api/MapView/SerialNumber/SerialNumberString", null, 0));
            SearchNoDataFilters.Add(this.AddFilter("得意先を確認", Enums.FilterType.SearchPickerListFilter, "api/MapView/CustomerManagementName/SerialNumberString", null, 200));   
        }

        #region Sử dụng cho tìm kiếm
        public override void SetSearchBarText(string text)
        {
            // The flag is set only while the two assignments below run, and is cleared right after
            // them.
            IsSettingTextFromObject = true;
            // Any existing text-filter text is cleared before the search bar gets the new text;
            // the null checks skip this step when no filter is present.
            if (SearchFilter?.TextFilter?.Text != null)
                SearchFilter.TextFilter.Text = null;
            if (SearchBar != null)
                SearchBar.Text = text;
            IsSettingTextFromObject = false;
        }
        #endregion
    }
}
