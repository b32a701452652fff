/*
 * Holds one news entry for binding: a nullable date and a text body. Each setter stores the value
 * and then calls RaisePropertyChanged with the property's name.
 */
using System;
using Xamarin.Forms;

namespace CyvoBex.Models
{
    /// <summary>
    /// NEWSリストクラス
    /// </summary>
    public class NewsList : ModelBase
    {

        /// <summary>
        /// お知らせ日時
        /// </summary>
        private DateTime? _NewsDate = null;
        /// <summary>
        /// Starts as null, so an entry can exist without a date. Bindings that read it must handle
        /// null.
        /// </summary>
        public DateTime? NewsDate {
            get
            {
                return this._NewsDate;
            }
            set
            {
                this._NewsDate = value;
                RaisePropertyChanged("NewsDate");
            }
        }

        /// <summary>
        /// お知らせ内容
        /// </summary>
        private string _NewsContents;
        public string NewsContents {
            get
            {
                return this._NewsContents;
            }
            set
            {
                this._NewsContents = value;
                RaisePropertyChanged("NewsContents");
            }
        }

    }
}
