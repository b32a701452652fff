// Stand-in for SkiaSharp.Views.Forms.SKBitmapImageSource: a Forms ImageSource holding an SKBitmap.
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public sealed class SKBitmapImageSource : ImageSource
    {
        public static readonly BindableProperty BitmapProperty =
            BindableProperty.Create(nameof(Bitmap), typeof(SKBitmap), typeof(SKBitmapImageSource), null,
                propertyChanged: (b, o, n) => ((SKBitmapImageSource)b).OnSourceChanged());

        public SKBitmap Bitmap
        {
            get => (SKBitmap)GetValue(BitmapProperty);
            set => SetValue(BitmapProperty, value);
        }

        public override bool IsEmpty => Bitmap == null;

        public static implicit operator SKBitmapImageSource(SKBitmap bitmap) => new SKBitmapImageSource { Bitmap = bitmap };

        public static implicit operator SKBitmap(SKBitmapImageSource source) => source?.Bitmap;
    }
}
