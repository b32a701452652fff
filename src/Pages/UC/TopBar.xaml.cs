/*
 * Header bar control whose bindable properties push the title and each button's visibility
 * straight onto the named XAML controls. Four plain state properties record the search, view type,
 * survey menu and swap display choices. The back button hands navigation to the shared main page.
 * Each of the three toggle handlers flips its state property and then raises its event, so a
 * subscriber reads the state the tap just produced. Pages can also set these properties directly,
 * which raises nothing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    /// <summary>
    /// The header bar of the screens: the screen title, a back button and the search, view type
    /// and survey menu buttons. A tap on a toggle button flips its state first and then raises
    /// its event, so the page's handler reads the new state.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopBar : UCBase
    {
        public enum SearchStateValues
        {
            Closed,
            Openning
        }

        public enum ViewTypeValues
        {
            Grid,
            Map
        }

        public enum SurveySubMenuStateValues
        {
            Closed,
            Openning
        }

        public enum SwapDisplayValues
        {
            Location,
            Model,
            All
        }

        /// <summary>
        /// Each propertyChanged callback copies the new value to its control, and it runs only when
        /// the value changes, so until a page sets a different value the control keeps the state
        /// declared in XAML. ShowHelpButton has no callback and only stores its value.
        /// </summary>
        public static readonly BindableProperty ScreenTitleProperty = BindableProperty.Create(nameof(ScreenTitle), typeof(string), typeof(TopBar), null,
            propertyChanged: (b, o, n) => ((TopBar)b).lblTitle.Text = (string)n);
        public static readonly BindableProperty ShowBackButtonProperty = BindableProperty.Create(nameof(ShowBackButton), typeof(bool), typeof(TopBar), true,
            propertyChanged: (b, o, n) => ((TopBar)b).btnBack.IsVisible = (bool)n);
        public static readonly BindableProperty ShowHelpButtonProperty = BindableProperty.Create(nameof(ShowHelpButton), typeof(bool), typeof(TopBar), false);
        public static readonly BindableProperty ShowSearchButtonProperty = BindableProperty.Create(nameof(ShowSearchButton), typeof(bool), typeof(TopBar), true,
            propertyChanged: (b, o, n) => ((TopBar)b).btnSearch.IsVisible = (bool)n);
        public static readonly BindableProperty ShowViewTypeButtonProperty = BindableProperty.Create(nameof(ShowViewTypeButton), typeof(bool), typeof(TopBar), true,
            propertyChanged: (b, o, n) => ((TopBar)b).btnViewType.IsVisible = (bool)n);
        public static readonly BindableProperty ShowSurveySubMenuButtonProperty = BindableProperty.Create(nameof(ShowSurveySubMenuButton), typeof(bool), typeof(TopBar), false,
            propertyChanged: (b, o, n) => ((TopBar)b).btnSurveySubMenu.IsVisible = (bool)n);

        public string ScreenTitle { get { return (string)GetValue(ScreenTitleProperty); } set { SetValue(ScreenTitleProperty, value); } }
        public bool ShowBackButton { get { return (bool)GetValue(ShowBackButtonProperty); } set { SetValue(ShowBackButtonProperty, value); } }
        public bool ShowHelpButton { get { return (bool)GetValue(ShowHelpButtonProperty); } set { SetValue(ShowHelpButtonProperty, value); } }
        public bool ShowSearchButton { get { return (bool)GetValue(ShowSearchButtonProperty); } set { SetValue(ShowSearchButtonProperty, value); } }
        public bool ShowViewTypeButton { get { return (bool)GetValue(ShowViewTypeButtonProperty); } set { SetValue(ShowViewTypeButtonProperty, value); } }
        public bool ShowSurveySubMenuButton { get { return (bool)GetValue(ShowSurveySubMenuButtonProperty); } set { SetValue(ShowSurveySubMenuButtonProperty, value); } }

        /// <summary>
        /// Plain properties with no change notification: bindings do not see them, and setting one
        /// from code raises none of the events below.
        /// </summary>
        public SearchStateValues SearchState { get; set; }
        public ViewTypeValues ViewType { get; set; }
        public SurveySubMenuStateValues SurveySubMenuState { get; set; }
        public SwapDisplayValues SwapDisplay { get; set; }

        public event EventHandler SearchClickedEvent;
        public event EventHandler ViewTypeClickedEvent;
        public event EventHandler SurveySubMenuClickedEvent;

        public TopBar()
        {
            InitializeComponent();
        }

        private void btnBackClicked(object sender, EventArgs e)
        {
            // Going back is left entirely to the shared main page; this bar keeps no history of
            // its own.
            MainPage.Shared.GoBack();
        }

        private void btnSearchClicked(object sender, EventArgs e)
        {
            // Flips before raising the event: from Closed a tap gives Openning and the handler
            // sees Openning; a second tap gives Closed again.
            SearchState = SearchState == SearchStateValues.Closed ? SearchStateValues.Openning : SearchStateValues.Closed;
            SearchClickedEvent?.Invoke(this, e);
        }

        private void btnViewTypeClicked(object sender, EventArgs e)
        {
            // Grid and Map alternate the same way, and ViewTypeClickedEvent handlers see the value
            // just set.
            ViewType = ViewType == ViewTypeValues.Grid ? ViewTypeValues.Map : ViewTypeValues.Grid;
            ViewTypeClickedEvent?.Invoke(this, e);
        }

        private void btnSurveySubMenuClicked(object sender, EventArgs e)
        {
            // Same order as the search toggle: state first, then SurveySubMenuClickedEvent.
            SurveySubMenuState = SurveySubMenuState == SurveySubMenuStateValues.Closed ? SurveySubMenuStateValues.Openning : SurveySubMenuStateValues.Closed;
            SurveySubMenuClickedEvent?.Invoke(this, e);
        }
    }
}
