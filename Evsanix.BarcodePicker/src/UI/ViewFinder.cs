using System;
using Windows.UI.Xaml.Controls;
using Windows.Foundation;
using System.Threading;
using Windows.UI.Xaml;
using Evsanix.BarcodePicker.Utils;

namespace Evsanix.BarcodePicker.UI
{

    /// <summary>
    /// Maps true to Visible and false to Collapsed, so a hidden element also takes no layout space.
    /// </summary>
    internal static class VisibilityHelper
    {
        public static Visibility fromBool(bool value)
        {
            return value ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// Base class that provides basic scanning viewfinder. 
    /// </summary>
    internal abstract class ViewFinder : Canvas
    {
        //Size from the sizer. 
        private static Size kDefaultPortraitSize = new Size(0.9, 0.4);
        /// <summary>
        /// Relative sizes as fractions of the preview, with both sides in 0..1.
        /// </summary>
        private static Size kDefaultLandscapeSize = new Size(0.6, 0.4);

        private Size m_previewSize;

        // Size of the preview window, this will adjust what happens onscreen with the preview window
        // Relative size from the Sizer class
        private Size m_relativeLandscapeSize;               
        /// <summary>
        /// Only one of these two sizes is applied, chosen by m_useLandscapeSize.
        /// </summary>
        private Size m_relativePortraitSize;               

        protected EvsanixLogo m_logo;
        
        // Whether the landscape size is used
        private bool m_useLandscapeSize;

        // Actual relative rect representing the real scanning hot zone
        protected Windows.Foundation.Rect m_relativeRect;

        // The style of the drawing
        private GuiStyle m_style;

        /// <summary>
        /// Restores visibility after hideForMsec; it is null whenever no hide is pending.
        /// </summary>
        private Timer m_hideTimer;

        internal abstract void updateGeometry();
        internal abstract bool isFrameVisible();
        internal abstract void setFrameVisible(bool value);

        internal ViewFinder(GuiStyle style)
        {
            m_style = style;
            m_logo = new EvsanixLogo();
            Children.Add(m_logo);
            m_relativeLandscapeSize = kDefaultLandscapeSize;
            m_relativePortraitSize = kDefaultPortraitSize;
            // Default until the picker sets PreviewSize; geometry is computed against this value.
            m_previewSize = new Size(640, 480);
            // The start rect is the landscape size centred at (0.5, 0.5). Example: 0.6x0.4 gives a
            // rect of (0.2, 0.3, 0.6, 0.4).
            m_relativeRect = new Windows.Foundation.Rect(0.5 - kDefaultLandscapeSize.Width * 0.5,
                                                            0.5 - kDefaultLandscapeSize.Height * 0.5,
                                                            kDefaultLandscapeSize.Width, kDefaultLandscapeSize.Height);
 
        }

        internal GuiStyle GuiStyle
        {
            get { return m_style; }
        }

        #region "--- Hiding viewfinder ---"
        /// <summary>
        /// Runs on a timer thread, so the visibility change is marshalled to the GUI thread.
        /// </summary>
        private void showViewFinder(object state)
        {
            // The state is the timer itself; one that a later hideForMsec replaced does nothing.
            if (Interlocked.CompareExchange(ref m_hideTimer, null, (Timer)state) != state)
            {
                return;
            }
            @global.runOnGuiThread(() => this.Visibility = Visibility.Visible);

            // Get rid of the hide timer. 
            ((Timer)state).Dispose();
        }

        #endregion

        #region "--- Properties for Picker classes ---"

        public Windows.Foundation.Size PreviewSize
        {
            get
            {
                return m_previewSize;
            }
            set
            {
                // An equal size returns early to skip redundant geometry rebuilds.
                if (m_previewSize.Equals(value))
                {
                    return;
                }

                m_previewSize = value;
                updateGeometry();
            }
        }

        public bool UseLandscapeSize
        {
            get 
            {
                return m_useLandscapeSize;
            }
            set
            {
                m_useLandscapeSize = value;
                updateRelativeSizeAndGeometry();
            }
        }

        public bool FrameVisible
        {
            get 
            {
                return isFrameVisible();
            }
            set 
            {
                setFrameVisible(value);
            }
        }

        public bool LogoVisible
        {
            get
            {
                return m_logo.Visibility == Visibility.Visible;
            }
            set
            {
                m_logo.Visibility = VisibilityHelper.fromBool(value);
            }
        }

        /// <summary>
        /// Centers the scanning hotspot rect on the given point and updates the geometry. 
        /// </summary>
        /// <param name="hotSpot"></param>
        public void SetScanningHotSpot(Windows.Foundation.Point hotSpot)
        {
            // Keeps the current size and moves only the centre; hotSpot is in relative 0..1
            // coordinates.
            m_relativeRect = m_relativeRect.CenteredOn(hotSpot);
            updateGeometry();
        }

        public Windows.Foundation.Size PortraitSize
        {
            get
            {
                return m_relativePortraitSize;
            }
            set
            {
                m_relativePortraitSize = value;
                updateRelativeSizeAndGeometry();
            }
        }

        public Windows.Foundation.Size LandscapeSize
        {
            get
            {
                return m_relativeLandscapeSize;
            }
            set
            {
                m_relativeLandscapeSize = value;
                updateRelativeSizeAndGeometry();
            }
        }

        /// <summary>
        /// This method simply takes the current scanning rect center point and transforms its size
        /// according to portrait/landscape mode. Then updates the geometry to fit the new size.
        /// </summary>
        internal void updateRelativeSizeAndGeometry()
        {
            // Resizing keeps the current centre, so a moved hot spot survives orientation changes.
            if (m_useLandscapeSize)
            {
                m_relativeRect = m_relativeRect.Resized(m_relativeLandscapeSize);
            }
            else
            {
                m_relativeRect = m_relativeRect.Resized(m_relativePortraitSize);
            }

            updateGeometry();
        }

        #endregion

        /// <summary>
        /// A repeated call cancels the earlier timer, so the hide interval restarts from the latest
        /// call.
        /// </summary>
        internal void hideForMsec(int mSec)
        {
            if (m_hideTimer != null)
            {
                m_hideTimer.Dispose();
            }

            Visibility = Visibility.Collapsed;
            // One-shot timer: the infinite period means showViewFinder fires once. It is stored
            // before it starts, so even a zero delay finds it.
            m_hideTimer = new System.Threading.Timer(showViewFinder);
            m_hideTimer.Change(mSec, Timeout.Infinite);
        }
    }
}
