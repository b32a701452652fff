/*
 * Shows the detail screen for one machine. On load it takes the serial number and two flags from
 * the Machine passed in as InputParameter and requests the full record from the server. It then
 * turns that record into label/value rows, keeping only the positions that DisplayItemPattern
 * marks with '1', and binds them to the list. The buttons open other pages with the loaded
 * Machine, start a phone call, or copy text. The favorite switch is compared against originalFav,
 * and a confirmed save both updates the server and copies the new flags back onto the caller's
 * Machine. Each of the two service fields is cancelled before it is replaced, so only the latest
 * request of each kind stays live.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using Xamarin.Essentials;
using Xamarin.Forms;
using CyvoBex.Resources;

namespace CyvoBex.Pages
{
    public partial class MachineDetail : PageBase
    {
        /// <summary>
        /// The binding context is set before InitializeComponent, so any bindings in the page's
        /// markup resolve against this page's own properties such as Machine, periodicColWidth and
        /// isChangeFavorites.
        /// </summary>
        public MachineDetail()
        {
            this.BindingContext = this;
            this.InitializeComponent();

            // The title is assigned after InitializeComponent because topBar is a named markup
            // element, and its field is only filled in while the markup loads; assigning it
            // earlier would dereference null.
            this.topBar.ScreenTitle = AppResources.MachineDetail_ScreeenTitle;
        }
        /// <summary>
        /// Holds one displayed row of the detail list. Text rows set IsTextOnly and leave ImagePath
        /// null. Level rows set IsImageVisible and an image file name instead. Only IsTelephone
        /// raises a change notification; the other members are plain auto-properties, so changing
        /// them after the row is bound does not refresh the view.
        /// </summary>
        public class RowItem : ModelBase
        {
            /// <summary>
            /// Label text taken from the resource strings; the value shown beside it goes in
            /// ColumnValue.
            /// </summary>
            public string ColumnLabel { get; set; }
            public string ColumnValue { get; set; }
            public string ImagePath { get; set; }
            public bool IsImageVisible { get; set; }
            public bool IsTextOnly { get; set; }
            private bool _IsTelephone;

            public bool IsTelephone
            {
                get { return _IsTelephone; }
                set
                {
                    _IsTelephone = value;
                    this.RaisePropertyChanged("IsTelephone");
                }
            }
        }

        /// <summary>
        /// Kept as a field so a save that is still running can be cancelled before a new one is
        /// sent.
        /// </summary>
        MachineFavoriteRegisterService favReg_svc = null;
        /// <summary>
        /// Kept as a field for the same reason: loadDataFromServer cancels the previous detail
        /// request before it sends a new one.
        /// </summary>
        MachineDetailService macDetail_svc = null;
        /// <summary>
        /// Copied from the input Machine in OnLoadData and sent with the detail request. It keeps
        /// its last value if a later load has no input parameter.
        /// </summary>
        double serialNumber = 0;
        /// <summary>
        /// This flag and isReturnMachine together choose the second request parameter in
        /// loadDataFromServer.
        /// </summary>
        bool fromTopScreen = false;
        bool isReturnMachine = false;

        Machine _Machine;
        /// <summary>
        /// Setting this also raises a notification for periodicColWidth, because that width is
        /// computed from Machine.PeriodicServiceFlg. Without the second notification the column
        /// would keep the width it had before the machine loaded.
        /// </summary>
        public Machine Machine
        {
            get
            {
                return _Machine;
            }
            set
            {
                _Machine = value;
                this.OnPropertyChanged("Machine");
                this.OnPropertyChanged("periodicColWidth");
            }
        }

        /// <summary>
        /// Collapses the periodic-service column to zero width until a machine with
        /// PeriodicServiceFlg set is loaded. With the flag true the column takes 0.2 of the
        /// star-sized space; with no machine or the flag false it gets a fixed width of 0.
        /// </summary>
        public GridLength periodicColWidth
        {
            get
            {
                if (Machine == null || !Machine.PeriodicServiceFlg)
                {
                    return new GridLength(0);
                }

                return new GridLength(0.2, GridUnitType.Star);
            }
        }

        ObservableCollection<object> _Data;
        /// <summary>
        /// Besides the change notification, the setter pushes the collection straight into
        /// lvData.DataItemsSource, so the list updates even without a binding. Each call replaces
        /// the whole list rather than merging rows.
        /// </summary>
        public ObservableCollection<object> Data
        {
            get
            {
                return _Data;
            }

            set
            {
                _Data = value;
                OnPropertyChanged(nameof(Data));
                this.lvData.DataItemsSource = _Data;
            }
        }

        public bool _isChangeFavorites;
        /// <summary>
        /// True while the favorite switch differs from the value last confirmed by the server.
        /// btnFavoritesClicked sets or clears it, and a successful save resets it to false.
        /// </summary>
        public bool isChangeFavorites
        {
            get
            {
                return _isChangeFavorites;
            }

            set
            {
                _isChangeFavorites = value;
                OnPropertyChanged(nameof(isChangeFavorites));
            }
        }

        /// <summary>
        /// Favorite flag as last confirmed by the server. It is taken from the detail response and
        /// updated after each successful save, and it is the baseline btnFavoritesClicked compares
        /// against.
        /// </summary>
        bool originalFav = false;

        /// <summary>
        /// Runs the base load first, then copies the identifying values from InputParameter. The
        /// direct casts throw InvalidCastException if the parameter is not a Machine. A request is
        /// sent even when there is no parameter, using whatever the fields already hold (0 and
        /// false on a first load).
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();

            if (this.InputParameter != null)
            {
                // The serial number is the only value that identifies which machine the server
                // returns.
                serialNumber = ((Machine)this.InputParameter).SerialNumber;
                fromTopScreen = ((Machine)this.InputParameter).ReadFlg;
                isReturnMachine = ((Machine)this.InputParameter).IsReturnMachine;
            }
            // The page shows no rows until the asynchronous callback in loadDataFromServer builds
            // them.
            loadDataFromServer();
        }

        // 端末情報をサーバから取得する
        private void loadDataFromServer()
        {
            // 以前のリクエストが動いていたら止める（二重呼出対策）
            if (macDetail_svc != null)
                macDetail_svc.Cancel();

            // 端末詳細取得リクエスト送信
            macDetail_svc = new MachineDetailService();
            // The callback does nothing on a non-OK code, which leaves the previous Machine, rows
            // and badge untouched. The second request parameter is traced from the flags: from the
            // top screen with isReturnMachine true it sends "2", from the top screen otherwise it
            // sends "1", and in every other case it sends an empty string.
            macDetail_svc.getMachineDetail(delegate (
                  ServiceBase sender          // リクエストを送信したサービス
                , ErrorCode errorCode         // レスポンスに含まれるリターンコード
                , object returnObject         // レスポンスから取得したオブジェクト(リターンコードで戻り値なしの場合はnull)
            ) {
                // An error response stops here, so the notification badge is not refreshed either.
                if (errorCode != ErrorCode.OK)
                {
                    return;
                }
                //車両情報（機種カテゴリ判定が必要なため）
                //車両情報からレコードが返ってきていたら
                if (returnObject != null)
                {
                    // Assigning through the property rather than the field raises the Machine and
                    // periodicColWidth notifications. The cast assumes the service returns a
                    // Machine.
                    Machine = (Machine)returnObject;
                    // データ検索結果の項目を、表示用データのリストに振り分ける
                    if (Machine != null)
                    {
                        // The rows are built before originalFav is recorded. Both read the Machine
                        // that was just assigned.
                        SetDataList();
                        // Recording the server's flag here gives btnFavoritesClicked its baseline.
                        // Before this point originalFav is false.
                        originalFav = Machine.FavoriteFlg;
                        var mac = this.InputParameter as Machine;
                        if (mac != null)
                        {
                            // Writes the server's flag back onto the caller's Machine, so the page
                            // that opened this one can see the stored state after returning.
                            mac.OriginalFavoriteFlg = originalFav;
                        }
                    }
                }

                // Runs for every OK response, including one with no record, and updates the badge
                // from the count that came with this response.
                UIUtils.UpdateNotificationNumberIcon(macDetail_svc.dtcBadgeCount);

            }, macDetail_svc.BuildParameters(
                this.serialNumber
                , fromTopScreen ? (isReturnMachine ? "2" : "1") : ""
            ));
        }

        // データ検索結果の項目を、表示用データのリストに振り分ける
        private void SetDataList()
        {
            // DisplayItemPattern is read one character per row. Position i decides row i+1 of the
            // numbered list below, and only the character '1' shows that row. For example, a
            // pattern starting "1100" shows the customer management number and manufacturing
            // number but not the model or warning code. A null pattern throws at ToCharArray.
            char[] displayItemPatternChars = Machine.DisplayItemPattern.ToCharArray();

            // 表示順の配列要素数が足りないなら、処理を飛ばす
            if (displayItemPatternChars.Length < 46)
                return;

            // This local collection shadows the _Data field. It is typed to RowItem and is copied
            // into an object collection only at the end, so rows always appear in this fixed order
            // no matter how the pattern is laid out.
            ObservableCollection<RowItem> _Data = new ObservableCollection<RowItem>();
            {
                //1-お客様管理番号
                if (displayItemPatternChars[0] == '1')
                {
                    // Text-only rows follow one shape: IsImageVisible false, IsTextOnly true, and
                    // ImagePath left null.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR1,
                        ColumnValue = Machine.CustomerManegementNo,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //2-製造番号
                if (displayItemPatternChars[1] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR2,
                        ColumnValue = Machine.ManufacturerSerialNumber,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //3-機種
                if (displayItemPatternChars[2] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR3,
                        ColumnValue = Machine.ScmModel,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //4-警告コード（Cur）
                if (displayItemPatternChars[3] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR4,
                        ColumnValue = Machine.WarningCur,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //5-累積運転時間
                if (displayItemPatternChars[4] == '1')
                {
                    // Hour meter, fuel consumption and DEF consumption use FormatNumber's default
                    // overload. The counter rows further down pass an explicit grouping pattern
                    // instead.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR5,
                        ColumnValue = Utility.FormatNumber(Machine.HourMeter),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //6-建設稼働時間
                if (displayItemPatternChars[5] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR6,
                        ColumnValue = Machine.ConstructionTime,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                // Rows 7 to 10 depend on the model category as well as the pattern. Category 2 can
                // show all four; category 1 can show only 7 (fuel level) and 9 (fuel consumption);
                // any other category shows none of them even when the pattern has '1' there. For
                // example, a pattern with '1' at positions 7 to 10 and category 1 produces exactly
                // two rows.
                if (Machine.MachineModelCategory == 2)
                {
                    //7-燃料残量
                    if (displayItemPatternChars[6] == '1')
                    {
                        // Level rows show the raw value and an image whose name is built from it.
                        // A null FuelLevel gives an empty value, and getImagePath then returns an
                        // empty name. A level of 3 gives "monitor_fuel_bar_3.png". IsImageVisible
                        // is true even when the name is empty.
                        _Data.Add(new RowItem
                        {
                            ColumnLabel = AppResources.MachineDetail_LR7,
                            ColumnValue = Machine.FuelLevel == null ? "" : Machine.FuelLevel.ToString(),
                            ImagePath = getImagePath("monitor_fuel_bar", Machine.FuelLevel == null ? "" : Machine.FuelLevel.ToString()),
                            IsImageVisible = true,
                            IsTextOnly = false,
                        });
                    }
                    //8-残尿素水量
                    if (displayItemPatternChars[7] == '1')
                    {
                        // Same shape as the fuel row, with the "DEF_level" prefix; a DefLevel of
                        // 50 resolves to "DEF_level_50.png".
                        _Data.Add(new RowItem
                        {
                            ColumnLabel = AppResources.MachineDetail_LR8,
                            ColumnValue = Machine.DefLevel == null ? "" : Machine.DefLevel.ToString(),
                            ImagePath = getImagePath("DEF_level", Machine.DefLevel == null ? "" : Machine.DefLevel.ToString()),
                            IsImageVisible = true,
                            IsTextOnly = false,
                        });
                    }
                    //9-燃費
                    if (displayItemPatternChars[8] == '1')
                    {
                        _Data.Add(new RowItem
                        {
                            ColumnLabel = AppResources.MachineDetail_LR9,
                            ColumnValue = Utility.FormatNumber(Machine.FuelConsumption),
                            IsImageVisible = false,
                            IsTextOnly = true
                        });
                    }
                    //10-尿素水燃費
                    if (displayItemPatternChars[9] == '1')
                    {
                        _Data.Add(new RowItem
                        {
                            ColumnLabel = AppResources.MachineDetail_LR10,
                            ColumnValue = Utility.FormatNumber(Machine.DEFConsumpiton),
                            IsImageVisible = false,
                            IsTextOnly = true
                        });
                    }
                }
                else if (Machine.MachineModelCategory == 1)
                {
                    //7-燃料残量
                    if (displayItemPatternChars[6] == '1')
                    {
                        // Identical to the category-2 fuel row, so a change to how fuel level is
                        // displayed has to be made in both branches.
                        _Data.Add(new RowItem
                        {
                            ColumnLabel = AppResources.MachineDetail_LR7,
                            ColumnValue = Machine.FuelLevel == null ? "" : Machine.FuelLevel.ToString(),
                            ImagePath = getImagePath("monitor_fuel_bar", Machine.FuelLevel == null ? "" : Machine.FuelLevel.ToString()),
                            IsImageVisible = true,
                            IsTextOnly = false,
                        });
                    }
                    //9-燃費
                    if (displayItemPatternChars[8] == '1')
                    {
                        // Also duplicated from the category-2 branch, while rows 8 and 10 have no
                        // category-1 counterpart.
                        _Data.Add(new RowItem
                        {
                            ColumnLabel = AppResources.MachineDetail_LR9,
                            ColumnValue = Utility.FormatNumber(Machine.FuelConsumption),
                            IsImageVisible = false,
                            IsTextOnly = true
                        });
                    }
                }
                //11-最終位置情報
                if (displayItemPatternChars[10] == '1')
                {
                    // The value is shown exactly as the server sent it. The map button uses IDO
                    // and Keido rather than this text.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR11,
                        ColumnValue = Machine.LatestLocationLatLng,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //12-通信確認日時
                if (displayItemPatternChars[11] == '1')
                {
                    // Uses the date-and-time format resource, whereas the delivery date row uses
                    // the date-only format.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR12,
                        ColumnValue = Utility.FormatDateTime(Machine.LastestUtcCommonDate, AppResources.MachineDetail_DateTime_Format),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //13-メーター時刻差
                if (displayItemPatternChars[12] == '1')
                {
                    // Calls ToString directly, with none of the formatting helpers the other
                    // numeric rows use.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR13,
                        ColumnValue = Machine.TimeDifference.ToString(),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //14-お客様管理名
                if (displayItemPatternChars[13] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR14,
                        ColumnValue = Machine.CustomerManagementName,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //15-業種
                if (displayItemPatternChars[14] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR15,
                        ColumnValue = Machine.GyoushuNm,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //16-代理店
                if (displayItemPatternChars[15] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR16,
                        ColumnValue = Machine.DealerName,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //17-出荷日
                if (displayItemPatternChars[16] == '1')
                {
                    // Uses the date-only format resource, unlike the last-communication row.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR17,
                        ColumnValue = Utility.FormatDateTime(Machine.DeliveryDate, AppResources.MachineDetail_Date_Format),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //18-リアルタイムモニタ起動累積回数
                if (displayItemPatternChars[17] == '1')
                {
                    // Counter rows 18, 20 and 22 to 27 all pass the same "##,###,##0" pattern, so
                    // they are formatted the same way and never come out empty for zero.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR18,
                        ColumnValue = Utility.FormatNumber(Machine.HotShutdown, "##,###,##0"),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //19-BreakerMode動作時間累積値
                if (displayItemPatternChars[18] == '1')
                {
                    // Operation-time values such as this one, row 21 and rows 45 to 46 are shown
                    // as the server sent them, without any number formatting.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR19,
                        ColumnValue = Machine.BreakerModeOpTime,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //20-リフトマグネット吸着累積動作回数
                if (displayItemPatternChars[19] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR20,
                        ColumnValue = Utility.FormatNumber(Machine.LifMagSuction, "##,###,##0"),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //21-リフトマグネット吸着累積動作時間
                if (displayItemPatternChars[20] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR21,
                        ColumnValue = Machine.LifMagTime,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //22-手動指示アワメータ作動累積回数
                if (displayItemPatternChars[21] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR22,
                        ColumnValue = Utility.FormatNumber(Machine.ManualOptionalStart, "##,###,##0"),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //23-手動要求アワメータ作動累積回数
                if (displayItemPatternChars[22] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR23,
                        ColumnValue = Utility.FormatNumber(Machine.ManualRequestStart, "##,###,##0"),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //24-自動再生動作アワメータ作動累積回数
                if (displayItemPatternChars[23] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR24,
                        ColumnValue = Utility.FormatNumber(Machine.AutoPlayStart, "##,###,##0"),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //25-自動再生動作アワメータ終了累積回数
                if (displayItemPatternChars[24] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR25,
                        ColumnValue = Utility.FormatNumber(Machine.AutoPlayOver, "##,###,##0"),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //26-手動再生動作アワメータ作動累積回数
                if (displayItemPatternChars[25] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR26,
                        ColumnValue = Utility.FormatNumber(Machine.ManualPlayStart, "##,###,##0"),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //27-手動再生動作アワメータ終了累積回数
                if (displayItemPatternChars[26] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR27,
                        ColumnValue = Utility.FormatNumber(Machine.ManualPlayOver, "##,###,##0"),
                        IsImageVisible = false,
                        IsTextOnly = true
                    });

                }
                //28-エンジン製造番号
                if (displayItemPatternChars[27] == '1')
                {
                    // Rows 28 to 41 are identifiers and version strings, so they go in unchanged.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR28,
                        ColumnValue = Machine.EngineSerialNumber,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //29-コンピュータAバージョン
                if (displayItemPatternChars[28] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR29,
                        ColumnValue = Machine.ComputerAVersion,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //30-コンピュータBバージョン
                if (displayItemPatternChars[29] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR30,
                        ColumnValue = Machine.ComputerBVersion,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //31-コンピュータCバージョン
                if (displayItemPatternChars[30] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR31,
                        ColumnValue = Machine.ComputerCVersion,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //32-コンピュータTバージョン
                if (displayItemPatternChars[31] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR32,
                        ColumnValue = Machine.ComputerTVersion,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //33-X4コントローラS/N
                if (displayItemPatternChars[32] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR33,
                        ColumnValue = Machine.X4ControllerSerialNo,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //34-X4コントローラ品番
                if (displayItemPatternChars[33] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR34,
                        ColumnValue = Machine.X4ControllerPartNo,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //35-HBコントローラ品番
                if (displayItemPatternChars[34] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR35,
                        ColumnValue = Machine.HbControllerPartNo,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //36-インバータ品番
                if (displayItemPatternChars[35] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR36,
                        ColumnValue = Machine.InverterPartNo,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //37-コンバータ品番
                if (displayItemPatternChars[36] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR37,
                        ColumnValue = Machine.ConverterPartNo,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //38-BMU品番
                if (displayItemPatternChars[37] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR38,
                        ColumnValue = Machine.BmuPartNo,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //39-Q4000品番
                if (displayItemPatternChars[38] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR39,
                        ColumnValue = Machine.Q4000PartNo,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //40-モニタフラッシュバージョン
                if (displayItemPatternChars[39] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR40,
                        ColumnValue = Machine.MonitorFlashVersion,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //41-モニタファームウェアバージョン
                if (displayItemPatternChars[40] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR41,
                        ColumnValue = Machine.MonitorFirmwareVersion,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //42-サービス工場
                if (displayItemPatternChars[41] == '1')
                {
                    // Rows 42 to 44 show organisation names from the record, again unformatted.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR42,
                        ColumnValue = Machine.ServiceKoujyouName,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //43-統括部
                if (displayItemPatternChars[42] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR43,
                        ColumnValue = Machine.ToukatsubuName,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //44-拠点
                if (displayItemPatternChars[43] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR44,
                        ColumnValue = Machine.KyotenName,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //45-2D-DMG動作時間累積値
                if (displayItemPatternChars[44] == '1')
                {
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR45,
                        ColumnValue = Machine.TwoDmgOpTime,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
                //46-2D-DMGのMajorMode動作時間累積値
                if (displayItemPatternChars[45] == '1')
                {
                    // Position 45 is the last index read, which is why the length guard above
                    // requires at least 46 characters.
                    _Data.Add(new RowItem
                    {
                        ColumnLabel = AppResources.MachineDetail_LR46,
                        ColumnValue = Machine.TwoDmgMajorModeOpTime,
                        IsImageVisible = false,
                        IsTextOnly = true
                    });
                }
            }

            // Going through the Data setter replaces the bound list wholesale and pushes it into
            // lvData, so rows from an earlier load are dropped.
            Data = new ObservableCollection<object>(_Data);
        }

        /// <summary>
        /// Copies the pressed label's text to the clipboard and shows a notice. Senders that are
        /// not RLabel, or labels with empty text, do nothing. SetTextAsync is started without being
        /// awaited, so the notice appears without waiting for the copy to finish.
        /// </summary>
        void Handle_LongPressClicked(object sender, EventArgs e)
        {
            var control = sender as Zenvilix.Libs.Controllers.RLabel;
            if (control != null && control != null && !string.IsNullOrEmpty(control.Text))
            {
                Clipboard.SetTextAsync(control.Text ?? "");
                MainPage.Shared.ShowMessageNotice(AppResources.ClipBoard_Copy_Msg);
            }
        }

        /// <summary>
        /// Does nothing until a machine has loaded. It opens the map only when IDO or Keido is
        /// nonzero; a machine at exactly 0,0 is treated as having no location. For example, IDO 0
        /// and Keido 12.5 still opens the map, while 0 and 0 shows the no-location message.
        /// </summary>
        void btnMapClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");

            if (Machine != null)
            {
                if (Machine.IDO != 0 || Machine.Keido != 0)
                {
                    // The whole Machine is passed to the map page as its parameter, so the map
                    // page reads the location from it.
                    MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, Machine);
                }
                else
                {
                    MessageBox.Show("",
                            AppResources.UC_MapView_Machine_No_Location,
                            CyvoBex.Pages.UC.MessageBox.ButtonType.OK);
                }
            }
        }

        /// <summary>
        /// os1とos2の比較
        /// 
        /// os1 > os2
        /// => OsCompare.higher
        /// os1 < os2
        /// => OsCompare.smaller
        /// os1 == os2
        /// OsCompare.equal
        /// </summary>
        enum OsCompare
        {
            /// <summary>
            /// Holds the result for empty or non-numeric input. Its value is below smaller, but
            /// callers here only test equality.
            /// </summary>
            none = -1,
            smaller = 0,
            equal = 1,
            higher = 2,
        }

        /// <summary>
        /// Compares dot-separated versions component by component as integers, and the first
        /// unequal component decides. When every shared component matches, the version with more
        /// components counts as higher. So "10.3" against "10.3.1" returns smaller, and "10.3.0"
        /// against "10.3" returns higher rather than equal. Any component that fails int parsing,
        /// such as "3b", returns none, and so does a null or empty argument.
        /// </summary>
        OsCompare CheckVersionMajor(string os1, string os2)
        {
            if (string.IsNullOrEmpty(os1) || string.IsNullOrEmpty(os2))
                return OsCompare.none;

            var verNum1 = os1.Split('.');
            var verNum2 = os2.Split('.');

            var ver1 = verNum1.Length;
            var ver2 = verNum2.Length;
            if (ver1 <= 0 || ver2 <= 0)
                return OsCompare.none;

            // The loop runs to the longer length, so the two length checks below fire at the first
            // index past the shorter version.
            for (int i = 0; i < Math.Max(ver1, ver2); i++)
            {
                if (i >= ver1)
                    return OsCompare.smaller;


                if (i >= ver2)
                    return OsCompare.higher;

                int val1;
                int val2;
                if (int.TryParse(verNum1[i], out val1) && int.TryParse(verNum2[i], out val2))
                {
                    if (val1 > val2)
                        return OsCompare.higher;

                    if (val1 < val2)
                        return OsCompare.smaller;
                }
                else
                {
                    // One bad component makes the whole comparison none, even if earlier
                    // components already differed.
                    return OsCompare.none;
                }

            }
            return OsCompare.equal;
        }

        /// <summary>
        /// Uses System.Version, whose CompareTo returns a negative, zero or positive number. Its
        /// constructor throws on null, on fewer than two components such as "10", and on
        /// non-numeric parts, so unlike CheckVersionMajor it does not report bad input as a value.
        /// </summary>
        int CheckVersion(string os1, string os2)
        {
            var os1Version = new System.Version(os1);
            var os2Version = new System.Version(os2);
            return os1Version.CompareTo(os2Version);
        }

        /// <summary>
        /// Reads the number from the tapped layout's Tag and starts a call with a tel: URI. On iOS
        /// versions below 10.3 the user confirms in a dialog first; everywhere else the dialer
        /// opens directly. For example, "10.2.1" compares smaller and shows the dialog, while
        /// "10.3" compares equal and does not.
        /// </summary>
        void btnTelephoneClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnTelephoneClicked");

            var control = sender as Zenvilix.Libs.Controllers.RStackLayout;

            var tel = control.Tag.ToString();

            if (!string.IsNullOrEmpty(tel))
            {
                // If the version cannot be parsed the comparison returns none, not smaller, so the
                // call goes straight through without a dialog.
                if (Device.RuntimePlatform == "iOS" && CheckVersionMajor(UIUtils.OSVersion(), "10.3") == OsCompare.smaller)
                {
                    MessageBox.Show("", tel, MessageBox.ButtonType.OkCancel,
                        delegate (MessageBox instance, MessageBox.MessageResult result)
                        {
                            // The modal is closed before the result is checked, so both OK and
                            // Cancel dismiss it.
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);

                            if (result == MessageBox.MessageResult.OK)
                            {
                                Launcher.OpenAsync(new Uri(string.Format("tel:{0}", tel)));
                            }
                        },
                        AppResources.MachineDetail_LR1,
                        AppResources.Common_Cancel,
                        null, "280", MessageBox.MessageTypes.QuestionDialog);
                }
                else
                {
                    Launcher.OpenAsync(new Uri(string.Format("tel:{0}", tel)));
                }
            }
        }

        /// <summary>
        /// Like the report, survey and periodic buttons, this does nothing until the detail
        /// response has set Machine, and it hands the loaded Machine to the next page.
        /// </summary>
        void btnDTCClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDTCSearch");

            if (Machine != null)
            {
                MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }

        void btnReportClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoReport");
            if (Machine != null)
            {
                MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }

        void btnAnketoClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoAnketo");
            if (Machine != null)
            {
                MainPage.Shared.Show("SurveyMachineSearchPage", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }

        /// <summary>
        /// Compares the current FavoriteFlg with originalFav each time the switch fires. Toggling
        /// away from the stored value raises isChangeFavorites, and toggling back clears it, so two
        /// taps leave nothing to save.
        /// </summary>
        void btnFavoritesClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Machine Detail Favorite Clicked");
            if (this.Machine.FavoriteFlg != originalFav)
            {
                this.isChangeFavorites = true;
            }
            else
            {
                this.isChangeFavorites = false;
            }
        }

        /// <summary>
        /// Asks for confirmation, wording the prompt as a registration when FavoriteFlg is true and
        /// as a deletion when it is false. On OK it cancels any save still running and sends one
        /// entry keyed by the serial number's string form, with the device language as an int. For
        /// example, serial 12345 with the flag on sends {"12345": true}.
        /// </summary>
        void btnSaveFavoritesClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Machine Detail Save Favorites");
            var message = AppResources.MachineDetail_FavReg;

            if (!Machine.FavoriteFlg)
                message = AppResources.MachineDetail_FavDel;

            MessageBox.Show("", message, MessageBox.ButtonType.OkCancel,
            delegate (MessageBox instance, MessageBox.MessageResult result)
            {
                // The confirmation modal is closed first whatever the answer, and only OK goes on
                // to send the request.
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);

                if (result == MessageBox.MessageResult.OK)
                {
                    // 以前のリクエストが動いていたら止める（二重呼出対策）
                    if (favReg_svc != null)
                        favReg_svc.Cancel();

                    // お気に入り機種登録リクエスト送信
                    favReg_svc = new MachineFavoriteRegisterService();
                    favReg_svc.FavoriteRegister(delegate (
                           ServiceBase senderSrv    // リクエストを送信したサービス
                        , ErrorCode errorCode                // レスポンスに含まれるリターンコード
                        , object returnObject                // レスポンスから取得したオブジェクト(リターンコードで戻り値なしの場合はnull)
                    ) {
                        // On failure isChangeFavorites and originalFav are left as they were, so
                        // the save stays available for another attempt.
                        if (errorCode != ErrorCode.OK)
                            return;
                        if (returnObject != null)
                        {
                            // The success message is chosen from the flag that was saved. The flag
                            // then becomes the new baseline and the change marker is cleared.
                            message = Machine.FavoriteFlg ? AppResources.MachineDetail_FavSuccess : AppResources.RemoveComplete;

                            MessageBox.Show("", message);
                            this.isChangeFavorites = false;
                            this.originalFav = Machine.FavoriteFlg;
                            var mac = this.InputParameter as Machine;
                            if (mac != null)
                            {
                                // Both flags are copied onto the caller's Machine so the page that
                                // opened this one shows the saved state without reloading.
                                mac.FavoriteFlg = Machine.FavoriteFlg;
                                mac.OriginalFavoriteFlg = originalFav;
                            }

                        }
                        // Unlike the detail load, the badge is refreshed here only for this system
                        // flag, and it runs for any OK response, even one with no returned object.
                        if (GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex)
                        {
                            //ここでGNavのみが呼ばれるようにif文で囲む
                            UIUtils.UpdateNotificationNumberIcon(favReg_svc.dtcBadgeCount);
                        }

                    }, favReg_svc.BuildParameters(new Dictionary<string, bool>() { { Machine.SerialNumber.ToString(), Machine.FavoriteFlg } }, (int)GlobalData.DeviceLanguage));
                }
            },
            null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }

        /// <summary>
        /// Builds an image file name as label, underscore, level and ".png". An empty or null label
        /// or level returns an empty string instead. For example, "monitor_fuel_bar" and "3" give
        /// "monitor_fuel_bar_3.png".
        /// </summary>
        private string getImagePath(string label, string level)
        {
            if (string.IsNullOrEmpty(label) || string.IsNullOrEmpty(level))
                return "";

            var filename = label + "_" + level + ".png";
            return filename;
        }

        /// <summary>
        /// Opens the periodic-service page with the loaded Machine, and does nothing before the
        /// detail response arrives. The column that holds this control is collapsed to zero width
        /// unless PeriodicServiceFlg is set.
        /// </summary>
        void PeriodicClicked(object sender, System.EventArgs e)
        {
            if (Machine != null)
            {
                MainPage.Shared.Show("PeriodicServiceDetail", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }
    }
}
