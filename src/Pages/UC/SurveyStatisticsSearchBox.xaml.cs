/*
 * Backs a search panel for survey statistics with five filters: machine type, model, dealer,
 * ApplivableUses and year. InitData asks SurveySearchInfoService for the option lists. Each
 * Open…Selector handler shows an RComboboxList modal over one of those lists, and the modal's
 * result callback maps the returned ids back to RComboboxModel items. It stores them through a
 * property setter that also rebuilds a comma-joined display string. The machine type setter drives
 * the model filter by rebuilding the model candidates and pruning the current model selection. The
 * search button raises SearchClicked, while reset clears all five filters and then raises
 * ResetSearchClicked, leaving the host to read code strings such as machineType, applivableUses
 * and dealer.
 */
using System;
namespace CyvoBex.Pages.UC
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using global::CyvoBex.Models;
    using global::CyvoBex.Services;
    using global::CyvoBex.Services.SurveyStatistics;
    using global::Zenvilix.Libs.Controllers;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class SurveyStatisticsSearchBox : UCBase
    {
        #region field

        /// <summary>
        /// SearchClicked is raised only when ValidateSearchCondition passes. ResetSearchClicked is
        /// raised after the filters are cleared, with null event args.
        /// </summary>
        public event EventHandler SearchClicked;
        public event EventHandler ResetSearchClicked;
        /// <summary>
        /// Scroll offsets are kept current by the Scrolled handler attached in the constructor, and
        /// every ShowModal call receives them.
        /// </summary>
        private double ScrollPositionX;
        private double ScrollPositionY;
        /// <summary>
        /// Holds the request that is currently running. InitData cancels the previous instance
        /// before replacing it, so only the latest request's service lists are read by its
        /// callback.
        /// </summary>
        private SurveySearchInfoService service;
        private bool _isEnableSearch = true;
        public int SurveyId;
        /// <summary>
        /// Static, so one value is shared by every instance of this control. It holds the height
        /// from the most recent OnSizeAllocated and is passed to each ShowModal.
        /// </summary>
        private static double screenHeight;
        /// <summary>
        /// Holds the unfiltered model rows for all machine types. The selectedMachineTypeList
        /// setter copies the matching rows into machineTypeListData, which feeds the model modal.
        /// </summary>
        public List<RComboboxModel> allDataMachineTypeList;

        public List<RComboboxModel> ApplivableUsesList;
        public List<RComboboxModel> YearList;
        #endregion

        #region Properties

        /// <summary>
        /// Each filter keeps the same four pieces: an open flag, a lazily created modal, the
        /// selected items, and the display text built from their names. The flag is inverted when
        /// the modal opens and inverted again by the callback passed to ShowModal.
        /// </summary>
        private bool _cbxMachineTypeChecked;
        private RComboboxList _machineTypeComboboxView;
        private List<RComboboxModel> _selectedMachineTypeList;
        private string _selectedMachineTypeDisplay;

        private bool _cbxModelChecked;
        private RComboboxList _modelComboboxView;
        private List<RComboboxModel> _selectedModelList;
        private string _selectedModel;

        private bool _cbxDealerChecked;
        private RComboboxList _dealerCombobox;
        private RComboboxModel _dealerSelectedItem;

        private bool _cbxApplivableUsesChecked;
        private RComboboxList _applivableUsesComboboxView;
        private List<RComboboxModel> _selectedApplivableUsesList;
        private string _applivableUsesName;

        private bool _cbxYearChecked;
        private RComboboxList _yearComboboxView;
        private List<RComboboxModel> _selectedYearList;
        private string _selectedYearDisplay;

        public bool isEnableSearch
        {
            set
            {
                this._isEnableSearch = value;
                this.OnPropertyChanged(nameof(isEnableSearch));
            }
            get
            {
                return this._isEnableSearch;
            }
        }

        /// <summary>
        /// Option sources: machineTypeData feeds the machine type modal, machineTypeListData the
        /// model modal, and orgData the dealer modal. InitData fills machineTypeData and orgData,
        /// while the machine type setter rebuilds machineTypeListData.
        /// </summary>
        public List<RComboboxModel> machineTypeData { get; set; }

        public List<RComboboxModel> machineTypeListData { get; set; }
        public List<RComboboxModel> orgData { get; set; }

        public bool cbxMachineTypeChecked
        {
            get
            {
                return _cbxMachineTypeChecked;
            }
            set
            {
                _cbxMachineTypeChecked = value;
                OnPropertyChanged(nameof(cbxMachineTypeChecked));
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards, so each filter talks to one modal
        /// instance for the life of the control.
        /// </summary>
        public RComboboxList machineTypeComboboxView
        {
            get
            {
                if (_machineTypeComboboxView == null)
                {
                    _machineTypeComboboxView = new RComboboxList();
                }
                return _machineTypeComboboxView;
            }
        }

        public List<RComboboxModel> selectedMachineTypeList
        {
            get
            {
                return _selectedMachineTypeList;
            }
            set
            {
                _selectedMachineTypeList = value;
                // Clearing machine types also clears the display text, the model candidates and
                // the model selection. It collapses the model row to height 0, so a model can only
                // be chosen while a machine type is selected.
                if (value == null)
                {
                    selectedMachineTypeDisplay = null;
                    machineTypeListData = null;
                    selectedModelList = null;
                    rowModel.Height = new GridLength(0);
                }
                else
                {
                    // Any non-null list shows the model row at height 38, even an empty one. An
                    // empty list then yields an empty display string and no model candidates.
                    rowModel.Height = new GridLength(38);
                    // Ids drive the candidate filter below, while names build the display text.
                    // For types named A and B the display reads "A,B".
                    var machineTypeId = value.Select(o => o.id).ToList();
                    selectedMachineTypeDisplay = string.Join(",", value.Select(o => o.name).ToList());
                    machineTypeListData = new List<RComboboxModel>();
                    // The loop reads allDataMachineTypeList, which InitData's callback fills only
                    // after a successful response with a non-empty list. Choosing machine types
                    // before that data arrives means no model candidates are offered.
                    foreach (var item in allDataMachineTypeList ?? new List<RComboboxModel>())
                    {
                        // A model row belongs to a selected machine type when its id equals the
                        // type id or starts with the type id followed by ";". For type "3", the
                        // ids "3" and "3;7" match but "13" and "13;7" do not.
                        if (machineTypeId.Any(o => item.id.Equals(o) || item.id.StartsWith(o + ";", StringComparison.Ordinal)))
                        {
                            machineTypeListData.Add(item);
                        }
                    }

                    // 作業機種選択が変わった時選択された対象型式の不整合を排除する
                    if (selectedModelList != null && selectedModelList.Count > 0)
                    {
                        List<RComboboxModel> newModelSelectedList = new List<RComboboxModel>();
                        foreach (var item in selectedModelList)
                        {
                            // Unlike the filter above, this test needs the id to start with the
                            // type id followed by ";". A kept model whose id equals a type id
                            // exactly, with no ";", is dropped from the selection here even though
                            // that type is still selected.
                            if (machineTypeId.Any(o => item.id.StartsWith(o + ";", StringComparison.Ordinal)))
                            {
                                newModelSelectedList.Add(item);
                            }
                        }
                        // Assigning through the setter rather than mutating the list rebuilds
                        // selectedModel, so the displayed model names drop the pruned entries.
                        selectedModelList = new List<RComboboxModel>(newModelSelectedList);
                    }
                }
                // Raised after the dependent properties have already been updated, so listeners
                // see the display text and the model candidates in their final state.
                OnPropertyChanged(nameof(selectedMachineTypeList));
            }
        }

        public string selectedMachineTypeDisplay
        {
            get
            {
                return _selectedMachineTypeDisplay;
            }
            set
            {
                _selectedMachineTypeDisplay = value;
                OnPropertyChanged(nameof(selectedMachineTypeDisplay));
            }
        }

        /// <summary>
        /// Builds the search value from codes, not names. Two selected types with codes "M1" and
        /// "M2" give "M1,M2"; no selection gives null.
        /// </summary>
        public string machineType
        {
            get
            {
                if (selectedMachineTypeList == null)
                {
                    return null;
                }
                return string.Join(",", selectedMachineTypeList.Select(o => o.code).ToList());
            }
        }

        public bool cbxModelChecked
        {
            get
            {
                return _cbxModelChecked;
            }
            set
            {
                _cbxModelChecked = value;
                OnPropertyChanged(nameof(cbxModelChecked));
            }
        }

        public RComboboxList modelComboboxView
        {
            get
            {
                if (_modelComboboxView == null)
                {
                    _modelComboboxView = new RComboboxList();
                }
                return _modelComboboxView;
            }
        }

        public List<RComboboxModel> selectedModelList
        {
            get
            {
                return _selectedModelList;
            }
            set
            {
                // Keeps selectedModel in step with the list. Null clears the text, and any list
                // joins its names with commas.
                _selectedModelList = value;
                if (value == null)
                {
                    selectedModel = null;
                }
                else
                {
                    selectedModel = string.Join(",", value.Select(o => o.name).ToList());
                }
                OnPropertyChanged(nameof(selectedModelList));
            }
        }

        public string selectedModel
        {
            get
            {
                return _selectedModel;
            }
            set
            {
                _selectedModel = value;
                OnPropertyChanged(nameof(selectedModel));
            }
        }

        public bool cbxDealerChecked
        {
            get
            {
                return _cbxDealerChecked;
            }
            set
            {
                _cbxDealerChecked = value;
                OnPropertyChanged(nameof(cbxDealerChecked));
            }
        }

        public RComboboxList dealerCombobox
        {
            get
            {
                if (_dealerCombobox == null)
                {
                    _dealerCombobox = new RComboboxList();
                }
                return _dealerCombobox;
            }
        }

        /// <summary>
        /// The getter never returns null. When the field is null it creates an empty model, so
        /// after the dealer is cleared, dealer and the id passed to the dealer modal are read from
        /// that empty model instead of throwing.
        /// </summary>
        public RComboboxModel dealerSelectedItem
        {
            get
            {
                if (_dealerSelectedItem == null)
                {
                    _dealerSelectedItem = new RComboboxModel();
                }
                return _dealerSelectedItem;
            }
            set
            {
                _dealerSelectedItem = value;
                OnPropertyChanged(nameof(dealerSelectedItem));
            }
        }

        /// <summary>
        /// Reads the code of the current dealer item through the getter above, so it works even
        /// when no dealer was chosen.
        /// </summary>
        public string dealer
        {
            get
            {
                return dealerSelectedItem.code;
            }
        }

        public bool cbxApplivableUsesChecked
        {
            get
            {
                return _cbxApplivableUsesChecked;
            }
            set
            {
                _cbxApplivableUsesChecked = value;
                OnPropertyChanged(nameof(cbxApplivableUsesChecked));
            }
        }

        public RComboboxList applivableUsesComboboxView
        {
            get
            {
                if (_applivableUsesComboboxView == null)
                {
                    _applivableUsesComboboxView = new RComboboxList();
                }
                return _applivableUsesComboboxView;
            }
            set
            {
                _applivableUsesComboboxView = value;
                OnPropertyChanged(nameof(applivableUsesComboboxView));
            }
        }

        public List<RComboboxModel> selectedApplivableUsesList
        {
            get
            {
                return _selectedApplivableUsesList;
            }
            set
            {
                _selectedApplivableUsesList = value;
                if (value == null)
                {
                    applivableUsesName = null;
                }
                else
                {
                    applivableUsesName = string.Join(",", value.Select(o => o.name).ToList());
                }
                OnPropertyChanged(nameof(selectedApplivableUsesList));
            }
        }

        public string applivableUsesName
        {
            get
            {
                return _applivableUsesName;
            }
            set
            {
                _applivableUsesName = value;
                OnPropertyChanged(nameof(applivableUsesName));
            }
        }

        /// <summary>
        /// Same pattern as machineType: the selected codes are joined with commas, and the result
        /// is null when nothing is selected.
        /// </summary>
        public string applivableUses
        {
            get
            {
                if (selectedApplivableUsesList == null)
                {
                    return null;
                }
                return string.Join(",", selectedApplivableUsesList.Select(o => o.code).ToList());
            }
        }

        public bool cbxYearChecked
        {
            get
            {
                return _cbxYearChecked;
            }
            set
            {
                _cbxYearChecked = value;
                OnPropertyChanged(nameof(cbxYearChecked));
            }
        }

        public RComboboxList yearComboboxView
        {
            get
            {
                if (_yearComboboxView == null)
                {
                    _yearComboboxView = new RComboboxList();
                }
                return _yearComboboxView;
            }
            set
            {
                _yearComboboxView = value;
                OnPropertyChanged(nameof(yearComboboxView));
            }
        }

        public List<RComboboxModel> selectedYearList
        {
            get
            {
                return _selectedYearList;
            }
            set
            {
                _selectedYearList = value;
                if (value == null)
                {
                    selectedYearDisplay = null;
                }
                else
                {
                    selectedYearDisplay = string.Join(",", value.Select(o => o.name).ToList());
                }
                OnPropertyChanged(nameof(selectedYearList));
            }
        }

        public string selectedYearDisplay
        {
            get
            {
                return _selectedYearDisplay;
            }
            set
            {
                _selectedYearDisplay = value;
                OnPropertyChanged(nameof(selectedYearDisplay));
            }
        }

        #endregion

        #region コントローラ
        /// <summary>
        /// BindingContext is set before InitializeComponent, so bindings created while the XAML
        /// loads resolve against this control's own properties.
        /// </summary>
        public SurveyStatisticsSearchBox()
        {
            BindingContext = this;
            InitializeComponent();
            // Records the scroll offsets on every scroll so each modal opened later is given the
            // current position.
            ScrollViewAvd.Scrolled += (sender, e) => { ScrollPositionX = e.ScrollX; ScrollPositionY = e.ScrollY; };
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 検索条件初期化、APIより、リスト選択系のデータを取得する
        /// </summary>
        public void InitData()
        {
            // Stops any earlier request before starting a new one. Calling InitData twice
            // therefore leaves only the second callback acting on fresh service lists.
            if (service != null)
            {
                service.Cancel();
            }

            service = new SurveySearchInfoService();

            // 非同期関数にパラメータを送信
            Dictionary<string, string> param = service.BuildParameters(GlobalData.Sw2Token, GlobalData.Sw2UserId, SurveyId);
            // The callback runs when the request completes and only touches state when errorCode
            // is OK. On failure every option list keeps its previous value, which is null before
            // the first success.
            service.getModelList((sender, errorCode, data) =>
             {
                 if (errorCode == ErrorCode.OK)
                 {
                     // Each list is replaced only when the service returned at least one entry. An
                     // empty result leaves the earlier list in place rather than emptying it.
                     if (service.machineType.Count > 0)
                     {
                         machineTypeData = service.machineType;
                     }
                     if (service.machineTypeList.Count > 0)
                     {
                         allDataMachineTypeList = new List<RComboboxModel>(service.machineTypeList);
                     }
                     if (service.orgList.Count > 0)
                     {
                         orgData = service.orgList;
                     }
                     if (service.ApplivableUsesList.Count > 0)
                     {
                         ApplivableUsesList = new List<RComboboxModel>(service.ApplivableUsesList);
                     }
                     if (data != null)
                     {
                         // Years come from the callback's data argument rather than from a service
                         // property. They are copied into a new list like the model and
                         // ApplivableUses lists.
                         YearList = new List<RComboboxModel>(data as List<RComboboxModel>);
                     }
                 }
             }, param);

        }

        /// <summary>
        /// 検索条件のValidationチェック
        /// </summary>
        /// <returns></returns>
        public bool ValidateSearchCondition()
        {
            // Returns true in every case, so btnSearchClicked always raises SearchClicked.
            return true;
        }
        #endregion

        #region イベント

        /// <summary>
        /// 検索クリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearchClicked(object sender, EventArgs e)
        {
            if (ValidateSearchCondition())
            {
                SearchClicked?.Invoke(this, e);
            }
        }

        /// <summary>
        /// リセットクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClearClicked(object sender, EventArgs e)
        {
            ResetConditionSearch();
            // The filters are cleared first, so handlers of ResetSearchClicked already read null
            // codes.
            ResetSearchClicked?.Invoke(this, null);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Stored before the width check, so even a call with width -1 updates the shared
            // height.
            screenHeight = height;

            // On a real size change, the model and dealer modals are closed if their flags say
            // they are open. The machine type, ApplivableUses and year modals are left as they
            // are.
            if (width != -1)
            {
                if (cbxMachineTypeChecked && cbxModelChecked)
                {
                    modelComboboxView.Close();
                }
                if (cbxDealerChecked)
                {
                    dealerCombobox.Close();
                }
            }
        }

        /// <summary>
        /// 代理店を選択するモーダルを表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OpenDealerCombobox(object sender, EventArgs args)
        {
            // Flips the flag before showing the modal. The close callback flips it back, and
            // dealerSelectedEvent flips it once more when a result arrives.
            cbxDealerChecked = !cbxDealerChecked;
            // Single-select over orgData, preselecting the current dealer id. That id is read
            // through the getter, so it comes from an empty model when nothing is chosen.
            dealerCombobox.ShowModal(
                grdDealerCbx, screenHeight, ScrollPositionX, ScrollPositionY,
                () => { cbxDealerChecked = !cbxDealerChecked; },
                RComboboxList.SelectOptions.SingleSelector, dealerSelectedEvent,
                orgData, dealerSelectedItem.id
                );
        }

        /// <summary>
        /// 代理店を選択する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="rs"></param>
        private void dealerSelectedEvent(object sender, object rs)
        {
            // The flag is inverted here in addition to the close callback given to ShowModal.
            cbxDealerChecked = !cbxDealerChecked;
            if (rs != null)
            {
                // First requires an item in orgData whose id equals the returned value's string
                // form. A null result clears the dealer, and the getter then supplies an empty
                // model.
                dealerSelectedItem = orgData.First(o => o.id.Equals(rs.ToString()));
            }
            else
            {
                dealerSelectedItem = null;
            }
        }

        /// <summary>
        /// 対象型式を選択するモーダルを表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OpenModelSelector(object sender, EventArgs args)
        {
            cbxModelChecked = !cbxModelChecked;
            modelComboboxView.ShowModal(
                grdModel, screenHeight, ScrollPositionX, ScrollPositionY,
                () => { cbxModelChecked = !cbxModelChecked; },
                RComboboxList.SelectOptions.MultiSelector, ModelSelectedEvent,
                machineTypeListData, selectedModelList?.Select(o => o.id).ToList()
                );
        }

        /// <summary>
        /// 対象型式を選択する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="rs"></param>
        private void ModelSelectedEvent(object sender, object rs)
        {
            if (rs == null)
            {
                selectedModelList = null;
                return;
            }
            // The result is treated as a list of ids and mapped back by scanning the candidates,
            // so the order follows machineTypeListData. Ids not among the candidates are dropped.
            var tmp = rs as List<string>;
            var rt = new List<RComboboxModel>();
            foreach (RComboboxModel item in machineTypeListData)
            {
                if (tmp.Contains(item.id))
                {
                    rt.Add(item);
                }
            }
            selectedModelList = rt;
        }

        /// <summary>
        /// 作業機種を選択するモーダルを表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OpenMachineTypeSelector(object sender, EventArgs e)
        {
            // Opens a multi-select modal over machineTypeData. A result is applied through
            // MachineTypeSelectedEvent, whose setter also refreshes the model candidates.
            cbxMachineTypeChecked = !cbxMachineTypeChecked;

            machineTypeComboboxView.ShowModal(
                grdMachineType, screenHeight, ScrollPositionX, ScrollPositionY,
                () => { cbxMachineTypeChecked = !cbxMachineTypeChecked; },
                 RComboboxList.SelectOptions.MultiSelector, MachineTypeSelectedEvent,
                machineTypeData, selectedMachineTypeList?.Select(o => o.id).ToList()
                );
        }

        /// <summary>
        /// 作業機種を選択する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="rs"></param>
        private void MachineTypeSelectedEvent(object sender, object rs)
        {
            if (rs == null)
            {
                selectedMachineTypeList = null;
                return;
            }
            // The scan runs over machineTypeData, so the result keeps source order. For sources
            // with ids 1, 2 and 3 and a result of ["3","1"], the selection becomes the items with
            // ids 1 and 3 in that order.
            var tmp = rs as List<string>;
            var rt = new List<RComboboxModel>();
            foreach (RComboboxModel item in machineTypeData)
            {
                if (tmp.Contains(item.id))
                {
                    rt.Add(item);
                }
            }
            // Assigning here triggers the setter's model filtering, which rebuilds the candidates
            // and drops models that no longer fit.
            selectedMachineTypeList = rt;
        }

        /// <summary>
        /// 機械用途を選択するモーダルを表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OpenApplivableUsesSelector(object sender, EventArgs e)
        {
            cbxApplivableUsesChecked = !cbxApplivableUsesChecked;
            applivableUsesComboboxView.ShowModal(
                grdApplivableUses, screenHeight, ScrollPositionX, ScrollPositionY,
                () => { cbxApplivableUsesChecked = !cbxApplivableUsesChecked; },
                 RComboboxList.SelectOptions.MultiSelector, ApplivableUsesSelectedEvent,
                ApplivableUsesList, selectedApplivableUsesList?.Select(o => o.id).ToList()
                );
        }

        /// <summary>
        /// 機械用途を選択する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="rs"></param>
        private void ApplivableUsesSelectedEvent(object sender, object rs)
        {
            if (rs == null)
            {
                selectedApplivableUsesList = null;
                return;
            }

            // Maps the returned ids back onto ApplivableUsesList in source order. Any id missing
            // from that list is ignored.
            var tmp = rs as List<string>;
            var rt = new List<RComboboxModel>();
            foreach (RComboboxModel item in ApplivableUsesList)
            {
                if (tmp.Contains(item.id))
                {
                    rt.Add(item);
                }
            }
            selectedApplivableUsesList = rt;
        }

        /// <summary>
        /// 調査年度を選択するモーダルを表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OpenYearSelector(object sender, EventArgs e)
        {
            cbxYearChecked = !cbxYearChecked;
            yearComboboxView.ShowModal(
                grdYear, screenHeight, ScrollPositionX, ScrollPositionY,
                () => { cbxYearChecked = !cbxYearChecked; },
                RComboboxList.SelectOptions.MultiSelector, YearSelectedEvent,
                YearList, selectedYearList?.Select(o => o.id).ToList()
                );
        }

        /// <summary>
        /// 調査年度を選択する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="rs"></param>
        private void YearSelectedEvent(object sender, object rs)
        {
            if (rs == null)
            {
                selectedYearList = null;
                return;
            }

            // Maps the returned ids back onto YearList the same way; the resulting order follows
            // YearList, not the order of the returned ids.
            var tmp = rs as List<string>;
            var rt = new List<RComboboxModel>();
            foreach (RComboboxModel item in YearList)
            {
                if (tmp.Contains(item.id))
                {
                    rt.Add(item);
                }
            }
            selectedYearList = rt;
        }

        /// <summary>
        /// Each clear button nulls one filter through its setter, which also clears that filter's
        /// display text.
        /// </summary>
        private void BtnClearModelClicked(object sender, EventArgs e)
        {
            selectedModelList = null;
        }

        private void BtnClearYearClicked(object sender, EventArgs e)
        {
            selectedYearList = null;
        }

        private void BtnClearApplivableUsesClicked(object sender, EventArgs e)
        {
            selectedApplivableUsesList = null;
        }

        private void btnClearDealerClicked(object sender, EventArgs e)
        {
            dealerSelectedItem = null;
        }

        private void btnClearMachineTypeClicked(object sender, EventArgs e)
        {
            // Clearing machine types goes through the setter, so the model selection and model
            // candidates are cleared as well.
            selectedMachineTypeList = null;
        }


        private void ResetConditionSearch()
        {
            // Model is cleared before machine type. The machine type setter would clear the model
            // again anyway, so the final state is the same whichever order is used.
            selectedModelList = null;
            selectedYearList = null;
            selectedApplivableUsesList = null;
            dealerSelectedItem = null;
            selectedMachineTypeList = null;
        }
        #endregion
    }
}
