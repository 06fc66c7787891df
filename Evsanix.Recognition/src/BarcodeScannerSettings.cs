using System;
using System.Collections.Generic;

using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition
{
    /// <summary>
    /// Managed view of one native settings object. Symbologies holds a wrapper for every symbology
    /// except Unknown, each fetched from that native object.
    /// </summary>
    public class BarcodeScannerSettings : IDisposable
    {
        private SmartPtr<ScBarcodeScannerSettings> m_settings;
        private Dictionary<BarcodeSymbology, SymbologySettings> m_symbologies;
        private bool m_disposed;

        /// <summary>
        /// Every public member reads through this. Once Dispose has set m_settings to null, any
        /// such read throws NullReferenceException.
        /// </summary>
        internal ScBarcodeScannerSettings settings
        {
          get { return m_settings.value; }
        }

        public BarcodeScannerSettings()
        {
            // Takes a fresh native object from create(). FromJson and the internal constructor
            // adopt a given pointer instead.
            init(ScBarcodeScannerSettings.create()) ;
        }

        internal BarcodeScannerSettings(SmartPtr<ScBarcodeScannerSettings> pSettings)
        {
            init(pSettings);
        }

        /// <summary>
        /// m_settings must be assigned before the loop, because the settings property reads it to
        /// fetch each symbology's native settings.
        /// </summary>
        internal void init(SmartPtr<ScBarcodeScannerSettings> pSettings)
        {
            m_settings = pSettings;
            m_symbologies = new Dictionary<BarcodeSymbology, SymbologySettings>();
            foreach (BarcodeSymbology symbology in Global.enumValues<BarcodeSymbology>())
            {
                // Unknown gets no entry, so looking it up in Symbologies throws
                // KeyNotFoundException.
                if (symbology != BarcodeSymbology.Unknown)
                {
                    m_symbologies.Add(symbology, new SymbologySettings(settings.getSymbologySettings(symbology)));
                }
            }
        }

        /// <summary>
        /// The parsed native settings are adopted directly, and init then builds the symbology
        /// wrappers from them.
        /// </summary>
        public static BarcodeScannerSettings FromJson(string jsonData)
        {
            return new BarcodeScannerSettings(ScBarcodeScannerSettings.createFromJson(jsonData));
        }

        /// <summary>
        /// The symbology wrappers are fetched through the settings property. That means they come
        /// from the clone just stored in m_settings, not from other, so they follow the copy.
        /// </summary>
        internal BarcodeScannerSettings(BarcodeScannerSettings other)
        {
            m_settings = other.settings.clone();
            m_symbologies = new Dictionary<BarcodeSymbology, SymbologySettings>();
            foreach (BarcodeSymbology symbology in Global.enumValues<BarcodeSymbology>())
            {
                if (symbology != BarcodeSymbology.Unknown)
                {
                    m_symbologies.Add(symbology, new SymbologySettings(settings.getSymbologySettings(symbology)));
                }
            }
        }

        public BarcodeScannerSettings Clone()
        {
            return new BarcodeScannerSettings(this);
        }

        /// <summary>
        /// m_disposed is set first so repeated calls do nothing. The finalizer path (disposing
        /// false) releases nothing itself and leaves the wrapped objects to their own cleanup.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            if (disposing)
            {
                if (m_settings != null)
                {
                    m_settings.Dispose();
                    m_settings = null;
                }
                // Null entries are skipped. Each wrapper is disposed before the dictionary is
                // emptied.
                foreach (var pair in m_symbologies)
                {
                    if (pair.Value != null)
                    {
                        pair.Value.Dispose();
                    }
                }
                // Emptied so Symbologies no longer exposes disposed wrappers.
                m_symbologies.Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer would only repeat a no-op.
            GC.SuppressFinalize(this);
        }

        #pragma warning disable 1591
        ~BarcodeScannerSettings()
        {
            Dispose(false);
        }
        #pragma warning restore 1591

        /// <summary>
        /// Set or get custom properties.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <value>An integer property value.</value>
        /// <see cref="GetProperty"/>
        /// <see cref="SetProperty"/>
        public int this[string key]
        {
          // Same native calls as GetProperty and SetProperty, so both routes read and write one
          // store.
          get { return settings.getProperty(key); }
          set { settings.setProperty(key, value); }
        }

        /// <summary>
        /// Get the value of a custom property.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <returns>An integer property value.</returns>
        public int GetProperty(string key)
        {
            return settings.getProperty(key);
        }

        /// <summary>
        /// Set the value of a custom property.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <param name="value">An integer property value.</param>
        public void SetProperty(string key, int value)
        {
            settings.setProperty(key, value);
        }

        /// <summary>
        /// With the default argument, passing only the symbology enables it.
        /// </summary>
        public void EnableSymbology(BarcodeSymbology symbology, bool enabled = true)
        {
            settings.setSymbologyEnabled(symbology, enabled);
        }

        /// <summary>
        /// Disable all symbologies.
        /// </summary>
        /// <remarks>Use this method if only a single symbology shall be scanned to avoid false positives.</remarks>
        public void DisableAllSymbologies()
        {
            // Goes through EnableSymbology one by one and skips Unknown as init does. Enable
            // the wanted symbologies after this call, since earlier enables are overwritten.
            foreach (BarcodeSymbology symbology in Global.enumValues<BarcodeSymbology>())
            {
                if (symbology != BarcodeSymbology.Unknown) {
                    EnableSymbology(symbology, false);
                }
            }
        }

        /// <summary>
        /// Direction hints regarding the layout of codes in the visible scene.
        /// <para>If the orientation of the codes to be scanned is known in advance, this can be used to speed up the detection and decoding process.</para>
        /// <para>The Automatic/Vertical/Horizontal hints span the scanning area and all codes must exceed this direction. Codes are allowed to be skewed by maximally ±45°.</para>
        /// <para>The code direction hint does not affect the roughly perpendicular orientation of the 2D codes. The Automatic hint will find and scan both, horizontal and vertical 2D codes.</para>
        /// </summary>
        public CodeDirection CodeDirectionHint
        {
            get
            {
                return settings.getCodeDirectionHint();
            }
            set
            {
                settings.setCodeDirectionHint(value);
            }
        }

        /// <summary>
        /// Maximum number of codes that can be detected concurrently in one frame.
        /// <para>This setting can be used to reduce the processing time per frame by setting an upper limit on the number of codes to be searched. Setting 0 disables the limit. The default is 0.</para>
        /// <para>Note that there might be a conflict between the maximum number of symbols set here and the maximum number of symbols for each symbology that is individually configured in the settings.</para>
        /// </summary>
        public UInt32 MaxNumberOfCodesPerFrame
        {
            get
            {
                return settings.getMaxNumberOfCodesPerFrame();
            }
            set
            {
                settings.setMaxNumberOfCodesPerFrame(value);
            }
        }

        /// <summary>
        /// Duplicate filter time in ms.
        /// <para>Once a code has been scanned, the identical code will not be returned again for the number of milliseconds specified.</para>
        /// </summary>
        public Int32 CodeDuplicateFilter
        {
            get
            {
                return settings.getCodeDuplicateFilter();
            }
            set
            {
                settings.setCodeDuplicateFilter(value);
            }
        }

        /// <summary>
        /// <para>Caching duration in ms.</para>
        /// <para>When the duplicate filter is enabled it may happen that a code being repositioned or flipped around gets recognized repeatedly with the same decoded data. The caching duration can be used to avoid these results for a given number of milliseconds after returning a code. This value is usually smaller or equal to the value of CodeDuplicateFilter.</para>
        /// </summary>
        public Int32 CodeCachingDuration
        {
            get
            {
                return settings.getCodeCachingDuration();
            }
            set
            {
                settings.setCodeCachingDuration(value);
            }
        }

        /// <summary>
        /// <para>Specifies the restricted scan area for high speed linear code scan.</para>
        /// <para>Normalized code location area for 1D codes in which to look for a barcode, relative to the barcode scanner's configured frame.</para>
        /// The default is setting up the corners of a centered 90% x 10% rectangle, in landscape mode.
        /// </summary>
        public RectangleF CodeLocationArea1d
        {
            get
            {
                return settings.getCodeLocationArea1d();
            }
            set
            {
                settings.setCodeLocationArea1d(value);
            }
        }

        /// <summary>
        /// <para>Specifies the restricted scan area for high speed 2D code scan.</para>
        /// <para>Normalized code location area for 2D codes in which to look for a barcode, relative to the barcode scanner's configured frame.</para>
        /// The default is setting up the corners of a centered 60% x 90% rectangle, in landscape mode.
        /// </summary>
        public RectangleF CodeLocationArea2d
        {
            get
            {
                return settings.getCodeLocationArea2d();
            }
            set
            {
                settings.setCodeLocationArea2d(value);
            }
        }

        /// <summary>
        /// <para>Option to constrain the code location area for 1D codes to be at least the given normalized value.</para>
        /// The default is 0.
        /// </summary>
        public CodeLocationConstraint CodeLocationConstraint1d
        {
            get
            {
                return settings.getCodeLocationConstraint1d();
            }
            set
            {
                settings.setCodeLocationConstraint1d(value);
            }
        }

        /// <summary>
        /// <para>Option to constrain the code location area for 2D codes to be at least the given normalized value.</para>
        /// The default is 0.
        /// </summary>
        public CodeLocationConstraint CodeLocationConstraint2d
        {
            get
            {
                return settings.getCodeLocationConstraint2d();
            }
            set
            {
                settings.setCodeLocationConstraint2d(value);
            }
        }

        /// <summary>
        /// <para>De-activated. Specifies the initial search area hint for 1D and 2D codes in the visible scene.</para>
        /// <para>Normalized scan area which restricts searching for barcodes, relative to the barcode scanner's configured frame.</para>
        /// <para>The search area is superseded by the code location area for the individual symbologies. It is still honored for backwards compatibility to older versions of this library.</para>
        /// The default is the whole scene with 100% width and height.
        /// </summary>
        public RectangleF SearchArea
        {
            get
            {
                return settings.getSearchArea();
            }
            set
            {
                settings.setSearchArea(value);
            }
        }

        /// <summary>
        /// The settings for the enabled symbologies.
        /// </summary>
        public IReadOnlyDictionary<BarcodeSymbology, SymbologySettings> Symbologies { get { return m_symbologies; }}

        /// <summary>
        /// Rectangle, hot spot and orientation reach the native settings together in one call, not
        /// as separate properties.
        /// </summary>
        public void SetRestrictedScanArea(RectangleF rect, PointF hotSpot, bool isLandscape)
        {
            settings.setRestrictedScanArea(rect, hotSpot, isLandscape);
        }

        /// <summary>
        /// <para>If the used device supports auto focus, this allows to activate or deactivate the auto focus.
        /// If auto focus is disabled, the focus will be fixed at infinity.</para>
        /// The default is <see cref="Evsanix.Recognition.CameraFocusMode.Auto"/> if the device supports auto focus, <see cref="Evsanix.Recognition.CameraFocusMode.Fixed"/> otherwise.
        /// </summary>
        public CameraFocusMode CameraFocusMode
        {
            get
            {
                return settings.getCameraFocusMode();
            }
            set
            {
                settings.setCameraFocusMode(value);
            }
        }
    }
}
