/*
 * Defines a question model together with choice, region, campaign, warranty and lookup-list
 * models, all derived from ModelBase. QuestionModel holds a question's text, answer pattern,
 * flags, choices and the user's answers, and can nest child questions. Its Question setter
 * normalises line breaks, and assigning ChildList can switch on isHiddenQuestionNo, which then
 * decides IsShowQuestionNumber. ChoiceModel, CampaignModel and WarrantyModel provide Clone as a
 * shallow member-wise copy, and the last two map isSelected to a background color. Region,
 * CodeNameModel and ReportChoiceListModel carry lookup data; the last is made only of plain
 * auto-properties that raise no notifications.
 */
using System;
using System.Collections.Generic;

namespace CyvoBex.Models
{
    public class QuestionModel : ModelBase
    {
        #region private variable
        private int _ID;
        /// <summary>
        /// A public field rather than a property, so writing it raises no change notification. It
        /// is the only member of this class exposed that way.
        /// </summary>
        public int level;
        private int _QuestionNo;
        private string _Question;
        private int _QuestionPattern;
        private bool _ParentFlg;
        private bool _FreeInputFlg;
        private string _FreeInputCaption;
        /// <summary>
        /// Nullable, unlike ParentChoiceId, so a question can have no free-input choice.
        /// </summary>
        private int? _FreeInputChoiceId;
        private bool _MustAnswerFlg;
        /// <summary>
        /// Stored only. Nothing here limits how many entries AnswerChoiceList may hold.
        /// </summary>
        private int _MultiChoiceMax;
        private int? _ParentQuestionId;
        /// <summary>
        /// Non-nullable. The value -1 on a child is what the ChildList setter treats as a reason to
        /// hide the parent's number.
        /// </summary>
        private int _ParentChoiceId;
        private List<ChoiceModel> _ChoiceList;
        private List<ChoiceModel> _AnswerChoiceList;
        private string _AnswerFreeInput;
        private string _AnswerImageUrl;
        private List<QuestionModel> _ChildList;
        private bool _isHiddenQuestionNo;
        #endregion

