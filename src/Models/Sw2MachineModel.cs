/*
 * Holds the data shown for one machine in lists and on its detail screen: identifiers, customer
 * and client names, counts of records by kind, survey details and a list of management states.
 * Each stored value is set through a property that raises a change notification under its own
 * name. The surveyFlg and reportFlg setters also raise the image-path properties computed from
 * those flags. The image paths are read-only and pick an enabled or a disabled icon, taken from
 * AppResources for the detail screen and from literal file names elsewhere. ManagementStateList is
 * a code-and-name pair that serves as the element type of the management state list.
 */
using CyvoBex.Resources;
using System;
using System.Collections.Generic;

namespace CyvoBex.Models
{
    /// <summary>
    /// Extends ModelBase, and every setter here calls its RaisePropertyChanged with the property
    /// name as a string. A misspelled name goes unnoticed at compile time, so renaming a property
    /// means updating its string too.
    /// </summary>
    public class Sw2MachineModel : ModelBase
    {
        #region アクセサ

        private long _machineId;
        public long machineId
        {
            get { return _machineId; }
            set
            {
                _machineId = value;
                RaisePropertyChanged("machineId");
            }
        }

        private string _machineNumber;
        /// <summary>
        /// 機番
        /// </summary>
        public string machineNumber
        {
            get { return _machineNumber; }
            set
            {
                _machineNumber = value;
                RaisePropertyChanged("machineNumber");
            }
        }

        private string _scmMachineNumber;
        /// <summary>
        /// SCM機番
        /// </summary>
        public string scmMachineNumber
        {
            get { return _scmMachineNumber; }
            set
            {
                _scmMachineNumber = value;
                RaisePropertyChanged("scmMachineNumber");
            }
        }

        private string _customerName;
        /// <summary>
        /// 客先名称
        /// </summary>
        public string customerName
        {
            get { return _customerName; }
            set
            {
                _customerName = value;
                RaisePropertyChanged("customerName");
            }
        }

        private string _scmManagementState;
        /// <summary>
        /// SCM機種管理状態
        /// </summary>
        public string scmManagementState
        {
            get { return _scmManagementState; }
            set
            {
                _scmManagementState = value;
                RaisePropertyChanged("scmManagementState");
            }
        }

        private long _notExeNumber;
        /// <summary>
        /// 未登録資料の件数
        /// </summary>
        public long notExeNumber
        {
            get { return _notExeNumber; }
            set
            {
                _notExeNumber = value;
                RaisePropertyChanged("notExeNumber");
            }
        }

        private bool _surveyFlg;
        /// <summary>
        /// アンケート実施の有無
        /// </summary>
        public bool surveyFlg
        {
            get { return _surveyFlg; }
            set
            {
                _surveyFlg = value;
                RaisePropertyChanged("surveyFlg");
                // machineDetailSurveyImagePath is computed from surveyFlg, so it is raised here.
                // SurveyStatusImagePath also depends on surveyFlg and is raised as well.
                RaisePropertyChanged("machineDetailSurveyImagePath");
                RaisePropertyChanged("SurveyStatusImagePath");
            }
        }

        /// <summary>
        /// Returns the disabled detail-screen survey icon when surveyFlg is false and the active
        /// icon otherwise. These values are resource strings from AppResources, not the literal
        /// file names that SurveyStatusImagePath uses.
        /// </summary>
        public string machineDetailSurveyImagePath
        {
            get
            {
                // A newly created model has surveyFlg false, so it shows the disabled icon until
                // the flag is set.
                if (!this.surveyFlg)
                {
                    return AppResources.img_sw2_machine_detail_survey_disable;
                }
                return AppResources.img_sw2_machine_detail_survey;
            }
        }

        private bool _reportFlg;
        /// <summary>
        /// 日報の有無
        /// </summary>
        public bool reportFlg
        {
            get { return _reportFlg; }
            set
            {
                _reportFlg = value;
                RaisePropertyChanged("reportFlg");
                // reportHistoryImagePath and machineDetailReportHistoryImagePath are both derived
                // from reportFlg, so they are raised with it. Without this, a binding to either
                // property would keep its old icon.
                RaisePropertyChanged("reportHistoryImagePath");
                RaisePropertyChanged("machineDetailReportHistoryImagePath");
            }
        }

