/*
 * Zooms its content by pinching: it scales the content from its top-left corner and shifts it so
 * the pinch point stays put, remembering the shift between pinches.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// Shows its content zoomed by a pinch (never below its own size), the pinch's origin held in place.
    /// </summary>
    public class RPinchToZoomContainer : ContentView
    {
        /// <summary>
        /// startScale is the content's scale when the current pinch began; the other fields carry
        /// over between pinches.
        /// </summary>
        private double currentScale = 1, startScale = 1, xOffset, yOffset;

        public RPinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;
            if (e.Status == GestureStatus.Started)
            {
                startScale = Content.Scale;
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }
            else if (e.Status == GestureStatus.Running)
            {
                // e.Scale is the change since the last update, so from scale 1 an update of 1.1
                // adds 0.1, and the scale never goes below 1.
                currentScale = Math.Max(1, currentScale + (e.Scale - 1) * startScale);
                double originX = (e.ScaleOrigin.X - (Content.X + xOffset) / Width) * Width / (Content.Width * startScale);
                double originY = (e.ScaleOrigin.Y - (Content.Y + yOffset) / Height) * Height / (Content.Height * startScale);
                double targetX = xOffset - originX * Content.Width * (currentScale - startScale);
                double targetY = yOffset - originY * Content.Height * (currentScale - startScale);
                // Keeps the translation between minus the grown width and 0: at width 200 and
                // scale 2 that is -200 to 0, so no edge comes inside the container.
                Content.TranslationX = Math.Min(0, Math.Max(targetX, -Content.Width * (currentScale - 1)));
                Content.TranslationY = Math.Min(0, Math.Max(targetY, -Content.Height * (currentScale - 1)));
                Content.Scale = currentScale;
            }
            else if (e.Status == GestureStatus.Completed)
            {
                xOffset = Content.TranslationX;
                yOffset = Content.TranslationY;
            }
        }
    }
}
