using Windows.Foundation;

namespace Evsanix.BarcodePicker.Utils
{
    /// <summary>
    /// Turns ScanSettings, whose areas and hot spot are given on screen, into engine settings in
    /// camera-image coordinates for a display rotation.
    /// </summary>
    public static class CodeLocationAdjustment
    {
        /// <summary>
        /// A clone of the engine settings with the active scanning area of the orientation
        /// (landscape at 0 and 180 degrees, portrait at 90 and 270) and the hot spot set as its
        /// restricted scan area.
        /// </summary>
        public static Recognition.BarcodeScannerSettings AdjustToOrientation(ScanSettings settings, int degrees, bool reverseBlurry)
        {
            bool landscape = degrees % 180 == 0;
            Rect area = landscape ? settings.ActiveScanningAreaLandscape : settings.ActiveScanningAreaPortrait;
            Rect imageArea = new Rect(toImage(new Point(area.Left, area.Top), degrees), toImage(new Point(area.Right, area.Bottom), degrees));
            var adjusted = settings.BarcodeScannerSettings.Clone();
            adjusted.SetRestrictedScanArea(imageArea.ToRectangleF(), toImage(settings.ScanningHotSpot, degrees).ToPointF(), landscape);
            return adjusted;
        }

        /// <summary>
        /// The preview shows the camera image turned clockwise by the display rotation; this turns a
        /// point of the screen, in 0..1 units, back into the image.
        /// </summary>
        static Point toImage(Point p, int degrees)
        {
            switch (degrees % 360)
            {
                case 90: return new Point(p.Y, 1 - p.X);
                case 180: return new Point(1 - p.X, 1 - p.Y);
                case 270: return new Point(1 - p.Y, p.X);
                default: return p;
            }
        }
    }
}
