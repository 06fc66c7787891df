/*
 * Laser-style viewfinder that draws a horizontal line image across the scanning rect's vertical
 * middle, with a thin white highlight bar over it and the logo near its right end. The line image
 * is loaded asynchronously from a mask resource in the current color. A color change starts a new
 * load, and a load finishes only if its color still matches the current one. updateGeometry places
 * all three elements from the base class's relative rect and preview size.
 */
using System;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Shapes;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI;
using Windows.Foundation;

namespace Evsanix.BarcodePicker.UI
{
    /// <summary>
    /// Just a simple laser line that visually draws the laser line over it. 
    /// </summary>
    internal class LaserLine : ViewFinder
    {
        /// <summary>
        /// The highlight bar's visibility is the frame visibility, and it is also what Active reads
        /// and sets.
        /// </summary>
        Rectangle m_activeHighlight = null;
        Rectangle m_image = null;
        private const double kActiveHighlightHeight = 3;
        private const double kLaserLineHeight = 21;
        private const double kLogoYOffset = 20;
        private const double kLogoXOffset = 10;

        /// <summary>
        /// The tint a laser starts with, also the overlay's default LaserColor.
        /// </summary>
        internal static readonly Color kDefaultColor = Color.FromArgb(255, 0, 238, 255);

        /// <summary>
        /// Updated before each load starts, so a load still running for an older color can detect
        /// that it is stale.
        /// </summary>
        Color m_color = kDefaultColor;
        private object m_mutex = new object();

        internal LaserLine()
            : base(GuiStyle.Laser)
        {
            m_image = new Rectangle();
            Children.Add(m_image);

            m_activeHighlight = new Rectangle()
            {
                Fill = new LinearGradientBrush()
                {
                    StartPoint = new Point(0, 0.5),
                    EndPoint = new Point(1, 0.5),
                    GradientStops =
                    {
                        new GradientStop() {Offset = 0.0, Color = Colors.Transparent},
                        new GradientStop() {Offset = 0.1, Color = Colors.White},
                        new GradientStop() {Offset = 0.9, Color = Colors.White},
                        new GradientStop() {Offset = 1.0, Color = Colors.Transparent},
                    }
                }
            };


            Children.Add(m_activeHighlight);

            lock (m_mutex)
            {
                initAsync(m_color);
            }
        }

        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                // Assigned before the reload so a slower earlier load drops its bitmap: set red,
                // then blue, and the red load returns early when it finishes, whichever order they
                // complete in.
                m_color = value;
                lock (m_mutex)
                {
                    initAsync(m_color);
                }
            }
        }


        public bool Active
        {
            get
            {
                return m_activeHighlight.Visibility == Visibility.Visible;
            }
            set
            {
                m_activeHighlight.Visibility = VisibilityHelper.fromBool(value);
            }
        }

        /* Async function. Creates opacity mask for laser, will display */
        private async void initAsync(Color color)
        {
            // The color is passed with the resource name, so the mask bitmap comes back in that
            // color.
            var bmp = await BitmapFactory.FromResource("Evsanix.BarcodePicker.UI.LaserLineOpacityMask.png", color);

            // Check that our color is still used later before setting the value. 
            if (color != m_color)
            {
                return;
            }

            setBackground(bmp);
        }

        private void setBackground(ImageSource bmp)
        {
            // The default Stretch of an ImageBrush is Fill, so the bitmap stretches to whatever
            // size updateGeometry gives the rectangle.
            m_image.Fill = new ImageBrush()
            {
                ImageSource = bmp
            };
        }

        #region "--- Implementing ViewFinder interface ---"
        internal override bool isFrameVisible()
        {
            return m_activeHighlight.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// setFrameVisible hides/unhides the small highlight which indicates that camera is
        /// attempting to scan something. 
        /// </summary>
        /// <param name="value"></param>
        internal override void setFrameVisible(bool value)
        {
            m_activeHighlight.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        internal override void updateGeometry()
        {
            Size size = PreviewSize;
            // Relative rect values are fractions of the preview, so each one is multiplied by the
            // preview size. Example: preview 640x480 and rect (0.2, 0.3, 0.6, 0.4) give ycenter
            // 0.5, line width 384, left 128, line top 240 - 10.5 = 229.5 and highlight top 238.5.
            double ycenter = (m_relativeRect.Top + m_relativeRect.Bottom) * 0.5;

            Size logoSize = m_logo.LogoSize;
            m_activeHighlight.Width = m_relativeRect.Width * size.Width;
            m_activeHighlight.Height = kActiveHighlightHeight;
            m_image.Height = kLaserLineHeight;
            m_image.Width = m_relativeRect.Width * size.Width;

            Canvas.SetLeft(m_image, size.Width * m_relativeRect.Left);
            Canvas.SetTop(m_image, size.Height * ycenter - kLaserLineHeight/2);
            Canvas.SetLeft(m_activeHighlight, size.Width * m_relativeRect.Left);
            Canvas.SetTop(m_activeHighlight, size.Height * ycenter - kActiveHighlightHeight/2);
            // The logo's right edge sits 10 px inside the rect's right edge, and its bottom sits
            // 20 px below the line's centre.
            Canvas.SetLeft(m_logo, size.Width * m_relativeRect.Right - logoSize.Width - kLogoXOffset);
            Canvas.SetTop(m_logo, ycenter * size.Height - logoSize.Height + kLogoYOffset);
        }
        #endregion
    }
}
