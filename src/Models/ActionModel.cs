/*
 * Holds the fields of one action record: an execution date, organisation name, user name, status
 * and a note. Each one is a property that other code can bind to. Every setter first writes its
 * backing field and then calls the base class's RaisePropertyChanged with the property's name. No
 * setter validates its value or compares it with the old one.
 */
using System;

namespace CyvoBex.Models
{
    public class ActionModel : ModelBase
    {
        /// <summary>
        /// Nullable, so an action with no execution date reads as null rather than
        /// DateTime.MinValue. The explicit null initializer is the same as the default.
        /// </summary>
        private DateTime? _actionExecDate = null;
        public DateTime? actionExecDate
        {
            set
            {
                // The field is written before the notification is raised, so a handler that reads
                // actionExecDate already sees the new value.
                _actionExecDate = value;
                RaisePropertyChanged("actionExecDate");
            }
            get
            {
                return _actionExecDate;
            }
        }

        private string _actionOrgName;
        public string actionOrgName
        {
            set
            {
                _actionOrgName = value;
                RaisePropertyChanged("actionOrgName");
            }
            get
            {
                return _actionOrgName;
            }
        }

        private string _actionUserName;
        public string actionUserName
        {
            set
            {
                _actionUserName = value;
                RaisePropertyChanged("actionUserName");
            }
            get
            {
                return _actionUserName;
            }
        }

        private string _actionStatus;
        public string actionStatus
        {
            set
            {
                _actionStatus = value;
                RaisePropertyChanged("actionStatus");
            }
            get
            {
                return _actionStatus;
            }
        }

        private string _note;
        public string note
        {
            set
            {
                _note = value;
                RaisePropertyChanged("note");
            }
            get
            {
                return _note;
            }
        }
    }
}
