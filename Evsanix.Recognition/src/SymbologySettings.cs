/*
 * Wraps native per-symbology settings behind a disposable object. Each property reads or writes
 * the native settings directly, with no managed cache. Dispose and the finalizer share one guarded
 * path, so repeated disposal is harmless.
 */
using System;
using System.Collections.Generic;
using Evsanix.Recognition.Interop;

namespace Evsanix.Recognition
{
    public class SymbologySettings : IDisposable
    {
        /// <summary>
        /// This wrapper owns the pointer it receives in its constructor and releases it on
        /// disposal.
        /// </summary>
        SmartPtr<ScSymbologySettings> m_settings;
        bool m_disposed;

        internal ScSymbologySettings settings
        {
            get { return m_settings.value; }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer is no longer needed, so the runtime skips
            // it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The m_disposed flag makes a second call a no-op. Called from the finalizer, disposing is
        /// false, so the managed SmartPtr is left alone rather than touched during finalization.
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
                m_settings.Dispose();
            }
        }

        ~SymbologySettings()
        {
            Dispose(false);
        }

        internal SymbologySettings(SmartPtr<ScSymbologySettings> settings)
        {
            m_settings = settings;
        }

        public bool Enabled
        {
            get { return settings.getEnabled(); }
            set { settings.setEnabled(value); }
        }

        public bool ColorInvertedEnabled
        {
            get { return settings.getColorInvertedEnabled(); }
            set { settings.setColorInvertedEnabled(value); }
        }

        public Checksum Checksums
        {
            get { return settings.getChecksums(); }
            set { settings.setChecksums(value); }
        }

        public void SetExtensionEnabled(string extension, bool enabled)
        {
            settings.setExtensionEnabled(extension, enabled);
        }

        private bool IsExtensionEnabled(string extension)
        {
            return settings.isExtensionEnabled(extension);
        }

        /// <summary>
        /// Reads and writes go straight to the native settings on every access.
        /// </summary>
        public IReadOnlyList<ushort> ActiveSymbolCounts
        {
            get { return settings.getActiveSymbolCounts(); }
            set { settings.setActiveSymbolCounts(value); }
        }
    }
}
