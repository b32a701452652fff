/*
 * Collects the fields of one report detail record. These cover machine numbers, many dates,
 * location and customer data, and free-text fields, some of which pair with int? "Cmid" values.
 * There are also three numbered slots of parts and condition codes, return and sales data,
 * send/receive dates and memos, several flags, and nested lists of actions, inspection groups,
 * parts info, parts and files. Each setter writes its backing field and then calls the base
 * RaisePropertyChanged with a literal name, so bound views refresh on any assignment, even of an
 * unchanged value. No property reads or updates another, so callers may set them in any order, and
 * any consistency between them is up to callers.
 */
using System;
using System.Collections.Generic;

namespace CyvoBex.Models
{
    public class Sw2ReportDetailModel : ModelBase
    {
        /// <summary>
        /// Two machine-number strings sit side by side. The class stores both without checking that
        /// they agree or that either is non-empty.
        /// </summary>
        private string _scmMachineNumber;
        public string scmMachineNumber
        {
            set
            {
                _scmMachineNumber = value;
                RaisePropertyChanged("scmMachineNumber");
            }
            get
            {
                return _scmMachineNumber;
            }
        }

        /// <summary>
        /// Independent of scmMachineNumber. Setting it raises only its own "pinMachineNumber"
        /// notification.
        /// </summary>
        private string _pinMachineNumber;
        public string pinMachineNumber
        {
            set
            {
                _pinMachineNumber = value;
                RaisePropertyChanged("pinMachineNumber");
            }
            get
            {
                return _pinMachineNumber;
            }
        }

        /// <summary>
        /// Stored as given, with no lookup or format check in this class.
        /// </summary>
        private string _defCd;
        public string defCd
        {
            set
            {
                _defCd = value;
                RaisePropertyChanged("defCd");
            }
            get
            {
                return _defCd;
            }
        }

        /// <summary>
        /// A nullable double: null means no hours were entered, which stays distinct from 0.0. A
        /// fractional value such as 1.5 is kept as a double holds it.
        /// </summary>
        private double? _hours = null;
        public double? hours
        {
            set
            {
                _hours = value;
                RaisePropertyChanged("hours");
            }
            get
            {
                return _hours;
            }
        }

        /// <summary>
        /// Defaults to false. Like the other flags in this class, it is a plain bool with no
        /// unknown state, and no other member here reads it.
        /// </summary>
        private bool _addEntry = false;
        public bool addEntry
        {
            set
            {
                _addEntry = value;
                RaisePropertyChanged("addEntry");
            }
            get
            {
                return _addEntry;
            }
        }

        /// <summary>
        /// Set only from outside. The model never changes it in response to other properties.
        /// </summary>
        private bool _salesCompanyFlg = false;
        public bool salesCompanyFlg
        {
            set
            {
                _salesCompanyFlg = value;
                RaisePropertyChanged("salesCompanyFlg");
            }
            get
            {
                return _salesCompanyFlg;
            }
        }

        /// <summary>
        /// Another independent flag: setting it to true does not touch salesCompanyFlg or addEntry.
        /// </summary>
        private bool _cyvobexLinkFlg = false;
        public bool cyvobexLinkFlg
        {
            set
            {
                _cyvobexLinkFlg = value;
                RaisePropertyChanged("cyvobexLinkFlg");
            }
            get
            {
                return _cyvobexLinkFlg;
            }
        }




        /// <summary>
        /// The first of many nullable dates. Each one stays null until assigned, and none is
        /// compared with another inside this class, so an execDate later than deliveryDate is
        /// stored as is.
        /// </summary>
        private DateTime? _execDate = null;
        public DateTime? execDate
        {
            set
            {
                _execDate = value;
                RaisePropertyChanged("execDate");
            }
            get
            {
                return _execDate;
            }
        }

        /// <summary>
        /// Null until assigned, and it does not derive from or feed machineArrivalDate or
        /// claimsDate.
        /// </summary>
        private DateTime? _deliveryDate = null;
        public DateTime? deliveryDate
        {
            set
            {
                _deliveryDate = value;
                RaisePropertyChanged("deliveryDate");
            }
            get
            {
                return _deliveryDate;
            }
        }

        /// <summary>
        /// Whatever DateTime is assigned, including its time part and Kind, is stored unchanged. No
        /// truncation to a date happens here.
        /// </summary>
        private DateTime? _claimsDate = null;
        public DateTime? claimsDate
        {
            set
            {
                _claimsDate = value;
                RaisePropertyChanged("claimsDate");
            }
            get
            {
                return _claimsDate;
            }
        }

        /// <summary>
        /// The literal "atrIssueDate" in the setter is what listeners match on. Renaming the
        /// property also needs that string changed, or bound views stop updating.
        /// </summary>
        private DateTime? _atrIssueDate = null;
        public DateTime? atrIssueDate
        {
            set
            {
                _atrIssueDate = value;
                RaisePropertyChanged("atrIssueDate");
            }
            get
            {
                return _atrIssueDate;
            }
        }