        /// <summary>
        /// This is a non-nullable DateTime, so it holds DateTime.MinValue until assigned.
        /// deliveryDate, by contrast, can be null.
        /// </summary>
        private DateTime _lastUpdateDate;
        /// <summary>
        /// 最終更新日時
        /// </summary>
        public DateTime lastUpdateDate
        {
            get { return _lastUpdateDate; }
            set
            {
                _lastUpdateDate = value;
                RaisePropertyChanged("lastUpdateDate");
            }
        }

        /// <summary>
        /// List-style report icon: a false reportFlg gives the disabled image file and true gives
        /// the normal one. Unlike the detail-screen variant below, these names are string literals.
        /// </summary>
        public string reportHistoryImagePath
        {
            get
            {
                // A newly created model has reportFlg false, so it starts with the disabled report
                // icon.
                if (!this.reportFlg)
                {
                    return "sw2_report_history_disable.png";
                }
                return "sw2_report_history.png";
            }
        }

        public string machineDetailReportHistoryImagePath
        {
            get
            {
                if (!this.reportFlg)
                {
                    return AppResources.img_sw2_machine_detail_report_disable;
                }
                return AppResources.img_sw2_machine_detail_report;
            }
        }

        private bool _favoriteFlg;
        /// <summary>
        /// ヴィークル側データ:お気に入りフラグ(威風GNAVFLG_お気に入りフラグ)
        /// </summary>
        public bool favoriteFlg
        {
            get { return _favoriteFlg; }
            set
            {
                _favoriteFlg = value;
                RaisePropertyChanged("favoriteFlg");
            }
        }

        /// <summary>
        /// Kept separate from machineNumber and scmMachineNumber, and the setter stores whatever
        /// string it receives without changing it.
        /// </summary>
        private string _pinMachineNumber;
        /// <summary>
        /// ピン留め用ID(お気に入り機番[自由入力が機番の場合はデータベースidで記録し直す])
        /// </summary>
        public string pinMachineNumber
        {
            get { return _pinMachineNumber; }
            set
            {
                _pinMachineNumber = value;
                RaisePropertyChanged("pinMachineNumber");
            }
        }

        /// <summary>
        /// deliveryCnt and the four counts after it are independent long totals whose setters
        /// notify only their own names. No property here sums them.
        /// </summary>
        private long _deliveryCnt;
        /// <summary>
        /// 納品点検の件数
        /// </summary>
        public long deliveryCnt
        {
            get { return _deliveryCnt; }
            set
			{
				_deliveryCnt = value;
				RaisePropertyChanged("deliveryCnt");
            }
		}

        private long _technicalCnt;
        /// <summary>
        /// 技術料金作業の件数
        /// </summary>
        public long technicalCnt
        {
            get { return _technicalCnt; }
            set
			{
				_technicalCnt = value;
				RaisePropertyChanged("technicalCnt");
            }
		}

        private long _warrantyCnt;
        /// <summary>
        /// 保証処置の件数
        /// </summary>
        public long warrantyCnt
        {
            get { return _warrantyCnt; }
            set
			{
				_warrantyCnt = value;
				RaisePropertyChanged("warrantyCnt");
            }
		}

        private long _inspectionCnt;
        /// <summary>
        /// つり上がり点検(INSPECTION)の件数
        /// </summary>
        public long inspectionCnt
        {
            get { return _inspectionCnt; }
            set
			{
				_inspectionCnt = value;
				RaisePropertyChanged("inspectionCnt");
            }
		}

        private long _freePatrolCnt;
        /// <summary>
        /// フリーパトロール(FREEPATROL)の件数
        /// </summary>
        public long freePatrolCnt
        {
            get { return _freePatrolCnt; }
            set
			{
				_freePatrolCnt = value;
				RaisePropertyChanged("freePatrolCnt");
            }
		}

        private DateTime? _deliveryDate;
        /// <summary>
        /// 納期
        /// </summary>
        public DateTime? deliveryDate
        {
            get { return _deliveryDate; }
            set
            {
                _deliveryDate = value;
                RaisePropertyChanged("deliveryDate");
            }
        }

