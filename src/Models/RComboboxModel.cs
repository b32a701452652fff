/*
 * Describes one row of a tree-style picker: name, ID and code, a parent link through parentID,
 * child lists held as untyped objects, and flags for parent status, checkbox display, visibility
 * and selection. Every setter passes a property name to RaisePropertyChanged. isDataSelected also
 * raises SelectedColor and itemLevel raises paddingByLvl, so bound views re-read the row's color
 * and indentation. Clone returns a shallow copy.
 */
using Xamarin.Forms;

namespace CyvoBex.Models
{
    public class RComboboxModel : ModelBase
    {
        private object _tag;
        private bool _isParent;
        private string _parentID;
        private bool _isParentSelected;
        private bool _isDisplayCheckBox;
        private bool _isShow;
        private bool _isDataSelected;
        private string _name;
        private string _id;
        private string _code;

        public object tag
        {
            get { return _tag; }
            set
            {
                _tag = value;
                RaisePropertyChanged("tag");
            }
        }
        public bool isParent
        {
            get { return _isParent; }
            set
            {
                _isParent = value;
                RaisePropertyChanged("isParent");
            }
        }
        public string parentID
        {
            get { return _parentID; }
            set
            {
                _parentID = value;
                RaisePropertyChanged("parentID");
            }
        }
        public bool isParentSelected
        {
            get { return _isParentSelected; }
            set
            {
                _isParentSelected = value;
                RaisePropertyChanged("isParentSelected");
            }
        }
        public bool isDisplayCheckBox
        {
            get { return _isDisplayCheckBox; }
            set
            {
                _isDisplayCheckBox = value;
                RaisePropertyChanged("isDisplayCheckBox");
            }
        }
        public bool isShow
        {
            get { return _isShow; }
            set
            {
                _isShow = value;
                RaisePropertyChanged("isShow");
            }
        }
        /// <summary>
        /// Also raises SelectedColor because the row's background color is derived from this flag.
        /// </summary>
        public bool isDataSelected
        {
            get { return _isDataSelected; }
            set
            {
                _isDataSelected = value;
                RaisePropertyChanged("isDataSelected");
                RaisePropertyChanged("SelectedColor");
            }
        }

        /// <summary>
        /// Starts at 1, the level that gets the minimal fixed padding in paddingByLvl.
        /// </summary>
        private int _itemLevel = 1;
        public int itemLevel
        {
            get { return _itemLevel; }
            // Raises only paddingByLvl, not itemLevel itself. The isParent setter raises nothing
            // for the padding, so a change to isParent reaches the bound padding only on the next
            // itemLevel assignment.
            set
            {
                _itemLevel = value;
                RaisePropertyChanged("paddingByLvl");
            }
        }
        public Thickness paddingByLvl
        {
            get
            {
                // Level 1 gets 1 unit of left padding whatever isParent is; otherwise it is
                // itemLevel × 10 plus 20 for non-parent rows, e.g. a level 2 parent gives 20, a
                // level 2 non-parent 40 and a level 3 non-parent 50.
                return new Thickness(itemLevel == 1 ? 1 : itemLevel * 10 + (!isParent ? 20 : 0), 0, 0, 0);
            }
        }
        
        public string name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("name");
            }
        }
        public string id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged("id");
            }
        }
        public Color SelectedColor
        {
            get
            {
                // Returns #D7D7D7 when isDataSelected is true and #FFFFFF otherwise.
                if (this.isDataSelected == true)
                {
                    return Xamarin.Forms.Color.FromHex("#D7D7D7");
                }
                else
                {
                    return Xamarin.Forms.Color.FromHex("#FFFFFF");
                }
            }
        }
        public RComboboxModel Clone()
        {
            // Shallow copy: tag, childList and childList2 keep referring to the same objects as
            // the source, so changes made inside those shared objects show through both rows.
            return this.MemberwiseClone() as RComboboxModel;
        }

        public string code
        {
            get { return _code; }
            set
            {
                _code = value;
                RaisePropertyChanged("code");
            }
        }
        private object _childList;
        public object childList
        {
            get { return _childList; }
            set
            {
                _childList = value;
                RaisePropertyChanged("childList");
            }
        }
        private object _childList2;
        public object childList2
        {
            get { return _childList2; }
            set
            {
                _childList2 = value;
                RaisePropertyChanged("childList2");
            }
        }
    }
}
