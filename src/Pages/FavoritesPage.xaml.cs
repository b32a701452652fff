/*
 * Shows the user's favorite machines, fetched from the server page by page, and lets the user tick
 * or untick each one and send the resulting flags back. All loading goes through
 * LoadDataFromServer, which either replaces the list (on first load, a sort change, or after a
 * save) or appends the next page when the list view asks for more and fewer rows are held than the
 * server's total in favCount. A string of "1"/"0" characters, one per row's FavoriteFlg, is kept
 * in originFav as a snapshot. The tap and toggle handlers compare it with the current string to
 * set isChangeFavorites, and saving sends every row's serial number and flag, then reloads from
 * the first record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class FavoritesPage : PageBase
    {
        // 並び替え種別
        int sort;
        // 変更前のお気に入り状態保存用
        private string originFav;
        // データベースへ送るリスト
        Dictionary<string, bool> listToSend;
        // サーバからお気に入りリストを取得するサービス
        MachineFavoriteListService fav_svc;
        // サーバのお気に入り情報を変更するサービス
        MachineFavoriteRegisterService reg_svc;
        // 取得開始位置
        int startRecord = 0;
        // ソート順データを格納するオブジェクト
        private DataSorting _DataSorting;
        /// <summary>
        /// Raises a change notification on assignment so that controls bound to the sort state are
        /// refreshed.
        /// </summary>
        public DataSorting DataSorting
        {
            get { return _DataSorting; }
            set
            {
                _DataSorting = value;
                OnPropertyChanged();
            }
        }
        // Public Properties //////////////////////

        // データ格納オブジェクト
        ObservableCollection<object> _Favorites;
        // データ格納オブジェクトのプロパティです。
        public ObservableCollection<object> Favorites
        {
            get
            {
                if (_Favorites == null)
                {
                    _Favorites = new ObservableCollection<object>();
                }
                return _Favorites;
            }
            // Assigning replaces the collection and points lvData at the same instance, so items
            // later added to Favorites appear in the list without rebinding; the getter's lazy
            // creation means reading it never yields null.
            set
            {
                _Favorites = value;  // 直ちに呼出も可能
                                   // リストのデータ元を連動させる(リストは同じデータを参照します。)
                lvData.DataItemsSource = _Favorites;
                OnPropertyChanged();
            }
        }
        public bool _isChangeFavorites;
        public bool isChangeFavorites
        {
            get { return _isChangeFavorites; }
            set
            {
                _isChangeFavorites = value;
                OnPropertyChanged();
            }
        }

		private bool _AllItemIsFavorites = true;
		/// <summary>
		/// The setter writes the value onto every loaded row's FavoriteFlg, which is how the toggle
		/// button flips all rows at once; each item in Favorites must be a Machine for the cast in
		/// the loop.
		/// </summary>
		public bool AllItemIsFavorites
		{
			get { return _AllItemIsFavorites; }
			set
			{
                _AllItemIsFavorites = value;
                foreach (Machine m in Favorites)
				{
                    m.FavoriteFlg = value;
                }
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Chooses the label text from the global search setting; any setting other than the two
		/// handled yields an empty string.
		/// </summary>
		public string KibanType
        {
            get {
                switch (GlobalData.SearchSetting) 
                {
                    case GlobalData.SearchSettings.ManufacturerSN:
                        return AppResources.Favorites_ManufacturerSN;

                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return AppResources.Favorites_Customer;

                    default:
                        return "";
                }
            }
        }

		public FavoritesPage()
        {
            // The binding context is set before InitializeComponent so that XAML bindings resolve
            // against this page, and the sort handler is attached so that every sort change
            // triggers a reload.
            BindingContext = this;

            SupportDeviceOrientation = DeviceOrientation.All;
            DataSorting = new DataSorting("ManufacturerSN", new List<string> { "ManufacturerSN" });
            DataSorting.SortChanged += DataSorting_SortChanged;

            InitializeComponent();
            this.topBar.ScreenTitle = string.Format("{0}", AppResources.Favorites_ScreenTitle);
            listToSend = new Dictionary<string, bool>();
            lvData.LoadMoreEvent += this.LvData_LoadMoreEvent;
        }

        /// <summary>
        /// Sets all flags on the current rows and clears the change marker before reloading from
        /// the first record, so the save button is hidden until the user edits the new list.
        /// </summary>
        void DataSorting_SortChanged()
        {
            AllItemIsFavorites = true;
            isChangeFavorites = false;
            LoadDataFromServer();
            OnPropertyChanged("DataSorting");
        }
        public override void OnLoadData()
        {
            base.OnLoadData();
            LoadDataFromServer();

            bottomBar.ResetButtons();
        }

        /// <summary>
        /// With reload false the list and snapshot are rebuilt from the first record; with reload
        /// true the next page is appended. Any request still pending is cancelled first, then a new
        /// service instance is made for this call.
        /// </summary>
        private void LoadDataFromServer(bool reload = false)
        {
            // 前回呼ばれた場合は、お気に入り一覧取得サービスをキャンセルします
            if (fav_svc != null) fav_svc.Cancel();
            fav_svc = new MachineFavoriteListService();

            // お気に入り一覧取得サービスを呼びます
            if (DataSorting.IsIncrement)
            {
                // 0が昇順
                sort = 0;
            } 
            else 
            {
                // 1が降順
                sort = 1;
            }
            if (reload == true)
            {
                // The offset is the number of rows already held and is sent one-based: with 20
                // rows loaded the request starts at record 21.
                startRecord = Favorites.Count;
            }
            else 
            {
                startRecord = 0;
            }

            fav_svc.getFavoriteList(new ServiceCallback((sender, errorCode, returnObject) =>
            {
                // On an error code or a null result the callback does nothing, leaving the list
                // and snapshot as they were.
                if (errorCode == ErrorCode.OK && returnObject != null)
                {
                    List<Machine> objs = (List<Machine>)returnObject;

                    if (!reload)
                    {
                        if (objs.Count > 0)
                        {
                            // The server's total count is what LvData_LoadMoreEvent compares
                            // against to decide whether more pages remain.
                            favCount = fav_svc.FavCount;

                            // 取得データを保存
                            this.Favorites = new ObservableCollection<object>(objs);

                            originFav = getFavString();
                            topBar.ScreenTitle = string.Format("{0}({1})", AppResources.Favorites_ScreenTitle, favCount);

                        }
                        else
                        {
                            favCount = 0;
                            // 取得データを保存
                            this.Favorites = new ObservableCollection<object>();
                            topBar.ScreenTitle = AppResources.Favorites_ScreenTitle;

                            // An empty first page clears the list and title count and tells the
                            // user no machines were found.
                            MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, align: MessageBox.MessageTypes.QuestionDialog);
                        }
                    }
                    else 
                    {
                        // さらに取得したデータを追加
                        foreach (Machine obj in objs)
                        {
                            Favorites.Add(obj);
                        }
                        // Only the new rows are added to the snapshot, so its characters stay
                        // aligned with list indices: with 20 rows held and 10 received, characters
                        // 21 to 30 are appended.
                        originFav += getFavString(startRecord);

                        this.lvData.ReloadData();
                    }

                }
            }), fav_svc.BuildParameters(sort, startRecord + 1));

        }

        /// <summary>
        /// Builds one character per row from startRecord to the end, "1" when FavoriteFlg is true
        /// and "0" otherwise; flags true, false, true give "101".
        /// </summary>
        protected string getFavString(int startRecord = 0)
        {
            string result = "";
            for (int i = startRecord;i < Favorites.Count;i++ )
            {
                Machine f = Favorites[i] as Machine;
                result += (f.FavoriteFlg != false ? "1" : "0");
            }
            return result;
        }

        /// <summary>
        /// Checks every row and returns the last one whose SerialNumber equals the argument, or
        /// null when none does.
        /// </summary>
        private Machine SearchBySerialNumber(double serialNumber)
        {
            Machine result = null;
            foreach(Machine m in Favorites)
            {

                if(serialNumber.Equals(m.SerialNumber))
                {
                    result = m;
                }
            }
            return result;
        }

        /*
         *  Events
         */
        void btnSaveFavoritesClicked(object sender, EventArgs e)
        {
			Log.WriteAction(Log.ActionName.Method, "Save Favorite");

            // The modal is closed whatever the answer, and the save runs only on Ok.
            MessageBox.Show("", AppResources.Favorites_Reg, MessageBox.ButtonType.OkCancel, (instance, result) =>
            {
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);

				if (result == MessageBox.MessageResult.Ok)
				{
					saveFavorites();
				}
            }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }

		void saveFavorites()
		{
			// データベースに送る
			listToSend.Clear();

            // Every row is sent, keyed by its serial number as text, so serial numbers must be
            // distinct or Add throws on the repeated key.
            foreach (Machine m in Favorites)
            {
                listToSend.Add(m.SerialNumber.ToString(), m.FavoriteFlg);
            }

            // サーバのお気に入り情報を変更するサービス
            if (reg_svc != null) reg_svc.Cancel();
            reg_svc = new MachineFavoriteRegisterService();

            reg_svc.FavoriteRegister(new ServiceCallback((sender, errorCode, returnObject) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // The completion message and reload follow only a non-null result, while the
                    // badge count is updated on any OK response when the system flag is CyvoBex.
                    if (returnObject != null)
                    {
                        MessageBox.Show("", AppResources.RemoveComplete, MessageBox.ButtonType.OK,
						(instance, result) =>
						{
							MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);

							if (result == MessageBox.MessageResult.Ok)
							{
								// 一応リストを再表示しとく
								isChangeFavorites = false;
								// Reloading from the first record also rebuilds the snapshot, so
								// the saved flags become the new baseline.
								LoadDataFromServer();
							}
						}, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                    if (GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex)
                    {
                        UIUtils.UpdateNotificationNumberIcon(reg_svc.dtcBadgeCount);
                    }
                }

            }), reg_svc.BuildParameters(listToSend, (int)GlobalData.DeviceLanguage)) ;
		}

        void btnFavoritesClicked(object sender,EventArgs e)
        {
			Log.WriteAction(Log.ActionName.Method, "btnFavoritesClicked");

			// If any row is unticked, all rows become ticked; otherwise all are unticked. For
			// example, "101" turns into "111" and "111" into "000", after which the result is
			// compared with the snapshot.
			if (Favorites != null && Favorites.Count > 0)
			{
                if (getFavString().Contains("0"))
				{
					AllItemIsFavorites = true;
				}
				else
				{
					AllItemIsFavorites = false;
				}

                if(!originFav.Equals(getFavString()))
                {
                    isChangeFavorites = true;
                    return;
                }
                isChangeFavorites = false;
			}
        }

        void Handle_Tapped(object sender,EventArgs e) 
        {
            // Runs on each tap of a row's checkbox and updates the save button's visibility to match
            // whether the marks differ from the snapshot.
            if(!originFav.Equals(getFavString()))
            {
                isChangeFavorites = true;
                return;
            }
            isChangeFavorites = false;
        }

        /*-------
        *そのほかのメソッド
        -*/
        #region 読みこみ処理っぽい
        // お気に入りの読込終了カウントと件数保持
        int favCount = 0;

        /// <summary>
        /// Fetches another page only while fewer rows are held than the server total: with favCount
        /// 45 and 40 rows loaded, one more request is made, and at 45 none.
        /// </summary>
        void LvData_LoadMoreEvent()
        {
            // さらに読み込む
            if (Favorites.Count < favCount)
            {
                LoadDataFromServer(true);
            }
        }
        #endregion
    }
}
