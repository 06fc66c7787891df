using Windows.UI.Xaml.Media;
using Windows.Foundation;
using Windows.Graphics.Display;


namespace Evsanix.BarcodePicker.UI {
    internal sealed class ImageToScreenTransform
    {
        /// <summary>
        /// This method will calculate the size of the on screen rect that would be needed when the image is mapped
        /// onscreen. This will be used also to identify the transform needed to translate image coordinates to
        /// screen coordinates.
        /// 
        /// Returns an empty rect if the preview size is empty. 
        /// </summary>
        /// <param name="captureElementSize"></param>
        /// <param name="previewSize"></param>
        /// <param name="orientation"></param>
        /// <returns></returns>
        public static Size CalculateOnScreenPreviewSize(Size captureElementSize, Size previewSize, DisplayOrientations orientation)
        {
            // A zero preview side would make the aspect ratio below infinite or NaN, so an empty
            // size is returned and callers must treat it as "no preview".
            if (previewSize.Width == 0 || previewSize.Height == 0)
            {
                // Bail out since there is no used preview size. 
                return new Size(0, 0);
            }

            // In portrait the image is laid sideways, so its width runs along the element's
            // height; the landscape branch compares against height/width for that reason.
            bool rotatedForPortrait = ((orientation == DisplayOrientations.Portrait) || (orientation == DisplayOrientations.PortraitFlipped));
            double previewAr = previewSize.Width / previewSize.Height;
            if (rotatedForPortrait)
            {
                double criticalAr = captureElementSize.Width / captureElementSize.Height;
                // Letterbox fit: a preview narrower than the element fills the height, otherwise
                // the width. Example: element 400x800, preview 640x480 gives ratio 1.333 against
                // 0.5, so the result is 400 x 300.
                if (previewAr < criticalAr)
                {
                    return new Size(captureElementSize.Height * previewAr, captureElementSize.Height);
                }
                else
                {
                    return new Size(captureElementSize.Width, captureElementSize.Width / previewAr);
                }
            }
            else
            {
                double criticalAr = captureElementSize.Height / captureElementSize.Width;
                // Here the preview's width maps onto the element's height. Example: element
                // 800x480, preview 640x480 gives ratio 1.333 against 0.6, so the result is 360 x
                // 480.
                if (previewAr < criticalAr)
                {
                    return new Size(captureElementSize.Width, captureElementSize.Width * previewAr);
                }
                else
                {
                    return new Size(captureElementSize.Height / previewAr, captureElementSize.Height);
                }
            }
        }

        /// <summary>
        /// Returns null when either size is empty, so callers must check before applying it.
        /// </summary>
        public static Transform CalculateImageToScreenTransform(Size pickerElementSize, Size previewSize,
            Size onScreenPreviewSize, uint degrees, bool mirrorPreview)
        {
            if (onScreenPreviewSize.Width == 0 || onScreenPreviewSize.Height == 0 ||
                previewSize.Width == 0 || previewSize.Height == 0)
            {
                return null;
            }

            // Order matters: normalise, scale to screen, rotate and mirror about the on-screen
            // centre, then centre inside the picker. Reordering changes the rotation pivot and the
            // offset.
            TransformGroup group = new TransformGroup();
            // First apply 1/previewsize to get a normalized transform
            group.Children.Add(new ScaleTransform
            {
                ScaleX = 1 / (previewSize.Width),
                ScaleY = 1 / (previewSize.Height)
            });

            // Then apply onscreenpreviewsize to get onto screen. 
            group.Children.Add(new ScaleTransform
            {
                ScaleX = onScreenPreviewSize.Width,
                ScaleY = onScreenPreviewSize.Height
            });

            // Now check if we should rotate
            group.Children.Add(new RotateTransform
            {
                Angle = degrees,
                CenterX = onScreenPreviewSize.Width * 0.5,
                CenterY = onScreenPreviewSize.Height * 0.5,
            });

            // now check if we should mirror here
            if (mirrorPreview)
            {
                double mirrorX = 1.0;
                double mirrorY = 1.0;
                // After a quarter turn the image's horizontal axis lies vertically on screen, so
                // mirroring must flip Y instead of X.
                if (degrees == 90 || degrees == 270)
                {
                    mirrorY = -1.0;
                }
                else
                {
                    mirrorX = -1.0;
                }

                group.Children.Add(new ScaleTransform
                {
                    CenterX = onScreenPreviewSize.Width * 0.5,
                    CenterY = onScreenPreviewSize.Height * 0.5,
                    ScaleX = mirrorX,
                    ScaleY = mirrorY,
                });
            }
            // Centres the fitted preview in the picker. Example: picker 480 wide, preview 360 wide
            // gives an X offset of 60.
            group.Children.Add(new TranslateTransform()
            {
                X = (pickerElementSize.Width - onScreenPreviewSize.Width) * 0.5,
                Y = (pickerElementSize.Height - onScreenPreviewSize.Height) * 0.5
            });
            return group;
        }
    }
}