        /// <summary>
        /// This is a separate value from customerName. Both are stored as given, and neither is
        /// derived from the other.
        /// </summary>
        private string _clientName;
        /// <summary>
        /// 得意先名称
        /// </summary>
        public string clientName
        {
            get { return _clientName; }
            set
            {
                _clientName = value;
                RaisePropertyChanged("clientName");
            }
        }

        private string _serviceOrgName;
        /// <summary>
        /// サービス代理店名称
        /// </summary>
        public string serviceOrgName
        {
            get { return _serviceOrgName; }
            set
            {
                _serviceOrgName = value;
                RaisePropertyChanged("serviceOrgName");
            }
        }

        /// <summary>
        /// 管理状態
        /// </summary>
        private List<ManagementStateList> _managementStateList;
        /// <summary>
        /// Unlike the lazily created lists in the other models, this getter returns the field as it
        /// is. It stays null until a list is assigned, so callers must check it before iterating.
        /// </summary>
        public List<ManagementStateList> managementStateList
        {
            get
            {
                return this._managementStateList;
            }
            set
            {
                this._managementStateList = value;
                RaisePropertyChanged("managementStateList");
            }
        }

        /// <summary>
        /// アンケート回答ID
        /// </summary>
        public double? SurveyResultId
        {
            // A nullable double, as is SurveyId, so either value can be absent. The backing field
            // is declared after the property, which C# allows for class members.
            get
            {
                return this._SurveyResultId;
            }

            set
            {
                this._SurveyResultId = value;
                RaisePropertyChanged("SurveyResultId");
            }
        }

        private double? _SurveyResultId;

        /// <summary>
        /// アンケートID
        /// </summary>
        public double? SurveyId
        {
            get
            {
                return this._SurveyId;
            }

            set
            {
                this._SurveyId = value;
                RaisePropertyChanged("SurveyId");
            }
        }

        private double? _SurveyId;

        /// <summary>
        /// アンケート名称
        /// </summary>
        public string SurveyName
        {
            get
            {
                return this._SurveyName;
            }

            set
            {
                this._SurveyName = value;
                RaisePropertyChanged("SurveyName");
            }
        }

        private string _SurveyName;

        /// <summary>
        /// アンケートリスト
        /// </summary>
        public List<SurveyDetail> SurveyList
        {
            // Follows the same plain pattern as managementStateList: no default list is created,
            // so the value can be null until one is assigned.
            get
            {
                return this._SurveyList;
            }

            set
            {
                this._SurveyList = value;
                RaisePropertyChanged("SurveyList");
            }
        }

        private List<SurveyDetail> _SurveyList;

        /// <summary>
        /// 機械詳細画面上のアンケートアイコン
        ///   surveyFlg => GNAVS_SURVEY.COMPLETIONFLG を元に判断する
        /// </summary>
        public string SurveyStatusImagePath
        {
            // Reads the same surveyFlg as machineDetailSurveyImagePath but returns literal file
            // names. The surveyFlg setter raises this property, so both icons change together.
            get
            {
                if (this.surveyFlg)
                {
                    // GNAVS_SURVEY.COMPLETIONFLGがTrue (1) はアンケート実施済みなので、アンケート実施済記録アイコン
                    return "survey_history.png";
                }

                // アンケート未実施なので、アンケート実施記録アイコン非アクティブを返却する
                return "survey_history_disable.png";
            }
        }

        #endregion アクセサ
    }

    /// <summary>
    /// 管理状態
    /// </summary>
    public class ManagementStateList : ModelBase
    {
        /// <summary>
        /// A code-and-name pair of strings. Nothing assigns them at construction, so either may be
        /// null.
        /// </summary>
        private string _managementStateCode;
        public string managementStateCode
        {
            get { return _managementStateCode; }
            set
            {
                _managementStateCode = value;
                RaisePropertyChanged("managementStateCode");
            }
        }
        private string _managementStateName;

        public string managementStateName
        {
            get { return _managementStateName; }
            set
            {
                _managementStateName = value;
                RaisePropertyChanged("managementStateName");
            }
        }
    }
}
