using System;
using System.Collections.Generic;
using Evsanix.BarcodePicker.Utils;
using Windows.Foundation;

namespace Evsanix.BarcodePicker {
    using Windows.ApplicationModel;

    /// <summary>
    /// Scanning settings that are used to restrict the scanning to certain symbologies.
    /// </summary>
    public class ScanSettings: IDisposable {
        #region internal

        /// <summary>
        /// Runs only when Dispose was never called. It just marks the object disposed, since
        /// m_settings may already have been finalized.
        /// </summary>
        ~ScanSettings() {
            Dispose(false);
        }

        /// <summary>
        /// In milliseconds, as CodeDuplicateFilter documents.
        /// </summary>
        private const int DUPLICATE_FILTER_DEFAULT = 500;

        /// <summary>
        /// Fractions of the preview: full width, and a quarter (landscape) or a fifth (portrait) of
        /// the height.
        /// </summary>
        readonly Size kDefaultScanningLandscapeSize = new Size(1.0, 0.25);
        readonly Size kDefaultScanningPortraitSize = new Size(1.0, 0.2f);

        Recognition.BarcodeScannerSettings m_settings;

        Point m_scanningHotSpot;

        bool m_restrictedAreaScanningEnabled;
        Rect m_activeScanningAreaLandscape;
        Rect m_activeScanningAreaPortrait;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ScanSettings() {
            // In the designer no native settings are created, so members backed by m_settings must
            // not be used there.
            if (DesignMode.DesignModeEnabled)
                return;

            m_settings = new Recognition.BarcodeScannerSettings();

            CodeDuplicateFilter = DUPLICATE_FILTER_DEFAULT;

            init();
        }

        /// <summary>
        /// Use specific settings object to construct settings for scan settings.
        /// </summary>
        /// <param name="settings">settings that will be copied.</param>
        public ScanSettings(Recognition.BarcodeScannerSettings settings) {
            // Keeps the given object itself rather than a copy. init modifies it and Dispose
            // disposes it, so ownership passes here. The duplicate filter default is not applied
            // on this path.
            m_settings = settings;
            init();
        }

        void init() {
            // Every instance, including ones built from existing settings, gets this EAN-13
            // extension turned on.
            m_settings.Symbologies[Recognition.BarcodeSymbology.Ean13].SetExtensionEnabled("remove_leading_zero", true);

            // The hot spot and areas use coordinates where 0..1 spans the frame, so (0.5, 0.5) is
            // the center.
            m_scanningHotSpot = new Point(0.5, 0.5);
            m_restrictedAreaScanningEnabled = false;
            m_activeScanningAreaLandscape = kDefaultScanningLandscapeSize.RectCenteredOn(new Point(0.5, 0.5));
            m_activeScanningAreaPortrait = kDefaultScanningPortraitSize.RectCenteredOn(new Point(0.5, 0.5));
            ResolutionPreference = VideoResolution.Medium;
        }
     
        #endregion

        #region ScanSettings
        /// <summary>
        /// Generic method for accessing most settings provided by libevsanix. Supported symbologies is the only exception.
        /// </summary>
        /// <param name="key">setting value that identify setting since certain setting objects are shared among identifiers.</param>
        /// <returns>setting value as integer.</returns>
        public int GetProperty(string key) {
            return m_settings.GetProperty(key);
        }

        /// <summary>
        /// Generic method for accessing most settings provided by libevsanix. Supported symbologies is the only exception.
        /// </summary>
        /// <param name="key">setting value that identify setting since certain setting objects are shared among identifiers.</param>
        /// <param name="value">integer version of the given setting.</param>
        public void SetProperty(string key, int value) {
            m_settings.SetProperty(key, value);
        }

        /// <summary>
        /// Disables or enables a particular symbology in the current scanner instance.
        /// </summary>
        /// <param name="symbology">symbology that will disabled or enabled (depending on the second parameter).</param>
        /// <param name="enabled">if set to <c>false</c> disables decoding for the specified symbology.</param>
        public void EnableSymbology(Recognition.BarcodeSymbology symbology, bool enabled = true)
        {
            m_settings.EnableSymbology(symbology, enabled);
        }
        #endregion

