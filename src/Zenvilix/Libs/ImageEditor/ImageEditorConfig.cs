using System.Collections.Generic;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Zenvilix.Libs.ImageEditor
{
    /// <summary>
    /// What the image editor's canvas (TouchManipulationCanvasView) may do and how it draws: adding
    /// text, finger painting, moving the main image, how the main image is fitted (Aspect) and what
    /// fills the canvas behind it, and the size of the edited image (OutImageWidht x OutImageHeight;
    /// null: the main image's own size).
    /// </summary>
    public class ImageEditorConfig
    {
        public ImageEditorConfig()
        {
        }

        /// <summary>sketchBrushSize and canChangeCropCorners are not used: each stroke brings its width, and the editor does not crop.</summary>
        public ImageEditorConfig(bool canAddText, bool canFingerPaint, bool canTransformMainBitmap, float? sketchBrushSize,
            List<SKBitmapImageSource> stickers, int? outImageHeight, int? outImageWidht, BBAspect aspect,
            BackgroundType backgroundType, SKColor backgroundColor, bool canChangeCropCorners,
            string loadingText, string successSaveText, string errorSaveText)
        {
            CanAddText = canAddText;
            CanFingerPaint = canFingerPaint;
            CanTransformMainBitmap = canTransformMainBitmap;
            Stickers = stickers;
            SetOutImageSize(outImageHeight, outImageWidht);
            Aspect = aspect;
            BackgroundType = backgroundType;
            BackgroundColor = backgroundColor;
            LoadingText = loadingText;
            SuccessSaveText = successSaveText;
            ErrorSaveText = errorSaveText;
        }

        public bool CanAddText { get; set; } = true;
        public bool CanFingerPaint { get; set; } = true;
        public bool CanTransformMainBitmap { get; set; } = true;
        public List<SKBitmapImageSource> Stickers { get; set; }
        public int? OutImageHeight { get; private set; }
        public int? OutImageWidht { get; private set; }
        public BBAspect Aspect { get; set; } = BBAspect.Auto;
        public BackgroundType BackgroundType { get; set; } = BackgroundType.Transparent;
        public SKColor BackgroundColor { get; set; }
        public string LoadingText { get; set; }
        public string SuccessSaveText { get; set; }
        public string ErrorSaveText { get; set; }

        public void SetOutImageSize(int? height, int? width)
        {
            OutImageHeight = height;
            OutImageWidht = width;
        }
    }
}
