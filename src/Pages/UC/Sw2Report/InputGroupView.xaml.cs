/*
 * A collapsible group of input items in a report form. The constructor copies the group id and
 * title from the input model, binds the view to itself and sets a bottom margin before loading the
 * XAML. Callers queue child views with AddChildItemView. Those views are moved into stackFile only
 * the first time the group is toggled or UpdateView runs; after that, toggling only changes
 * visibility. Clicks on RButton are passed on to btnClickedEvent subscribers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvoBex.Models;
using Zenvilix.Libs.Converters;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputGroupView : UCBase
    {
        // Group property
        private int _groupId;
        public int groupId { get { return _groupId; } set { _groupId = value; OnPropertyChanged(); } }

        private string _groupTitle;
        public string groupTitle { get { return _groupTitle; } set { _groupTitle = value; OnPropertyChanged(); } }

        private bool _isOpened = false;
        /// <summary>
        /// The setter writes btnDisplay, so it can only be set after InitializeComponent has
        /// created the button; the constructor never sets it.
        /// </summary>
        public bool isOpened { get { return _isOpened; } set { _isOpened = value; OnPropertyChanged(); btnDisplay.Text = value ? "ー" : "＋"; } }

        private List<View> _groupViewChild;
        /// <summary>
        /// The list is created on first access, so callers never see null; it holds views that are
        /// not yet placed in stackFile.
        /// </summary>
        public List<View> groupViewChild { get { if (_groupViewChild == null) { _groupViewChild = new List<View>(); } return _groupViewChild; } set { _groupViewChild = value; } }

        // Event
        public event EventHandler btnClickedEvent;

        // Check item is required
        private bool _haveRequiredItem = false;
        /// <summary>
        /// The setter swaps the statusIcon image and raises no change notification, so it also
        /// needs InitializeComponent to have run.
        /// </summary>
        public bool haveRequiredItem { get { return _haveRequiredItem; } set { _haveRequiredItem = value; statusIcon.Source = value ? "survey_sub_title_red.png" : "survey_sub_title.png"; } }

        // Input data
        private Sw2ReportInputModel _inputData;
        public Sw2ReportInputModel inputData { get { return _inputData; } set { _inputData = value; OnPropertyChanged(); } }

        private Thickness _marginContent;
        public Thickness marginContent
        {
            get { return _marginContent; }
            set { _marginContent = value; OnPropertyChanged(); }
        }

        public InputGroupView(Sw2ReportInputModel _inputData, int marginBottom)
        {
            this.groupId = _inputData.groupId;
            this.inputData = _inputData;
            // BindingContext is set before InitializeComponent, so XAML bindings resolve against
            // this instance and its already assigned properties.
            this.BindingContext = this;
            this.groupTitle = inputData.title;
            this.marginContent = new Thickness(0, 0, 0, marginBottom);
            InitializeComponent();
        }

        public StackLayout GetStackViewFile()
        {
            return stackFile;
        }

        public void AddChildItemView(View child)
        {
            this.groupViewChild.Add(child);
        }

        private void RButton_Clicked(object sender, EventArgs e)
        {
            if (this.btnClickedEvent != null)
            {
                btnClickedEvent(sender, e);
            }
        }

        private async void btnDisplayClicked(object sender, EventArgs e)
        {
            // The button stays disabled through the awaited delay, so a second tap cannot toggle
            // the group again mid-way.
            btnDisplay.IsEnabled = false;
            isOpened = !isOpened;
            MainPage.Shared.ShowLoadingIndcator();
            await Task.Delay(300);
            // The children are filled in only while stackFile is empty. With three queued views,
            // the first gets a top margin of 10, and later toggles add nothing.
            if (stackFile.Children == null || stackFile.Children.Count == 0)
            {
                var count = groupViewChild.Count;
                for (int i = 0; i < count; i++)
                {
                    View view = groupViewChild[i];
                    // Thickness is a struct, so the code edits a copy and assigns it back to apply
                    // the change.
                    Thickness thickness = view.Margin;
                    if (i == 0) thickness.Top = 10;
                    view.Margin = thickness;
                    stackFile.Children.Add(view);
                }
            }
            MainPage.Shared.CloseLoadingIndcator();
            stackFile.IsVisible = isOpened;
            btnDisplay.IsEnabled = true;
        }

        /// <summary>
        /// Update view
        /// </summary>
        public void UpdateView()
        {
            // This does the same one-time fill as the toggle, but with no loading indicator and no
            // change to isOpened.
            if (stackFile.Children == null || stackFile.Children.Count == 0)
            {
                var count = groupViewChild.Count;
                for (int i = 0; i < count; i++)
                {
                    View view = groupViewChild[i];
                    Thickness thickness = view.Margin;
                    if (i == 0) thickness.Top = 10;
                    view.Margin = thickness;
                    stackFile.Children.Add(view);
                }
            }
            stackFile.IsVisible = isOpened;
        }

        public bool CheckItemRequired()
        {
            // This returns true regardless of haveRequiredItem or inputData.
            return true;
        }
    }
}
