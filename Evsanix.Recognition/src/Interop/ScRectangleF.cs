/*
 * Native float size and rectangle structs, with conversions to and from the managed RectangleF
 * that copy position and size field by field.
 */
using System.Runtime.InteropServices;

namespace Evsanix.Recognition.Interop {
    [StructLayout(LayoutKind.Sequential)]
    internal struct ScSizeF {
        public float width;
        public float height;

        public override string ToString() {
            return string.Format("{{ {0}, {1} }}", width, height);
        }
    }

    /// <summary>
    /// A ScPointF followed by a ScSizeF matches the native rectangle. FromRectangleF and
    /// ToRectangleF are inverses, e.g. position (2,3) with size (4,5) round-trips unchanged.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ScRectangleF {
        public ScPointF position;
        public ScSizeF size;

        public static ScRectangleF FromRectangleF(RectangleF rect)
        {
            return new ScRectangleF {
                position = new ScPointF { x = rect.Position.X, y = rect.Position.Y },
                size = new ScSizeF { width = rect.Size.Width, height = rect.Size.Height }
            };
        }

        public RectangleF ToRectangleF()
        {
            return new RectangleF {
                Position = new PointF(position.x, position.y),
                Size = new SizeF(size.width, size.height)
            };
        }
    }
}
