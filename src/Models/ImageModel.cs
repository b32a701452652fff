/*
 * Wraps raw image bytes and exposes them lazily as a Xamarin.Forms ImageSource and as a Stream.
 * Each is built from Bytes on its first read and then cached. Assigning Bytes discards both caches
 * and notifies all three properties, so bindings rebuild from the new data.
 */
using System.IO;
using Xamarin.Forms;

namespace CyvoBex.Models
{
    public class ImageModel : ModelBase
    {
        private string _IconType;
        private byte[] _Bytes;
        private ImageSource _ImageSource;
        private System.IO.Stream _ImageStream;

        public string IconType
        {
            get { return _IconType; }
            set
            {
                _IconType = value;
                RaisePropertyChanged("IconType");
            }
        }

        public byte[] Bytes
        {
            get { return _Bytes; }
            set
            {
                _Bytes = value;
                _ImageSource = null;
                _ImageStream = null;
                RaisePropertyChanged("Bytes");
                RaisePropertyChanged("ImageSource");
                RaisePropertyChanged("ImageStream");
            }
        }

        public ImageSource ImageSource
        {
            get
            {
                if (_ImageSource == null)
                {
                    // FromStream receives a factory, so Bytes is read when the lambda runs, not
                    // when the source is created, and each invocation gets a fresh MemoryStream.
                    _ImageSource = ImageSource.FromStream
                        (() =>
                        {
                            return new MemoryStream(Bytes);
                        }
                        );
                }
                return _ImageSource;
            }
        }

        public System.IO.Stream ImageStream
        {
            get
            {
                if (_ImageStream == null)
                {
                    // Bytes must be set before this is read, because MemoryStream's constructor
                    // throws on a null array. The one cached stream is shared by every reader, so
                    // its position carries over between reads.
                    _ImageStream = new MemoryStream(Bytes);
                }
                return _ImageStream;
            }
        }
    }
}
