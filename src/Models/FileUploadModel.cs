/*
 * Carries the fields of one file upload as bindable properties: an integer image type, three code
 * strings, a comment and the file held as a string. Each setter raises a change notification.
 */
namespace CyvoBex.Models
{
    public class FileUploadModel : ModelBase
    {
        /// <summary>
        /// Defaults to 0 until set. No range is checked, so any int is accepted.
        /// </summary>
        private int _imageType;
        private string _code1;
        private string _code2;
        private string _code3;
        private string _comment;
        /// <summary>
        /// The file is kept as a string, not as bytes or a stream, and is neither validated nor
        /// converted on set.
        /// </summary>
        private string _file;

        /// <summary>
        /// Like every setter here, this raises the notification even when the new value equals the
        /// old one, since there is no equality check.
        /// </summary>
        public int imageType
        {
            get { return _imageType; }
            set
            {
                _imageType = value;
                RaisePropertyChanged("imageType");
            }
        }
        public string code1
        {
            get { return _code1; }
            set
            {
                _code1 = value;
                RaisePropertyChanged("code1");
            }
        }
        public string code2
        {
            get { return _code2; }
            set
            {
                _code2 = value;
                RaisePropertyChanged("code2");
            }
        }
        public string code3
        {
            get { return _code3; }
            set
            {
                _code3 = value;
                RaisePropertyChanged("code3");
            }
        }
        public string comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                RaisePropertyChanged("comment");
            }
        }
        public string file
        {
            get { return _file; }
            set
            {
                _file = value;
                RaisePropertyChanged("file");
            }
        }
    }
}
