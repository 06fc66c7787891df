/*
 * Converts native point and quadrilateral records into read-only managed values, and defines the
 * float point, size and rectangle structs used for normalized areas. Quad copies the four native
 * corners, and its ToString summarizes them as an axis-aligned bounding box built from AllPoints.
 */
using System.Linq;
using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition
{
    public struct Point
    {
        public readonly int X;
        public readonly int Y;

        public override string ToString()
        {
            // The doubled braces are format escapes, so a point (3, 4) prints as { 3, 4 }.
            return string.Format("{{ {0}, {1} }}", X, Y);
        }

        internal Point(ScPoint pt)
        {
            X = pt.x;
            Y = pt.y;
        }
    }

    public class Quad
    {
        public readonly Point TopLeft;
        public readonly Point TopRight;
        public readonly Point BottomLeft;
        public readonly Point BottomRight;

        internal Quad(ScQuadrilateral q)
        {
            TopLeft = new Point(q.top_left);
            TopRight = new Point(q.top_right);
            BottomLeft = new Point(q.bottom_left);
            BottomRight = new Point(q.bottom_right);
        }

        public System.Collections.Generic.IEnumerable<Point> AllPoints()
        {
            // Corners are yielded clockwise (top-left, top-right, bottom-right, bottom-left), not
            // in field order, so consecutive points trace the outline.
            yield return TopLeft;
            yield return TopRight;
            yield return BottomRight;
            yield return BottomLeft;
        }

        public override string ToString()
        {
            int[] x = AllPoints().Select(p => p.X).ToArray();
            int[] y = AllPoints().Select(p => p.Y).ToArray();

            int xmin = x.Min();
            int xmax = x.Max();
            int ymin = y.Min();
            int ymax = y.Max();

            // The center uses integer division and the size counts pixels inclusively: x spanning
            // 10..20 gives center 15 and width 11.
            return string.Format("Center @ {{ {0}, {1} }}, size {2} × {3}", (xmin + xmax) / 2, (ymin + ymax) / 2, xmax - xmin + 1, ymax - ymin + 1);
        }
    }

    public struct PointF
    {
        public float X;
        public float Y;

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct SizeF
    {
        public float Width;
        public float Height;

        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct RectangleF
    {
        public PointF Position;
        public SizeF Size;

        public RectangleF(float x, float y, float width, float height)
        {
            Position = new PointF(x, y);
            Size = new SizeF(width, height);
        }

        public static RectangleF CenteredRect(SizeF size)
        {
            // Centers the rectangle in a unit square: size 0.9 × 0.1 gives position (0.05, 0.45).
            return new RectangleF(0.5f - size.Width * 0.5f, 0.5f - size.Height * 0.5f, size.Width, size.Height);
        }
    }
}
