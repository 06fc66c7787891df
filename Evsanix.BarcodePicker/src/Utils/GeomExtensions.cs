/*
 * Converts between Windows.Foundation's double-based Rect and Point and the float RectangleF and
 * PointF types, and builds rectangles placed around a center point. Resized calls Center to find
 * the midpoint, then applies the same half-size offset as CenteredOn and RectCenteredOn.
 */
using Windows.Foundation;
using Evsanix.Recognition;
using Point = Windows.Foundation.Point;

namespace Evsanix.BarcodePicker.Utils
{
    public static class GeomExtensions
    {
        /// <summary>
        /// Keeps the size and moves the rectangle: width 100 centered on (50,50) starts at x=0.
        /// </summary>
        public static Rect CenteredOn(this Rect r, Point center) 
        {
            return new Rect(
                center.X - r.Width * 0.5,
                center.Y - r.Height * 0.5,
                r.Width,
                r.Height);
        }

        /// <summary>
        /// Works like CenteredOn but starts from a bare Size: size 40x20 centered on (100,100)
        /// gives Rect(80,90,40,20).
        /// </summary>
        public static Rect RectCenteredOn(this Size s, Point center) 
        {
            return new Rect(
                center.X - s.Width * 0.5,
                center.Y - s.Height * 0.5,
                s.Width,
                s.Height);
        }

        public static RectangleF ToRectangleF(this Rect r)
        {
            // Narrowing double to float can round large or finely fractional coordinates.
            return new RectangleF((float)r.Left, (float)r.Top, (float)r.Width, (float)r.Height);
        }

        public static PointF ToPointF(this Point p)
        {
            return new PointF((float)p.X, (float)p.Y);
        }

        /// <summary>
        /// Keeps the center and replaces the size.
        /// </summary>
        public static Rect Resized(this Rect r, Size newSize)
        {
            // A 10x10 rect at (0,0) has center (5,5), so new size 4x4 yields Rect(3,3,4,4).
            Point center = r.Center();
            return new Rect(
                center.X - newSize.Width * 0.5,
                center.Y - newSize.Height * 0.5,
                newSize.Width,
                newSize.Height);
        }

        public static Point Center( this Rect r ) {
            return new Point(
                r.Left + r.Width * 0.5,
                r.Top + r.Height * 0.5);
        }

        public static Point ToPoint(this PointF p)
        {
            // Widening float to double is exact, so this conversion loses nothing.
            return new Point((double)p.X, (double)p.Y);
        }

        /// <summary>
        /// Used when swapping between portrait and landscape dimensions.
        /// </summary>
        public static Size FlipWidthAndHeight(this Size s)
        {
            return new Size(s.Height, s.Width);
        }
    }
}