        /// <summary>
        /// Separate from deliveryDate, so the two may differ or either may be null.
        /// </summary>
        private DateTime? _machineArrivalDate = null;
        public DateTime? machineArrivalDate
        {
            set
            {
                _machineArrivalDate = value;
                RaisePropertyChanged("machineArrivalDate");
            }
            get
            {
                return _machineArrivalDate;
            }
        }

        /// <summary>
        /// A nullable int, where null means no warranty type was chosen. Values are not restricted
        /// to a set here, so any int is accepted.
        /// </summary>
        private int? _warrantyType = null;
        public int? warrantyType
        {
            set
            {
                _warrantyType = value;
                RaisePropertyChanged("warrantyType");
            }
            get
            {
                return _warrantyType;
            }
        }

        /// <summary>
        /// Nullable, with the same independence from the other dates as the rest.
        /// </summary>
        private DateTime? _acceptInspectionDate = null;
        public DateTime? acceptInspectionDate
        {
            set
            {
                _acceptInspectionDate = value;
                RaisePropertyChanged("acceptInspectionDate");
            }
            get
            {
                return _acceptInspectionDate;
            }
        }

        /// <summary>
        /// The three location fields are separate strings. Nothing here builds a combined address
        /// or checks that the state belongs to the country.
        /// </summary>
        private string _locCountryCode;
        public string locCountryCode
        {
            set
            {
                _locCountryCode = value;
                RaisePropertyChanged("locCountryCode");
            }
            get
            {
                return _locCountryCode;
            }
        }

        /// <summary>
        /// Stored as given; it is not cleared when locCountryCode changes.
        /// </summary>
        private string _locStateCode;
        public string locStateCode
        {
            set
            {
                _locStateCode = value;
                RaisePropertyChanged("locStateCode");
            }
            get
            {
                return _locStateCode;
            }
        }

        /// <summary>
        /// A free-text city, with no validation.
        /// </summary>
        private string _locCity;
        public string locCity
        {
            set
            {
                _locCity = value;
                RaisePropertyChanged("locCity");
            }
            get
            {
                return _locCity;
            }
        }

        /// <summary>
        /// Each of the four text fields from here to laborPlaceComment has a matching ...Copy
        /// property. The two members of a pair are independent, so writing one never updates its
        /// copy, and callers must keep them in step themselves.
        /// </summary>
        private string _machineAttachment;
        public string machineAttachment
        {
            set
            {
                _machineAttachment = value;
                RaisePropertyChanged("machineAttachment");
            }
            get
            {
                return _machineAttachment;
            }
        }

        /// <summary>
        /// Setting the copy raises only its own notification, not one for machineAttachment.
        /// </summary>
        private string _machineAttachmentCopy;
        public string machineAttachmentCopy
        {
            set
            {
                _machineAttachmentCopy = value;
                RaisePropertyChanged("machineAttachmentCopy");
            }
            get
            {
                return _machineAttachmentCopy;
            }
        }

        /// <summary>
        /// Free text that pairs with attachmentCommentCopy in the same loose way.
        /// </summary>
        private string _attachmentComment;
        public string attachmentComment
        {
            set
            {
                _attachmentComment = value;
                RaisePropertyChanged("attachmentComment");
            }
            get
            {
                return _attachmentComment;
            }
        }

        /// <summary>
        /// May hold null while attachmentComment holds text, or the reverse.
        /// </summary>
        private string _attachmentCommentCopy;
        public string attachmentCommentCopy
        {
            set
            {
                _attachmentCommentCopy = value;
                RaisePropertyChanged("attachmentCommentCopy");
            }
            get
            {
                return _attachmentCommentCopy;
            }
        }

        /// <summary>
        /// Stored as given, with its copy held in laborSiteIndustryCopy.
        /// </summary>
        private string _laborSiteIndustry;
        public string laborSiteIndustry
        {
            set
            {
                _laborSiteIndustry = value;
                RaisePropertyChanged("laborSiteIndustry");
            }
            get
            {
                return _laborSiteIndustry;
            }
        }

        /// <summary>
        /// As with the other copies, null is kept here even when laborSiteIndustry holds text.
        /// </summary>
        private string _laborSiteIndustryCopy;
        public string laborSiteIndustryCopy
        {
            set
            {
                _laborSiteIndustryCopy = value;
                RaisePropertyChanged("laborSiteIndustryCopy");
            }
            get
            {
                return _laborSiteIndustryCopy;
            }
        }

        /// <summary>
        /// Last of the four fields that have a ...Copy partner.
        /// </summary>
        private string _laborPlaceComment;
        public string laborPlaceComment
        {
            set
            {
                _laborPlaceComment = value;
                RaisePropertyChanged("laborPlaceComment");
            }
            get
            {
                return _laborPlaceComment;
            }
        }

