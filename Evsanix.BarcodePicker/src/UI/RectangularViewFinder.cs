/*
 * Rectangle-style viewfinder that strokes a white outline with rounded corners around the scanning
 * rect, clamped to the inner 90% of the preview. The outline is one open path figure that leaves a
 * gap in the bottom edge, and the logo sits in that gap. updateGeometry rebuilds the whole path
 * each time the size, preview or rect changes.
 */
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace Evsanix.BarcodePicker.UI
{
    /// <summary>
    /// Rectangular viewfinder with rounded corners. 
    /// </summary>
    internal class RectangularViewFinder : ViewFinder
    {
        private Path m_path;

        internal RectangularViewFinder()
            : base(GuiStyle.Rectangle)
        {
            m_path = new Path();
            m_path.StrokeThickness = 1.0;
            // Default corner radius in pixels. Only updateGeometry reads it, so a later change
            // shows on the next rebuild.
            CornerRadius = 5;
            Children.Add(m_path);
            
            // First build uses the base defaults: a 640x480 preview and a centred 0.6 x 0.4 rect.
            updateGeometry();
        }

        void onSizeChanged(object sender, SizeChangedEventArgs e)
        {
            updateGeometry();
        }

        #region "--- Properties ---"

        public double CornerRadius { get; set; }

        public double LineWidth
        {
            get
            {
                return m_path.StrokeThickness;
            }
            set
            {
                m_path.StrokeThickness = value;
            }
        }

        #endregion
        #region "--- drawing ---"

        /// <summary>
        /// Cubic Bezier that approximates a quarter circle from p1 to p3 around corner p2. Each
        /// control point lies about 0.5523 of the way from its endpoint toward the corner. Example:
        /// p1 (95,100), p2 (100,100), p3 (100,95) give controls (97.76,100) and (100,97.24).
        /// </summary>
        private BezierSegment makeArc( Point p1, Point p2,  Point p3)
        {
            var control_scale = 0.552228474;
            BezierSegment result = new BezierSegment();
            result.Point1 = new Point((p2.X - p1.X) * control_scale + p1.X, (p2.Y - p1.Y) * control_scale + p1.Y);
            result.Point2 = new Point((p2.X - p3.X) * control_scale + p3.X, (p2.Y - p3.Y) * control_scale + p3.Y);
            result.Point3 = p3;
            return result;
        }

        internal override void updateGeometry()
        {
            // The stroke is reset to opaque white on every rebuild.
            SolidColorBrush strokeColor = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            m_path.Stroke = strokeColor;
            Rect resultRect = new Rect(m_relativeRect.Left, m_relativeRect.Top, m_relativeRect.Width, m_relativeRect.Height);
            resultRect.Intersect(new Rect(0.05, 0.05, 0.9, 0.9));
            Size size = PreviewSize;

            Point topLeft = new Point(resultRect.Left * size.Width, resultRect.Top * size.Height);
            Point topRight = new Point(resultRect.Right * size.Width, resultRect.Top * size.Height);
            Point bottomLeft = new Point(resultRect.Left * size.Width, resultRect.Bottom * size.Height);
            Point bottomRight = new Point(resultRect.Right * size.Width, resultRect.Bottom * size.Height);

            PathGeometry geometry = new PathGeometry();
            PathFigure figure = new PathFigure();

            double corner = CornerRadius;
            // Path runs counter-clockwise from 10 px left of the bottom-right corner, through each
            // corner arc, and stops at 20 + logo width left of that corner. The figure is not
            // closed, which leaves a bottom gap logoWidth + 10 wide.
            figure.StartPoint = new Point(bottomRight.X - 10, bottomRight.Y);
            Point arcp1 = new Point(bottomRight.X - corner, bottomRight.Y);
            figure.Segments.Add(new LineSegment { Point = arcp1 });
            figure.Segments.Add(makeArc(arcp1, bottomRight, new Point(bottomRight.X, bottomRight.Y - corner)));

            /// Right separator. 
            Point arcp2 = new Point(topRight.X, topRight.Y + corner);
            figure.Segments.Add(new LineSegment { Point = arcp2 });
            figure.Segments.Add(makeArc(arcp2, topRight, new Point(topRight.X - corner, topRight.Y)));

            /// Top separator segment arc.
            Point arcp3 = new Point(topLeft.X + corner, topLeft.Y);
            figure.Segments.Add(new LineSegment { Point = arcp3 });
            figure.Segments.Add(makeArc(arcp3, topLeft, new Point(topLeft.X, topLeft.Y + corner)));

            /// Left separator top point                 
            Point arcp4 = new Point(bottomLeft.X, bottomLeft.Y - corner);
            figure.Segments.Add(new LineSegment { Point = arcp4 });
            figure.Segments.Add(makeArc(arcp4, bottomLeft, new Point(bottomLeft.X + corner, bottomLeft.Y)));

            /// Bottom left segment arc. 
            Size logoSize = m_logo.LogoSize;
            figure.Segments.Add(new LineSegment { Point = new Point(bottomRight.X - 20 - logoSize.Width, bottomRight.Y) });

            geometry.Figures.Add(figure);

            m_path.Data = geometry;

            // The logo spans from right - logoWidth - 15 to right - 15, so it has a 5 px margin on
            // each side inside the gap. It is centred vertically on the bottom line.
            Canvas.SetLeft(m_logo, bottomRight.X - logoSize.Width - 15);
            Canvas.SetTop(m_logo, bottomRight.Y - logoSize.Height * 0.5);
        }
        #endregion

        #region "--- Implementing ViewFinder interface ---"
        /// <summary>
        /// Hides only the outline, so the logo keeps its own visibility.
        /// </summary>
        internal override void setFrameVisible(bool value)
        {
            m_path.Visibility = VisibilityHelper.fromBool(value);
        }

        internal override bool isFrameVisible()
        {
            return m_path.Visibility == Visibility.Visible;
        }
        #endregion
    }
}
