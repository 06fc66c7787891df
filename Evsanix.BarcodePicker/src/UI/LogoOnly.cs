/*
 * Viewfinder for the None and LocationOnly styles, which draws no frame and only places the logo.
 * FrameVisible always reads false, and setting it has no effect.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Shapes;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml.Media;
using System;

namespace Evsanix.BarcodePicker.UI
{
    internal class LogoOnly : ViewFinder
    {
        internal LogoOnly(GuiStyle style)
            : base(style)
        {
            // Any other style throws, so this class is never built for a style that expects a
            // frame.
            switch (style)
            {
                case GuiStyle.None:
                case GuiStyle.LocationOnly:
                    break;
                default:
                    throw new ArgumentException("style");                    
            }
        }

        internal override bool isFrameVisible()
        {
            return false;
        }

        internal override void setFrameVisible(bool value)
        {
        }


        internal override void updateGeometry()
        {
            Rect resultRect = new Rect(m_relativeRect.Left, m_relativeRect.Top, m_relativeRect.Width, m_relativeRect.Height);
            // Clamps the hot zone to the inner 90% of the preview, so a full rect (0, 0, 1, 1)
            // becomes (0.05, 0.05, 0.9, 0.9).
            resultRect.Intersect(new Rect(0.05, 0.05, 0.9, 0.9));
            Size size = PreviewSize;

            // The clamped area's bottom-right corner, where the logo is anchored.
            Point bottomRight = new Point(resultRect.Right * size.Width, resultRect.Bottom * size.Height);

            Size logoSize = m_logo.LogoSize;

            // Puts the logo's right edge 15 px left of the clamped bottom-right corner, centred
            // vertically on the bottom edge.
            Canvas.SetLeft(m_logo, bottomRight.X - logoSize.Width - 15);
            Canvas.SetTop(m_logo, bottomRight.Y - logoSize.Height * 0.5);
        }
    }
}