        /// <summary>
        /// Changing this leaves laborPlaceComment as it was.
        /// </summary>
        private string _laborPlaceCommentCopy;
        public string laborPlaceCommentCopy
        {
            set
            {
                _laborPlaceCommentCopy = value;
                RaisePropertyChanged("laborPlaceCommentCopy");
            }
            get
            {
                return _laborPlaceCommentCopy;
            }
        }

        /// <summary>
        /// The code and the name are stored separately, so changing customerCode leaves
        /// customerName as it was.
        /// </summary>
        private string _customerCode;
        public string customerCode
        {
            set
            {
                _customerCode = value;
                RaisePropertyChanged("customerCode");
            }
            get
            {
                return _customerCode;
            }
        }

        /// <summary>
        /// Not looked up from customerCode in this class.
        /// </summary>
        private string _customerName;
        public string customerName
        {
            set
            {
                _customerName = value;
                RaisePropertyChanged("customerName");
            }
            get
            {
                return _customerName;
            }
        }
        /// <summary>
        /// Only a stored value: no setter in this class updates it when other properties change.
        /// </summary>
        private DateTime? _lastUpdateDate = null;
        public DateTime? lastUpdateDate
        {
            set
            {
                _lastUpdateDate = value;
                RaisePropertyChanged("lastUpdateDate");
            }
            get
            {
                return _lastUpdateDate;
            }
        }

        /// <summary>
        /// Replacing the list raises a notification. Items added to or removed from the current
        /// List&lt;ActionModel&gt; raise none, since List&lt;T&gt; has no events, so a view only
        /// refreshes when a list is assigned again.
        /// </summary>
        private List<ActionModel> _actionList;
        public List<ActionModel> actionList
        {
            set
            {
                _actionList = value;
                RaisePropertyChanged("actionList");
            }
            get
            {
                return _actionList;
            }
        }

        /// <summary>
        /// Free text kept apart from mustAnswer. The class does not require an answer when that
        /// flag is true.
        /// </summary>
        private string _answer;
        public string answer
        {
            set
            {
                _answer = value;
                RaisePropertyChanged("answer");
            }
            get
            {
                return _answer;
            }
        }

        /// <summary>
        /// A nullable int, where null means no inspection type was selected.
        /// </summary>
        private int? _inspectionTypeId = null;
        public int? inspectionTypeId
        {
            set
            {
                _inspectionTypeId = value;
                RaisePropertyChanged("inspectionTypeId");
            }
            get
            {
                return _inspectionTypeId;
            }
        }