        #region properties
        public int ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
                this.RaisePropertyChanged("ID");
            }
        }
        public int QuestionNo
        {
            get { return _QuestionNo; }
            set
            {
                _QuestionNo = value;
                this.RaisePropertyChanged("QuestionNo");
            }
        }
        /// <summary>
        /// The setter turns the two-character text backslash-n, and real newline characters, into
        /// Environment.NewLine. For example, "line1\nline2" written with a literal backslash
        /// becomes two lines. The backslash form is replaced first, and null or empty input is
        /// stored unchanged.
        /// </summary>
        public string Question
        {
            get { return _Question; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _Question = value.Replace("\\n", Environment.NewLine).Replace("\n", Environment.NewLine);
                }
                else
                {
                    _Question = value;
                }
                this.RaisePropertyChanged("Question");
            }
        }
        public int QuestionPattern
        {
            get { return _QuestionPattern; }
            set
            {
                _QuestionPattern = value;
                this.RaisePropertyChanged("QuestionPattern");
            }
        }
        public bool ParentFlg
        {
            get { return _ParentFlg; }
            set
            {
                _ParentFlg = value;
                this.RaisePropertyChanged("ParentFlg");
            }
        }
        public bool FreeInputFlg
        {
            get { return _FreeInputFlg; }
            set
            {
                _FreeInputFlg = value;
                this.RaisePropertyChanged("FreeInputFlg");
            }
        }
        public string FreeInputCaption
        {
            get { return _FreeInputCaption; }
            set
            {
                _FreeInputCaption = value;
                this.RaisePropertyChanged("FreeInputCaption");
            }
        }
        public int? FreeInputChoiceId
        {
            get { return _FreeInputChoiceId; }
            set
            {
                _FreeInputChoiceId = value;
                this.RaisePropertyChanged("FreeInputChoiceId");
            }
        }
        public bool MustAnswerFlg
        {
            get { return _MustAnswerFlg; }
            set
            {
                _MustAnswerFlg = value;
                this.RaisePropertyChanged("MustAnswerFlg");
            }
        }
        public int MultiChoiceMax
        {
            get { return _MultiChoiceMax; }
            set
            {
                _MultiChoiceMax = value;
                this.RaisePropertyChanged("MultiChoiceMax");
            }
        }
        public int? ParentQuestionId
        {
            get { return _ParentQuestionId; }
            set
            {
                _ParentQuestionId = value;
                this.RaisePropertyChanged("ParentQuestionId");
            }
        }
        public int ParentChoiceId
        {
            get { return _ParentChoiceId; }
            set
            {
                _ParentChoiceId = value;
                this.RaisePropertyChanged("ParentChoiceId");
            }
        }
        /// <summary>
        /// Lazily created like the other lists here. It never returns null, and filling the
        /// returned list raises no notification.
        /// </summary>
        public List<ChoiceModel> ChoiceList
        {
            get
            {
                if (_ChoiceList == null)
                {
                    _ChoiceList = new List<ChoiceModel>();
                }
                return _ChoiceList;
            }
            set
            {
                _ChoiceList = value;
                this.RaisePropertyChanged("ChoiceList");
            }
        }
        /// <summary>
        /// Keeps the chosen answers apart from ChoiceList. Items are whatever the caller adds, with
        /// no check that they appear in ChoiceList.
        /// </summary>
        public List<ChoiceModel> AnswerChoiceList
        {
            get
            {
                if (_AnswerChoiceList == null)
                {
                    _AnswerChoiceList = new List<ChoiceModel>();
                }
                return _AnswerChoiceList;
            }
            set
            {
                _AnswerChoiceList = value;
                this.RaisePropertyChanged("AnswerChoiceList");
            }
        }
        public string AnswerFreeInput
        {
            get { return _AnswerFreeInput; }
            set
            {
                _AnswerFreeInput = value;
                this.RaisePropertyChanged("AnswerFreeInput");
            }
        }
        public string AnswerImageUrl
        {
            get { return _AnswerImageUrl; }
            set
            {
                _AnswerImageUrl = value;
                this.RaisePropertyChanged("AnswerImageUrl");
            }
        }
        /// <summary>
        /// The getter creates an empty list on first use. Adding children to the returned list
        /// skips the setter's scan below.
        /// </summary>
        public List<QuestionModel> ChildList
        {
            get
            {
                if (_ChildList == null)
                {
                    _ChildList = new List<QuestionModel>();
                }
                return _ChildList;
            }
            // Scans the new children and sets isHiddenQuestionNo to true at the first one whose
            // ParentChoiceId is -1, then stops. It only ever sets true: assigning a list without
            // such a child leaves an earlier true in place. A null list skips the scan, and the
            // getter then hands back a fresh empty list.
            set
            {
                _ChildList = value;
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        if (item.ParentChoiceId == -1)
                        {
                            isHiddenQuestionNo = true;
                            break;
                        }
                    }
                }
                this.RaisePropertyChanged("ChildList");
            }
        }
        public bool isHiddenQuestionNo
        {
            get { return _isHiddenQuestionNo; }
            set
            {
                _isHiddenQuestionNo = value;
                this.RaisePropertyChanged("isHiddenQuestionNo");
            }
        }
        /// <summary>
        /// True only when the number is not hidden and the question is top level, meaning
        /// ParentQuestionId is null or 0. Any other parent id returns false.
        /// </summary>
        public bool IsShowQuestionNumber
        {
            get
            {
                if (isHiddenQuestionNo)
                {
                    return false;
                }
                else
                {
                    // The null test runs first and short-circuits, so the cast to int never sees a
                    // null.
                    if (ParentQuestionId == null || (int)ParentQuestionId == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Returns " *" when MustAnswerFlg is set and there is text to attach it to, either a
        /// non-empty Question or a non-empty FreeInputCaption. A required question with neither
        /// text gets an empty string.
        /// </summary>
        public string komePart
        {
            get
            {
                if (this.MustAnswerFlg && (!string.IsNullOrEmpty(this.Question) || !string.IsNullOrEmpty(this.FreeInputCaption)))
                {
                    return " *";
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// An auto-property that raises no change notification. Nothing in this class sets or reads
        /// it.
        /// </summary>
        public bool ImageAnswerChanged { get; set; }
        #endregion
    }

    public class ChoiceModel : ModelBase
    {
        #region private variable
        private int _ChoiceId;
        private string _Choice;
        #endregion

        #region properties
        public int ChoiceId
        {
            get { return _ChoiceId; }
            set
            {
                _ChoiceId = value;
                this.RaisePropertyChanged("ChoiceId");
            }
        }
        public string Choice
        {
            get { return _Choice; }
            set
            {
                _Choice = value;
                this.RaisePropertyChanged("Choice");
            }
        }
        #endregion

        /// <summary>
        /// MemberwiseClone copies the int and the immutable string, so changing the copy's
        /// properties leaves the original untouched.
        /// </summary>
        public ChoiceModel Clone()
        {
            return (ChoiceModel)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Holds a named area with a code, nullable coordinates, a map scale and sub-regions.
    /// </summary>
    public class Region : ModelBase
    {
        #region private variable
        private string _ShortCd;
        private string _Name;
        private double? _Latitude;
        private double? _Longitude;
        private double? _RegionMapScaleSize;
        /// <summary>
        /// An untyped list, so sub-regions can be objects of any type. It is lazily created like
        /// the lists in QuestionModel.
        /// </summary>
        private List<Object> _SubRegion;
        #endregion

        #region properties
        public string ShortCd
        {
            get { return _ShortCd; }
            set
            {
                _ShortCd = value;
                this.RaisePropertyChanged("ShortCd");
            }
        }
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                this.RaisePropertyChanged("Name");
            }
        }
        public double? Latitude
        {
            get { return _Latitude; }
            set
            {
                _Latitude = value;
                this.RaisePropertyChanged("Latitude");
            }
        }
        public double? Longitude
        {
            get { return _Longitude; }
            set
            {
                _Longitude = value;
                this.RaisePropertyChanged("Longitude");
            }
        }
        public double? RegionMapScaleSize
        {
            get { return _RegionMapScaleSize; }
            set
            {
                _RegionMapScaleSize = value;
                this.RaisePropertyChanged("RegionMapScaleSize");
            }
        }
        public List<Object> SubRegion
        {
            get
            {
                if (_SubRegion == null)
                {
                    _SubRegion = new List<Object>();
                }
                return _SubRegion;
            }
            set
            {
                _SubRegion = value;
                this.RaisePropertyChanged("SubRegion");
            }
        }
        #endregion
    }

    /// <summary>
    /// Each list is a plain auto-property: none raises a change notification and none is created
    /// lazily. Every list therefore reads null until something assigns it.
    /// </summary>
    public class ReportChoiceListModel : ModelBase
    {
        #region properties
        public List<RComboboxModel> countryList { get; set; }
        public List<RComboboxModel> machineAttachmentList { get; set; }
        public List<RComboboxModel> checkTypeList { get; set; }
        public List<RComboboxModel> resultList { get; set; }
        public List<RComboboxModel> checkResultList { get; set; }
        public List<RComboboxModel> reportTypeList { get; set; }
        public List<RComboboxModel> paidTypeList { get; set; }
        public List<RComboboxModel> machineStatusList { get; set; }
        public List<CampaignModel> campaignList { get; set; }
        public List<RComboboxModel> areaList { get; set; }
        public List<WarrantyModel> warrantyList { get; set; }
        public List<RComboboxModel> attachmentList { get; set; }//attachment
        public List<RComboboxModel> workSiteList { get; set; }
        public List<RComboboxModel> atrReceivedList { get; set; }
        public List<RComboboxModel> addItemTypeList { get; set; }
        public List<RComboboxModel> partsArrangeWithOrWithoutSource { get; set; }
        public List<RComboboxModel> partsExchangeSource { get; set; }
        public List<RComboboxModel> inspectionResultChoiceList { get; set; }//点検結果
        public List<RComboboxModel> repairTypeList { get; set; }
        public List<RComboboxModel> inspectionItemList { get; set; }//点検項目
        public List<RComboboxModel> deliveryTypeList { get; set; }
        #endregion
    }

    public class CodeNameModel : ModelBase
    {
        #region private variable
        private string _code;
        private string _name;
        #endregion

        #region properties
        public string code
        {
            get { return _code; }
            set
            {
                _code = value;
                this.RaisePropertyChanged("code");
            }
        }
        public string name
        {
            get { return _name; }
            set
            {
                _name = value;
                this.RaisePropertyChanged("name");
            }
        }
        /// <summary>
        /// Typed object and set without notification, so the child data can have any shape and must
        /// be cast by whoever reads it.
        /// </summary>
        public object childList { get; set; }
        public object childList2 { get; set; }
        #endregion
    }

    public class CampaignModel : ModelBase
    {
        #region private variable
        private string _campaignNo;
        private string _exeReason;
        private bool _isSelected;
        #endregion

        #region properties
        public string campaignNo
        {
            get { return _campaignNo; }
            set
            {
                _campaignNo = value;
                this.RaisePropertyChanged("campaignNo");
            }
        }

        public string exeReason
        {
            get { return _exeReason; }
            set
            {
                _exeReason = value;
                this.RaisePropertyChanged("exeReason");
            }
        }
        /// <summary>
        /// Also notifies SelectedColor, whose getter is computed from this flag, so a bound
        /// background refreshes when selection toggles.
        /// </summary>
        public bool isSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                this.RaisePropertyChanged("isSelected");
                this.RaisePropertyChanged("SelectedColor");
            }
        }
        /// <summary>
        /// Grey #D7D7D7 when selected and white #FFFFFF otherwise. A new Color is parsed from the
        /// hex string on each get.
        /// </summary>
        public Xamarin.Forms.Color SelectedColor
        {
            get
            {
                {
                    if (this.isSelected)
                    {
                        return Xamarin.Forms.Color.FromHex("#D7D7D7");
                    }
                    else
                    {
                        return Xamarin.Forms.Color.FromHex("#FFFFFF");
                    }
                }
            }
        }
        #endregion

        #region Child
        /// <summary>
        /// A shallow copy that includes isSelected, so a clone of a selected campaign starts out
        /// selected.
        /// </summary>
        public CampaignModel Clone()
        {
            return (CampaignModel)this.MemberwiseClone();
        }
        #endregion
    }

    public class WarrantyModel : ModelBase
    {
        #region private variable
        private int _warrantyId;
        private string _warrantyName;
        private string _models;
        /// <summary>
        /// The month, hour and inspection values are nullable, so a missing value stays distinct
        /// from 0.
        /// </summary>
        private int? _monthsElapsed;
        private double? _hours;
        private int? _regularlyInspectionTimes;
        private bool _isSelected;
        #endregion

        #region properties
        public int warrantyId
        {
            get { return _warrantyId; }
            set
            {
                _warrantyId = value;
                this.RaisePropertyChanged("warrantyId");
            }
        }
        public string warrantyName
        {
            get { return _warrantyName; }
            set
            {
                _warrantyName = value;
                this.RaisePropertyChanged("warrantyName");
            }
        }

        public string models
        {
            get { return _models; }
            set
            {
                _models = value;
                this.RaisePropertyChanged("models");
            }
        }
        public int? monthsElapsed
        {
            get { return _monthsElapsed; }
            set
            {
                _monthsElapsed = value;
                this.RaisePropertyChanged("monthsElapsed");
            }
        }
        public double? hours
        {
            get { return _hours; }
            set
            {
                _hours = value;
                this.RaisePropertyChanged("hours");
            }
        }
        public int? regularlyInspectionTimes
        {
            get { return _regularlyInspectionTimes; }
            set
            {
                _regularlyInspectionTimes = value;
                this.RaisePropertyChanged("regularlyInspectionTimes");
            }
        }
        /// <summary>
        /// Notifies SelectedColor as well, the same as CampaignModel.isSelected.
        /// </summary>
        public bool isSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                this.RaisePropertyChanged("isSelected");
                this.RaisePropertyChanged("SelectedColor");
            }
        }
        /// <summary>
        /// Uses the same two colors and the same per-get parsing as CampaignModel.SelectedColor.
        /// </summary>
        public Xamarin.Forms.Color SelectedColor
        {
            get
            {
                {
                    if (this.isSelected)
                    {
                        return Xamarin.Forms.Color.FromHex("#D7D7D7");
                    }
                    else
                    {
                        return Xamarin.Forms.Color.FromHex("#FFFFFF");
                    }
                }
            }
        }
        #endregion

        #region Child
        /// <summary>
        /// Member-wise copy of all seven fields, including isSelected.
        /// </summary>
        public WarrantyModel Clone()
        {
            return (WarrantyModel)this.MemberwiseClone();
        }
        #endregion
    }
}
