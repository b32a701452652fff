using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageView : UCBase
    {
        public static readonly BindableProperty ImageViewSourceProperty = BindableProperty.Create(
        propertyName: "ImageViewSource",
        returnType: typeof(string),
        declaringType: typeof(ImageView),
        defaultValue: "");

        private double xOffset;
        private double yOffset;

        public string ImageViewSource
        {
            get { return (string)GetValue(ImageViewSourceProperty); }
            set { SetValue(ImageViewSourceProperty, value); }
        }

        private double currentScale = 1;
        double startScale = 1;

        public ImageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Zooms around the pinch point and keeps the image edges inside the view. The translation
        /// stays between -size*(scale-1) and 0.
        /// </summary>
        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                // Store the current scale factor applied to the wrapped user interface element,
                // and zero the components for the center point of the translate transform.
                startScale = Content.Scale;
                // With the anchor at the top-left, the scale grows right and down, and translation
                // alone moves the zoom toward the pinch point.
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }
            if (e.Status == GestureStatus.Running)
            {
                // Calculate the scale factor to be applied.
                currentScale += (e.Scale - 1) * startScale;
                // Never zooms out below the original size.
                currentScale = System.Math.Max(1, currentScale);

                // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                // so get the X pixel coordinate.
                double renderedX = Content.X + xOffset;
                double deltaX = renderedX / Width;
                double deltaWidth = Width / (Content.Width * startScale);
                double originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                // The ScaleOrigin is in relative coordinates to the wrapped user interface element,
                // so get the Y pixel coordinate.
                double renderedY = Content.Y + yOffset;
                double deltaY = renderedY / Height;
                double deltaHeight = Height / (Content.Height * startScale);
                double originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                // Calculate the transformed element pixel coordinates.
                double targetX = xOffset - (originX * Content.Width) * (currentScale - startScale);
                double targetY = yOffset - (originY * Content.Height) * (currentScale - startScale);

                // Apply translation based on the change in origin.
                Content.TranslationX = Clamp(targetX, -Content.Width * (currentScale - 1), 0);
                Content.TranslationY = Clamp(targetY, -Content.Height * (currentScale - 1), 0);

                // Apply scale factor
                Content.Scale = currentScale;
            }
            // Keeps the final translation so the next pinch continues from it rather than jumping
            // back to the start.
            if (e.Status == GestureStatus.Completed)
            {
                // Store the translation delta's of the wrapped user interface element.
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
            }
        }

        /// <summary>
        /// Returns min when val is below it and max when val is above it. When min exceeds max,
        /// values below min return min.
        /// </summary>
        public double Clamp(double val, double min, double max)
        {
            if (val.CompareTo(min) < 0)
                return min;
            else if (val.CompareTo(max) > 0)
                return max;
            else
                return val;
        }
    }
}
