/*
 * Describes one video entry with five bindable values: a required/optional flag, a title, a
 * comment, a file path and a file name. Each setter stores its field and then calls the inherited
 * RaisePropertyChanged with the property name. No value is derived from another.
 */
namespace CyvoBex.Models
{
    /// <summary>
    /// SW2動画のデータモデルを定義します。
    /// </summary>
    public class Sw2FileModel : ModelBase
    {
        /// <summary>
        /// This defaults to false, so an instance whose flag was never set counts as optional.
        /// </summary>
        private bool _sw2RequiredFlg;
        private string _sw2ffileTitle;
        private string _sw2FileComment;
        private string _sw2FilePath;
        private string _sw2FileName;

        /// <summary>
        /// SW2動画の必須/任意フラグ
        /// true:必須
        /// false:任意
        /// </summary>
        public bool sw2RequiredFlg {
            get
            {
                return this._sw2RequiredFlg;
            }
            set
            {
                this._sw2RequiredFlg = value;
                this.RaisePropertyChanged("sw2RequiredFlg");
            }
        }

        /// <summary>
        /// SW2動画のタイトル
        /// </summary>
        public string sw2ffileTitle {
            get
            {
                return this._sw2ffileTitle;
            }
            set
            {
                this._sw2ffileTitle = value;
                // The string matches the property name as spelled, with the doubled f; renaming
                // only one of them would send notifications under a name that no longer exists.
                this.RaisePropertyChanged("sw2ffileTitle");
            }
        }

        /// <summary>
        /// SW2動画のコメント
        /// </summary>
        public string sw2FileComment
        {
            get
            {
                return this._sw2FileComment;
            }
            set
            {
                this._sw2FileComment = value;
                this.RaisePropertyChanged("sw2FileComment");
            }
        }

        /// <summary>
        /// SW2動画ファイルパス
        /// </summary>
        public string sw2FilePath
        {
            get
            {
                return this._sw2FilePath;
            }
            set
            {
                // Path and file name are stored separately, and nothing here keeps them consistent
                // when only one of them changes.
                this._sw2FilePath = value;
                this.RaisePropertyChanged("sw2FilePath");
            }
        }

        /// <summary>
        /// SW2動画ファイル名
        /// </summary>
        public string sw2FileName
        {
            get
            {
                return this._sw2FileName;
            }
            set
            {
                this._sw2FileName = value;
                this.RaisePropertyChanged("sw2FileName");
            }
        }
    }
}