        /// <summary>
        /// A plain string, not computed from the results in inspectionParentList.
        /// </summary>
        private string _result;
        public string result
        {
            set
            {
                _result = value;
                RaisePropertyChanged("result");
            }
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// A two-level structure: each parent holds its own result list. A full walk goes parent by
        /// parent, then result by result, and either level may be null.
        /// </summary>
        private List<InspectionParentModel> _inspectionParentList;
        public List<InspectionParentModel> inspectionParentList
        {
            set
            {
                _inspectionParentList = value;
                RaisePropertyChanged("inspectionParentList");
            }
            get
            {
                return _inspectionParentList;
            }
        }

        /// <summary>
        /// From here, several text properties pair with an int? property of the same name plus
        /// "Cmid". The two are set separately, and a change to one raises no notice for the other.
        /// </summary>
        private string _defectsProblemsDetails = null;
        public string defectsProblemsDetails
        {
            set
            {
                _defectsProblemsDetails = value;
                RaisePropertyChanged("defectsProblemsDetails");
            }
            get
            {
                return _defectsProblemsDetails;
            }
        }

        /// <summary>
        /// Null when no such value is set. The text in defectsProblemsDetails can be non-null while
        /// this stays null.
        /// </summary>
        private int? _defectsProblemsDetailsCmid = null;
        public int? defectsProblemsDetailsCmid
        {
            set
            {
                _defectsProblemsDetailsCmid = value;
                RaisePropertyChanged("defectsProblemsDetailsCmid");
            }
            get
            {
                return _defectsProblemsDetailsCmid;
            }
        }

        /// <summary>
        /// Pairs with inspectionCommentCmid in the same loose way.
        /// </summary>
        private string _inspectionComment = null;
        public string inspectionComment
        {
            set
            {
                _inspectionComment = value;
                RaisePropertyChanged("inspectionComment");
            }
            get
            {
                return _inspectionComment;
            }
        }

        /// <summary>
        /// Nothing here fills this from inspectionComment or clears it when the text changes.
        /// </summary>
        private int? _inspectionCommentCmid = null;
        public int? inspectionCommentCmid
        {
            set
            {
                _inspectionCommentCmid = value;
                RaisePropertyChanged("inspectionCommentCmid");
            }
            get
            {
                return _inspectionCommentCmid;
            }
        }

        /// <summary>
        /// A plain string, so any text is accepted rather than a fixed set of values.
        /// </summary>
        private string _deliveryType;
        public string deliveryType
        {
            set
            {
                _deliveryType = value;
                RaisePropertyChanged("deliveryType");
            }
            get
            {
                return _deliveryType;
            }
        }

        /// <summary>
        /// Another free string, independent of deliveryType.
        /// </summary>
        private string _technicalType;
        public string technicalType
        {
            set
            {
                _technicalType = value;
                RaisePropertyChanged("technicalType");
            }
            get
            {
                return _technicalType;
            }
        }

        /// <summary>
        /// Stored as given, with no format check.
        /// </summary>
        private string _campaignNo;
        public string campaignNo
        {
            set
            {
                _campaignNo = value;
                RaisePropertyChanged("campaignNo");
            }
            get
            {
                return _campaignNo;
            }
        }

        /// <summary>
        /// Free text, with no link to repairType or failureContents.
        /// </summary>
        private string _exeReason;
        public string exeReason
        {
            set
            {
                _exeReason = value;
                RaisePropertyChanged("exeReason");
            }
            get
            {
                return _exeReason;
            }
        }

        /// <summary>
        /// Independent of repairDate and the other dates. No ordering between occurrence and repair
        /// is enforced here.
        /// </summary>
        private DateTime? _failureOccurDate = null;
        public DateTime? failureOccurDate
        {
            set
            {
                _failureOccurDate = value;
                RaisePropertyChanged("failureOccurDate");
            }
            get
            {
                return _failureOccurDate;
            }
        }

        /// <summary>
        /// A string, so a claim number with leading zeros keeps them.
        /// </summary>
        private string _dealerClaimNo;
        public string dealerClaimNo
        {
            set
            {
                _dealerClaimNo = value;
                RaisePropertyChanged("dealerClaimNo");
            }
            get
            {
                return _dealerClaimNo;
            }
        }

        /// <summary>
        /// Kept apart from repairDateRequiredFlg: a true flag does not stop repairDate from staying
        /// null.
        /// </summary>
        private DateTime? _repairDate = null;
        public DateTime? repairDate
        {
            set
            {
                _repairDate = value;
                RaisePropertyChanged("repairDate");
            }
            get
            {
                return _repairDate;
            }
        }

        /// <summary>
        /// Set by callers; the model does not compute it from other fields.
        /// </summary>
        private bool _repairDateRequiredFlg = false;
        public bool repairDateRequiredFlg
        {
            set
            {
                _repairDateRequiredFlg = value;
                RaisePropertyChanged("repairDateRequiredFlg");
            }
            get
            {
                return _repairDateRequiredFlg;
            }
        }

        /// <summary>
        /// The number and name of the main part are separate strings, not a PartsInfoModel entry,
        /// and they are not synced with partsInfoList.
        /// </summary>
        private string _primePartsNumber;
        public string primePartsNumber
        {
            set
            {
                _primePartsNumber = value;
                RaisePropertyChanged("primePartsNumber");
            }
            get
            {
                return _primePartsNumber;
            }
        }

        /// <summary>
        /// Not derived from primePartsNumber.
        /// </summary>
        private string _primePartsName;
        public string primePartsName
        {
            set
            {
                _primePartsName = value;
                RaisePropertyChanged("primePartsName");
            }
            get
            {
                return _primePartsName;
            }
        }

        /// <summary>
        /// Pairs with matterNameCmid in the same loose way as the other ...Cmid pairs.
        /// </summary>
        private string _matterName;
        public string matterName
        {
            set
            {
                _matterName = value;
                RaisePropertyChanged("matterName");
            }
            get
            {
                return _matterName;
            }
        }

        /// <summary>
        /// Null means no value; it can be set without any matterName text.
        /// </summary>
        private int? _matterNameCmid = null;
        public int? matterNameCmid
        {
            set
            {
                _matterNameCmid = value;
                RaisePropertyChanged("matterNameCmid");
            }
            get
            {
                return _matterNameCmid;
            }
        }

        /// <summary>
        /// Free text paired with failureContentsCmid.
        /// </summary>
        private string _failureContents;
        public string failureContents
        {
            set
            {
                _failureContents = value;
                RaisePropertyChanged("failureContents");
            }
            get
            {
                return _failureContents;
            }
        }

        /// <summary>
        /// Independent of the text above; both must be set by callers.
        /// </summary>
        private int? _failureContentsCmid = null;
        public int? failureContentsCmid
        {
            set
            {
                _failureContentsCmid = value;
                RaisePropertyChanged("failureContentsCmid");
            }
            get
            {
                return _failureContentsCmid;
            }
        }

        /// <summary>
        /// The name as spelled here must match the notification literal and any binding path that
        /// uses it.
        /// </summary>
        private string _repairContests;
        public string repairContests
        {
            set
            {
                _repairContests = value;
                RaisePropertyChanged("repairContests");
            }
            get
            {
                return _repairContests;
            }
        }

        /// <summary>
        /// Paired with repairContests, with no automatic sync.
        /// </summary>
        private int? _repairContestsCmid = null;
        public int? repairContestsCmid
        {
            set
            {
                _repairContestsCmid = value;
                RaisePropertyChanged("repairContestsCmid");
            }
            get
            {
                return _repairContestsCmid;
            }
        }

        /// <summary>
        /// Free text with no length limit here.
        /// </summary>
        private string _addComment;
        public string addComment
        {
            set
            {
                _addComment = value;
                RaisePropertyChanged("addComment");
            }
            get
            {
                return _addComment;
            }
        }

        /// <summary>
        /// A catch-all string, stored as given.
        /// </summary>
        private string _other;
        public string other
        {
            set
            {
                _other = value;
                RaisePropertyChanged("other");
            }
            get
            {
                return _other;
            }
        }

        /// <summary>
        /// Defaults to false, so a new record does not require an answer until the flag is set.
        /// </summary>
        private bool _mustAnswer = false;
        public bool mustAnswer
        {
            set
            {
                _mustAnswer = value;
                RaisePropertyChanged("mustAnswer");
            }
            get
            {
                return _mustAnswer;
            }
        }

        /// <summary>
        /// Stored as a string; any value is accepted.
        /// </summary>
        private string _repairType;
        public string repairType
        {
            set
            {
                _repairType = value;
                RaisePropertyChanged("repairType");
            }
            get
            {
                return _repairType;
            }
        }

        /// <summary>
        /// contactDate and siteArrivalTime are both DateTime?. Nothing here checks that arrival
        /// comes after contact.
        /// </summary>
        private DateTime? _contactDate = null;
        public DateTime? contactDate
        {
            set
            {
                _contactDate = value;
                RaisePropertyChanged("contactDate");
            }
            get
            {
                return _contactDate;
            }
        }

        /// <summary>
        /// Can carry a time of day; nothing here strips or checks the date part.
        /// </summary>
        private DateTime? _siteArrivalTime = null;
        public DateTime? siteArrivalTime
        {
            set
            {
                _siteArrivalTime = value;
                RaisePropertyChanged("siteArrivalTime");
            }
            get
            {
                return _siteArrivalTime;
            }
        }

        /// <summary>
        /// Stored as a string rather than a bool, so any text, including empty, is accepted.
        /// </summary>
        private string _partsArrangeWithOrWithout;
        public string partsArrangeWithOrWithout
        {
            set
            {
                _partsArrangeWithOrWithout = value;
                RaisePropertyChanged("partsArrangeWithOrWithout");
            }
            get
            {
                return _partsArrangeWithOrWithout;
            }
        }

        /// <summary>
        /// A free string, independent of partsArrangeWithOrWithout.
        /// </summary>
        private string _partsExchange;
        public string partsExchange
        {
            set
            {
                _partsExchange = value;
                RaisePropertyChanged("partsExchange");
            }
            get
            {
                return _partsExchange;
            }
        }

        /// <summary>
        /// Stored as given, with no set of allowed states.
        /// </summary>
        private string _machineState;
        public string machineState
        {
            set
            {
                _machineState = value;
                RaisePropertyChanged("machineState");
            }
            get
            {
                return _machineState;
            }
        }

        /// <summary>
        /// Starts as null, as the other lists here do while unassigned, so a foreach over it before
        /// a list is set throws NullReferenceException.
        /// </summary>
        private List<PartsInfoModel> _partsInfoList = null;
        public List<PartsInfoModel> partsInfoList
        {
            set
            {
                _partsInfoList = value;
                RaisePropertyChanged("partsInfoList");
            }
            get
            {
                return _partsInfoList;
            }
        }



        /// <summary>
        /// First of three numbered slots, each made of tpnoId, areacode, partsCode, conditionCode
        /// and attachmentCrackPlace. The slots are fixed properties rather than a list, so a fourth
        /// entry has nowhere to go without new members.
        /// </summary>
        private string _tpnoId1;
        public string tpnoId1
        {
            set
            {
                _tpnoId1 = value;
                RaisePropertyChanged("tpnoId1");
            }
            get
            {
                return _tpnoId1;
            }
        }

        private string _areacode1;
        public string areacode1
        {
            set
            {
                _areacode1 = value;
                RaisePropertyChanged("areacode1");
            }
            get
            {
                return _areacode1;
            }
        }

        /// <summary>
        /// Set on its own; a slot can be half filled.
        /// </summary>
        private string _partsCode1;
        public string partsCode1
        {
            set
            {
                _partsCode1 = value;
                RaisePropertyChanged("partsCode1");
            }
            get
            {
                return _partsCode1;
            }
        }

        /// <summary>
        /// Each field of a slot is independent: for example, partsCode1 can hold text while
        /// conditionCode1 is null.
        /// </summary>
        private string _conditionCode1;
        public string conditionCode1
        {
            set
            {
                _conditionCode1 = value;
                RaisePropertyChanged("conditionCode1");
            }
            get
            {
                return _conditionCode1;
            }
        }

        /// <summary>
        /// Last field of slot 1.
        /// </summary>
        private string _attachmentCrackPlace1;
        public string attachmentCrackPlace1
        {
            set
            {
                _attachmentCrackPlace1 = value;
                RaisePropertyChanged("attachmentCrackPlace1");
            }
            get
            {
                return _attachmentCrackPlace1;
            }
        }





        /// <summary>
        /// Second slot, with the same five fields as the first. The notification strings end in 2
        /// and must track any rename.
        /// </summary>
        private string _tpnoId2;
        public string tpnoId2
        {
            set
            {
                _tpnoId2 = value;
                RaisePropertyChanged("tpnoId2");
            }
            get
            {
                return _tpnoId2;
            }
        }

        private string _areacode2;
        public string areacode2
        {
            set
            {
                _areacode2 = value;
                RaisePropertyChanged("areacode2");
            }
            get
            {
                return _areacode2;
            }
        }

        /// <summary>
        /// Has no link to partsCode1 or partsCode3; duplicates across slots are accepted.
        /// </summary>
        private string _partsCode2;
        public string partsCode2
        {
            set
            {
                _partsCode2 = value;
                RaisePropertyChanged("partsCode2");
            }
            get
            {
                return _partsCode2;
            }
        }

        /// <summary>
        /// Stored as given, like the other condition codes.
        /// </summary>
        private string _conditionCode2;
        public string conditionCode2
        {
            set
            {
                _conditionCode2 = value;
                RaisePropertyChanged("conditionCode2");
            }
            get
            {
                return _conditionCode2;
            }
        }

        private string _attachmentCrackPlace2;
        public string attachmentCrackPlace2
        {
            set
            {
                _attachmentCrackPlace2 = value;
                RaisePropertyChanged("attachmentCrackPlace2");
            }
            get
            {
                return _attachmentCrackPlace2;
            }
        }





        /// <summary>
        /// Third and last slot. Its notification strings end in 3.
        /// </summary>
        private string _tpnoId3;
        public string tpnoId3
        {
            set
            {
                _tpnoId3 = value;
                RaisePropertyChanged("tpnoId3");
            }
            get
            {
                return _tpnoId3;
            }
        }

        /// <summary>
        /// Independent of areacode1 and areacode2.
        /// </summary>
        private string _areacode3;
        public string areacode3
        {
            set
            {
                _areacode3 = value;
                RaisePropertyChanged("areacode3");
            }
            get
            {
                return _areacode3;
            }
        }

        private string _partsCode3;
        public string partsCode3
        {
            set
            {
                _partsCode3 = value;
                RaisePropertyChanged("partsCode3");
            }
            get
            {
                return _partsCode3;
            }
        }

        /// <summary>
        /// Slot 3 may be filled while slots 1 and 2 are empty; no order is enforced.
        /// </summary>
        private string _conditionCode3;
        public string conditionCode3
        {
            set
            {
                _conditionCode3 = value;
                RaisePropertyChanged("conditionCode3");
            }
            get
            {
                return _conditionCode3;
            }
        }

        private string _attachmentCrackPlace3;
        public string attachmentCrackPlace3
        {
            set
            {
                _attachmentCrackPlace3 = value;
                RaisePropertyChanged("attachmentCrackPlace3");
            }
            get
            {
                return _attachmentCrackPlace3;
            }
        }

        /// <summary>
        /// The return destination, due date and method form a group, but each is set and notified
        /// on its own.
        /// </summary>
        private string _returnDestinationCode;
        public string returnDestinationCode
        {
            set
            {
                _returnDestinationCode = value;
                RaisePropertyChanged("returnDestinationCode");
            }
            get
            {
                return _returnDestinationCode;
            }
        }

        /// <summary>
        /// Null when no return is due. No check ties it to returnDestinationCode being set.
        /// </summary>
        private DateTime? _returnDueDate = null;
        public DateTime? returnDueDate
        {
            set
            {
                _returnDueDate = value;
                RaisePropertyChanged("returnDueDate");
            }
            get
            {
                return _returnDueDate;
            }
        }

        /// <summary>
        /// A free string, not limited to fixed values.
        /// </summary>
        private string _returnMethod;
        public string returnMethod
        {
            set
            {
                _returnMethod = value;
                RaisePropertyChanged("returnMethod");
            }
            get
            {
                return _returnMethod;
            }
        }

        /// <summary>
        /// The sales factory code and salesName are independent strings, and neither is looked up
        /// from the other.
        /// </summary>
        private string _salesFactoryCode;
        public string salesFactoryCode
        {
            set
            {
                _salesFactoryCode = value;
                RaisePropertyChanged("salesFactoryCode");
            }
            get
            {
                return _salesFactoryCode;
            }
        }

        /// <summary>
        /// Stored as given.
        /// </summary>
        private string _salesName;
        public string salesName
        {
            set
            {
                _salesName = value;
                RaisePropertyChanged("salesName");
            }
            get
            {
                return _salesName;
            }
        }

        /// <summary>
        /// Separate from customerName and salesName.
        /// </summary>
        private string _dealerName;
        public string dealerName
        {
            set
            {
                _dealerName = value;
                RaisePropertyChanged("dealerName");
            }
            get
            {
                return _dealerName;
            }
        }


        /// <summary>
        /// Defaults to false, and it does not force dealerReportDate to be set.
        /// </summary>
        private bool _dealerReportMust = false;
        public bool dealerReportMust
        {
            set
            {
                _dealerReportMust = value;
                RaisePropertyChanged("dealerReportMust");
            }
            get
            {
                return _dealerReportMust;
            }
        }

        /// <summary>
        /// notes and notesScm are separate fields; writing one leaves the other unchanged.
        /// </summary>
        private string _notes;
        public string notes
        {
            set
            {
                _notes = value;
                RaisePropertyChanged("notes");
            }
            get
            {
                return _notes;
            }
        }

        private string _notesScm;
        public string notesScm
        {
            set
            {
                _notesScm = value;
                RaisePropertyChanged("notesScm");
            }
            get
            {
                return _notesScm;
            }
        }

        /// <summary>
        /// A list of PartsModel, separate from partsInfoList of PartsInfoModel. The two lists are
        /// neither merged nor kept in step here.
        /// </summary>
        private List<PartsModel> _partsList;
        public List<PartsModel> partsList
        {
            set
            {
                _partsList = value;
                RaisePropertyChanged("partsList");
            }
            get
            {
                return _partsList;
            }
        }

        /// <summary>
        /// Send and receive dates each pair with a memo string, and the date and memo of a pair are
        /// set and notified separately.
        /// </summary>
        private DateTime? _sendDate = null;
        public DateTime? sendDate
        {
            set
            {
                _sendDate = value;
                RaisePropertyChanged("sendDate");
            }
            get
            {
                return _sendDate;
            }
        }

        /// <summary>
        /// Can be set while sendDate is still null.
        /// </summary>
        private string _sendMemo;
        public string sendMemo
        {
            set
            {
                _sendMemo = value;
                RaisePropertyChanged("sendMemo");
            }
            get
            {
                return _sendMemo;
            }
        }

        /// <summary>
        /// recvDateSales/recvMemoSales and sendDateSales/sendMemoSales follow the same pattern, and
        /// nothing orders receiving before sending.
        /// </summary>
        private DateTime? _recvDateSales = null;
        public DateTime? recvDateSales
        {
            set
            {
                _recvDateSales = value;
                RaisePropertyChanged("recvDateSales");
            }
            get
            {
                return _recvDateSales;
            }
        }

        /// <summary>
        /// Free text for the sales receive step.
        /// </summary>
        private string _recvMemoSales;
        public string recvMemoSales
        {
            set
            {
                _recvMemoSales = value;
                RaisePropertyChanged("recvMemoSales");
            }
            get
            {
                return _recvMemoSales;
            }
        }

        /// <summary>
        /// Independent of recvDateSales.
        /// </summary>
        private DateTime? _sendDateSales = null;
        public DateTime? sendDateSales
        {
            set
            {
                _sendDateSales = value;
                RaisePropertyChanged("sendDateSales");
            }
            get
            {
                return _sendDateSales;
            }
        }

        /// <summary>
        /// Stored as given.
        /// </summary>
        private string _sendMemoSales;
        public string sendMemoSales
        {
            set
            {
                _sendMemoSales = value;
                RaisePropertyChanged("sendMemoSales");
            }
            get
            {
                return _sendMemoSales;
            }
        }

        /// <summary>
        /// sendDateScm sits next to recvMemoScm; the class stores both as given and links neither.
        /// </summary>
        private DateTime? _sendDateScm = null;
        public DateTime? sendDateScm
        {
            set
            {
                _sendDateScm = value;
                RaisePropertyChanged("sendDateScm");
            }
            get
            {
                return _sendDateScm;
            }
        }

        /// <summary>
        /// Not tied to sendDateScm.
        /// </summary>
        private string _recvMemoScm;
        public string recvMemoScm
        {
            set
            {
                _recvMemoScm = value;
                RaisePropertyChanged("recvMemoScm");
            }
            get
            {
                return _recvMemoScm;
            }
        }

        /// <summary>
        /// Nullable, and null until a report date is assigned.
        /// </summary>
        private DateTime? _dealerReportDate = null;
        public DateTime? dealerReportDate
        {
            set
            {
                _dealerReportDate = value;
                RaisePropertyChanged("dealerReportDate");
            }
            get
            {
                return _dealerReportDate;
            }
        }

        /// <summary>
        /// A free string, kept apart from result and answer.
        /// </summary>
        private string _researchResult;
        public string researchResult
        {
            set
            {
                _researchResult = value;
                RaisePropertyChanged("researchResult");
            }
            get
            {
                return _researchResult;
            }
        }

        /// <summary>
        /// The add... properties (type, warranty type id, attachment, parts number and name, date,
        /// comment) are independent. addWarrantyTypeId is a string while warrantyType is int?, and
        /// no conversion happens between them.
        /// </summary>
        private string _addItemType;
        public string addItemType
        {
            set
            {
                _addItemType = value;
                RaisePropertyChanged("addItemType");
            }
            get
            {
                return _addItemType;
            }
        }

        /// <summary>
        /// A string, so a non-numeric value is accepted here.
        /// </summary>
        private string _addWarrantyTypeId;
        public string addWarrantyTypeId
        {
            set
            {
                _addWarrantyTypeId = value;
                RaisePropertyChanged("addWarrantyTypeId");
            }
            get
            {
                return _addWarrantyTypeId;
            }
        }

        /// <summary>
        /// Separate from machineAttachment and its copy.
        /// </summary>
        private string _addAttachment;
        public string addAttachment
        {
            set
            {
                _addAttachment = value;
                RaisePropertyChanged("addAttachment");
            }
            get
            {
                return _addAttachment;
            }
        }

        /// <summary>
        /// Separate from the serial numbers held on PartsInfoModel entries.
        /// </summary>
        private string _serialNo;
        public string serialNo
        {
            set
            {
                _serialNo = value;
                RaisePropertyChanged("serialNo");
            }
            get
            {
                return _serialNo;
            }
        }

        /// <summary>
        /// addPartsNumber and addPartsName are not synced with primePartsNumber or with either
        /// list.
        /// </summary>
        private string _addPartsNumber;
        public string addPartsNumber
        {
            set
            {
                _addPartsNumber = value;
                RaisePropertyChanged("addPartsNumber");
            }
            get
            {
                return _addPartsNumber;
            }
        }

        /// <summary>
        /// Not derived from addPartsNumber.
        /// </summary>
        private string _addPartsName;
        public string addPartsName
        {
            set
            {
                _addPartsName = value;
                RaisePropertyChanged("addPartsName");
            }
            get
            {
                return _addPartsName;
            }
        }

        /// <summary>
        /// Null means no added date.
        /// </summary>
        private DateTime? _addDate = null;
        public DateTime? addDate
        {
            set
            {
                _addDate = value;
                RaisePropertyChanged("addDate");
            }
            get
            {
                return _addDate;
            }
        }

        /// <summary>
        /// Free text tied to no other add... field.
        /// </summary>
        private string _partsAddComment;
        public string partsAddComment
        {
            set
            {
                _partsAddComment = value;
                RaisePropertyChanged("partsAddComment");
            }
            get
            {
                return _partsAddComment;
            }
        }

        /// <summary>
        /// Two file lists of different element types. As with the other lists, in-place changes
        /// raise no notification, and both start null.
        /// </summary>
        private List<Sw2FileModel> _sw2FileList;
        public List<Sw2FileModel> sw2FileList
        {
            set
            {
                _sw2FileList = value;
                RaisePropertyChanged("sw2FileList");
            }
            get
            {
                return _sw2FileList;
            }
        }

        /// <summary>
        /// Replacing this list does not affect sw2FileList.
        /// </summary>
        private List<AppFileModel> _appFileList;
        public List<AppFileModel> appFileList
        {
            set
            {
                _appFileList = value;
                RaisePropertyChanged("appFileList");
            }
            get
            {
                return _appFileList;
            }
        }

        /// <summary>
        /// The four flags that close the class default to false and do not influence each other.
        /// </summary>
        private bool _voteEditFlg = false;
        public bool voteEditFlg
        {
            set
            {
                _voteEditFlg = value;
                RaisePropertyChanged("voteEditFlg");
            }
            get
            {
                return _voteEditFlg;
            }
        }
        /// <summary>
        /// Setting transferFlg leaves approvalFlg and sendingBackFlg unchanged.
        /// </summary>
        private bool _transferFlg = false;
        public bool transferFlg
        {
            set
            {
                _transferFlg = value;
                RaisePropertyChanged("transferFlg");
            }
            get
            {
                return _transferFlg;
            }
        }

        /// <summary>
        /// Stored as given; it is not cleared when approvalFlg is set.
        /// </summary>
        private bool _sendingBackFlg = false;
        public bool sendingBackFlg
        {
            set
            {
                _sendingBackFlg = value;
                RaisePropertyChanged("sendingBackFlg");
            }
            get
            {
                return _sendingBackFlg;
            }
        }

        /// <summary>
        /// Assigning the same value again, such as false to false, still raises a notification,
        /// because the setter does no comparison.
        /// </summary>
        private bool _approvalFlg = false;
        public bool approvalFlg
        {
            set
            {
                _approvalFlg = value;
                RaisePropertyChanged("approvalFlg");
            }
            get
            {
                return _approvalFlg;
            }
        }
    }
}
