/*
 * Shows an editable list of parts rows for one report. Each row is an InputPartsInfoSubLayout
 * bound to one PartsInfomationModel in inputData, and all rows sit in a vertical StackLayout kept
 * as grd child index 1. The constructor stores the report settings and builds rows from inputData
 * after InitializeComponent. The + and - buttons append a row, or remove or clear the last one,
 * keeping the stack and inputData in step. Change detection combines this control's own hasChanged
 * flag, which confirmed removals set, with each model's own hasChanged.
 */
using CyvoBex.Models;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputPartsInfoLayout : UCBase
    {
        /// <summary>
        /// Passed on to every row's sub layout as its invalid-input callback; may be null.
        /// </summary>
        System.Action inputInvalidAction;

        private ObservableCollection<PartsInfomationModel> _inputData;
        public ObservableCollection<PartsInfomationModel> inputData
        {
            get { return _inputData; }
            set
            {
                this._inputData = value;
                this.OnPropertyChanged("inputData");
            }
        }

        /// <summary>
        /// Gates hasChanged: while this is false, any assignment to hasChanged stores false.
        /// </summary>
        public bool enableTrackChange = false;
        bool _hasChanged = false;
        public bool hasChanged
        {
            get
            {
                return this._hasChanged;
            }
            set
            {
                _hasChanged = enableTrackChange && value;
            }
        }
        /// <summary>
        /// True if this control's own flag is set by a confirmed delete or clear, or if any model
        /// in inputData reports a change; stops at the first hit.
        /// </summary>
        public bool checkInputPartsInfoHasChanged()
        {
            if (hasChanged)
            {
                return true;
            }
            foreach (var item in inputData)
            {
                if (item.hasChanged)
                {
                    return true;
                }
            }
            return false;
        }

        bool _isShowAddButton = false;
        public bool isShowAddButton
        {
            get 
            {
                return this._isShowAddButton; 
            }
            set
            {
                this._isShowAddButton = value;
                this.OnPropertyChanged("isShowAddButton");
            }
        }


        /// <summary>
        /// Date and time inputs of the report, handed to each row sub layout; this class only
        /// passes them on.
        /// </summary>
        Sw2ReportInputModel failureOccurDate
        {
            get;
            set;
        }
        Sw2ReportInputModel failureOccurTime
        {
            get;
            set;
        }

        /// <summary>
        /// Picks the entry of Sw2ReportInputPage.PATTERN_11 that decides the add button, and is
        /// passed to each row.
        /// </summary>
        int reportIndex = 0;

        Sw2ReportInputPage.EditMode mode = Sw2ReportInputPage.EditMode.Create;

        /// <summary>
        /// Copied from the first model at construction, 0 if inputData is empty, and given to every
        /// new row so added rows carry the same machine id.
        /// </summary>
        private long machineID = 0;
        public int groupId;
        private object itemSource;

        public InputPartsInfoLayout(int _groupId, ObservableCollection<PartsInfomationModel> _inputData, Sw2ReportInputModel _failureOccurDate, Sw2ReportInputModel _failureOccurTime, int _reportIndex, Sw2ReportInputPage.EditMode _mode = Sw2ReportInputPage.EditMode.Create, Action _inputInvalidAction = null,object _itemSource = null)
        {
            this.inputData = _inputData;
            this.groupId = _groupId;
            if(this.inputData != null && this.inputData.Count > 0)
            {
                this.machineID = this.inputData.First().machineId;
            }
            this.failureOccurDate = _failureOccurDate;
            this.failureOccurTime = _failureOccurTime;
            this.reportIndex = _reportIndex;
            this.mode = _mode;
            this.itemSource = _itemSource;

            // The add button shows only outside View mode and when the pattern entry at index 1
            // for this report equals 2.
            this.isShowAddButton = (this.mode != Sw2ReportInputPage.EditMode.View
                && Sw2ReportInputPage.PATTERN_11[this.reportIndex][1] == 2);

            this.inputInvalidAction = _inputInvalidAction;

            this.BindingContext = this;
            this.InitializeComponent();

            // grd exists only after InitializeComponent, so rows are built last.
            this.UpdateViewItem();

        }

        public void UpdateViewItem()
        {
            // Drops the existing rows stack, if any, so repeated calls rebuild from inputData
            // instead of duplicating rows; child 0 stays.
            if (grd.Children.Count > 1)
            {
                grd.Children.RemoveAt(1);
            }
            foreach (var item in inputData)
            {
                AddRow(item);
                // Tracking on each model is switched on only after its row has been added.
                item.enableTrackChange = true;
            }

        }

        void RButton_Clicked(object sender, EventArgs e)
        {
            RButton btn = sender as RButton;

            if (btn != null)
            {
                // The tag tells the two buttons apart; any other tag does nothing.
                string tag = btn.Tag.ToString();

                if (tag.Equals("-"))
                {
                    MinusRow();
                    return;
                }

                if (tag.Equals("+"))
                {
                    // Line numbers continue from the count: with 3 models the new one gets 4.
                    var lineNo = inputData.Count;
                    var model = new PartsInfomationModel()
                    {
                        partsInfoLineNo = lineNo + 1,
                        machineId = machineID,
                    };

                    model.enableTrackChange = true;

                    // The row goes into the view before the model joins inputData; both are needed
                    // so RemoveLastItem can find the model through the row.
                    AddRow(model);
                    inputData.Add(model);
                }
            }
        }

        void AddRow(PartsInfomationModel item)
        {

            // The rows stack is reused when grd already holds it as its second child; otherwise a
            // fresh stack is made.
            StackLayout pos;
            // 機械情報行データ
            if (grd.Children.Count == 2)
            {
                pos = grd.Children[1] as StackLayout;
            }
            else
            {
                pos = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical
                };
            }

            pos.Children.Add(new InputPartsInfoSubLayout(item, this.failureOccurDate, this.failureOccurTime, this.reportIndex
                                                            ,_mode:this.mode ,_invalidEventCallback:this.inputInvalidAction, _itemSource: itemSource));

            // A new stack is attached at column 0, row 1 only when grd holds just one View, so an
            // existing stack is not added twice.
            if (grd.Children.Where(x => x is View).Count() == 1)
            {
                grd.Children.Add(pos, 0, 1);
            }
        }

        void MinusRow()
        {
            // Nothing is removed without a rows stack, a row in it, and a model.
            if (grd.Children.Count < 2)
            {
                return;
            }

            StackLayout pos = grd.Children[1] as StackLayout;
            if (pos.Children.Count == 0)
            {
                return;
            }

            if (inputData.Count == 0)
                return;
            
            // A row counts as filled when any of these fields is set; filled rows need a
            // confirmation before they go.
            PartsInfomationModel lastRow = inputData.LastOrDefault();
            if (lastRow.acceptNoItem != null
                || !string.IsNullOrEmpty(lastRow.partsNumber)
                || lastRow.partsNameItem != null
                || lastRow.listPriceItem != null
                || lastRow.shipmentDateItem != null
                || lastRow.entryQtyItem != null
                || lastRow.failureProductSerialNoItem != null
                || lastRow.orderDateItem != null
                || lastRow.brandNewSerialNoItem != null
                || lastRow.arrivalDateItem != null)
            {
                // The only row is cleared and replaced by a fresh one rather than removed, so the
                // list never drops to zero rows.
                if (pos.Children.Count == 1)
                {
                    MessageBox.Show("", AppResources.Sw2_Clear_Part_Info_Confirm_Msg, MessageBox.ButtonType.YesNo, (instance, result) =>
                    {
                        // The dialog is closed before its answer is acted on, whatever the answer.
                        MainPage.Shared.CloseModal(MainPage.AnimationType.None, null);
                        if (result == MessageBox.MessageResult.Yes)
                        {
                            ResetData();
                            hasChanged = true;
                        }
                    }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
                else
                {
                    MessageBox.Show("", AppResources.Sw2_Delete_Part_Info_Confirm_Msg, MessageBox.ButtonType.YesNo, (instance, result) =>
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.None, null);
                        if (result == MessageBox.MessageResult.Yes)
                        {
                            RemoveLastItem();
                            hasChanged = true;
                        }
                    }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
                return;
            }

            // An empty last row is removed without asking, but a single empty row stays.
            if (pos.Children.Count > 1)
            {
                RemoveLastItem();
            }

        }

        void RemoveLastItem()
        {
            if (grd.Children == null || grd.Children.Count == 0)
            {
                return;
            }
            StackLayout pos = grd.Children[1] as StackLayout;
            if (pos.Children.Count > 0)
            {
                // The last view in the stack is taken as the last row, and its model is removed
                // from inputData by reference, so both lists stay aligned only while their orders
                // match.
                var lastLayout = pos.Children[pos.Children.Count() - 1] as InputPartsInfoSubLayout;
                this.inputData.Remove(lastLayout.inputData);
                pos.Children.Remove(lastLayout);
            }
        }


        public void ResetData()
        {
            StackLayout pos = grd.Children[1] as StackLayout;

            // Each pass removes one row and its model, so the loop ends with an empty stack.
            while (pos.Children.Count > 0)
            {
                RemoveLastItem();
            }
            // The replacement row restarts numbering at 1 and keeps the machine id: resetting
            // three rows leaves one model with line number 1.
            var model = new PartsInfomationModel()
            {
                partsInfoLineNo = 1,
                machineId = machineID
            };

            AddRow(model);
            inputData.Add(model);
        }


    }
}
