/*
 * Holds the data of one machine record as bindable properties. Most members pair a private backing
 * field with a property whose setter stores the value and then calls RaisePropertyChanged from
 * ModelBase with a property name. Several read-only properties compute their result on each read
 * from other members, and most of the setters they depend on also pass the computed name. These
 * computed values are the display serial number, the survey, parts, alert, return and construction
 * image paths, a background colour and font weight from ReadFlg, and a formatted return date.
 * DisplaySerialNumber also reads GlobalData, so its result depends on global settings as well as
 * on this object. No setter compares the old and new value, so every assignment notifies, even an
 * unchanged one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CyvoBex.Commons;
using CyvoBex.Resources;
using Xamarin.Forms;
namespace CyvoBex.Models
{
    /// <summary>
    /// 建機クラス
    /// </summary>
    public class Machine : ModelBase
    {
        /// <summary>
        /// 製番
        /// </summary>
        private double _SerialNumber;

        /// <summary>
        /// Stored as a double. DisplaySerialNumber never reads it; it uses the two string serial
        /// fields instead, so changing this value has no effect on the displayed serial.
        /// </summary>
        public double SerialNumber
        {
            get { return _SerialNumber; }
            set
            {
                _SerialNumber = value;
                // Every setter in this class has this shape: assign the field, then call
                // RaisePropertyChanged with a literal string. Nothing ties that string to the
                // property, so renaming a property means editing its string by hand too.
                RaisePropertyChanged("SerialNumber");
            }
        }

        /// <summary>
        /// 表示用製番
        /// </summary>
        public string DisplaySerialNumber
        {
            // Computed on every read and stored nowhere. It returns one of the two string serial
            // fields, chosen by global state, and it has no setter.
            get
            {
                // The SW2 check comes before the search setting. With SW2 active, the manufacturer
                // number is returned even when SearchSetting selects the customer management
                // number.
                if (GlobalData.SystemFlg == GlobalData.SystemFlgs.SW2)
                {
                    //共有サーバー2から取得した場合は、製造番号を分けて表示する
                    return ManufacturerSerialNumber;
                }

                //サーバーから取得した場合は、設定で選択した方の製造番号を表示する
                switch (GlobalData.SearchSetting)
                {
                    // Example: SystemFlg is not SW2 and SearchSetting is ManufacturerSerialNumber,
                    // so the result is ManufacturerSerialNumber. That can be null if its setter
                    // was never called.
                    case GlobalData.SearchSettings.ManufacturerSerialNumber:
                        return ManufacturerSerialNumber;
                    // Example: SystemFlg is not SW2 and SearchSetting is CustomerManagementNo, so
                    // the result is CustomerManegementNo, with the same null possibility.
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return CustomerManegementNo;
                    // Any other SearchSetting value leaves the switch and reaches the empty-string
                    // return below.
                    default:
                        break;
                }

                // Returns an empty string instead of null when neither branch chose a field.
                return "";
            }
        }

        /// <summary>
        /// 期限前
        /// </summary>
        private bool _PeriodicServiceFlg;

        /// <summary>
        /// A plain bool that starts as false. No member in this class derives anything from it.
        /// </summary>
        public bool PeriodicServiceFlg
        {
            get { return _PeriodicServiceFlg; }
            set
            {
                _PeriodicServiceFlg = value;
                RaisePropertyChanged("PeriodicServiceFlg");
            }
        }

        /// <summary>
        /// 機種カテゴリ
        /// </summary>
        private int _MachineModelCategory;

        /// <summary>
        /// An int that starts at 0. No member here maps its values to anything, so any int is
        /// accepted.
        /// </summary>
        public int MachineModelCategory
        {
            get { return _MachineModelCategory; }
            set
            {
                _MachineModelCategory = value;
                RaisePropertyChanged("MachineModelCategory");
            }
        }

        /// <summary>
        /// 製造番号
        /// </summary>
        private string _ManufacturerSerialNumber;

        public string ManufacturerSerialNumber
        {
            get { return _ManufacturerSerialNumber; }
            set
            {
                _ManufacturerSerialNumber = value;
                RaisePropertyChanged("ManufacturerSerialNumber");
                // DisplaySerialNumber can return this field, so its name is passed as well.
                // Without this call, listeners of DisplaySerialNumber would get nothing when the
                // manufacturer number changes.
                RaisePropertyChanged("DisplaySerialNumber");
            }
        }
        /// <summary>
        /// お客様管理番号
        /// </summary>
        private string _CustomerManegementNo;

        public string CustomerManegementNo
        {
            get { return _CustomerManegementNo; }
            set
            {
                _CustomerManegementNo = value;
                RaisePropertyChanged("CustomerManegementNo");
                // The same reason as for ManufacturerSerialNumber applies. DisplaySerialNumber
                // returns this field when SystemFlg is not SW2 and SearchSetting selects the
                // customer management number.
                RaisePropertyChanged("DisplaySerialNumber");
            }
        }

        /// <summary>
        /// お客様管理名称
        /// </summary>
        private string _CustomerManagementName;

        public string CustomerManagementName
        {
            get { return _CustomerManagementName; }
            set
            {
                _CustomerManagementName = value;
                RaisePropertyChanged("CustomerManagementName");
            }
        }

        /// <summary>
        /// 型式
        /// </summary>
        private string _ScmModel;

        public string ScmModel
        {
            get { return _ScmModel; }
            set
            {
                _ScmModel = value;
                RaisePropertyChanged("ScmModel");
            }
        }

        /// <summary>
        /// 最新位置情報
        /// </summary>
        private string _LatestLocation;

        /// <summary>
        /// Free text that is kept separately from LatestLocationLatLng, IDO and Keido. Setting any
        /// one of them leaves the others unchanged.
        /// </summary>
        public string LatestLocation
        {
            get { return _LatestLocation; }
            set
            {
                _LatestLocation = value;
                RaisePropertyChanged("LatestLocation");
            }
        }
        /// <summary>
        /// 最新位置情報(緯度、経度)
        /// </summary>
        private string _LatestLocationLatLng;

        /// <summary>
        /// A string that is independent of the IDO and Keido doubles. Nothing here parses it into
        /// them or builds it from them.
        /// </summary>
        public string LatestLocationLatLng
        {
            get { return _LatestLocationLatLng; }
            set
            {
                _LatestLocationLatLng = value;
                RaisePropertyChanged("LatestLocationLatLng");
            }
        }

        /// <summary>
        /// 緯度
        /// </summary>
        private double _IDO;

        /// <summary>
        /// A non-nullable double that starts at 0, so an unset value cannot be told apart from a
        /// real 0.
        /// </summary>
        public double IDO
        {
            get { return _IDO; }
            set
            {
                _IDO = value;
                RaisePropertyChanged("IDO");
            }
        }

        /// <summary>
        /// 経度
        /// </summary>
        private double _Keido;

        /// <summary>
        /// The same kind of value as IDO: a double that starts at 0, with no link to
        /// LatestLocationLatLng.
        /// </summary>
        public double Keido
        {
            get { return _Keido; }
            set
            {
                _Keido = value;
                RaisePropertyChanged("Keido");
            }
        }

        /// <summary>
        /// ハワメ
        /// </summary>
        private double _HourMeter;

        /// <summary>
        /// A double that starts at 0. It is stored as given, with no rounding or range check.
        /// </summary>
        public double HourMeter
        {
            get { return _HourMeter; }
            set
            {
                _HourMeter = value;
                RaisePropertyChanged("HourMeter");
            }
        }

        /// <summary>
        /// 燃料残量
        /// </summary>
        private int? _FuelLevel = null;

        /// <summary>
        /// Nullable and starting as null, so "no value" stays distinct from a level of 0. Bindings
        /// that read it have to handle null.
        /// </summary>
        public int? FuelLevel
        {
            get { return _FuelLevel; }
            set
            {
                _FuelLevel = value;
                RaisePropertyChanged("FuelLevel");
            }
        }

        /// <summary>
        /// DEF残量
        /// </summary>
        private int? _DefLevel = null;

        /// <summary>
        /// Follows the same nullable pattern as FuelLevel: null until set, and 0 is a real value.
        /// </summary>
        public int? DefLevel
        {
            get { return _DefLevel; }
            set
            {
                _DefLevel = value;
                RaisePropertyChanged("DefLevel");
            }
        }

        /// <summary>
        /// お気に入り
        /// </summary>
        private bool _FavoriteFlg;

        /// <summary>
        /// Independent of OriginalFavoriteFlg. Neither setter changes the other flag.
        /// </summary>
        public bool FavoriteFlg
        {
            get { return _FavoriteFlg; }
            set
            {
                _FavoriteFlg = value;
                RaisePropertyChanged("FavoriteFlg");
            }
        }

        /// <summary>
        /// 独自のお気に入り
        /// </summary>
        private bool _OriginalFavoriteFlg;

        /// <summary>
        /// A separate bool from FavoriteFlg. Both can be true, both false, or mixed.
        /// </summary>
        public bool OriginalFavoriteFlg
        {
            get { return _OriginalFavoriteFlg; }
            set
            {
                _OriginalFavoriteFlg = value;
                RaisePropertyChanged("OriginalFavoriteFlg");
            }
        }

        /// <summary>
        /// サーベイ
        /// </summary>
        private bool _SurveyFlg;

        public bool SurveyFlg
        {
            get { return _SurveyFlg; }
            set
            {
                _SurveyFlg = value;
                // Only SurveyStatusImagePath is announced here, not SurveyFlg itself. Listeners
                // using the name SurveyFlg get no call from this setter; the image path is the
                // value that changes with the flag.
                RaisePropertyChanged("SurveyStatusImagePath");
            }
        }

        /// <summary>
        /// サーベイ結果Id
        /// </summary>
        private double? _SurveyResultId = null;

        /// <summary>
        /// Nullable with an explicit null start, so "no result" differs from an id of 0.
        /// </summary>
        public double? SurveyResultId
        {
            get { return _SurveyResultId; }
            set
            {
                _SurveyResultId = value;
                RaisePropertyChanged("SurveyResultId");
            }
        }

        /// <summary>
        /// サーベイId
        /// </summary>
        private double? _SurveyId = null;

        /// <summary>
        /// Same nullable pattern as SurveyResultId. The two ids are set separately and are not
        /// checked against each other.
        /// </summary>
        public double? SurveyId
        {
            get { return _SurveyId; }
            set
            {
                _SurveyId = value;
                RaisePropertyChanged("SurveyId");
            }
        }

        /// <summary>
        /// サーベイ名
        /// </summary>
        private string _SurveyName;

        public string SurveyName
        {
            get { return _SurveyName; }
            set
            {
                _SurveyName = value;
                RaisePropertyChanged("SurveyName");
            }
        }

        /// <summary>
        /// 建機位置
        /// </summary>
        private string _Position;

        public string Position
        {
            get { return _Position; }
            set
            {
                _Position = value;
                RaisePropertyChanged("Position");
            }
        }

        /// <summary>
        /// 期限前保守入力期間(From)
        /// </summary>
        private DateTime? _InputFrom;

        /// <summary>
        /// Nullable. No check keeps InputFrom before InputTo, because each bound is set on its own.
        /// </summary>
        public DateTime? InputFrom
        {
            get { return _InputFrom; }
            set
            {
                _InputFrom = value;
                RaisePropertyChanged("InputFrom");
            }
        }

        /// <summary>
        /// 期限前保守入力期間(To)
        /// </summary>
        private DateTime? _InputTo;

        /// <summary>
        /// Nullable, and either bound may stay null while the other is set.
        /// </summary>
        public DateTime? InputTo
        {
            get { return _InputTo; }
            set
            {
                _InputTo = value;
                RaisePropertyChanged("InputTo");
            }
        }

        /// <summary>
        /// サーベイ回答日
        /// </summary>
        private DateTime? _InputDate;

        /// <summary>
        /// Nullable. It is not compared with InputFrom or InputTo here.
        /// </summary>
        public DateTime? InputDate
        {
            get { return _InputDate; }
            set
            {
                _InputDate = value;
                RaisePropertyChanged("InputDate");
            }
        }

        /// <summary>
        /// サーベイリスト
        /// </summary>
        private List<SurveyDetail> _SurveyList;

        /// <summary>
        /// The notification fires only when the whole list reference is replaced. Adding or
        /// removing items in place raises nothing from here, because List&lt;T&gt; itself sends no
        /// change notifications.
        /// </summary>
        public List<SurveyDetail> SurveyList
        {
            get { return _SurveyList; }
            set
            {
                _SurveyList = value;
                RaisePropertyChanged("SurveyList");
            }
        }

        /// <summary>
        /// サーベイステータスイメージ
        /// </summary>
        public String SurveyStatusImagePath
        {
            // A two-way choice on SurveyFlg. True gives survey_history.png; false, which is also
            // the starting value, gives survey_history_disable.png. So this never returns an empty
            // string.
            get
            {
                if (SurveyFlg)
                {
                    return "survey_history.png";
                }
                else
                {
                    return "survey_history_disable.png";
                }
            }
        }

        /// <summary>
        /// 総燃料消費量
        /// </summary>
        private string _TotalFuelCon;

        /// <summary>
        /// Held as a string, not a number, so no arithmetic or unit handling happens here.
        /// </summary>
        public string TotalFuelCon
        {
            get { return _TotalFuelCon; }
            set
            {
                _TotalFuelCon = value;
                RaisePropertyChanged("TotalFuelCon");
            }
        }
        /// <summary>
        /// PSM
        /// </summary>
        private string _PSM;

        /// <summary>
        /// A plain string that is stored and announced under its own name, with no formatting.
        /// </summary>
        public string PSM
        {
            get { return _PSM; }
            set
            {
                _PSM = value;
                RaisePropertyChanged("PSM");
            }
        }

        /// <summary>
        /// 顧客名
        /// </summary>
        private string _CustomerName;
        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                _CustomerName = value;
                RaisePropertyChanged("CustomerName");
            }
        }

        /// <summary>
        /// 地域管理責任者
        /// </summary>
        private string _RegionalMng;
        public string RegionalMng
        {
            get { return _RegionalMng; }
            set
            {
                _RegionalMng = value;
                RaisePropertyChanged("RegionalMng");
            }
        }
        /// <summary>
        /// 納入先顧客　住所
        /// </summary>
        private string _CustomerAddress;
        public string CustomerAddress
        {
            get { return _CustomerAddress; }
            set
            {
                _CustomerAddress = value;
                RaisePropertyChanged("CustomerAddress");
            }
        }

        /// <summary>
        /// 定期サービス現在時期
        /// </summary>
        private double _PeriodicServiceNowDue;

        /// <summary>
        /// A double that starts at 0. It is kept apart from PeriodicServiceFlg and
        /// PeriodicServiceNotice; none of them is computed from the others.
        /// </summary>
        public double PeriodicServiceNowDue
        {
            get { return _PeriodicServiceNowDue; }
            set
            {
                _PeriodicServiceNowDue = value;
                RaisePropertyChanged("PeriodicServiceNowDue");
            }
        }

        /// <summary>
        /// 夜間・週末制限
        /// </summary>
        private double _Curfew;

        /// <summary>
        /// Stored as a double rather than a bool. Any value is accepted and nothing here interprets
        /// it.
        /// </summary>
        public double Curfew
        {
            get { return _Curfew; }
            set
            {
                _Curfew = value;
                RaisePropertyChanged("Curfew");
            }
        }

        /// <summary>
        /// ロック
        /// </summary>
        private double _ManualLock;

        /// <summary>
        /// A double separate from RemoteLock, and no member here combines the two into one status.
        /// </summary>
        public double ManualLock
        {
            get { return _ManualLock; }
            set
            {
                _ManualLock = value;
                RaisePropertyChanged("ManualLock");
            }
        }
        /// <summary>
        /// ロック
        /// </summary>
        private double _RemoteLock;

        /// <summary>
        /// Independent of ManualLock. Setting one announces only its own name.
        /// </summary>
        public double RemoteLock
        {
            get { return _RemoteLock; }
            set
            {
                _RemoteLock = value;
                RaisePropertyChanged("RemoteLock");
            }
        }

        /// <summary>
        /// コントローラＡのバージョン情報
        /// </summary>
        private string _CtrlerANo;
        /// <summary>
        /// A string stored as given. It has no link to ComputerAVersion or the other version fields
        /// further down.
        /// </summary>
        public string CtrlerANo
        {
            get { return _CtrlerANo; }
            set
            {
                _CtrlerANo = value;
                RaisePropertyChanged("CtrlerANo");
            }
        }
        /// <summary>
        /// コントローラＢのバージョン情報
        /// </summary>
        private string _CtrlerBNo;
        public string CtrlerBNo
        {
            get { return _CtrlerBNo; }
            set
            {
                _CtrlerBNo = value;
                RaisePropertyChanged("CtrlerBNo");
            }
        }
        /// <summary>
        /// QSS400のバージョン情報
        /// </summary>
        private string _Q400Ver;
        /// <summary>
        /// A string stored as given, with no parsing or comparison of versions.
        /// </summary>
        public string Q400Ver
        {
            get { return _Q400Ver; }
            set
            {
                _Q400Ver = value;
                RaisePropertyChanged("Q400Ver");
            }
        }
        /// <summary>
        /// 最終受信日時
        /// </summary>
        private DateTime? _LastestUtcCommonDate;

        /// <summary>
        /// Stored as given. This class does no time-zone conversion, so the DateTimeKind is
        /// whatever the caller assigned.
        /// </summary>
        public DateTime? LastestUtcCommonDate
        {
            get { return _LastestUtcCommonDate; }
            set
            {
                _LastestUtcCommonDate = value;
                RaisePropertyChanged("LastestUtcCommonDate");
            }
        }

        /// <summary>
        /// 納入先顧客事業分類
        /// </summary>
        private string _CustomerBusinessCat;

        public string CustomerBusinessCat
        {
            get { return _CustomerBusinessCat; }
            set
            {
                _CustomerBusinessCat = value;
                RaisePropertyChanged("CustomerBusinessCat");
            }
        }
        /// <summary>
        /// 納入先ディーラー名
        /// </summary>
        private string _DealerName;

        public string DealerName
        {
            get { return _DealerName; }
            set
            {
                _DealerName = value;
                RaisePropertyChanged("DealerName");
            }
        }

        /// <summary>
        /// 納入先ディーラー住所
        /// </summary>
        private string _DealerAddr;

        public string DealerAddr
        {
            get { return _DealerAddr; }
            set
            {
                _DealerAddr = value;
                RaisePropertyChanged("DealerAddr");
            }
        }
        /// <summary>
        /// 納入日
        /// </summary>
        private DateTime? _DeliveryDate;

        /// <summary>
        /// Nullable, so a record without a date keeps null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return _DeliveryDate; }
            set
            {
                _DeliveryDate = value;
                RaisePropertyChanged("DeliveryDate");
            }
        }

        /// <summary>
        /// 現在時刻
        /// </summary>
        private string _WarningCur;

        /// <summary>
        /// A plain string. Nothing in this class fills it from the clock.
        /// </summary>
        public string WarningCur
        {
            get { return _WarningCur; }
            set
            {
                _WarningCur = value;
                RaisePropertyChanged("WarningCur");
            }
        }

        /// <summary>
        /// 定期サービス　お知らせ
        /// </summary>
        private double _PeriodicServiceNotice;

        /// <summary>
        /// A double that starts at 0. Unlike PartsStatus, it has no image mapping.
        /// </summary>
        public double PeriodicServiceNotice
        {
            get { return _PeriodicServiceNotice; }
            set
            {
                _PeriodicServiceNotice = value;
                RaisePropertyChanged("PeriodicServiceNotice");
            }
        }

        /// <summary>
        /// 消耗品
        /// </summary>
        private string _PartsStatus;

        public string PartsStatus
        {
            get { return _PartsStatus; }
            set
            {
                // Only PartsStatusImagePath is announced, not PartsStatus. Listeners of the raw
                // status name get no call from this setter.
                _PartsStatus = value;
                RaisePropertyChanged("PartsStatusImagePath");
            }
        }

        /// <summary>
        /// Computed on every read from PartsStatus.
        /// </summary>
        public String PartsStatusImagePath
        {
            get
            {
                // The match is exact and case-sensitive. "1" gives periodic_status_1.png and "2"
                // gives periodic_status_2.png. "0", null, "3" or " 1" with a space all give an
                // empty string, because a null string falls to the default branch.
                switch (PartsStatus)
                {
                    case "0":
                        return "";
                    case "1":
                        return "periodic_status_1.png";
                    case "2":
                        return "periodic_status_2.png";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// 帰路フラグ
        /// </summary>
        private bool _ReturnFlg;
        /// <summary>
        /// Independent of IsReturnMachine and ReturnMachineIconType. No member here keeps these
        /// values consistent with each other.
        /// </summary>
        public bool ReturnFlg
        {
            get { return _ReturnFlg; }
            set
            {
                _ReturnFlg = value;
                RaisePropertyChanged("ReturnFlg");
            }
        }

        /// <summary>
        /// ジオフェンス残存時間
        /// </summary>
        private string _Geofence;

        /// <summary>
        /// Kept as text, so it is neither parsed as a duration nor checked here.
        /// </summary>
        public string Geofence
        {
            get { return _Geofence; }
            set
            {
                _Geofence = value;
                RaisePropertyChanged("Geofence");
            }
        }

        /// <summary>
        /// トレースモード稼働
        /// </summary>
        private double _TraceModeAct;

        /// <summary>
        /// A double that starts at 0 and is stored without interpretation.
        /// </summary>
        public double TraceModeAct
        {
            get { return _TraceModeAct; }
            set
            {
                _TraceModeAct = value;
                RaisePropertyChanged("TraceModeAct");
            }
        }

        /// <summary>
        /// サービス画面使用
        /// </summary>
        private double _ServiceScreenLock;

        /// <summary>
        /// A double despite its name. Any value is accepted.
        /// </summary>
        public double ServiceScreenLock
        {
            get { return _ServiceScreenLock; }
            set
            {
                _ServiceScreenLock = value;
                RaisePropertyChanged("ServiceScreenLock");
            }
        }

        /// <summary>
        /// 技術者用ソフト起動
        /// </summary>
        private double? _EngineerSerNo = null;

        /// <summary>
        /// Nullable with an explicit null start, so "not set" differs from 0.
        /// </summary>
        public double? EngineerSerNo
        {
            get { return _EngineerSerNo; }
            set
            {
                _EngineerSerNo = value;
                RaisePropertyChanged("EngineerSerNo");
            }
        }

        /// <summary>
        /// グラフ用のタイムゾーン
        /// </summary>
        private double _LocalTimeDiff;
        /// <summary>
        /// PSM電話番号
        /// </summary>
        private string _PsmTel;
        /// <summary>
        /// A plain string. Its neighbour _LocalTimeDiff is declared above it, but it belongs to the
        /// LocalTimeDiff property that follows.
        /// </summary>
        public string PsmTel
        {
            get { return _PsmTel; }
            set
            {
                _PsmTel = value;
                RaisePropertyChanged("PsmTel");
            }
        }
        /// <summary>
        /// Uses the _LocalTimeDiff field declared before PsmTel; field and property are linked by
        /// name only. It is a double, separate from the nullable int TimeDifference, and neither
        /// updates the other.
        /// </summary>
        public double LocalTimeDiff
        {
            get { return _LocalTimeDiff; }
            set
            {
                _LocalTimeDiff = value;
                RaisePropertyChanged("LocalTimeDiff");
            }
        }

        /// <summary>
        /// DTC履歴
        /// </summary>
        private List<DTCDetail> _DTCList;

        /// <summary>
        /// As with SurveyList, only replacing the whole list notifies. Changing its items in place
        /// does not.
        /// </summary>
        public List<DTCDetail> DTCList
        {
            get { return _DTCList; }
            set
            {
                _DTCList = value;
                RaisePropertyChanged("DTCList");
            }
        }

        /// <summary>
        /// 発生日時
        /// </summary>
        private DateTime _HasseiDate;

        /// <summary>
        /// A non-nullable DateTime, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime HasseiDate
        {
            get { return _HasseiDate; }
            set
            {
                _HasseiDate = value;
                RaisePropertyChanged("HasseiDate");
            }
        }

        /// <summary>
        /// 復旧日時
        /// </summary>
        private DateTime _FukkyuDate;

        /// <summary>
        /// Also non-nullable, so it is DateTime.MinValue until set. It is not checked against
        /// HasseiDate, so either order is accepted.
        /// </summary>
        public DateTime FukkyuDate
        {
            get { return _FukkyuDate; }
            set
            {
                _FukkyuDate = value;
                RaisePropertyChanged("FukkyuDate");
            }
        }

        /// <summary>
        /// テキスト
        /// </summary>
        private string _WarnHistoryContent;

        /// <summary>
        /// Free text stored as given.
        /// </summary>
        public string WarnHistoryContent
        {
            get { return _WarnHistoryContent; }
            set
            {
                _WarnHistoryContent = value;
                RaisePropertyChanged("WarnHistoryContent");
            }
        }

        /// <summary>
        /// アラートレベル
        /// </summary>
        private string _AlertLevel;

        public string AlertLevel
        {
            get { return _AlertLevel; }
            set
            {
                _AlertLevel = value;
                // Only StatusImagePath is announced, not AlertLevel. Listeners of the raw level
                // name get no call from this setter.
                RaisePropertyChanged("StatusImagePath");
            }
        }
        /// <summary>
        /// Computed on every read from the string AlertLevel only. AlertLevelM and IconType have no
        /// effect on it.
        /// </summary>
        public String StatusImagePath
        {
            get
            {
                // Exact string match. "3" gives dtc_status_icon_3.png, while "0", "5", null or an
                // empty string give an empty path.
                switch (AlertLevel)
                {
                    case "1":
                        return "dtc_status_icon_1.png";
                    case "2":
                        return "dtc_status_icon_2.png";
                    case "3":
                        return "dtc_status_icon_3.png";
                    case "4":
                        return "dtc_status_icon_4.png";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// DTCアイコン
        /// </summary>
        private int _IconType;

        /// <summary>
        /// An int that starts at 0. No image mapping for it exists in this class.
        /// </summary>
        public Int32 IconType
        {
            get { return _IconType; }
            set
            {
                _IconType = value;
                RaisePropertyChanged("IconType");
            }
        }

        /// <summary>
        /// アラートレベル（1:黄色 2:オレンジ 3：赤）
        /// </summary>
        private int _AlertLevelM;

        /// <summary>
        /// An int kept apart from the string AlertLevel. StatusImagePath reads only the string, so
        /// setting this value leaves the icon unchanged.
        /// </summary>
        public Int32 AlertLevelM
        {
            get { return _AlertLevelM; }
            set
            {
                _AlertLevelM = value;
                RaisePropertyChanged("AlertLevelM");
            }
        }

        /// <summary>
        /// 絞込　発生日時からN
        /// </summary>
        private DateTime? _SearchWarningDateFrom;

        /// <summary>
        /// Nullable, so a null bound means that side of the range is not set. No check keeps it
        /// before SearchWarningDateTo.
        /// </summary>
        public DateTime? SearchWarningDateFrom
        {
            get { return _SearchWarningDateFrom; }
            set
            {
                _SearchWarningDateFrom = value;
                RaisePropertyChanged("SearchWarningDateFrom");
            }
        }

        /// <summary>
        /// 絞込　発生日時N
        /// </summary>
        private DateTime? _SearchWarningDateTo;

        /// <summary>
        /// Nullable and set independently of SearchWarningDateFrom.
        /// </summary>
        public DateTime? SearchWarningDateTo
        {
            get { return _SearchWarningDateTo; }
            set
            {
                _SearchWarningDateTo = value;
                RaisePropertyChanged("SearchWarningDateTo");
            }
        }

        /// <summary>
        /// 絞込　故障コード"
        /// </summary>
        private string _SearchWarningCode;

        /// <summary>
        /// A plain string. No trimming or validation happens here.
        /// </summary>
        public string SearchWarningCode
        {
            get { return _SearchWarningCode; }
            set
            {
                _SearchWarningCode = value;
                RaisePropertyChanged("SearchWarningCode");
            }
        }

        /// <summary>
        /// 閲覧済みフラグ
        /// </summary>
        private bool _ReadFlg;

        public bool ReadFlg
        {
            get { return _ReadFlg; }
            set
            {
                _ReadFlg = value;
                // Three names are announced because BgrColor and attribute are both computed from
                // this flag. Dropping either extra call would leave that listener without an
                // update.
                RaisePropertyChanged("ReadFlg");
                RaisePropertyChanged("BgrColor");
                // The string is the lowercase "attribute", which matches the property name below
                // exactly. Renaming either side breaks the link.
                RaisePropertyChanged("attribute");
            }
        }
        /// <summary>
        /// Computed on every read from ReadFlg. It uses Xamarin.Forms Color.FromRgb with 0–255
        /// channel values.
        /// </summary>
        public Color BgrColor
        {
            get
            {
                // An unread record (ReadFlg false, also the starting value) gets pure white, RGB
                // 255,255,255. A read record gets RGB 255,255,230.
                if (!ReadFlg)
                {
                    return Color.FromRgb(255, 255, 255);
                }
                else
                {
                    return Color.FromRgb(255, 255, 230);
                }
            }
        }

        /// <summary>
        /// Computed on every read from ReadFlg.
        /// </summary>
        public FontAttributes attribute
        {
            get{
                // ReadFlg false gives FontAttributes.None; true gives FontAttributes.Bold.
                if (!ReadFlg)
                {
                    return FontAttributes.None;
                }else
                {
                    return FontAttributes.Bold;
                }
               }
        }

        /// <summary>
        /// 返却予定日
        /// </summary>
        private DateTime _ReturnDate;

        /// <summary>
        /// Non-nullable, so it is DateTime.MinValue until set. The setter announces only
        /// ReturnDate, not ReturnDateFormatMMMddyyyyHHmm.
        /// </summary>
        public DateTime ReturnDate
        {
            get { return _ReturnDate; }
            set
            {
                _ReturnDate = value;
                RaisePropertyChanged("ReturnDate");
            }
        }

        /// <summary>
        /// 返却予定日表示用
        /// </summary>
        public string ReturnDateFormatMMMddyyyyHHmm
        {
            // Formatted again on every read. An unset ReturnDate formats DateTime.MinValue.
            get
            {
                // The pattern comes from the MachineDetail_DateTime_Format resource string, so the
                // output follows that resource and the current resource culture, not the
                // property's name.
                return Utility.FormatDateTime(ReturnDate, AppResources.MachineDetail_DateTime_Format);
            }
        }

        /// <summary>
        /// 会社名
        /// </summary>
        private string _CompanyName;

        /// <summary>
        /// A plain string stored as given.
        /// </summary>
        public string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                _CompanyName = value;
                RaisePropertyChanged("CompanyName");
            }
        }

        /// <summary>
        /// 帰路チェックリストアイコン状態
        /// 1～8
        /// </summary>
        private int _ReturnMachineIconType;
        /// <summary>
        /// Any int is accepted. The 1–8 range is not enforced; values outside it only change which
        /// path is returned.
        /// </summary>
        public int ReturnMachineIconType
        {
            get { return _ReturnMachineIconType; }
            set
            {
                _ReturnMachineIconType = value;
                // Only ReturnMachineIconPath is announced, not ReturnMachineIconType itself.
                RaisePropertyChanged("ReturnMachineIconPath");
            }
        }

        /// <summary>
        /// Computed on every read from ReturnMachineIconType.
        /// </summary>
        public String ReturnMachineIconPath
        {
            get
            {
                // Example: a value of 3 gives return_icon3.png. A value of 0, the starting value,
                // gives an empty string, and so do 9 or a negative number through the default
                // branch.
                switch (this.ReturnMachineIconType)
                {
                    case 0:
                        return "";
                    case 1:
                        return "return_icon1.png";
                    case 2:
                        return "return_icon2.png";
                    case 3:
                        return "return_icon3.png";
                    case 4:
                        return "return_icon4.png";
                    case 5:
                        return "return_icon5.png";
                    case 6:
                        return "return_icon6.png";
                    case 7:
                        return "return_icon7.png";
                    case 8:
                        return "return_icon8.png";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// 帰路？
        /// </summary>
        private bool _IsReturnMachine;
        /// <summary>
        /// A bool independent of ReturnFlg. Setting one does not change the other.
        /// </summary>
        public bool IsReturnMachine
        {
            get { return _IsReturnMachine; }
            set
            {
                _IsReturnMachine = value;
                RaisePropertyChanged("IsReturnMachine");
            }
        }

        /// <summary>
        /// 表示パターン
        /// 1：時間
        /// 2：４項目
        /// 3:FuelConsumption
        /// 4:DEFConsumpiton
        /// 5:TimeDifference
        /// 6:GyoushuNm
        /// 7:HotShutdown
        /// 8:BreakerModeOpTime
        /// 9:LifMagSuction
        /// 10:LifMagTime
        /// 11:Manual Option Start
        /// 12:Manual request start
        /// 13:Auto Play start
        /// 14:Auto over
        /// 15:Manual Play Start
        /// 16:Manual over Start
        /// 17:X4 controller serial No.
        /// 18:X4 controller part No.
        /// 19:HBcontroller part No.
        /// 20:Inverter part No.
        /// 21:二次コンバータ部品番号
        /// 22:BMU part No.
        /// 23:Q4000 part No.
        /// 24:Monitor flash ver
        /// 25:Monitor application ver
        /// 26:Service center name
        /// 27:統括部名称
        /// 28:機体在庫拠点名称
        /// </summary>
        private int? _patternType;
        /// <summary>
        /// Only stored and announced. No member in this class branches on it, so the listed pattern
        /// numbers are not checked, and any int or null is accepted.
        /// </summary>
        public int? PatternType
        {
            get { return _patternType; }
            set
            {
                _patternType = value;
                RaisePropertyChanged("PatternType");
            }
        }
        /// <summary>
        /// 選択した項目
        /// </summary>
        private string _displayItemPattern;
        /// <summary>
        /// A string that is set separately. It is not derived from PatternType.
        /// </summary>
        public string DisplayItemPattern
        {
            get { return _displayItemPattern; }
            set
            {
                _displayItemPattern = value;
                RaisePropertyChanged("DisplayItemPattern");
            }
        }

        /// <summary>
        /// 表示パターン：時間
        /// </summary>
        private string _constructionTime;
        /// <summary>
        /// Held as text, so no time arithmetic happens here.
        /// </summary>
        public string ConstructionTime
        {
            get { return _constructionTime; }
            set
            {
                _constructionTime = value;
                RaisePropertyChanged("ConstructionTime");
            }
        }
        /// <summary>
        /// This member and the ones down to ConstructionFlg have no summary. Each one is a plain
        /// stored value with the common setter shape; nullable numbers start as null and strings
        /// start as null.
        /// </summary>
        private double? _FuelConsumption;
        public double? FuelConsumption
        {
            get { return _FuelConsumption; }
            set
            {
                _FuelConsumption = value;
                RaisePropertyChanged("FuelConsumption");
            }
        }
        private double? _DEFConsumpiton;
        /// <summary>
        /// The string passed to RaisePropertyChanged spells the name exactly as the property does.
        /// The two must stay identical for listeners to match.
        /// </summary>
        public double? DEFConsumpiton
        {
            get { return _DEFConsumpiton; }
            set
            {
                _DEFConsumpiton = value;
                RaisePropertyChanged("DEFConsumpiton");
            }
        }
        private int? _TimeDifference;
        /// <summary>
        /// A nullable int. It is separate from the double LocalTimeDiff, and neither is computed
        /// from the other.
        /// </summary>
        public int? TimeDifference
        {
            get { return _TimeDifference; }
            set
            {
                _TimeDifference = value;
                RaisePropertyChanged("TimeDifference");
            }
        }
        private string _GyoushuNm;
        /// <summary>
        /// A plain string stored as given.
        /// </summary>
        public string GyoushuNm
        {
            get { return _GyoushuNm; }
            set
            {
                _GyoushuNm = value;
                RaisePropertyChanged("GyoushuNm");
            }
        }
        private double? _HotShutdown;
        /// <summary>
        /// Nullable, so a missing value stays distinct from 0.
        /// </summary>
        public double? HotShutdown
        {
            get { return _HotShutdown; }
            set
            {
                _HotShutdown = value;
                RaisePropertyChanged("HotShutdown");
            }
        }
        private string _BreakerModeOpTime;
        /// <summary>
        /// Kept as a string, unlike the nullable double values around it.
        /// </summary>
        public string BreakerModeOpTime
        {
            get { return _BreakerModeOpTime; }
            set
            {
                _BreakerModeOpTime = value;
                RaisePropertyChanged("BreakerModeOpTime");
            }
        }
        private double? _LifMagSuction;
        /// <summary>
        /// A nullable double that starts as null.
        /// </summary>
        public double? LifMagSuction
        {
            get { return _LifMagSuction; }
            set
            {
                _LifMagSuction = value;
                RaisePropertyChanged("LifMagSuction");
            }
        }
        private string _LifMagTime;
        /// <summary>
        /// A string, while LifMagSuction is a nullable double. The two are independent.
        /// </summary>
        public string LifMagTime
        {
            get { return _LifMagTime; }
            set
            {
                _LifMagTime = value;
                RaisePropertyChanged("LifMagTime");
            }
        }
        private double? _ManualOptionalStart;
        /// <summary>
        /// This and the following five start and over values are separate nullable doubles. None is
        /// checked against another.
        /// </summary>
        public double? ManualOptionalStart
        {
            get { return _ManualOptionalStart; }
            set
            {
                _ManualOptionalStart = value;
                RaisePropertyChanged("ManualOptionalStart");
            }
        }
        private double? _ManualRequestStart;
        public double? ManualRequestStart
        {
            get { return _ManualRequestStart; }
            set
            {
                _ManualRequestStart = value;
                RaisePropertyChanged("ManualRequestStart");
            }
        }
        private double? _AutoPlayStart;
        public double? AutoPlayStart
        {
            get { return _AutoPlayStart; }
            set
            {
                _AutoPlayStart = value;
                RaisePropertyChanged("AutoPlayStart");
            }
        }
        private double? _AutoPlayOver;
        public double? AutoPlayOver
        {
            get { return _AutoPlayOver; }
            set
            {
                _AutoPlayOver = value;
                RaisePropertyChanged("AutoPlayOver");
            }
        }
        private double? _ManualPlayStart;
        public double? ManualPlayStart
        {
            get { return _ManualPlayStart; }
            set
            {
                _ManualPlayStart = value;
                RaisePropertyChanged("ManualPlayStart");
            }
        }
        private double? _ManualPlayOver;
        public double? ManualPlayOver
        {
            get { return _ManualPlayOver; }
            set
            {
                _ManualPlayOver = value;
                RaisePropertyChanged("ManualPlayOver");
            }
        }
        private string _EngineSerialNumber;
        /// <summary>
        /// Stored as a string. DisplaySerialNumber does not read it.
        /// </summary>
        public string EngineSerialNumber
        {
            get { return _EngineSerialNumber; }
            set
            {
                _EngineSerialNumber = value;
                RaisePropertyChanged("EngineSerialNumber");
            }
        }
        private string _ComputerAVersion;
        /// <summary>
        /// The ComputerA, B, C and T versions are separate strings. They have no link to CtrlerANo,
        /// CtrlerBNo or Q400Ver above.
        /// </summary>
        public string ComputerAVersion
        {
            get { return _ComputerAVersion; }
            set
            {
                _ComputerAVersion = value;
                RaisePropertyChanged("ComputerAVersion");
            }
        }
        private string _ComputerBVersion;
        public string ComputerBVersion
        {
            get { return _ComputerBVersion; }
            set
            {
                _ComputerBVersion = value;
                RaisePropertyChanged("ComputerBVersion");
            }
        }
        private string _ComputerCVersion;
        public string ComputerCVersion
        {
            get { return _ComputerCVersion; }
            set
            {
                _ComputerCVersion = value;
                RaisePropertyChanged("ComputerCVersion");
            }
        }
        private string _ComputerTVersion;
        public string ComputerTVersion
        {
            get { return _ComputerTVersion; }
            set
            {
                _ComputerTVersion = value;
                RaisePropertyChanged("ComputerTVersion");
            }
        }
        private string _X4ControllerSerialNo;
        /// <summary>
        /// A string, not the double type used for SerialNumber. Nothing here converts between them.
        /// </summary>
        public string X4ControllerSerialNo
        {
            get { return _X4ControllerSerialNo; }
            set
            {
                _X4ControllerSerialNo = value;
                RaisePropertyChanged("X4ControllerSerialNo");
            }
        }
        private string _X4ControllerPartNo;
        /// <summary>
        /// This and the part number fields below are plain strings stored as given, with no format
        /// check.
        /// </summary>
        public string X4ControllerPartNo
        {
            get { return _X4ControllerPartNo; }
            set
            {
                _X4ControllerPartNo = value;
                RaisePropertyChanged("X4ControllerPartNo");
            }
        }
        private string _HbControllerPartNo;
        public string HbControllerPartNo
        {
            get { return _HbControllerPartNo; }
            set
            {
                _HbControllerPartNo = value;
                RaisePropertyChanged("HbControllerPartNo");
            }
        }
        private string _InverterPartNo;
        public string InverterPartNo
        {
            get { return _InverterPartNo; }
            set
            {
                _InverterPartNo = value;
                RaisePropertyChanged("InverterPartNo");
            }
        }
        private string _ConverterPartNo;
        public string ConverterPartNo
        {
            get { return _ConverterPartNo; }
            set
            {
                _ConverterPartNo = value;
                RaisePropertyChanged("ConverterPartNo");
            }
        }
        private string _BmuPartNo;
        public string BmuPartNo
        {
            get { return _BmuPartNo; }
            set
            {
                _BmuPartNo = value;
                RaisePropertyChanged("BmuPartNo");
            }
        }
        private string _Q4000PartNo;
        public string Q4000PartNo
        {
            get { return _Q4000PartNo; }
            set
            {
                _Q4000PartNo = value;
                RaisePropertyChanged("Q4000PartNo");
            }
        }
        private string _MonitorFlashVersion;
        /// <summary>
        /// A string stored as given, separate from MonitorFirmwareVersion.
        /// </summary>
        public string MonitorFlashVersion
        {
            get { return _MonitorFlashVersion; }
            set
            {
                _MonitorFlashVersion = value;
                RaisePropertyChanged("MonitorFlashVersion");
            }
        }
        private string _MonitorFirmwareVersion;
        public string MonitorFirmwareVersion
        {
            get { return _MonitorFirmwareVersion; }
            set
            {
                _MonitorFirmwareVersion = value;
                RaisePropertyChanged("MonitorFirmwareVersion");
            }
        }
        private string _ServiceKoujyouName;
        /// <summary>
        /// A plain string stored as given.
        /// </summary>
        public string ServiceKoujyouName
        {
            get { return _ServiceKoujyouName; }
            set
            {
                _ServiceKoujyouName = value;
                RaisePropertyChanged("ServiceKoujyouName");
            }
        }
        private string _ToukatsubuName;
        public string ToukatsubuName
        {
            get { return _ToukatsubuName; }
            set
            {
                _ToukatsubuName = value;
                RaisePropertyChanged("ToukatsubuName");
            }
        }
        private string _KyotenName;
        public string KyotenName
        {
            get { return _KyotenName; }
            set
            {
                _KyotenName = value;
                RaisePropertyChanged("KyotenName");
            }
        }
        private string _TwoDmgOpTime;
        /// <summary>
        /// A string, so no duration parsing happens here.
        /// </summary>
        public string TwoDmgOpTime
        {
            get { return _TwoDmgOpTime; }
            set
            {
                _TwoDmgOpTime = value;
                RaisePropertyChanged("TwoDmgOpTime");
            }
        }
        private string _TwoDmgMajorModeOpTime;
        public string TwoDmgMajorModeOpTime
        {
            get { return _TwoDmgMajorModeOpTime; }
            set
            {
                _TwoDmgMajorModeOpTime = value;
                RaisePropertyChanged("TwoDmgMajorModeOpTime");
            }
        }
        private int? _ConstructionFlg;
        /// <summary>
        /// A nullable int independent of the bool ConstructionInput. ConstructionStatusImagePath
        /// reads only ConstructionInput.
        /// </summary>
        public int? ConstructionFlg
        {
            get { return _ConstructionFlg; }
            set
            {
                _ConstructionFlg = value;
                RaisePropertyChanged("ConstructionFlg");
            }
        }

        /// <summary>
        /// 建設相当機械使用稼動時間情報（Car）
        /// 車での時間
        /// </summary>
        private string _Car_TimeOfMyLocationToMachine;
        /// <summary>
        /// Stored as ready-made text. Nothing in this class computes the travel values from the
        /// location fields.
        /// </summary>
        public string Car_TimeOfMyLocationToMachine
        {
            get { return _Car_TimeOfMyLocationToMachine; }
            set
            {
                _Car_TimeOfMyLocationToMachine = value;
                RaisePropertyChanged("Car_TimeOfMyLocationToMachine");
            }
        }

        /// <summary>
        /// 建設相当機械使用稼動時間情報（Car）
        /// 車での道のりの距離
        /// </summary>
        private string _Car_DistanceOfMyLocationToMachine;
        /// <summary>
        /// A plain string with no unit handling.
        /// </summary>
        public string Car_DistanceOfMyLocationToMachine
        {
            get { return _Car_DistanceOfMyLocationToMachine; }
            set
            {
                _Car_DistanceOfMyLocationToMachine = value;
                RaisePropertyChanged("Car_DistanceOfMyLocationToMachine");
            }
        }

        /// <summary>
        /// 建設相当機械使用稼動時間情報（Walk）
        /// 徒歩での時間
        /// </summary>
        private string _Walk_TimeOfMyLocationToMachine;
        /// <summary>
        /// A plain string set independently of the Car_ values.
        /// </summary>
        public string Walk_TimeOfMyLocationToMachine
        {
            get { return _Walk_TimeOfMyLocationToMachine; }
            set
            {
                _Walk_TimeOfMyLocationToMachine = value;
                RaisePropertyChanged("Walk_TimeOfMyLocationToMachine");
            }
        }

        /// <summary>
        /// 建設相当機械使用稼動時間情報（Walk）
        /// 徒歩での道のりの距離
        /// </summary>
        private string _Walk_DistanceOfMyLocationToMachine;
        /// <summary>
        /// A plain string stored as given.
        /// </summary>
        public string Walk_DistanceOfMyLocationToMachine
        {
            get { return _Walk_DistanceOfMyLocationToMachine; }
            set
            {
                _Walk_DistanceOfMyLocationToMachine = value;
                RaisePropertyChanged("Walk_DistanceOfMyLocationToMachine");
            }
        }

        /// <summary>
        /// 建設稼動入力
        /// </summary>
        private bool _ConstructionInput;

        public bool ConstructionInput
        {
            get { return _ConstructionInput; }
            set
            {
                _ConstructionInput = value;
                // Only ConstructionStatusImagePath is announced, not ConstructionInput itself.
                RaisePropertyChanged("ConstructionStatusImagePath");
            }
        }

        /// <summary>
        /// 建設稼動ステータスイメージ
        /// </summary>
        public String ConstructionStatusImagePath
        {
            // True gives construction_history.png. False, the starting value, gives
            // construction_history_disable.png, so the result is never empty.
            get
            {
                if (ConstructionInput)
                {
                    return "construction_history.png";
                }
                else
                {
                    return "construction_history_disable.png";
                }
            }
        }

        /// <summary>
        /// 建設稼動結果Id
        /// </summary>
        private double? _ConstructionResultId = null;

        /// <summary>
        /// Nullable with an explicit null start, so "no result" differs from an id of 0.
        /// </summary>
        public double? ConstructionResultId
        {
            get { return _ConstructionResultId; }
            set
            {
                _ConstructionResultId = value;
                RaisePropertyChanged("ConstructionResultId");
            }
        }
    }
}
