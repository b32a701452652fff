/*
 * A search bar for the machine lists. It has a keyword entry whose placeholder follows the user's
 * search setting, a button that picks how the keyword matches, a search button, an
 * advanced-condition toggle and a favourites button. The hosting page handles
 * SimpleSearchClickedEvent and AdvConditionClickedEvent and reads Keyword and MatchType; this
 * control only keeps that state and its button captions and images in step. Favourites are fetched
 * page by page from MachineFavoriteListService into a modal list placed just below the box, and
 * more pages load as that list scrolls to its end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    /// <summary>
    /// The simple search box above the machine lists (machine search, DTC, periodic service, reports,
    /// returned machines, construction, surveys, Sw2 reports): a keyword on the machine number that
    /// GlobalData.SearchSetting names, how it matches (MatchType, sent as searchFlg), a list of the
    /// user's favourites that opens a machine's screen, the search button and the button that shows
    /// or hides the page's advanced box (IsShowingAdvSearchBox is flipped before the event is raised).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleMachineSearchBox : UCBase
    {
        /// <summary>searchFlg of the machine searches: 0 contains, 1 starts with, 2 ends with, 3 exact.</summary>
        public enum MatchTypes
        {
            /// <summary>
            /// Enum.GetValues in btnSearchTypeClicked lists the options in numeric order, so
            /// Contain is offered first and Exact last.
            /// </summary>
            Contain = 0,
            Start = 1,
            End = 2,
            Exact = 3
        }

        public static readonly BindableProperty ShowFavoriteButtonProperty = BindableProperty.Create(nameof(ShowFavoriteButton), typeof(bool), typeof(SimpleMachineSearchBox), true,
            propertyChanged: (b, o, n) => ((SimpleMachineSearchBox)b).btnFavorite.IsVisible = (bool)n);
        public static readonly BindableProperty ShowSearchTypeButtonProperty = BindableProperty.Create(nameof(ShowSearchTypeButton), typeof(bool), typeof(SimpleMachineSearchBox), true,
            propertyChanged: (b, o, n) => ((SimpleMachineSearchBox)b).btnSearchType.IsVisible = (bool)n);

        public bool ShowFavoriteButton { get { return (bool)GetValue(ShowFavoriteButtonProperty); } set { SetValue(ShowFavoriteButtonProperty, value); } }
        public bool ShowSearchTypeButton { get { return (bool)GetValue(ShowSearchTypeButtonProperty); } set { SetValue(ShowSearchTypeButtonProperty, value); } }

        public event EventHandler SimpleSearchClickedEvent;
        public event EventHandler AdvConditionClickedEvent;

        MatchTypes _MatchType = MatchTypes.Contain;
        public MatchTypes MatchType
        {
            get { return _MatchType; }
            set
            {
                _MatchType = value;
                // The setter keeps the button caption in step with the value.
                btnSearchType.Text = MatchTypeText(value);
                OnPropertyChanged();
            }
        }

        /// <summary>An empty keyword reads as null, so no machine number is sent.</summary>
        public string Keyword
        {
            // Whitespace-only text is not treated as empty and is returned as typed.
            get { return string.IsNullOrEmpty(txtKeyword.Text) ? null : txtKeyword.Text; }
            set { txtKeyword.Text = value; }
        }

        bool _IsShowingAdvSearchBox;
        public bool IsShowingAdvSearchBox
        {
            get { return _IsShowingAdvSearchBox; }
            set
            {
                _IsShowingAdvSearchBox = value;
                // Shows the up image while the advanced box is marked as showing, the down image
                // otherwise.
                btnAdvCondition.ImageSource = value ? "CheckboxUp.png" : "CheckboxDown.png";
                OnPropertyChanged();
            }
        }

        /// <summary>The customer names the advanced box loaded (machineSearchInfo's customerNameList).</summary>
        public List<ComboboxModel> DataCustomerManagementName { get; set; } = new List<ComboboxModel>();

        public SimpleMachineSearchBox()
        {
            InitializeComponent();
            // Assigning through the property rather than the field also sets the button's first
            // caption.
            MatchType = MatchTypes.Contain;
            // For any other search setting the placeholder keeps whatever value it already has.
            switch (GlobalData.SearchSetting)
            {
                case GlobalData.SearchSettings.ManufacturerSN:
                    txtKeyword.Placeholder = AppResources.UC_Search_ManufacturerSN;
                    break;
                case GlobalData.SearchSettings.CustomerManagementNo:
                    txtKeyword.Placeholder = AppResources.UC_Search_CuctomerManagementNo;
                    break;
            }
        }

        static string MatchTypeText(MatchTypes type)
        {
            switch (type)
            {
                case MatchTypes.Start: return AppResources.MatchType_Options_Start;
                case MatchTypes.End: return AppResources.MatchType_Options_End;
                case MatchTypes.Exact: return AppResources.MatchType_Options_Exact;
                // Contain, and any value outside the enum, fall to the default caption.
                default: return AppResources.MatchType_Options_Contrain;
            }
        }

        private void btnSearchTypeClicked(object sender, EventArgs e)
        {
            var options = new OptionSelection();
            foreach (MatchTypes type in Enum.GetValues(typeof(MatchTypes)))
            {
                // The current match type is marked as the selected option.
                options.Options.Add(new OptionSelection.OptionElement { Text = MatchTypeText(type), Value = type, IsSelected = type == MatchType });
            }
            // Choosing an option goes through the MatchType setter, which also updates the
            // caption.
            options.OptionSelectedEvent += (s, selected) => MatchType = (MatchTypes)selected.Value;
            var at = UIUtils.GetScreenCoordinates(btnSearchType);
            // The popup sits just under the button. It is at least 200 wide and 35 high per option
            // plus 2: with the four match types that is 4 × 35 + 2 = 142.
            MainPage.Shared.ShowModal(options, new Rectangle(at.X, at.Y + btnSearchType.Height, Math.Max(btnSearchType.Width, 200), options.Options.Count * 35 + 2), MainPage.AnimationType.FaceInFaceOut, true);
        }

        private void btnSearchClicked(object sender, EventArgs e)
        {
            SimpleSearchClickedEvent?.Invoke(this, e);
        }

        private void btnAdvConditionClicked(object sender, EventArgs e)
        {
            // The state flips before the event is raised, so handlers read the new value.
            IsShowingAdvSearchBox = !IsShowingAdvSearchBox;
            AdvConditionClickedEvent?.Invoke(this, e);
        }

        #region favourites
        MachineFavoriteListService svcFavorites;
        FavoritesOptionSelection _favoritesView;
        /// <summary>
        /// The total number of favourites the server reports with the first page. The load-more
        /// guard compares the held list against it.
        /// </summary>
        int FavoritesCount;

        /// <summary>The favourites list: a tap on a machine opens its screen for GlobalData.CurrentFuction.</summary>
        FavoritesOptionSelection FavoritesView
        {
            get
            {
                // The view is created once and reused, so the load-more handler is attached only
                // once.
                if (_favoritesView == null)
                {
                    _favoritesView = new FavoritesOptionSelection();
                    _favoritesView.LoadMoreEvent += () =>
                    {
                        // Paging stops once the list holds as many machines as the server counted.
                        if (_favoritesView.FavoritesOptions.Count < FavoritesCount)
                        {
                            LoadFavorites(true);
                        }
                    };
                }
                return _favoritesView;
            }
        }

        private void btnFavoriteClicked(object sender, EventArgs e)
        {
            LoadFavorites(false);
        }

        /// <summary>The first page opens the list under the box; the next pages are added to it.</summary>
        void LoadFavorites(bool loadMore)
        {
            // The button is disabled while a request is pending; the callback re-enables it
            // whatever the result.
            btnFavorite.IsEnabled = false;
            if (svcFavorites != null)
            {
                svcFavorites.Cancel();
            }
            svcFavorites = new MachineFavoriteListService();
            // Start records are 1-based: with 10 favourites held, the next page starts at 11.
            var param = svcFavorites.BuildParameters(0, loadMore ? FavoritesView.FavoritesOptions.Count + 1 : 1);
            svcFavorites.getFavoriteList((sender, errorCode, data) =>
            {
                btnFavorite.IsEnabled = true;
                var list = data as List<Machine>;
                // A failed or empty page returns early, so a user with no favourites sees no list
                // open.
                if (errorCode != ErrorCode.OK || list == null || list.Count == 0)
                {
                    return;
                }
                if (loadMore)
                {
                    foreach (var machine in list)
                    {
                        FavoritesView.FavoritesOptions.Add(machine);
                    }
                    // New machines are appended to the existing collection, then the list is told
                    // to reload.
                    FavoritesView.ListViewController.ReloadData();
                    return;
                }
                // The total is taken only from the first page; later pages keep it.
                FavoritesCount = svcFavorites.FavCount;
                // A new collection replaces the old one, so each press of the favourites button
                // starts again from the first page.
                FavoritesView.FavoritesOptions = new ObservableCollection<object>(list);
                var at = UIUtils.GetScreenCoordinates(this);
                // The height is 36 per favourite, capped at 360: 4 favourites give 144, 25 give
                // 360.
                MainPage.Shared.ShowModal(FavoritesView, new Rectangle(at.X, at.Y + Height, Width, Math.Min(360, FavoritesCount * 36)), MainPage.AnimationType.FaceInFaceOut, true);
            }, param);
        }
        #endregion
    }
}