        #region IDisposable Members

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool m_disposed;

        /// <summary>
        /// Internal dispose function.
        /// </summary>
        /// <param name="disposing">is called from a user-called dispose.</param>
        void Dispose(bool disposing) {
            if (m_disposed)
                return;

            // Set before disposing, so repeated calls do nothing. After Dispose, m_settings is
            // null and every member backed by it throws.
            m_disposed = true;
            if (disposing) {
                if (m_settings != null)
                    m_settings.Dispose();
                m_settings = null;
            }
        }
        #endregion

        #region Properties

        public uint MaxNumberOfCodesPerFrame {
            get { return m_settings.MaxNumberOfCodesPerFrame; }
            set { m_settings.MaxNumberOfCodesPerFrame = value; }
        }

        /// <summary>
        /// The duplicate filter time (in ms).
        /// </summary>
        /// <value>The filter time (in ms).</value>
        public int CodeDuplicateFilter {
            get { return m_settings.CodeDuplicateFilter; }
            set { m_settings.CodeDuplicateFilter = value; }
        }

        /// <summary>
        /// The duration (in ms) that a code is cached (only needed if barcode rejection is used).
        /// </summary>
        /// <value>The cache time (in ms).</value>
        public int CodeCachingDuration {
            get { return m_settings.CodeCachingDuration; }
            set { m_settings.CodeCachingDuration = value; }
        }
        /// <summary>
        /// Gets the supported symbologies.
        /// </summary>
        /// <value>The supported symbologies.</value>
        public IReadOnlyDictionary<Recognition.BarcodeSymbology, Recognition.SymbologySettings> Symbologies {
            get { return m_settings.Symbologies; }
        }

        /// <summary>
        /// Gets or sets the scanning hot spot.
        /// </summary>
        /// <value>The scanning hot spot.</value>
        public Point ScanningHotSpot {
            get { return m_scanningHotSpot; }
            set { m_scanningHotSpot = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether restricted area scanning is enabled.
        /// </summary>
        /// <value><c>true</c> if restricted area scanning is enabled; otherwise, <c>false</c>.</value>
        public bool RestrictedAreaScanningEnabled {
            get { return m_restrictedAreaScanningEnabled; }
            set { m_restrictedAreaScanningEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the active scanning area portrait.
        /// </summary>
        /// <value>The active scanning area portrait.</value>
        public Rect ActiveScanningAreaPortrait {
            get {
                // With restriction off this reports the whole frame, (0,0,1,1). The stored area is
                // kept and comes back when restriction is enabled again.
                if (m_restrictedAreaScanningEnabled)
                    return m_activeScanningAreaPortrait;
                return new Rect(0, 0, 1, 1);
            }
            set {
                // Assigning either area turns restriction on for both orientations.
                m_activeScanningAreaPortrait = value;
                m_restrictedAreaScanningEnabled = true;
            }
        }

        /// <summary>
        /// Gets or sets the active scanning area landscape.
        /// </summary>
        /// <value>The active scanning area landscape.</value>
        public Rect ActiveScanningAreaLandscape {
            get {
                if (m_restrictedAreaScanningEnabled)
                    return m_activeScanningAreaLandscape;
                return new Rect(0, 0, 1, 1);
            }
            set {
                m_activeScanningAreaLandscape = value;
                m_restrictedAreaScanningEnabled = true;
            }
        }

        internal Recognition.BarcodeScannerSettings BarcodeScannerSettings {
            get { return m_settings; }
        }

        /// <summary>
        /// Gets or sets the Video Resolution preference.
        /// </summary>
        /// <value>The Video resolution preference.</value>
        public VideoResolution ResolutionPreference { get; set; }

        /// <summary>
        /// Enables rejection of invalid QR codes, PDF417s and DataMatrix codes.
        /// </summary>
        /// <value><c>FALSE</c> if code rejection is disabled; otherwise <c>TRUE</c>.</value>
        public bool CodeRejectionEnabled { get; set; }
        #endregion
    }
}
